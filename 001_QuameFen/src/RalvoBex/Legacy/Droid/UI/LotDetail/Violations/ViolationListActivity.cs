/*
 * Registers the lot violation list as an Android activity with its title, keyboard panning and
 * self-handled rotation. RangerViolationListActivity supplies its behaviour, and CategoryFragment
 * opens it for ListOption.Violations.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.Violations
{
    using Android.App;
    using Android.Content.PM;
    using Android.Views;

    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;

    [ Activity(
          Label = "@string/ranger_pp_lotdetail_violationlist_activity_title",
          WindowSoftInputMode = SoftInput.AdjustPan,
          ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ViolationListActivity : RangerViolationListActivity
    {
        public ViolationListActivity()
        {
            Logger.Trace("[ViolationListActivity:ViolationListActivity]");
        }
    }
}
