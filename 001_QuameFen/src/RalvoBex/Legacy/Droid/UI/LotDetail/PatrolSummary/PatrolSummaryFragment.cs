/*
 * Patrol summary fragment that only logs its construction; everything else is inherited from the
 * shared base fragment.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolSummary;
using BririDex.Shared.Core.Diagnostics;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.PatrolSummary
{
    public class PatrolSummaryFragment : RangerPatrolSummaryFragment
    {
        public PatrolSummaryFragment() : base ()
        {
            Logger.Trace("[PatrolSummaryFragment:PatrolSummaryFragment]");
        }

    }
}
