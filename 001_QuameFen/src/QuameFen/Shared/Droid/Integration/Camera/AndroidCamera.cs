using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Provider;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.Integration.Camera
{
    /// <summary>
    /// Takes a picture with the device's camera app into a file. The activity that started the
    /// capture forwards every activity result here; the camera keeps the ones of its own request.
    /// </summary>
    public class AndroidCamera
    {
        public const int REQUEST_CODE_TAKE_PICTURE = 7301;

        private TaskCompletionSource<string> m_oPendingPicture;
        private string m_sPendingFilename;

        /// <summary>
        /// Opens the camera app to write a picture to sFilename. The task gives the file once the
        /// picture is taken, or null when the capture was cancelled.
        /// </summary>
        public Task<string> TakePicture(Activity oActivity, string sFilename)
        {
            Logger.Trace("[AndroidCamera:TakePicture] sFilename=" + sFilename);

            // A capture still pending is given up: only one camera screen is open at a time.
            m_oPendingPicture?.TrySetResult(null);
            m_oPendingPicture = new TaskCompletionSource<string>();
            m_sPendingFilename = sFilename;

            Intent oIntent = new Intent(MediaStore.ActionImageCapture);
            oIntent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(new Java.IO.File(sFilename)));
            oActivity.StartActivityForResult(oIntent, REQUEST_CODE_TAKE_PICTURE);

            return m_oPendingPicture.Task;
        }

        /// <summary>
        /// True when the result belongs to the camera's capture, which then completes.
        /// </summary>
        public bool OnActivityResult(int iRequestCode, Result eResultCode, Intent oData)
        {
            if ((iRequestCode != REQUEST_CODE_TAKE_PICTURE) || (m_oPendingPicture == null))
            {
                return false;
            }

            bool bTaken = (eResultCode == Result.Ok) && File.Exists(m_sPendingFilename);
            Logger.Trace("[AndroidCamera:OnActivityResult] bTaken=" + bTaken);

            TaskCompletionSource<string> oPendingPicture = m_oPendingPicture;
            m_oPendingPicture = null;
            oPendingPicture.TrySetResult(bTaken ? m_sPendingFilename : null);

            return true;
        }
    }
}
