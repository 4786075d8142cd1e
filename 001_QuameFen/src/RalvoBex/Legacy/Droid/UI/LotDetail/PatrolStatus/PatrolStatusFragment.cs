/*
 * Patrol status fragment that adds nothing to the shared base fragment except a trace log when it
 * is constructed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolStatus;
using BririDex.Shared.Core.Diagnostics;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.PatrolStatus
{
    public class PatrolStatusFragment : RangerPatrolStatusFragment
    {
        public PatrolStatusFragment() : base ()
        {
            Logger.Trace("[PatrolStatusFragment:PatrolStatusFragment]");
        }

    }
}
