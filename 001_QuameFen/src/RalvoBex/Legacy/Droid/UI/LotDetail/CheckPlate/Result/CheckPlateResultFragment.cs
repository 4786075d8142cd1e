/*
 * Connects the shared plate-check result screen to this app's cached state. The plate number and
 * state are read from the CheckPlateCache of the ICacheService resolved from TinyIoC. Choosing to
 * add a violation resets the violation add service, then copies the plate, state and LPR summary
 * into ViolationAddCache and names ViolationAddActivity as the next screen. Both exits lead back
 * to CategoryActivity: Done goes there directly, and the violation form goes there later through
 * the stored ReturnActivity.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.CheckPlate.Result
{
    using System;

    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using BririDex.Shared.Core.Diagnostics;
    using BririDex.Shared.Droid.UI;

    using RalvoBex.Legacy.Droid.Services.Cache;
    using RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd;
    using RalvoBex.Legacy.Droid.Services.ViolationAdd;
    using RalvoBex.Legacy.Droid.UI.LotDetail.Violations;

    using QuameFen.Shared.Common.Extensions;
    using QuameFen.Shared.Core.Extensions;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.CheckPlate.Result;

    using TinyIoC;

    public class CheckPlateResultFragment : RangerCheckPlateResultFragment
    {
        public CheckPlateResultFragment()
        {
            Logger.Trace("[CheckPlateResultFragment:CheckPlateResultFragment]");
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            base.UfInitializeForm(view, savedInstanceState);
            Logger.Trace("[CheckPlateResultFragment:UfInitializeForm]");
        }


        /// <summary>
        /// Returns null when the cache service or its CheckPlateCache cannot be resolved.
        /// </summary>
        protected override string GetLicensePlate()
        {
            return TinyIoCContainer.Current.Resolve<ICacheService>()?.CheckPlateCache?.GetLicenseNumberWithOverride();
        }


        protected override string GetLicenseState()
        {
            return TinyIoCContainer.Current.Resolve<ICacheService>()?.CheckPlateCache?.GetLicenseStateWithOverride();
        }


        /// <summary>
        /// Resets the violation add service first, then fills ViolationAddCache from the
        /// check-plate cache. The add form therefore opens with this plate instead of state from an
        /// earlier entry.
        /// </summary>
        protected override Type PrepareToAddViolationAndGetTargetActivity()
        {
            Logger.Trace("[CheckPlateResultFragment:PrepareToAddViolationAndGetTargetActivity]");

            // Clean up LPR (also clears the Add Violation form)
            IViolationAddService violationAddService = TinyIoCContainer.Current.Resolve<IViolationAddService>();
            violationAddService?.ResetEverything();

            ICacheService cacheService = TinyIoCContainer.Current.Resolve<ICacheService>();
            // The assignments below use violationAddCache without a null check, so the cache
            // service and its ViolationAddCache must be registered.
            ViolationAddCache violationAddCache = cacheService?.ViolationAddCache;
            // ReturnActivity is read by ViolationAddFragment.OnReturnToStartingScreen to decide
            // which screen to bring back after the violation is saved.
            violationAddCache.ReturnActivity = typeof(CategoryActivity);
            violationAddCache.OverrideLicenseNumber = cacheService?.CheckPlateCache.GetLicenseNumberWithOverride();
            violationAddCache.OverrideLicenseState = cacheService?.CheckPlateCache.GetLicenseStateWithOverride();
            violationAddCache.LprResultSummary = cacheService?.CheckPlateCache.LprResultSummary;
            Logger.Trace($"[CheckPlateResultFragment:PrepareToAddViolationAndGetTargetActivity] violationAddCache={violationAddCache.ToDebugJson()}");
            Logger.Trace("[CheckPlateResultFragment:PrepareToAddViolationAndGetTargetActivity] " +
                                             $"violationAddCache.ReturnActivity={violationAddCache?.ReturnActivity?.Name}");

            return typeof(ViolationAddActivity);
        }

        /// <summary>
        /// The Done action returns to the lot-detail category screen.
        /// </summary>
        protected override Type GetDoneTargetActivity()
        {
            return typeof(CategoryActivity);
        }
    }
}
