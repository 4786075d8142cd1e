/*
 * Registers the lot assignment screen as an Android activity with its title, keyboard panning and
 * self-handled rotation. RangerLotAssignmentActivity supplies its behaviour, and CategoryFragment
 * opens it for ListOption.LotAssignment.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.LotAssignment
{
    using Android.App;
    using Android.Content.PM;
    using Android.Views;

    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotAssignment;

    [ Activity(
          Label = "@string/ranger_pp_lotdetail_lotassignment_activity_title",
          WindowSoftInputMode = SoftInput.AdjustPan,
          ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class LotAssignmentActivity : RangerLotAssignmentActivity
    {
        public LotAssignmentActivity()
        {
            Logger.Trace("[LotAssignmentActivity:LotAssignmentActivity]");
        }
    }
}
