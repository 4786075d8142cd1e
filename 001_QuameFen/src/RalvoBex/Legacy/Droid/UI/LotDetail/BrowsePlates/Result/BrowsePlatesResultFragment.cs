/*
 * Connects the shared plate-result fragment to this app's services. The plate and state come from
 * the check-plate cache, resolved through TinyIoC. Adding a violation first resets the
 * violation-add service, then fills the add cache with the plate, state, plate-recognition summary
 * and a return to CategoryActivity, and finally returns ViolationAddActivity. Done also leads to
 * CategoryActivity.
 */
using System;
using Android.OS;
using Android.Views;
using TinyIoC;
using RalvoBex.Legacy.Droid.UI.LotDetail.Violations;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.BrowsePlates.Result;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.BrowsePlates.Result
{
    public class BrowsePlatesResultFragment : RangerBrowsePlatesResultFragment
    {
        public override void UfInitializeForm(View view, Android.OS.Bundle savedInstanceState)
        {
            base.UfInitializeForm(view, savedInstanceState);
        }

        /// <summary>
        /// Returns null when the cache service or its check-plate cache cannot be resolved.
        /// </summary>
        protected override string GetLicensePlate()
        {
            var cacheService = TinyIoCContainer.Current.Resolve<ICacheService>();

            return cacheService?.CheckPlateCache?.GetLicenseNumberWithOverride();
        }

        protected override string GetLicenseState()
        {
            var cacheService = TinyIoCContainer.Current.Resolve<ICacheService>();

            return cacheService?.CheckPlateCache?.GetLicenseStateWithOverride();
        }

        /// <summary>
        /// The add service is reset before the add cache is filled. The override plate and state
        /// are read from the check-plate cache through the same override-aware getters used by
        /// GetLicensePlate and GetLicenseState.
        /// </summary>
        protected override Type PrepareToAddViolationAndGetTargetActivity()
        {
            var oViolationAddService = TinyIoCContainer.Current.Resolve<IViolationAddService>();
            oViolationAddService?.ResetEverything();

            var oCacheService = TinyIoCContainer.Current.Resolve<ICacheService>();
            var violationAddCache = oCacheService?.ViolationAddCache;
            violationAddCache.ReturnActivity = typeof(CategoryActivity);
            violationAddCache.OverrideLicenseNumber = oCacheService?.CheckPlateCache.GetLicenseNumberWithOverride();
            violationAddCache.OverrideLicenseState = oCacheService?.CheckPlateCache.GetLicenseStateWithOverride();
            violationAddCache.LprResultSummary = oCacheService?.CheckPlateCache.LprResultSummary;

            return typeof(ViolationAddActivity);
        }

        protected override Type GetDoneTargetActivity()
        {
            return typeof(CategoryActivity);
        }
    }
}
