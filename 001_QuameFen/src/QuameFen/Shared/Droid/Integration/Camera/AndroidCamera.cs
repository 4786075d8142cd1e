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
            Task<string> oPicture = BeginPicture(sFilename, out Intent oIntent);
            oActivity.StartActivityForResult(oIntent, REQUEST_CODE_TAKE_PICTURE);
            return oPicture;
        }

        /// <summary>
        /// As above, for a fragment: the result comes back to the fragment's OnActivityResult,
        /// which forwards it here.
        /// </summary>
        public Task<string> TakePicture(AndroidX.Fragment.App.Fragment oFragment, string sFilename)
        {
            Task<string> oPicture = BeginPicture(sFilename, out Intent oIntent);
            oFragment.StartActivityForResult(oIntent, REQUEST_CODE_TAKE_PICTURE);
            return oPicture;
        }

        private Task<string> BeginPicture(string sFilename, out Intent oIntent)
        {
            Logger.Trace("[AndroidCamera:TakePicture] sFilename=" + sFilename);

            // A capture still pending is given up: only one camera screen is open at a time.
            m_oPendingPicture?.TrySetResult(null);
            m_oPendingPicture = new TaskCompletionSource<string>();
            m_sPendingFilename = sFilename;

            oIntent = new Intent(MediaStore.ActionImageCapture);
            oIntent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(new Java.IO.File(sFilename)));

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
