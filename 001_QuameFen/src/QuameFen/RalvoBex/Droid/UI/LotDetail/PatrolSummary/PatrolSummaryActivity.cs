/*
 * Declares the Android activity for the lot detail patrol-summary screen. All behaviour comes from
 * RangerPatrolSummaryActivity, and the activity handles rotation and screen-size changes itself
 * rather than being recreated.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolSummary;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolSummary
{
    [Activity(Label = "@string/ranger_pp_lotdetail_patrolsummary_activity_title"
              , WindowSoftInputMode = SoftInput.AdjustResize
              , ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PatrolSummaryActivity : RangerPatrolSummaryActivity
    {
        public PatrolSummaryActivity()
        {
            Logger.Trace("[PatrolSummaryActivity:PatrolSummaryActivity]");
        }
    }
}
