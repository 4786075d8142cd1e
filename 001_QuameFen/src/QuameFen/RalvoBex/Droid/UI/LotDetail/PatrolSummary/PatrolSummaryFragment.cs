/*
 * Supplies the patrol-summary fragment that the lot detail category screen creates. It adds only a
 * constructor trace to RangerPatrolSummaryFragment.
 */
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolSummary;
using QuameFen.Shared.Droid;
using Xamarin.Essentials;
using TinyIoC;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolSummary
{
    public class PatrolSummaryFragment : RangerPatrolSummaryFragment
    {
        public PatrolSummaryFragment()
        {
            Logger.Trace("[PatrolSummaryFragment:PatrolSummaryFragment]");
        }
    }
}
