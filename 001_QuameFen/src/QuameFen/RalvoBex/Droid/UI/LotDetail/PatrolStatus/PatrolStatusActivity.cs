/*
 * Registers the patrol status screen as an Android activity whose behavior all comes from
 * RangerPatrolStatusActivity; the subclass only traces its construction.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolStatus;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolStatus;


namespace QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolStatus
{
    /// <summary>
    /// The activity handles rotation and screen-size changes itself instead of being recreated, and
    /// it resizes when the soft keyboard opens.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_lotdetail_patrolstatus_activity_title", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PatrolStatusActivity : RangerPatrolStatusActivity
    {
        public PatrolStatusActivity() : base()
        {
            Logger.Trace("[PatrolStatusActivity:PatrolStatusActivity]");
        }
    }
}
