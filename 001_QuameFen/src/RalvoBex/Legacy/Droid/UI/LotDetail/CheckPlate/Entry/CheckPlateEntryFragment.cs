/*
 * Check-plate entry form that takes its plate and state values from the shared CheckPlateCache,
 * resolved through TinyIoC, and names CheckPlateResultActivity as the result screen. Both getters
 * use the cache's override-aware accessors and return null when the cache service or its
 * CheckPlateCache is null.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI.DataBinding;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.CheckPlate.Entry;
using TinyIoC;

using static BririDex.Shared.Droid.UI.DataBinding.DataValidator;
using static BririDex.Shared.Droid.UI.DataBinding.DataSpinnerField;
using RalvoBex.Legacy.Droid.UI.LotDetail.CheckPlate.Result;
using QuameFen.Shared.Core.Models.Types;


namespace RalvoBex.Legacy.Droid.UI.LotDetail.CheckPlate.Entry
{
    /// <summary>CheckPlateEntryFragment</summary>
    public class CheckPlateEntryFragment : RangerCheckPlateEntryFragment
    {
        public CheckPlateEntryFragment()
            : base()
        {
            Logger.Trace($"[CheckPlateEntryFragment:ViolationAddFragment]");
        }

        protected override string GetLprLicensePlate()
        {
            // Reads from the same cache that the LPR photo step fills with its recognition result.
            string returnValue = TinyIoCContainer.Current.Resolve<ICacheService>()?.CheckPlateCache?.GetLicenseNumberWithOverride();
            return returnValue;
        }

        /// <summary>GetLprLicenseState</summary>
        protected override string GetLprLicenseState()
        {
            string returnValue = TinyIoCContainer.Current.Resolve<ICacheService>()?.CheckPlateCache?.GetLicenseStateWithOverride();
            return returnValue;
        }

        /// <summary>GetResultActivity</summary>
        protected override Type GetResultActivity()
        {
            // Returns the result screen's type only; this method does not start it.
            return (typeof(CheckPlateResultActivity));
        }
    }
}
