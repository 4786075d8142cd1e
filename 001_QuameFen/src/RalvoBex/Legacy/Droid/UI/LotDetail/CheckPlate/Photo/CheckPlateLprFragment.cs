/*
 * Camera fragment for the check-plate flow. It runs plate recognition on each captured picture and
 * hands the result to the entry screen through the shared CheckPlateCache. Construction clears the
 * cache and initializes recognition, so each new fragment starts without an earlier result.
 * CustomNewPicture recognizes the saved file, stores the summary and, on a successful read,
 * presses Next after a short pause; Next opens CheckPlateEntryActivity, which reads the cached
 * plate. Every cache write goes through UpdateCache, which reports false when no cache is
 * available.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Lang;
using Android.Net;
using Android.Media;
using Android.Hardware;
using Android.Graphics;
using Java.Nio;
using Android.Runtime;
using RalvoBex.Legacy.Droid.Services.Cache.CheckPlate;
using RalvoBex.Legacy.Droid.UI.Common.CameraLpr.LprResults;
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.UI.LotDetail.CheckPlate.Entry;
using RalvoBex.Legacy.Droid.UI.Common.CameraLpr;
using TinyIoC;
using RalvoBex.Legacy.Droid.Services.Cache;
using AndroidX.Fragment.App;
using System.Runtime.CompilerServices;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.CheckPlate.Photo
{
    public class CheckPlateLprFragment : CameraLprFragment
    {
        public CheckPlateLprFragment()
            : base()
        {
            // The cache is cleared before recognition is set up, so a result left from a previous
            // visit is not shown.
            ResetCache();

            OpenAlprInit();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ranger_pp_layout_lotdetail_checkplate_photo, container, false);
            return view;
        }

        protected async override Task CustomNewPicture(string filename)
        {
            System.Uri oUri = new System.Uri(filename);
            Logger.Trace("[CheckPlateLprFragment:CustomNewPicture] filename=" + filename);

            // Recognition and the follow-up UI work run inside a UI-thread callback. Because the
            // lambda is async, this method returns before recognition finishes.
            Activity.RunOnUiThread(async () =>
            {
                // ** Perform Recognize **
                LprResultSummary lprResultSummary = await OpenAlprRecognize(filename);
                Logger.Trace($"[CheckPlateLprFragment:CustomNewPicture] lprResultSummary={lprResultSummary}");
                // A null summary leaves the cache as it was and does not advance the flow.
                if (lprResultSummary != null)
                {
                    // The summary is cached whatever its status, so the entry screen and a
                    // recreated view both see the latest attempt.
                    SaveLprResultToCache(lprResultSummary);

                    // ** Update Status **
                    if (lprResultSummary.SummaryStatusMode == LprStatusMode.Success)
                    {
                        // Pauses 250 ms before pressing Next.
                        await Task.Delay(TimeSpan.FromMilliseconds(250));

                        Button ctlButton = View?.FindViewById<Button>(Resource.Id.button_Next);
                        // Runs the same handler as a user tap; if the view is gone or has no Next
                        // button, nothing happens.
                        ctlButton?.CallOnClick();
                    }
                }
            });
        }

        protected async override Task CustomOnViewCreated(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[CheckPlateLprFragment:CustomOnViewCreated]");

            // Resolved once here and used below to choose the initial status; it may be null.
            CheckPlateCache checkPlateCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.CheckPlateCache;

            // ** Define Next Click **
            Button button = view.FindViewById<Button>(Resource.Id.button_Next);
            if (button != null)
            {
                // Next always opens the entry screen, even when no recognition result is cached.
                button.Click += new EventHandler(async (sender, e) =>
                {
                    Logger.Trace("[CheckPlateLprFragment:CustomOnViewCreated:Click] Next Clicked!");

                    Intent intent = new Intent(Activity, typeof(CheckPlateEntryActivity));
                    StartActivity(intent);
                });
            }

            // Without a cached summary the status shows the default prompt. Otherwise the stored
            // summary is shown again, for example after the view is recreated.
            if (checkPlateCache?.LprResultSummary == null)
            {
                await UpdateLprStatus(LprStatusMode.Default, "Take Picture for LPR");
            }
            else
            {
                await UpdateLprStatus(checkPlateCache.LprResultSummary);
            }
        }

        /// <summary>
        /// Returns false when no CheckPlateCache is available, because UpdateCache then skips the
        /// action.
        /// </summary>
        private bool ResetCache()
        {
            bool success = false;

            success = UpdateCache((CheckPlateCache checkPlateCache) =>
            {
                // ** Reset Data **
                checkPlateCache.Reset();
            });

            Logger.Trace($"[CheckPlateLprFragment:ResetCache] success={success}");
            return success;
        }

        protected bool SaveLprResultToCache(LprResultSummary lprResultSummary)
        {
            bool success = false;
            // A null summary is not saved, and the method reports false.
            if (lprResultSummary != null)
            {
                success = UpdateLprResultInCache(lprResultSummary);
            }

            Logger.Trace($"[CheckPlateLprFragment:SaveLprResultToCache] success={success}");
            return success;
        }

        private bool UpdateLprResultInCache(LprResultSummary lprResultSummary)
        {
            bool success = false;
            // Reset runs before the assignment, so nothing from an earlier read stays in the cache
            // next to the new summary.
            success = UpdateCache((CheckPlateCache checkPlateCache) =>
            {
                // ** Reset Data **
                checkPlateCache.Reset();

                // ** Save Full Results to Memory to validate **
                checkPlateCache.LprResultSummary = lprResultSummary;
            });

            Logger.Trace($"[CheckPlateLprFragment:UpdateLprResultInCache] success={success}");
            return success;
        }

        /// <summary>
        /// Resolves the cache on each call and runs the action on it. Success means only that a
        /// cache was found, not that the action changed anything.
        /// </summary>
        private bool UpdateCache(Action<CheckPlateCache> action)
        {
            bool success = false;

            CheckPlateCache checkPlateCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.CheckPlateCache;
            if (checkPlateCache != null)
            {
                action?.Invoke(checkPlateCache);
                success = true;
            }

            Logger.Trace($"[CheckPlateLprFragment:UpdateCache] checkPlateCache={checkPlateCache}");
            Logger.Trace($"[CheckPlateLprFragment:UpdateCache] success={success}");
            return success;
        }
    }
}
