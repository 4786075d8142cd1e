/*
 * Provides this app's violation type list fragment; every behavior is inherited from
 * RangerViolationTypeListFragment, with only a trace added at construction.
 */
using BririDex.Shared.Core.Diagnostics;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Models.RalvoBex.Clamp;
using QuameFen.Shared.Core.Models.RalvoBex.LotDetail.Violations.ViolationTypes;
using QuameFen.Shared.Core.Models.RalvoBex.Account;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.ViolationTypes;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.ViolationTypes
{
    public class ViolationTypeListFragment : RangerViolationTypeListFragment
    {
        public ViolationTypeListFragment() : base()
        {
            Logger.Trace("[ViolationTypeListFragment:ViolationTypeListFragment]");
        }
    }
}
