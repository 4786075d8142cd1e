/*
 * Concrete lot assignment fragment built by CategoryFragment.GetFragment; it only adds a
 * construction trace to the shared base.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.LotAssignment
{
    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotAssignment;

    public class LotAssignmentFragment : RangerLotAssignmentFragment
    {
        public LotAssignmentFragment()
        {
            Logger.Trace("[LotAssignmentFragment:LotAssignmentFragment]");
        }
    }
}
