/*
 * Feeds the shared violation add form from ViolationAddCache and writes its outcome back there.
 * The getters read the repeat flag, the plate number and state, and the violation type to
 * preselect. OnComplete resets the add service and records whether the next entry repeats, and
 * with which type. OnReturnToStartingScreen closes the form and brings back the screen stored in
 * ReturnActivity.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.Violations
{
    using System;

    using Android.Content;

    using BririDex.Shared.Core.Diagnostics;

    using RalvoBex.Legacy.Droid.Services.Cache;
    using RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd;

    using QuameFen.Shared.Core.Database.RalvoBex.Violations;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;

    using TinyIoC;

    public class ViolationAddFragment : RangerViolationAddFragment
    {
        public ViolationAddFragment()
        {
            Logger.Trace("[ViolationAddFragment:ViolationAddFragment]");
        }

        /// <summary>
        /// Returns false when the cache service or its ViolationAddCache is missing.
        /// </summary>
        protected override bool GetRepeatMode()
        {
            return TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache?.IsRepeatMode ?? false;
        }

        protected override string GetLprLicensePlate()
        {
            return TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache?.GetLicenseNumberWithOverride();
        }

        protected override string GetLprLicenseState()
        {
            return TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache?.GetLicenseStateWithOverride();
        }

        /// <summary>
        /// OnComplete sets this only in repeat mode, so after a non-repeat completion it is null
        /// and no type is preselected.
        /// </summary>
        protected override ViolationType GetFirstViolationType()
        {
            return TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache?.ViolationType;
        }

        /// <summary>
        /// Finishes this activity, then starts the return screen with ClearTop. If that screen is
        /// already in the back stack, the activities above it are closed and it is brought forward
        /// instead of a new copy being stacked.
        /// </summary>
        protected override void OnReturnToStartingScreen()
        {
            this.Activity.Finish();

            System.Type returnActivity = TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache?.ReturnActivity;

            // Nothing recorded a return screen, so the lot-detail CategoryActivity is used.
            if (returnActivity == null)
            {
                Logger.Trace(
                    "[ViolationAddFragment:OnReturnToStartingScreen] WARNING - Using fallback ReturnActivity");

                // Default Refresh
                returnActivity = typeof(CategoryActivity);
            }

            Logger.Trace(
                $"[ViolationAddFragment:OnReturnToStartingScreen] returnActivity={returnActivity?.Name}");

            Intent intent = new Intent(this.Activity, returnActivity);
            intent.AddFlags(ActivityFlags.ClearTop);
            this.StartActivity(intent);
        }

        /// <summary>
        /// Resets the add service, then writes the repeat settings. For example, isRepeatMode true
        /// with a Parking type stores that type for GetFirstViolationType; isRepeatMode false
        /// stores null.
        /// </summary>
        protected override void OnComplete(bool isRepeatMode, ViolationType violationType)
        {
            // Clean up LPR (also clears the Add Violation form)
            TinyIoCContainer.Current.Resolve<Services.ViolationAdd.IViolationAddService>()?.ResetEverything();

            ViolationAddCache violationAddCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache;
            violationAddCache.IsRepeatMode = isRepeatMode;
            violationAddCache.ViolationType = isRepeatMode ? violationType : null;
        }
    }
}
