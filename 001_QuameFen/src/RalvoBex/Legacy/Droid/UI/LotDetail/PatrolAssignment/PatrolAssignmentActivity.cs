/*
 * Android activity for the patrol assignment screen; it inherits all its behaviour from the shared
 * base activity and adds only a trace log when it is constructed.
 */
using Android.App;
using Android.Views;
using Android.Content.PM;
using Android.Runtime;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolAssignment;
using BririDex.Shared.Core.Diagnostics;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.PatrolAssignment
{
    /// <summary>
    /// Rotation and screen-size changes go to the running instance instead of recreating it, and
    /// the window resizes when the soft keyboard shows.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_lotdetail_patrolassignment_activity_title", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class PatrolAssignmentActivity : RangerPatrolAssignmentActivity
    {
        public PatrolAssignmentActivity() : base ()
        {
            Logger.Trace("[PatrolAssignmentActivity:PatrolAssignmentActivity]");
        }

    }
}
