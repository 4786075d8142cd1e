/*
 * Concrete violation type list fragment created by CategoryFragment.GetFragment; it only traces
 * its construction on top of the shared base.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.ViolationTypes
{
    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.ViolationTypes;

    public class ViolationTypeListFragment : RangerViolationTypeListFragment
    {
        public ViolationTypeListFragment()
        {
            Logger.Trace("[ViolationTypeListFragment:ViolationTypeListFragment]");
        }
    }
}
