/*
 * Supplies the patrol-assignment fragment that the lot detail category screen creates for
 * ListOption.PatrolAssignment. It adds only a constructor trace, and all form setup and behaviour
 * comes from RangerPatrolAssignmentFragment.
 */
using Android.Widget;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolAssignment;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using Xamarin.Essentials;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using RalvoBex.Legacy.Droid.Services.ViolationEdit;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using TinyIoC;


namespace QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolAssignment
{
    public class PatrolAssignmentFragment : RangerPatrolAssignmentFragment
    {
        /// <summary>
        /// Nothing here changes the base class's behaviour.
        /// </summary>
        public PatrolAssignmentFragment()
        {
            Logger.Trace("[PatrolAssignmentFragment:PatrolAssignmentFragment]");
        }
    }
}
