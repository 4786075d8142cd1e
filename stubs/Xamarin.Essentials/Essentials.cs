// Stand-in for Xamarin.Essentials: permissions, device info, main thread, platform and geolocation on the host's Android device.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown = 0, Denied = 1, Disabled = 2, Granted = 3, Restricted = 4, Limited = 5 }

    /// <summary>Runtime permissions: a check reads the device's grants; a request is answered by the host as a user who allows it.</summary>
    public static partial class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();
        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() => new TPermission().ShouldShowRationale();

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public abstract Task<PermissionStatus> RequestAsync();
            public abstract void EnsureDeclared();
            public abstract bool ShouldShowRationale();
        }

        public class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => Array.Empty<(string, bool)>();
            string[] Runtime => RequiredPermissions.Where(p => p.isRuntime).Select(p => p.androidPermission).ToArray();
            public override Task<PermissionStatus> CheckStatusAsync() =>
                Task.FromResult(Runtime.All(HostDevice.IsGranted) ? PermissionStatus.Granted : PermissionStatus.Denied);
            public override Task<PermissionStatus> RequestAsync()
            {
                HostDevice.Grant(Runtime);
                return CheckStatusAsync();
            }
            /// <summary>
            /// Does nothing in this stub, while Xamarin.Essentials throws PermissionException when
            /// a required permission is not declared in the app manifest.
            /// </summary>
            public override void EnsureDeclared() { }
            /// <summary>
            /// Always false in this stub, while Xamarin.Essentials asks the current activity
            /// whether Android would show a rationale for the permission.
            /// </summary>
            public override bool ShouldShowRationale() => false;
        }

        public class Camera : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[] { (Android.Manifest.Permission.Camera, true) };
        }

        public class LocationWhenInUse : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[] { (Android.Manifest.Permission.AccessCoarseLocation, true), (Android.Manifest.Permission.AccessFineLocation, true) };
        }

        public class LocationAlways : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[] { (Android.Manifest.Permission.AccessCoarseLocation, true), (Android.Manifest.Permission.AccessFineLocation, true), (Android.Manifest.Permission.AccessBackgroundLocation, true) };
        }

        public class StorageRead : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[] { (Android.Manifest.Permission.ReadExternalStorage, true) };
        }

        public class StorageWrite : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[] { (Android.Manifest.Permission.WriteExternalStorage, true) };
        }
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform UWP { get; } = new DevicePlatform("UWP");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");
        public static DevicePlatform Create(string devicePlatform) => new DevicePlatform(devicePlatform);
        public bool Equals(DevicePlatform other) => string.Equals(name, other.name, StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name ?? "";
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public enum DeviceType { Unknown = 0, Physical = 1, Virtual = 2 }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static Version Version => Version.TryParse(VersionString.Contains('.') ? VersionString : VersionString + ".0", out var v) ? v : new Version(0, 0);
        public static string VersionString => Android.OS.Build.VERSION.Release;
        public static string Model => Android.OS.Build.Model;
        public static string Manufacturer => Android.OS.Build.Manufacturer;
        /// <summary>
        /// The model in this stub, while Xamarin.Essentials reads the device name the user set and
        /// falls back to the model only when that is empty.
        /// </summary>
        public static string Name => Android.OS.Build.Model;
        /// <summary>
        /// Fixed to Virtual in this stub, while Xamarin.Essentials detects emulators and reports
        /// Physical on a real device.
        /// </summary>
        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public static class MainThread
    {
        public static bool IsMainThread => HostDevice.IsMainThread;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread) action(); else HostDevice.Post(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action) => InvokeOnMainThreadAsync(() => { action(); return true; });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (IsMainThread) return Task.FromResult(func());
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            HostDevice.Post(() => { try { tcs.SetResult(func()); } catch (Exception e) { tcs.SetException(e); } });
            return tcs.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => InvokeOnMainThreadAsync(async () => { await funcTask(); return true; });

        public static async Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => await await InvokeOnMainThreadAsync<Task<T>>(() => funcTask());

        public static Task<SynchronizationContext> GetMainThreadSynchronizationContextAsync() => InvokeOnMainThreadAsync(() => SynchronizationContext.Current);
    }

    public static class Platform
    {
        /// <summary>
        /// Both Init overloads do nothing here, while Xamarin.Essentials registers activity
        /// lifecycle callbacks in them to track the current activity; this stub takes that activity
        /// from the host instead.
        /// </summary>
        public static void Init(Android.App.Application application) { }
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
        /// <summary>The host's top activity.</summary>
        public static Android.App.Activity CurrentActivity => HostDevice.TopActivity;
        public static Android.Content.Context AppContext => HostDevice.Application;
        /// <summary>Requests are answered as they are made here, so nothing waits for this forwarded result.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }

    public static class UnitConverters
    {
        const double MetersPerMile = 1609.344;
        public static double MilesToMeters(double miles) => miles * MetersPerMile;
        public static double MetersToMiles(double meters) => meters / MetersPerMile;
        public static double MilesToKilometers(double miles) => miles * MetersPerMile / 1000;
        public static double KilometersToMiles(double kilometers) => kilometers * 1000 / MetersPerMile;
    }

    public enum DistanceUnits { Kilometers = 0, Miles = 1 }
    public enum GeolocationAccuracy { Default = 0, Lowest = 1, Low = 2, Medium = 3, High = 4, Best = 5 }

    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; Timestamp = DateTimeOffset.UtcNow; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
        public double? Speed { get; set; }
        public double? Course { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public bool IsFromMockProvider { get; set; }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            var a = new Android.Locations.Location("") { Latitude = locationStart.Latitude, Longitude = locationStart.Longitude };
            var b = new Android.Locations.Location("") { Latitude = locationEnd.Latitude, Longitude = locationEnd.Longitude };
            var km = a.DistanceTo(b) / 1000.0;
            return units == DistanceUnits.Miles ? UnitConverters.KilometersToMiles(km) : km;
        }

        public double CalculateDistance(Location locationEnd, DistanceUnits units) => CalculateDistance(this, locationEnd, units);
        public override string ToString() => FormattableString.Invariant($"Latitude: {Latitude}, Longitude: {Longitude}, Accuracy: {Accuracy}, Timestamp: {Timestamp}");
    }

    public class GeolocationRequest
    {
        public GeolocationRequest() { }
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class FeatureNotEnabledException : InvalidOperationException { public FeatureNotEnabledException(string message) : base(message) { } }
    public class PermissionException : UnauthorizedAccessException { public PermissionException(string message) : base(message) { } }

    /// <summary>The device's position is the one the host set; with none set, a fix is not available (null).</summary>
    public static class Geolocation
    {
        static void EnsurePermission()
        {
            if (!HostDevice.IsGranted(Android.Manifest.Permission.AccessFineLocation) && !HostDevice.IsGranted(Android.Manifest.Permission.AccessCoarseLocation))
                throw new PermissionException("LocationWhenInUse permission was not granted: Denied");
        }

        static Location Current()
        {
            var l = Android.Locations.LocationManager.DeviceLocation;
            if (l == null) return null;
            return new Location(l.Latitude, l.Longitude) { Accuracy = l.Accuracy, Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(l.Time) };
        }

        public static Task<Location> GetLastKnownLocationAsync() { EnsurePermission(); return Task.FromResult(Current()); }
        public static Task<Location> GetLocationAsync() => GetLocationAsync(new GeolocationRequest());
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => GetLocationAsync(request, CancellationToken.None);
        /// <summary>
        /// The request's accuracy and timeout and the cancellation token are all ignored here, and
        /// the host's position (or null) is returned at once. Xamarin.Essentials waits for a fix up
        /// to the timeout and can be cancelled.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) { EnsurePermission(); return Task.FromResult(Current()); }
    }
}
