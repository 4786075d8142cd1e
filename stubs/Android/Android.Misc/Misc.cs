// Stand-in for the Android platform: Android.Manifest, Android.Resource (framework ids), Android.Provider, Android.Telephony, Android.Hardware.
using System;
using Android.Runtime;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string WakeLock = "android.permission.WAKE_LOCK";
            public const string Internet = "android.permission.INTERNET";
            public const string ForegroundService = "android.permission.FOREGROUND_SERVICE";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
        }
    }

    /// <summary>The framework's own resources (android.R), with their real ids.</summary>
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Home = 16908332;
            public const int Content = 16908290;
            public const int List = 16908298;
            public const int Empty = 16908292;
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;
            public const int Icon = 16908294;
            public const int Title = 16908310;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
        }

        public sealed class String
        {
            public const int Cancel = 17039360;
            public const int Ok = 17039370;
            public const int No = 17039369;
            public const int Yes = 17039379;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleListItem2 = 17367044;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleDropDownItem1Line = 17367050;
        }

        public sealed class Drawable
        {
            public const int IcDialogAlert = 17301543;
            public const int IcDialogInfo = 17301659;
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }

    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        /// <summary>
        /// The operator name is always empty in this stub, whereas Android returns the name of the
        /// registered network operator.
        /// </summary>
        public string NetworkOperatorName => "";
    }
}

namespace Android.Hardware
{
    public enum SensorType { Accelerometer = 1, MagneticField = 2, Orientation = 3 }
}

namespace Android.Hardware.Camera2
{
    /// <summary>Camera2 as the code names it. There is no camera device here: the camera hands over a picture file
    /// (MediaStore.ActionImageCapture, Plugin.Media); these types exist for the code that names them.</summary>
    public abstract class CameraDevice : Java.Lang.Object
    {
        public abstract string Id { get; }
        public abstract void Close();

        public abstract class StateCallback : Java.Lang.Object
        {
            public abstract void OnOpened(CameraDevice camera);
            public abstract void OnDisconnected(CameraDevice camera);
            public abstract void OnError(CameraDevice camera, [GeneratedEnum] CameraError error);
            public virtual void OnClosed(CameraDevice camera) { }
        }
    }

    public enum CameraError { CameraInUse = 1, MaxCamerasInUse = 2, CameraDisabled = 3, CameraDevice = 4, CameraService = 5 }

    public abstract class CameraCaptureSession : Java.Lang.Object
    {
        public abstract void Close();

        public abstract class CaptureCallback : Java.Lang.Object
        {
            public virtual void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result) { }
            public virtual void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult) { }
            public virtual void OnCaptureStarted(CameraCaptureSession session, CaptureRequest request, long timestamp, long frameNumber) { }
        }

        public abstract class StateCallback : Java.Lang.Object
        {
            public abstract void OnConfigured(CameraCaptureSession session);
            public abstract void OnConfigureFailed(CameraCaptureSession session);
        }
    }

    public class CaptureRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            readonly System.Collections.Generic.Dictionary<object, Java.Lang.Object> values = new System.Collections.Generic.Dictionary<object, Java.Lang.Object>();
            /// <summary>
            /// Set only records the value, and Build returns a new request that carries none of the
            /// recorded values, unlike Android, whose built request holds every value set on the
            /// builder.
            /// </summary>
            public void Set(Key key, Java.Lang.Object value) => values[key] = value;
            public CaptureRequest Build() => new CaptureRequest();
        }

        public class Key : Java.Lang.Object
        {
            internal Key(string name) { Name = name; }
            public string Name { get; }
        }

        public static readonly Key ControlAfTrigger = new Key("android.control.afTrigger");
        public static readonly Key ControlAePrecaptureTrigger = new Key("android.control.aePrecaptureTrigger");
        public static readonly Key ControlAfMode = new Key("android.control.afMode");
        public static readonly Key ControlAeMode = new Key("android.control.aeMode");
        public static readonly Key JpegOrientation = new Key("android.jpeg.orientation");
    }

    public class CaptureResult : Java.Lang.Object
    {
        readonly System.Collections.Generic.Dictionary<Key, Java.Lang.Object> values = new System.Collections.Generic.Dictionary<Key, Java.Lang.Object>();
        public static readonly Key ControlAeState = new Key("android.control.aeState");
        public static readonly Key ControlAfState = new Key("android.control.afState");
        /// <summary>
        /// Nothing ever fills values, so Get returns null for every key in this stub, whereas
        /// Android returns the state the camera reported for the capture.
        /// </summary>
        public Java.Lang.Object Get(Key key) => values.TryGetValue(key, out var v) ? v : null;

        public class Key : Java.Lang.Object
        {
            internal Key(string name) { Name = name; }
            public string Name { get; }
        }
    }

    public class TotalCaptureResult : CaptureResult { }

    public enum ControlAEState { Inactive = 0, Searching = 1, Converged = 2, Locked = 3, FlashRequired = 4, Precapture = 5 }
    public enum ControlAFState { Inactive = 0, PassiveScan = 1, PassiveFocused = 2, ActiveScan = 3, FocusedLocked = 4, NotFocusedLocked = 5, PassiveUnfocused = 6 }
}

namespace Android.Hardware.Camera2.Params
{
    public class StreamConfigurationMap : Java.Lang.Object { }
}
