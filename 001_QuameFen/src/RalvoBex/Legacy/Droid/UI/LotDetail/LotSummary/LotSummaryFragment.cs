/*
 * Concrete lot summary fragment created by CategoryFragment.GetFragment; it only traces its
 * construction on top of the shared base.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.LotSummary
{
    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotSummary;

    public class LotSummaryFragment : RangerLotSummaryFragment
    {
        public LotSummaryFragment()
        {
            Logger.Trace("[LotSummaryFragment:LotSummaryFragment]");
        }
    }
}
