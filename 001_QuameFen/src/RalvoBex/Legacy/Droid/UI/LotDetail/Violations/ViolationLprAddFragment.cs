/*
 * Runs the camera LPR step before the violation add form, built on CameraLprFragment. After a
 * picture arrives, CustomNewPicture runs recognition on the UI thread and resets only the LPR part
 * of the violation add service. It then stores any summary in ViolationAddCache and, on success,
 * presses Next itself after a short pause; Next opens ViolationAddActivity. When the view is
 * created, it shows the cached summary if one exists, so returning to this screen restores the
 * last reading. Cache writes go through UpdateCache, which reports false when no ViolationAddCache
 * resolves.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.Violations
{
    using System;
    using System.Threading.Tasks;

    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using BririDex.Shared.Core.Diagnostics;

    using RalvoBex.Legacy.Droid.Services;
    using RalvoBex.Legacy.Droid.Services.Cache;
    using RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd;
    using RalvoBex.Legacy.Droid.Services.ViolationAdd;
    using RalvoBex.Legacy.Droid.UI.Common.CameraLpr;
    using RalvoBex.Legacy.Droid.UI.Common.CameraLpr.LprResults;

    using TinyIoC;

    public class ViolationLprAddFragment : CameraLprFragment
    {
        public ViolationLprAddFragment()
        {
            // Recognizer setup starts at construction, before OnCreateView inflates the layout.
            this.OpenAlprInit();
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment framework adds the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.ViolationLprAdd, container, false);
        }


        protected override async Task CustomNewPicture(string filename)
        {
            Uri file = new Uri(filename);
            Logger.Trace($"[ViolationLprAddFragment:CustomNewPicture] filename={filename}");

            // The async lambda passed to RunOnUiThread runs as fire-and-forget, so
            // CustomNewPicture returns without waiting for recognition or caching to finish.
            this.Activity.RunOnUiThread(async () =>
            {
                // Go!
                LprResultSummary lprResultSummary = await this.OpenAlprRecognize(filename);
                Logger.Trace($"[ViolationLprAddFragment:CustomNewPicture] lprResultSummary={lprResultSummary}");

                IViolationAddService violationAddService = TinyIoCContainer.Current.Resolve<IViolationAddService>();
                // ResetLprOnly runs whether or not recognition produced a summary; a result is
                // saved only when the summary is non-null.
                violationAddService?.ResetLprOnly();

                if (lprResultSummary != null)
                {
                    this.SaveLprResultToCache(lprResultSummary);

                    // Only a Success status advances automatically. Any other status stays on this
                    // screen with its result stored.
                    if (lprResultSummary.SummaryStatusMode == LprStatusMode.Success)
                    {
                        await Task.Delay(TimeSpan.FromMilliseconds(250));
                        // The Next button is clicked in code, which opens the add form. If the
                        // view or the button is gone, nothing happens.
                        this.View?.FindViewById<Button>(Resource.Id.oBtnNext)?.CallOnClick();
                    }
                }
            });
        }


        /// <summary>
        /// Reads the cache before wiring the Next button. The status display depends on whether a
        /// summary is already cached: a null LprResultSummary shows the "Take Picture for LPR"
        /// prompt.
        /// </summary>
        protected override async Task CustomOnViewCreated(View view, Bundle savedInstanceState)
        {
            ViolationAddCache violationAddCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache;

            Button nextButton = view.FindViewById<Button>(Resource.Id.oBtnNext);
            if (nextButton != null)
            {
                // Each click starts a new ViolationAddActivity. This is also the handler that
                // CustomNewPicture triggers through CallOnClick.
                nextButton.Click += async (sender, e) =>
                {
                    Logger.Trace("[ViolationLprAddFragment:OnViewCreated:Click] Next Clicked!");
                    Intent intent = new Intent(this.Activity, typeof(ViolationAddActivity));
                    this.StartActivity(intent);
                };
            }

            if (violationAddCache?.LprResultSummary == null)
            {
                await this.UpdateLprStatus(LprStatusMode.Default, "Take Picture for LPR");
            }
            else
            {
                await this.UpdateLprStatus(violationAddCache.LprResultSummary);
            }
        }


        /// <summary>
        /// Returns false for a null summary without touching the cache; otherwise returns the
        /// result of UpdateLprResultInCache.
        /// </summary>
        protected bool SaveLprResultToCache(LprResultSummary lprResultSummary)
        {
            bool success = false;

            if (lprResultSummary != null)
            {
                success = this.UpdateLprResultInCache(lprResultSummary);
            }

            Logger.Trace($"[ViolationLprAddFragment:SaveLprResultToCache] success={success}");
            return success;
        }


        /// <summary>
        /// Stores null as the summary, so the next CustomOnViewCreated shows the default prompt
        /// instead of a reading.
        /// </summary>
        protected bool ClearLprResultInCache()
        {
            Logger.Trace("[ViolationLprAddFragment:ClearLprResultInCache]");

            return this.UpdateLprResultInCache(null);
        }


        /// <summary>
        /// Used by both save and clear; sets only LprResultSummary and leaves the other cache
        /// fields alone.
        /// </summary>
        private bool UpdateLprResultInCache(LprResultSummary lprResultSummary)
        {
            bool success = false;

            success = this.UpdateCache(violationLprAddCache =>
            {
                violationLprAddCache.LprResultSummary = lprResultSummary;
            });

            Logger.Trace($"[ViolationLprAddFragment:UpdateLprCache] success={success}");
            return success;
        }


        /// <summary>
        /// Resolves the cache on every call. The action runs only when the cache exists, and
        /// success is then true even if the action itself is null.
        /// </summary>
        private bool UpdateCache(Action<ViolationAddCache> action)
        {
            bool success = false;
            ViolationAddCache violationLprAddCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache;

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
