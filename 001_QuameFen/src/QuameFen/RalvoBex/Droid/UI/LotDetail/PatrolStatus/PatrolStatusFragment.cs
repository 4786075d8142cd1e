/*
 * Provides this app's patrol status fragment type. All of its display and behavior are inherited
 * from RangerPatrolStatusFragment, and the only code added here is a trace written at
 * construction.
 */
using BririDex.Shared.Core.Diagnostics;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Common;
using BririDex.Shared.Droid.UI.Common.Anim;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Models;
using BririDex.Shared.Core.Utilities;
using QuameFen.RalvoBex.Droid.UI.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Utilities.WebServices.RalvoBex;
using QuameFen.Shared.Core.Utilities.WebServices.RalvoBex.Common;
using QuameFen.Shared.Droid.Notification;
using QuameFen.Shared.Droid.UI.Common.LotSelect.Adapters.Lots.LotListAdapter;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolStatus;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolStatus
{
    public class PatrolStatusFragment : RangerPatrolStatusFragment
    {
        /// <summary>
        /// base() runs before the trace. Any setup the base constructor does is therefore complete
        /// by the time the message is logged.
        /// </summary>
        public PatrolStatusFragment() : base()
        {
            Logger.Trace("[PatrolStatusFragment:PatrolStatusFragment]");
        }
    }
}
