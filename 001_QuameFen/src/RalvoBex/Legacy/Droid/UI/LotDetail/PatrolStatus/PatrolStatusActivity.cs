/*
 * Android activity for the patrol status screen; it keeps all of the shared base activity's
 * behaviour and adds only a trace log on construction.
 */
using Android.App;
using Android.Views;
using Android.Content.PM;
using Android.Runtime;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolStatus;
using BririDex.Shared.Core.Diagnostics;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.PatrolStatus
{
    /// <summary>
    /// Orientation and screen-size changes do not recreate the activity, and the soft keyboard
    /// resizes the window instead of covering it.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_lotdetail_patrolstatus_activity_title", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class PatrolStatusActivity : RangerPatrolStatusActivity
    {
        public PatrolStatusActivity() : base ()
        {
            Logger.Trace("[PatrolStatusActivity:PatrolStatusActivity]");
        }

    }
}
