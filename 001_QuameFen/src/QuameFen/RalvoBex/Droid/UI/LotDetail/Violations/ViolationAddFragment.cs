/*
 * Adapts the shared add-violation fragment to this app by reading its inputs from the
 * ViolationAddCache held by the ICacheService in the TinyIoC container: repeat mode, the plate and
 * state of the last LPR result, and the violation type to preselect. On completion it resets the
 * violation-add service and writes the repeat settings back into that cache for the next pass.
 * Returning finishes the current activity and brings up the cached return activity.
 */
using BririDex.Shared.Core.Diagnostics;
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using BririDex.Shared.Droid.Integration;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Models.RalvoBex.Account;
using QuameFen.Shared.Core.Models.RalvoBex.Common;
using QuameFen.Shared.Core.Models.RalvoBex.LotDetail.Violations.ViolationTypes;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Utilities.RalvoBex.Common;
using QuameFen.Shared.Core.Utilities.RalvoBex.OfflineThreshold;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using TinyIoC;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.Violations
{
    public class ViolationAddFragment : RangerViolationAddFragment
    {
        public ViolationAddFragment() : base()
        {
            Logger.Trace("[ViolationAddFragment:ViolationAddFragment]");
        }

        /// <summary>
        /// Comparing with true makes a missing service, cache or flag all read as false.
        /// </summary>
        protected override bool GetRepeatMode()
        {
            return TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache?.IsRepeatMode == true;
        }
        
        /// <summary>
        /// Returns null when no LPR result is cached, so the plate field gets no value from the
        /// camera step.
        /// </summary>
        protected override string GetLprLicensePlate()
        {
            return TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache?.LprResultSummary?.License;
        }
        
        protected override string GetLprLicenseState()
        {
            return TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache?.LprResultSummary?.LicenseState;
        }

        /// <summary>
        /// Non-null only after OnComplete stored a type in repeat mode.
        /// </summary>
        protected override ViolationType GetFirstViolationType()
        {
            return TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache?.ViolationType;
        }

        /// <summary>
        /// The current activity is finished before the return activity is started. ClearTop brings
        /// an existing instance of that activity to the top and removes the activities above it.
        /// </summary>
        protected override void OnReturnToStartingScreen()
        {
            Activity.Finish();
                
            Type returnActivity = TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache?.ReturnActivity;
            if (returnActivity == null)
            {
                Logger.Trace("[ViolationAddFragment:OnReturnToStartingScreen] WARNING - Using fallback ReturnActivity");

                // Used when the cache has no ReturnActivity, or when the service or cache cannot
                // be resolved.
                returnActivity = typeof(CategoryActivity);
            }

            Logger.Trace("[ViolationAddFragment:OnReturnToStartingScreen] returnActivity=" + returnActivity?.Name);
                
            var intent = new Intent(Activity, returnActivity);
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
        }
        
        /// <summary>
        /// The cache values are written after ResetEverything, so they are the last values stored
        /// before the next screen reads them.
        /// </summary>
        protected override void OnComplete(bool isRepeatMode, ViolationType violationType)
        {
            TinyIoCContainer.Current.Resolve<IViolationAddService>()?.ResetEverything();
                
            var violationLprAddCache = TinyIoC.TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache;
            
            violationLprAddCache.IsRepeatMode = isRepeatMode;
            // Example: isRepeatMode false stores null, so the next GetFirstViolationType returns
            // null and no type is preselected.
            violationLprAddCache.ViolationType = isRepeatMode ? violationType : null;
        }
    }
}
