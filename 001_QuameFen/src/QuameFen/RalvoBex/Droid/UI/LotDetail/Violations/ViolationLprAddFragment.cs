/*
 * Camera screen that runs license plate recognition on each new picture and keeps the result in
 * the shared ViolationAddCache. The recognizer is initialized at construction. After each picture,
 * LPR state in IViolationAddService is reset, any result is cached, and a successful read clicks
 * Next after 250 ms, which opens ViolationAddActivity. When the view is created, the status shows
 * a prompt if nothing is cached, or else the cached result, so a returning user sees the last
 * recognition. Every cache write goes through UpdateCache, which reports false when the cache
 * cannot be resolved.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Graphics;
using RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.UI.Common.CameraLpr;
using RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.UI.Common.CameraLpr.LprResults;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using TinyIoC;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.Violations
{
    public class ViolationLprAddFragment : CameraLprFragment
    {
        public ViolationLprAddFragment() : base()
        {
            // Initialization happens at construction, before any view exists, so it is ready for
            // the first picture.
            OpenAlprInit();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.app_screen_pp_violation_lpr_add, container, false);
        }

        /// <summary>
        /// The work runs in an async lambda passed to RunOnUiThread. The returned task therefore
        /// completes before recognition and caching have finished.
        /// </summary>
        protected override async Task CustomNewPicture(string filename)
        {
            Uri uriPhotoFile = new Uri(filename);

            Logger.Trace("[ViolationLprAddFragment:CustomNewPicture] filename=" + filename);

            Activity.RunOnUiThread(async () =>
            {
                 LprResultSummary lprResultSummary = await OpenAlprRecognize(filename);
                 Logger.Trace($"[ViolationLprAddFragment:CustomNewPicture] lprResultSummary={lprResultSummary}");

                 // ResetLprOnly runs whatever recognition returned, and before the new result is
                 // cached. A null result still clears the earlier LPR state.
                 TinyIoCContainer.Current.Resolve<IViolationAddService>()?.ResetLprOnly();

                 if (lprResultSummary != null)
                 {
                     SaveLprResultToCache(lprResultSummary);
                     // Only a Success status advances on its own. Other statuses are cached, and
                     // the user has to press Next.
                     if (lprResultSummary.SummaryStatusMode == LprStatusMode.Success)
                     {
                         // On a successful recognition, proceed to the next step after 0.25 second
                         await Task.Delay(TimeSpan.FromMilliseconds(250));
                         
                         // View can be gone if the user left during the delay; then no button is
                         // found and nothing is clicked.
                         var nextButton = View?.FindViewById<Button>(Resource.Id.buttonNext);
                         nextButton?.CallOnClick();
                     }
                 }
            });
        }

        /// <summary>
        /// The cache is read once here to choose the initial status text.
        /// </summary>
        protected override async Task CustomOnViewCreated(View view, Bundle savedInstanceState)
        {
            var violationLprAddCache = TinyIoC.TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache;

            var btnNext = view.FindViewById<Button>(Resource.Id.buttonNext);
            if (btnNext != null)
            {
                // StartActivity does not finish this fragment's activity, so going back from the
                // add screen returns here.
                btnNext.Click += async (sender, e) =>
                {
                    Logger.Trace("[ViolationLprAddFragment:OnViewCreated:Click] Next Clicked!");
                                        
                    var nextIntent = new Intent(Activity, typeof(ViolationAddActivity));
                    StartActivity(nextIntent);
                };
            }


            // A missing cache service or cache also counts as no result and shows the prompt.
            if (violationLprAddCache?.LprResultSummary == null)
            {
                await UpdateLprStatus(LprStatusMode.Default, "Take Picture for LPR");
            }
            else
            {
                await UpdateLprStatus(violationLprAddCache.LprResultSummary);
            }
        }
        
        
        
        /// <summary>
        /// A null summary returns false and leaves the cache untouched. Clearing a cached result
        /// needs ClearLprResultInCache.
        /// </summary>
        protected bool SaveLprResultToCache(LprResultSummary lprResultSummary)
        {
            bool success = false;

            if (lprResultSummary != null)
            {
                success = UpdateLprResultInCache(lprResultSummary);
            }

            Logger.Trace($"[ViolationLprAddFragment:SaveLprResultToCache] success={success}");

            return success;
        }
        
        protected bool ClearLprResultInCache()
        {
            Logger.Trace($"[ViolationLprAddFragment:ClearLprResultInCache]");
            
            // Writes null on purpose, unlike SaveLprResultToCache, which refuses a null summary.
            return UpdateLprResultInCache(null);
        }

        private bool UpdateLprResultInCache(LprResultSummary lprResultSummary)
        {
            var success = false;

            success = UpdateCache(violationLprAddCache =>
            {
                violationLprAddCache.LprResultSummary = lprResultSummary;
            });

            Logger.Trace($"[ViolationLprAddFragment:UpdateLprCache] success={success}");
            
            return success;
        }
        
        /// <summary>
        /// Resolves the cache anew on each call. Success only means the cache existed; a null
        /// action still returns true.
        /// </summary>
        private bool UpdateCache(Action<ViolationAddCache> action)
        {
            var success = false;

            var violationLprAddCache = TinyIoC.TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache;
            if (violationLprAddCache != null)
            {
                action?.Invoke(violationLprAddCache);
                success = true;
            }
            
            Logger.Trace($"[ViolationLprAddFragment:UpdateCache] violationLprAddCache={violationLprAddCache}");
            Logger.Trace($"[ViolationLprAddFragment:UpdateCache] success={success}");

            return success;
        }
    }
}
