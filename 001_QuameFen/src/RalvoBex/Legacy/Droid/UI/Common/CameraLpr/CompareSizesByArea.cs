namespace RalvoBex.Legacy.Droid.UI.Common.CameraLpr
{
    using Android.Hardware.Camera2.Params;
    using Android.Runtime;
    using Java.Lang;
    using Java.Util;
    using System;
    using Android.Util;

    /// <summary>
    /// Compares two {@code Size}s based on their areas.
    /// </summary>
    public class CompareSizesByArea : Java.Lang.Object, IComparator
    {
        public int Compare(Java.Lang.Object lhs, Java.Lang.Object rhs)
        {
            // We cast here to ensure the multiplications won't overflow
            Size a = (Size)lhs;
            Size b = (Size)rhs;
            // Area difference as a long; 1920x1080 against 1280x720 gives 2073600 - 921600 =
            // 1152000, so Signum returns 1.
            long prod = (long)a.Width * (long)a.Height - (long)b.Width * (long)b.Height;
            return Long.Signum(prod);
        }
    }
}
