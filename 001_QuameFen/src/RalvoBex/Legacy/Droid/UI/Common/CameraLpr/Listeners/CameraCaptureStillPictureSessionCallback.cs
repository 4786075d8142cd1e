/*
 * Runs after the still image capture completes: it hides the owner's progress indicator, logs the
 * owner's output file and calls UnlockFocus. A null owner is rejected when the callback is built.
 */
namespace RalvoBex.Legacy.Droid.UI.Common.CameraLpr.Listeners
{
    using Android.Hardware.Camera2;
    using Android.Util;
    using System;

    public class CameraCaptureStillPictureSessionCallback : CameraCaptureSession.CaptureCallback
    {
        private static readonly string TAG = "CameraCaptureStillPictureSessionCallback";

        private readonly ICameraLprFragment owner;

        public CameraCaptureStillPictureSessionCallback(ICameraLprFragment owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            this.owner = owner;
        }

        public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
        {
            owner.HideProgress();
            // mFile must be set on the owner before the capture finishes, or ToString here fails.
            Log.Debug(TAG, owner.mFile.ToString());
            // Resume Preview and unlock focus
            owner.UnlockFocus();
        }
    }
}
