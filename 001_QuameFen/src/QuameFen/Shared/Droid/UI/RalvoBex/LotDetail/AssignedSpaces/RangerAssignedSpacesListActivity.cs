/*
 * Activity that only sets its content view from the RangerAssignedSpacesListActivity layout when
 * the screen is initialized. Its populate, pause and cleanup hooks do nothing beyond writing a
 * trace entry.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using QuameFen.Shared.Droid.UI.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.AssignedSpaces
{
    public class RangerAssignedSpacesListActivity : BaseFragmentActivity
    {
        #region Implement Abstract Methods
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace();
            // The layout is loaded here, in the initialization hook, so it is in place before
            // UfPopulateScreen runs.
            SetContentView(Resource.Layout.RangerAssignedSpacesListActivity);

        }
        public override async Task UfPopulateScreen()
        {
            Logger.Trace();
        }
        public override void UfPauseScreen()
        {
            Logger.Trace();
        }
        public override void UfCleanupScreen()
        {
            Logger.Trace();
        }


        #endregion Implement Abstract Methods
    }
}
