/*
 * Fragment for the patrol assignment screen that only adds a constructor trace log; all layout and
 * behaviour are inherited from the shared base fragment.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolAssignment;
using BririDex.Shared.Core.Diagnostics;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.PatrolAssignment
{
    public class PatrolAssignmentFragment : RangerPatrolAssignmentFragment
    {
        public PatrolAssignmentFragment() : base ()
        {
            Logger.Trace("[PatrolAssignmentFragment:PatrolAssignmentFragment]");
        }

    }
}
