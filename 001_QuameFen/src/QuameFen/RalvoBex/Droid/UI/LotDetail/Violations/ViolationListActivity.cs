/*
 * Declares the Android activity for the lot detail violation list. It inherits everything from
 * RangerViolationListActivity. Because of the attribute, rotation and screen-size changes are
 * handled by the activity instead of recreating it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.Violations
{
    [Activity(Label = "@string/ranger_pp_lotdetail_violationlist_activity_title"
              , WindowSoftInputMode = SoftInput.AdjustResize
              , ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ViolationListActivity : RangerViolationListActivity
    {
        public ViolationListActivity()
        {
            Logger.Trace("[ViolationListActivity:ViolationListActivity]");
        }
    }
}
