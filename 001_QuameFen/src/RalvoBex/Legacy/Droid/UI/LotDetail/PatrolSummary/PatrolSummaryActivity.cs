/*
 * Android activity for the patrol summary screen; its behaviour comes from the shared base
 * activity, and it adds only a constructor trace log.
 */
using Android.App;
using Android.Views;
using Android.Content.PM;
using Android.Runtime;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolSummary;
using BririDex.Shared.Core.Diagnostics;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.PatrolSummary
{
    /// <summary>
    /// The activity is kept alive across rotation and screen-size changes, and the window resizes
    /// for the soft keyboard.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_lotdetail_patrolsummary_activity_title", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class PatrolSummaryActivity : RangerPatrolSummaryActivity
    {
        public PatrolSummaryActivity() : base ()
        {
            Logger.Trace("[PatrolSummaryActivity:PatrolSummaryActivity]");
        }

    }
}
