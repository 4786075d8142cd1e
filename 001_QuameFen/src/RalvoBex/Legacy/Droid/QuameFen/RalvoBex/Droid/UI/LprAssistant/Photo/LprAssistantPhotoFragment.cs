/*
 * Lets the user take several photos for the LPR assistant, runs plate recognition on one of them,
 * and keeps the photo list and result in the shared LprAssistantCache. A photo added to an empty
 * list is recognized automatically. Tapping a photo opens a menu to delete it or recognize it
 * instead, and the cached LprImageIndex is kept pointing at the recognized photo as items are
 * removed. The PictureAdapter is stored in the cache so the list outlives this fragment instance.
 * Accept encodes every photo into the cache, then opens LprAssistantEntryActivity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Settings;
using RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.UI.Common.CameraLpr;
using RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.UI.Common.CameraLpr.LprResults;
using RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.UI.LprAssistant.Entry;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.Cache.LprAssistant;
using QuameFen.Shared.Core.Extensions;
using TinyIoC;
using Math = System.Math;

namespace RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.UI.LprAssistant.Photo
{
    public class LprAssistantPhotoFragment : CameraLprFragment
    {
        /// <summary>
        /// After CustomOnViewCreated this is the same instance as LprAssistantCache.PictureAdapter;
        /// its Items hold the photo file names in display order.
        /// </summary>
        private PictureAdapter mPictureAdapter;

        /// <summary>
        /// A new fragment with no kept photo list starts with no LPR result (null summary, index -1)
        /// before OpenAlprInit is called.
        /// </summary>
        public LprAssistantPhotoFragment()
        {
            // An adapter already in the cache means a session is in progress, so its result is
            // kept; otherwise any leftover result is cleared.
            if (TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache?.PictureAdapter == null)
            {
                ClearLprResultInCache();
            }
            OpenAlprInit();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.lpr_assistant_photo_fragment, container, false);
        }

        protected override async Task CustomNewPicture(string filename)
        {
            var uri = new Uri(filename);
            // The adapter update and recognition run on the UI thread; the returned task completes
            // without waiting for them.
            Activity.RunOnUiThread(async () =>
            {
                mPictureAdapter.Items.Add(filename.ToString());
                mPictureAdapter.NotifyDataSetChanged();

                // A count of 1 means the list was empty before this photo, so this photo becomes
                // the recognized image at index 0. Later photos are only listed until the user
                // picks Edit on one.
                if (mPictureAdapter.Items.Count == 1)
                {
                    const int imageIndex = 0;
                    var lprResultSummary = await OpenAlprRecognize(filename);
                    SaveLprResultToCache(lprResultSummary, imageIndex);
                }
            });
        }

        protected override async Task CustomOnViewCreated(View view, Bundle savedInstanceState)
        {
            var picturesView = view.FindViewById<RecyclerView>(Resource.Id.picturesView);

            // Portrait lays the thumbnails out in a horizontal row; any other orientation lays
            // them out in a vertical column.
            if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
            {
                var layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false);
                picturesView.SetLayoutManager(layoutManager);
            }
            else
            {
                var layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
                picturesView.SetLayoutManager(layoutManager);
            }

            var lpAssistantCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache;
            // Storing a new adapter in the cache lets a later instance of this fragment reuse the
            // same photo list. A reused adapter gets its click handler rebound to this instance,
            // so menu actions act on this fragment.
            if (lpAssistantCache?.PictureAdapter == null)
            {
                Logger.Trace("[LprAssistantPhotoFragment.Custom:CustomOnViewCreated] CREATE PictureAdapter");
                mPictureAdapter = new PictureAdapter(PictureAdapter_ItemClick);
                lpAssistantCache.PictureAdapter = mPictureAdapter;
            }
            else
            {
                Logger.Trace("[LprAssistantPhotoFragment.Custom:CustomOnViewCreated] REUSE PictureAdapter");
                mPictureAdapter = lpAssistantCache.PictureAdapter;
                mPictureAdapter.SetItemClickedHandler(PictureAdapter_ItemClick);
            }
            picturesView.SetAdapter(mPictureAdapter);

            var btnAccept = view.FindViewById<Button>(Resource.Id.btnAccept);
            if (btnAccept != null)
            {
                // Encoding finishes before the entry screen starts, since the entry fragment reads
                // EncodedImages from the cache when saving; the returned flag is ignored.
                btnAccept.Click += async delegate
                {
                    var _ = await SaveEncodedImagesToCache();

                    Intent intent = new Intent(Activity, typeof(LprAssistantEntryActivity));
                    StartActivity(intent);
                };
            }
            
            // The status line shows the cached result when one exists; otherwise it shows a
            // prompt.
            if (lpAssistantCache?.LprResultSummary == null)
            {
                await UpdateLprStatus(LprStatusMode.Default, "Take Picture for LPR");
            }
            else
            {
                await UpdateLprStatus(lpAssistantCache.LprResultSummary);
            }
        }

        /// <summary>
        /// https://developer.android.com/guide/topics/ui/menus
        /// </summary>
        public async void PictureAdapter_ItemClick(object sender, System.EventArgs e)
        {
            Logger.Trace("[LprAssistantPhotoFragment.Custom:PictureAdapter_ItemClick]");

            // The click handler relies on the adapter storing each item's position as a boxed int
            // in the clicked view's Tag.
            var position     = (int) ((View) sender).Tag;
            Logger.Trace($"[LprAssistantPhotoFragment.Custom:PictureAdapter_ItemClick] position={position}");

            var v            = (View) sender;
            var pictureView  = v.FindViewById<ImageView>(Resource.Id.pictureView);
            var lprResultsView = v.FindViewById<TextView>(Resource.Id.lprResultsView);

            PopupMenu popupMenu = new PopupMenu(Activity, pictureView);
            popupMenu.Inflate(Resource.Menu.lpr_assistant_image_context_menu);
            popupMenu.MenuItemClick += async (s1, arg1) =>
            {
                Logger.Trace($"[LprAssistantPhotoFragment.Custom:PictureAdapter_ItemClick] {arg1?.Item?.TitleFormatted} selected");

                if (arg1.Item.ItemId == Resource.Id.delete)
                {
                    // If the current LPR result is the one being deleted, make sure to clear the LPR result
                    var lpAssistantCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache;
                    var lprImageIndex    = lpAssistantCache?.LprImageIndex ?? (-1);
                    // Deleting the recognized photo clears the result. Deleting an earlier one
                    // shifts the index down so it still names the same photo; for example, index 3
                    // becomes 2 when position 1 is deleted. Deleting a later one leaves the index
                    // unchanged.
                    if (position == lprImageIndex)
                    {
                        ClearLprResultInCache();
                        await UpdateLprStatus(LprStatusMode.Default, "No LPR");
                    }
                    else if (position < lprImageIndex)
                    {
                        UpdateLprResultInCache(lpAssistantCache?.LprResultSummary, lprImageIndex - 1);
                    }

                    // The removal comes after the index adjustment, which compares positions as
                    // they were before removal.
                    mPictureAdapter.Items.RemoveAt(position);
                    mPictureAdapter.NotifyItemRemoved(position);
                    mPictureAdapter.NotifyDataSetChanged();
                }
                else if (arg1.Item.ItemId == Resource.Id.edit)
                {
                    // Edit re-runs recognition on the chosen photo and, if a result comes back,
                    // makes that photo the recognized one.
                    var pictureFile = mPictureAdapter.Items[position];
                    var lprResultSummary = await OpenAlprRecognize(pictureFile);

                    SaveLprResultToCache(lprResultSummary, position);
                }
            };
            popupMenu.Show();
        }

        /// <summary>
        /// A null recognition result leaves the cache unchanged and returns false, so a failed Edit
        /// keeps the earlier result.
        /// </summary>
        protected bool SaveLprResultToCache(LprResultSummary lprResultSummary, int lprImageIndex)
        {
            bool success = false;

            if (lprResultSummary != null)
            {
                success = UpdateLprResultInCache(lprResultSummary, lprImageIndex);
            }

            Logger.Trace($"[LprAssistantPhotoFragment.Custom:SaveLprResultToCache] success={success}");
            return success;
        }
        
        protected bool ClearLprResultInCache()
        {
            Logger.Trace("[LprAssistantPhotoFragment.Custom:ClearLprResultInCache]");
            return UpdateLprResultInCache(null, (-1));
        }

        /// <summary>
        /// Summary and index are written as a pair through UpdateCache; false means there was no
        /// cache to write to.
        /// </summary>
        private bool UpdateLprResultInCache(LprResultSummary lprResultSummary, int lprImageIndex)
        {
            bool success = false;

            success = UpdateCache(lprAssistantCache =>
            {
                lprAssistantCache.LprResultSummary = lprResultSummary;
                lprAssistantCache.LprImageIndex    = lprImageIndex;
            });

            Logger.Trace($"[LprAssistantPhotoFragment.Custom:UpdateLprCache] success={success}");
            return success;
        }

        public async Task<bool> SaveEncodedImagesToCache()
        {
            bool                   success        = false;
            List<string>           images         = new List<string>();
            int                    combinedLength = 0;

            var settingsManager = new SettingsManager();
            settingsManager.Dump();
            // An unset or non-numeric setting leaves 0 after TryParse, which falls back to 500.
            // The value is then clamped to 50..10000; for example "20" becomes 50 and "20000"
            // becomes 10000.
            int.TryParse(settingsManager.GetString(Activity.GetString(Resource.String.pref_lpr_config__min_dimension)), out var prefMinDimension);
            Logger.Trace($"[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] RAW prefMinDimension={prefMinDimension}");
            if (prefMinDimension <= 0)
            {
                prefMinDimension = (500);
            }
            prefMinDimension = Math.Clamp(prefMinDimension, 50, 10000);
            // Quality follows the same pattern: zero or negative becomes 50, then the value is
            // clamped to 1..100; for example "150" becomes 100.
            int.TryParse(settingsManager.GetString(Activity.GetString(Resource.String.pref_lpr_config__quality_percentage)), out var prefQualityPercentage);
            Logger.Trace($"[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] RAW prefQualityPercentage={prefQualityPercentage}");
            if (prefQualityPercentage <= 0)
            {
                prefQualityPercentage = (50);
            }
            prefQualityPercentage = Math.Clamp(prefQualityPercentage, 1, 100);

            Logger.Trace($"[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] prefMinDimension={prefMinDimension}, prefQualityPercentage={prefQualityPercentage}");

            // Loop through each picture taken and encode into Base64 to send to the server
            if (mPictureAdapter != null)
            {
                foreach (var item in mPictureAdapter.Items)
                {
                    // Null entries are skipped, and so are photos whose encoding yields blank
                    // text, so images can be shorter than the photo list.
                    if (item != null)
                    {
                        // Each photo is loaded, rotated and resampled with prefMinDimension as
                        // both dimension arguments, compressed to JPEG at the chosen quality, and
                        // turned into Base64 text for the server request.
                        var lEncodedString = Shared.Core.BririDex.Shared.Core.Utilities.BitmapUtilities.LoadAndRotateAndResampleBitmap(item, prefMinDimension, prefMinDimension).CompressToJpg(prefQualityPercentage).EncodeToBase64();
                        if (!string.IsNullOrWhiteSpace(lEncodedString))
                        {
                            images.Add(lEncodedString);
                            var lEncodedStringLength = lEncodedString.Length;
                            // combinedLength only feeds the log lines below.
                            combinedLength += lEncodedStringLength;
                            Logger.Trace($"[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] images[{images.Count - 1}].Length={lEncodedStringLength:N0}");
                        }
                    }
                }
            }

            // The new list replaces any earlier EncodedImages as a whole, so photos deleted since
            // the last Accept are not sent.
            success = UpdateCache(lprAssistantCache =>
            {
                lprAssistantCache.EncodedImages = images;
            });

            Logger.Trace($"[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] images?.Count={images?.Count}");
            Logger.Trace($"[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] combinedLength={combinedLength:N0}");
            Logger.Trace($"[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] success={success}");

            return success;
        }

        private bool UpdateCache(Action<LprAssistantCache> action)
        {
            bool success = false;

            // The cache is resolved on each call. When the cache service or its LprAssistantCache
            // is missing, the action is not run and false is returned.
            var lprAssistantCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache;
            if (lprAssistantCache != null)
            {
                action?.Invoke(lprAssistantCache);
                success = true;
            }

            Logger.Trace($"[LprAssistantPhotoFragment.Custom:UpdateCache] success={success}");
            return success;
        }
    }
}
