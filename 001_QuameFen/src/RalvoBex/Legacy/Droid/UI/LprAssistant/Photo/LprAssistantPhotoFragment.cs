/*
 * Camera screen of the LPR Assistant, built on CameraLprFragment. Each new picture is added to a
 * RecyclerView adapter, and only the first one is run through OpenAlpr automatically. The result
 * and the picture's position are written to LprAssistantCache. A popup on each picture can remove
 * it or re-run recognition, and LprImageIndex is kept pointing at the same picture. Next resizes,
 * compresses and Base64-encodes every picture into the cache, then opens the entry activity that
 * reads it. All cache writes go through UpdateCache, which does nothing when the cache cannot be
 * resolved.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.Cache.LprAssistant;
using RalvoBex.Legacy.Droid.UI.Common.CameraLpr;
using RalvoBex.Legacy.Droid.UI.Common.CameraLpr.LprResults;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Extensions;
using Shared.Core.BririDex.Shared.Core.Utilities;
using Android.Content.Res;
using BririDex.Shared.Core.Settings;
using TinyIoC;
using RalvoBex.Legacy.Droid.UI.LprAssistant.Entry;
using Android.Content;

namespace RalvoBex.Legacy.Droid.UI.LprAssistant.Photo
{
    /// <summary>
    /// Camera screen of the LPR Assistant. The picture list and the LPR result are held in
    /// LprAssistantCache, not in the fragment, so they outlive an orientation change. Note that
    /// a fresh start (not a recreation) clears the cached LPR result in OnCreate.
    /// </summary>
    public class LprAssistantPhotoFragment : CameraLprFragment
    {
        // region Construction and Finalization

        /// <summary>
        /// Constructs this instance
        /// </summary>
        public LprAssistantPhotoFragment()
        {
            // Init OpenAlpr
            OpenAlprInit();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (savedInstanceState == null)
            {
                // Clear cached LPR Result since we are starting over
                // (an LPR Result can exist from a Quick Capture or Standard Collection)
                // (but LPR Assistant doesn't do those other modes)
                ClearLprResultInCache();
            }
        }

        /// <summary>
        /// Creates the fragment's view
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout must contain pictures_view and btnNext, which CustomOnViewCreated looks
            // up.
            return inflater.Inflate(Resource.Layout.lpr_assistant_photo, container, false);
        }

        // region Virtual Methods

        /// <summary>
        /// This is where custom takes place
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        protected override async Task CustomNewPicture(string filename)
        {
            new Uri(filename);

            // Adapter changes and notifications must happen on the UI thread, and the camera
            // callback is not assumed to run there.
            Activity.RunOnUiThread(async () =>
            {
                mPictureAdapter.Items.Add(filename.ToString());
                mPictureAdapter.NotifyDataSetChanged();

                // A count of 1 means this is the first picture, so only it is recognized
                // automatically. For example, after three shots the cache holds picture 0's
                // result, and the others can be processed from the popup.
                if (mPictureAdapter.Items.Count == 1)
                {
                    // This is first image
                    var imageIndex = 0;
                    var lprResultSummary = await OpenAlprRecognize(filename);
                    // A null recognition result leaves the cache untouched, because
                    // SaveLprResultToCache ignores null.
                    SaveLprResultToCache(lprResultSummary, imageIndex);
                }
            });
        }

        /// <summary>
        /// Points at the same adapter instance that is stored in the cache, so edits here are what
        /// a later view creation reuses.
        /// </summary>
        private PictureAdapter mPictureAdapter;

        protected override async Task CustomOnViewCreated(View view, Bundle savedInstanceState)
        {
            var picturesView = view.FindViewById<RecyclerView>(Resource.Id.pictures_view);
            // In portrait the picture strip scrolls horizontally, and in landscape it scrolls
            // vertically.
            if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
            {
                var manager = new LinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false);
                picturesView.SetLayoutManager(manager);
            }
            else
            {
                var manager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
                picturesView.SetLayoutManager(manager);
            }

            // Only create PictureAdapter if necessary
            // This way pictures persist for orientation change
            var lprAssistantCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache;
            // The first view creation stores a new adapter in the cache, and later view creations
            // pick that adapter up again.
            if (lprAssistantCache?.PictureAdapter == null)
            {
                Logger.Trace("[LprAssistantPhotoFragment.Custom:CustomOnViewCreated] CREATE PictureAdapter");
                mPictureAdapter = new PictureAdapter(PictureAdapter_ItemClick);
                lprAssistantCache.PictureAdapter = mPictureAdapter;
            }
            else
            {
                Logger.Trace("[LprAssistantPhotoFragment.Custom:CustomOnViewCreated] REUSE PictureAdapter");
                mPictureAdapter = lprAssistantCache.PictureAdapter;
                // A reused adapter still holds the click handler of the fragment that created it,
                // so it is re-pointed to this instance.
                mPictureAdapter.SetItemClickedHandler(PictureAdapter_ItemClick);
            }
            picturesView.SetAdapter(mPictureAdapter);

            var btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            if (btnNext != null)
            {
                // The pictures are encoded into the cache before the entry activity starts,
                // because the entry form reads EncodedImages when it saves.
                btnNext.Click += async (sender, e) =>
                {
                    await SaveEncodedImagesToCache();
                    var intent = new Intent(Activity, typeof(LprAssistantEntryActivity));
                    StartActivity(intent);
                };
            }

            // Prepare form
            if (lprAssistantCache?.LprResultSummary == null)
            {
                await UpdateLprStatus(LprStatusMode.Default, "Take Picture for LPR");
            }
            else
            {
                await UpdateLprStatus(lprAssistantCache.LprResultSummary);
            }
        }

        // region LPR Pictures (RecyclerView)

        public async void PictureAdapter_ItemClick(object sender, EventArgs e)
        {
            Logger.Trace("[LprAssistantPhotoFragment.Custom:PictureAdapter_ItemClick]");

            // The item view's Tag holds its adapter position. It is captured here and used later
            // by the menu handler.
            var position = (int)((View)sender).Tag;
            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:PictureAdapter_ItemClick] position={0}", position));
            PopupMenu popup = null;
            var itemView = (View)sender;
            if (itemView != null)
            {
                var imageView = itemView.FindViewById<ImageView>(Resource.Id.pictureView);
                var textView = itemView.FindViewById<TextView>(Resource.Id.pictureHint);
                // The popup is anchored to the picture's image view.
                popup = new PopupMenu(Activity, imageView);
            }
            popup.Inflate(Resource.Menu.lpr_assistant_popup_menu);
            popup.MenuItemClick += async (s1, arg1) =>
            {
                Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:PictureAdapter_ItemClick] {0} selected", arg1?.Item?.TitleFormatted));
                if (arg1.Item.ItemId == Resource.Id.lpr_image_remove)
                {
                    // Is this image selected for LPR?
                    var lprImageIndex = TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache?.LprImageIndex ?? -1;
                    // This keeps LprImageIndex on the same picture. For example, with pictures
                    // [a,b,c] and index 2: removing a moves the index to 1, still c; removing c
                    // clears the result to -1; removing b with index 0 changes nothing. An index
                    // of -1 is never affected.
                    if (position == lprImageIndex)
                    {
                        // Clear LPR when this image is selected for LPR
                        ClearLprResultInCache();
                        await UpdateLprStatus(LprStatusMode.Default, "No LPR");
                    }
                    else if (position < lprImageIndex)
                    {
                        // An earlier image goes, so the image selected for LPR moves down by one
                        UpdateCache(lprAssistantCache => lprAssistantCache.LprImageIndex--);
                    }

                    // Remove the image
                    mPictureAdapter.Items.RemoveAt(position);
                    mPictureAdapter.NotifyItemRemoved(position);
                    mPictureAdapter.NotifyDataSetChanged();
                }
                else if (arg1.Item.ItemId == Resource.Id.lpr_image_process_lpr)
                {
                    // Re-runs recognition on the chosen picture. A non-null result replaces any
                    // earlier one and makes this position the LprImageIndex.
                    var lprResultSummary = await OpenAlprRecognize(mPictureAdapter.Items[position]);
                    SaveLprResultToCache(lprResultSummary, position);
                }
            };
            popup.Show();
        }

        // LPR Result

        protected bool SaveLprResultToCache(LprResultSummary lprResultSummary, int lprImageIndex)
        {
            // Returns false when there is no result or no cache. In both cases the cached values
            // stay as they were.
            var cached = false;

            if (lprResultSummary != null)
            {
                cached = UpdateLprResultInCache(lprResultSummary, lprImageIndex);
            }

            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:SaveLprResultToCache] success={0}", cached));

            return cached;
        }

        protected bool ClearLprResultInCache()
        {
            Logger.Trace("[LprAssistantPhotoFragment.Custom:ClearLprResultInCache]");
            // -1 marks that no picture is chosen for LPR, and the position checks in the remove
            // handler rely on that value.
            return UpdateLprResultInCache(null, -1);
        }

        /// <summary>
        /// Result and index are written in one cache update, so they always change together.
        /// </summary>
        private bool UpdateLprResultInCache(LprResultSummary lprResultSummary, int lprImageIndex)
        {
            var updated = false;

            updated = UpdateCache(lprAssistantCache =>
            {
                lprAssistantCache.LprResultSummary = lprResultSummary;
                lprAssistantCache.LprImageIndex = lprImageIndex;
            });

            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:UpdateLprCache] success={0}", updated));

            return updated;
        }

        // Supplemental Data

        public async Task<bool> SaveEncodedImagesToCache()
        {
            // Returns false only when the cache could not be resolved. An empty picture list still
            // stores an empty list and returns true.
            var success = false;

            // Convert images to Base64 encoded strings
            var images = new List<string>();
            var combinedLength = 0;

            var settingsManager = new SettingsManager();
            settingsManager.Dump();

            // Max Pixels Dimension Height or Width
            int.TryParse(settingsManager.GetString(Activity.GetString(Resource.String.preference_image_quality_limit)), out var prefMinDimension);
            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] RAW prefMinDimension={0}", prefMinDimension));
            if (prefMinDimension <= 0)
            {
                prefMinDimension = 500;
            }
            prefMinDimension = Math.Clamp(prefMinDimension, 50, 10000);

            // Quality percentage JPEG image
            int.TryParse(settingsManager.GetString(Activity.GetString(Resource.String.preference_image_quality_percentage)), out var prefQualityPercentage);
            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] RAW prefQualityPercentage={0}", prefQualityPercentage));
            if (prefQualityPercentage <= 0)
            {
                prefQualityPercentage = 50;
            }
            prefQualityPercentage = Math.Clamp(prefQualityPercentage, 1, 100);

            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] prefMinDimension={0}, prefQualityPercentage={1}", prefMinDimension, prefQualityPercentage));

            // Without an adapter the list stays empty, and that empty list still replaces any
            // earlier encoded images.
            if (mPictureAdapter != null)
            {
                foreach (var item in mPictureAdapter.Items)
                {
                    if (item != null)
                    {
                        // The same limit is passed for width and height. Pictures whose encoding
                        // is blank are left out of the list.
                        var encodedImage = BitmapUtilities.LoadAndRotateAndResampleBitmap(item, prefMinDimension, prefMinDimension).CompressToJpg(prefQualityPercentage).EncodeToBase64();
                        if (!string.IsNullOrWhiteSpace(encodedImage))
                        {
                            images.Add(encodedImage);

                            var length = encodedImage.Length;
                            // combinedLength is used only in the trace output.
                            combinedLength += length;
                            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] images[{0}].Length={1:N0}", images.Count - 1, length));
                        }
                    }
                }
            }

            // Replaces the whole list each time, so pressing Next twice does not duplicate the
            // images.
            success = UpdateCache(lprAssistantCache =>
            {
                lprAssistantCache.EncodedImages = images;
            });

            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] images?.Count={0}", images?.Count));
            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] combinedLength={0:N0}", combinedLength));
            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:SaveEncodedImagesToCache] success={0}", success));

            return success;
        }

        // Cache

        private bool UpdateCache(Action<LprAssistantCache> action)
        {
            var updated = false;

            var lprAssistantCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache;
            if (lprAssistantCache != null)
            {
                action?.Invoke(lprAssistantCache);
                updated = true;
            }

            Logger.Trace(string.Format("[LprAssistantPhotoFragment.Custom:UpdateCache] success={0}", updated));

            return updated;
        }
    }
}
