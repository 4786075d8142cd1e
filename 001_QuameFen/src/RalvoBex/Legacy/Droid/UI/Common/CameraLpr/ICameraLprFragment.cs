/*
 * Exposes a camera fragment's Camera2 state, including the capture session, device, preview
 * request and builder, open-close semaphore, background handler, output file and CameraState,
 * together with its camera steps, so code holding only this interface can drive preview, focus
 * lock, precapture and still capture.
 */
using Android.Hardware.Camera2;
using Android.OS;
using AndroidX.Fragment.App;
using Java.IO;
using Java.Util.Concurrent;
using RalvoBex.Legacy.Droid.UI.Common.CameraLpr.Listeners;
using System.Threading.Tasks;

namespace RalvoBex.Legacy.Droid.UI.Common.CameraLpr
{
    public interface ICameraLprFragment
    {
        // Provided by Android Fragment base class.
        FragmentActivity Activity { get; }

        CameraCaptureSession mCaptureSession { get; set; }

        CameraDevice mCameraDevice { get; set; }

        Semaphore mCameraOpenCloseLock { get; }

        CameraCaptureListener mCaptureCallback { get; }

        CaptureRequest mPreviewRequest { get; set; }

        Handler mBackgroundHandler { get; }

        /// <summary>
        /// Settable, so the current CameraState step can be read and advanced from preview to
        /// picture taken.
        /// </summary>
        CameraState mState { get; set; }

        File mFile { get; }

        CaptureRequest.Builder mPreviewRequestBuilder { get; }

        Task OpenCamera(int width, int height);

        bool ConfigureTransform(int viewWidth, int viewHeight);

        void CreateCameraPreviewSession();
        void CaptureStillPicture();
        void RunPrecaptureSequence();
        void ShowToast(string text);
        void UnlockFocus();
        void SetAutoFlash(CaptureRequest.Builder requestBuilder);
        Task NewPicture(string filename);
        void ShowProgress();
        void HideProgress();
    }
}
