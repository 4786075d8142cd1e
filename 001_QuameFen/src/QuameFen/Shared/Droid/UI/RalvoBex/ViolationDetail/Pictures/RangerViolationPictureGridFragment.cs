using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.Integration.Camera;
using TinyIoC;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pictures
{
    /// <summary>
    ///   Pictures of the violation. Lists the pictures waiting to go up and those in the cloud
    ///   (DropboxBackgroundModel's thumbnail URLs); Take Picture opens the camera, leaves the picture
    ///   in the violation's upload folder and tickles the uploader, which uploads it and saves its
    ///   document reference.
    /// </summary>
    public class RangerViolationPictureGridFragment : BaseFragment
    {
        /// <summary>
        ///   The kind of file this screen takes, the first part of its name in the upload folder.
        /// </summary>
        protected virtual CloudFileName.CloudFileNameTypeEnum FileType
        {
            get { return CloudFileName.CloudFileNameTypeEnum.PhotoViolation; }
        }

        /// <summary>
        ///   Constructor.
        /// </summary>
        public RangerViolationPictureGridFragment()
        {
            Logger.Trace("[RangerViolationPictureGridFragment:RangerViolationPictureGridFragment]");
        }

        #region BaseFragment Member Functions

        /// <summary>
        ///   Prepare the Screen
        /// </summary>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerViolationPictureGridFragment:UfPrepareForm]");

            return oInflater.Inflate(Resource.Layout.RangerViolationPictureGridFragment, oContainer, false);
        }

        /// <summary>
        ///   Initialize the Screen
        /// </summary>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerViolationPictureGridFragment:UfInitializeForm]");

            Button oButtonTake = View.FindViewById<Button>(Resource.Id.ranger_violation_picture_take_button);
            if (oButtonTake != null)
            {
                oButtonTake.Click += async (a, args) =>
                {
                    if (!EventLimiter.IsEventTooSoon(oButtonTake))
                    {
                        Logger.Trace("[RangerViolationPictureGridFragment:UfInitializeForm] Take Clicked!");
                        await TakePicture();
                    }
                };
            }
        }

        /// <summary>
        ///   FRAGMENT POPULATE
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerViolationPictureGridFragment:UfPopulateForm]");

            await PopulateList();
        }
        #endregion

        #region Private Methods

        /// <summary>
        ///   Fills the list with the violation's pictures of this screen's kind.
        /// </summary>
        protected async Task PopulateList()
        {
            var oUploader = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
            await oUploader.RefreshThumbnailUrls();
            List<string> oUrls = await oUploader.GetConfigurationValue<List<string>>(DropboxBackgroundModel.THUMBNAIL_URLS_KEY) ?? new List<string>();

            List<string> oItems = oUrls.Where(u => IsOfThisKind(u)).ToList();
            Logger.Trace("[RangerViolationPictureGridFragment:PopulateList] oItems.Count=" + oItems.Count.ToString());

            // The screen may have been left while the list loaded.
            Activity?.RunOnUiThread(() =>
            {
                var oListView = View?.FindViewById<ListView>(Resource.Id.ranger_violation_picture_list);
                if (oListView != null)
                {
                    oListView.Adapter = new PictureListAdapter { AdapterData = oItems, AdapterContext = Activity };
                }
                SetTextViewValue(Resource.Id.ranger_violation_picture_count, oItems.Count.ToString() + " on file", false);
            });
        }

        /// <summary>
        ///   True for a URL whose file name starts with this screen's file type.
        /// </summary>
        protected bool IsOfThisKind(string sUrl)
        {
            string sName = System.IO.Path.GetFileName(new Uri(sUrl).AbsolutePath);
            string sType = FileType.ToString();
            // Cloud names are ABBREVIATION_FILETYPE_..., names waiting to go up FILETYPE_SEQUENCE.
            return sName.StartsWith(sType + "_") || sName.Contains("_" + sType + "_");
        }

        /// <summary>
        ///   Takes a picture into the violation's upload folder and starts its upload.
        /// </summary>
        protected async Task TakePicture()
        {
            Violation oViolation = await new ViolationModel().GetViolation();
            if (oViolation == null)
            {
                return;
            }

            // The uploader takes a violation's files from a folder named by its ID, or by its
            // offline ID until the host has given it one.
            string sKey = oViolation.IsOfflineViolation() ? oViolation.OfflineID : oViolation.ViolationID.ToString();
            string sFolder = System.IO.Path.Combine(TinyIoCContainer.Current.Resolve<ILocalFileSystem>().UploadFolderName, sKey);
            Directory.CreateDirectory(sFolder);

            // Numbered after the pictures of this kind the violation already has.
            int iSequence = (View?.FindViewById<ListView>(Resource.Id.ranger_violation_picture_list)?.Adapter?.Count ?? 0) + 1;
            string sFile = System.IO.Path.Combine(sFolder, FileType.ToString() + "_" + iSequence.ToString() + ".jpg");
            while (File.Exists(sFile))
            {
                sFile = System.IO.Path.Combine(sFolder, FileType.ToString() + "_" + (++iSequence).ToString() + ".jpg");
            }

            string sTaken = await TinyIoCContainer.Current.Resolve<AndroidCamera>().TakePicture(Activity, sFile);
            Logger.Trace("[RangerViolationPictureGridFragment:TakePicture] sTaken=" + (sTaken ?? "NULL"));
            if (sTaken != null)
            {
                await PictureTaken(oViolation);
                await PopulateList();

                // The uploader takes it from here; the list shows it uploaded when next populated.
                TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>().TickleUploader();
            }
        }

        /// <summary>
        ///   Called once a picture is in the upload folder.
        /// </summary>
        protected virtual Task PictureTaken(Violation oViolation)
        {
            return Task.CompletedTask;
        }
        #endregion

        /// <summary>
        ///   One row per picture: its image when it is still on the device, and its name.
        /// </summary>
        protected class PictureListAdapter : BaseListCollectionAdapter<string>
        {
            public override int GetItemViewType(int position)
            {
                return Resource.Layout.ranger_violation_picture_item;
            }

            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                Uri oUri = new Uri(this[iPosition]);

                TextView oTextView = oView.FindViewById<TextView>(Resource.Id.ranger_violation_picture_item_name);
                if (oTextView != null)
                {
                    oTextView.Text = (oUri.IsFile ? "Waiting to upload: " : "Uploaded: ") + System.IO.Path.GetFileName(oUri.AbsolutePath);
                }

                ImageView oImageView = oView.FindViewById<ImageView>(Resource.Id.ranger_violation_picture_item_image);
                if ((oImageView != null) && oUri.IsFile)
                {
                    oImageView.SetImageBitmap(BitmapFactory.DecodeFile(oUri.LocalPath));
                }

                return oView;
            }
        }
    }
}
