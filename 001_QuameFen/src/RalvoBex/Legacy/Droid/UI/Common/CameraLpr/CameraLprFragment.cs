namespace RalvoBex.Legacy.Droid.UI.Common.CameraLpr
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using AndroidX.Fragment.App;

    using BririDex.Shared.Core.Diagnostics;

    using QuameFen.Shared.Core.FileSystem;
    using QuameFen.Shared.Droid.Integration.Camera;

    using RalvoBex.Legacy.Droid.UI.Common.CameraLpr.LprResults;
    using RalvoBex.Legacy.Droid.WebServices.OpenAlpr;
    using RalvoBex.Legacy.Droid.WebServices.OpenAlpr.Models;

    using QuameFen.Shared.Core.Models.Common;

    using TinyIoC;

    /// <summary>
    /// Base of the camera screens that read a plate. The shutter (id picture) takes a picture with
    /// the device's camera into the LPR folder, then NewPicture hands the file to the subclass.
    /// OpenAlprRecognize sends a picture for plate recognition and shows the result in the status
    /// line (id lpr_status). Subclasses inflate their own layout holding both views.
    /// </summary>
    public class CameraLprFragment : Fragment
    {
        protected OpenAlprService OpenAlprService { get; private set; }

        /// <summary>
        /// Creates the recognition service; subclasses call it from their constructor.
        /// </summary>
        public void OpenAlprInit()
        {
            Logger.Trace("[CameraLprFragment:OpenAlprInit]");
            this.OpenAlprService = new OpenAlprService();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            View shutter = view.FindViewById(Resource.Id.picture);
            if (shutter != null)
            {
                shutter.Click += async (sender, e) => await this.TakePicture();
            }

            // The subclass hook runs on the UI thread; its task is not awaited by Android.
            this.CustomOnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// Takes a picture into a new file of the LPR folder. A cancelled capture changes nothing.
        /// </summary>
        public async Task TakePicture()
        {
            ILocalFileSystem localFileSystem = TinyIoCContainer.Current.Resolve<ILocalFileSystem>();
            string folder = localFileSystem.LprAssistantFolderName;
            Directory.CreateDirectory(folder);
            string filename = System.IO.Path.Combine(folder, "LPR_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".jpg");

            Logger.Trace($"[CameraLprFragment:TakePicture] filename={filename}");
            AndroidCamera camera = TinyIoCContainer.Current.Resolve<AndroidCamera>();
            string picture = await camera.TakePicture(this, filename);

            if (picture != null)
            {
                await this.NewPicture(picture);
            }
        }

        /// <summary>
        /// The camera's result comes back to the fragment that started the capture.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            TinyIoCContainer.Current.Resolve<AndroidCamera>().OnActivityResult(requestCode, (Android.App.Result)resultCode, data);
        }

        public async Task NewPicture(string filename)
        {
            Logger.Trace($"[CameraLprFragment:NewPicture] filename={filename}");
            await this.CustomNewPicture(filename);
        }

        /// <summary>
        /// Loads the picture, has its plate read and shows the summary in the status line.
        /// </summary>
        public async Task<LprResultSummary> OpenAlprRecognize(string filename)
        {
            Logger.Trace($"[CameraLprFragment:OpenAlprRecognize] filename={filename}");
            await this.UpdateLprStatus(LprStatusMode.Default, "Processing...");

            Bitmap bitmap = BitmapFactory.DecodeFile(filename);
            ExecuteResult<RecognizeResult> result = await this.OpenAlprService.RecognizeBytes(bitmap);

            LprResultSummary lprResultSummary = new LprResultSummary(result?.Result);
            Logger.Trace($"[CameraLprFragment:OpenAlprRecognize] summary={lprResultSummary.SummaryMessage}");

            await this.UpdateLprStatus(lprResultSummary);
            return lprResultSummary;
        }

        public async Task UpdateLprStatus(LprResultSummary lprResultSummary)
        {
            await this.UpdateLprStatus(lprResultSummary.SummaryStatusMode, lprResultSummary.SummaryMessage);
        }

        public Task UpdateLprStatus(LprStatusMode lprStatusMode, string message)
        {
            Logger.Trace($"[CameraLprFragment:UpdateLprStatus] mode={lprStatusMode} message={message}");

            TextView status = this.View?.FindViewById<TextView>(Resource.Id.lpr_status);
            if (status != null)
            {
                status.Text = message;
                status.SetTextColor(GetStatusColor(lprStatusMode));
            }

            return Task.CompletedTask;
        }

        protected virtual Task CustomNewPicture(string filename)
        {
            return Task.CompletedTask;
        }

        protected virtual Task CustomOnViewCreated(View view, Bundle savedInstanceState)
        {
            return Task.CompletedTask;
        }

        private static Color GetStatusColor(LprStatusMode lprStatusMode)
        {
            switch (lprStatusMode)
            {
                case LprStatusMode.Success:
                    return Color.DarkGreen;
                case LprStatusMode.Marginal:
                    return Color.Gold;
                case LprStatusMode.Failure:
                    return Color.DarkRed;
                default:
                    return Color.Black;
            }
        }
    }
}
