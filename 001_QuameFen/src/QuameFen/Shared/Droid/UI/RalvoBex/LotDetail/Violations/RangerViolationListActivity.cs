using System.Threading.Tasks;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations
{

    /// <summary>
    ///    Activity screen for the violations of the selected lot.
    ///    Its layout hosts the violation list fragment, which loads, sorts and refreshes the list.
    /// </summary>
    public class RangerViolationListActivity : BaseFragmentActivity
    {
        #region BaseActivityCompat Member Functions

        /// <summary>
        ///   Initializes the Screen.
        /// </summary>
        /// <param name="oBundle"></param>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerViolationListActivity:UfInitializeScreen]");

            SetContentView(Resource.Layout.ranger_pp_lotdetail_violations_list_activity);
        }

        /// <summary>
        ///   Populates the screen from Device Data
        /// </summary>
        public override Task UfPopulateScreen()
        {
            Logger.Trace("[RangerViolationListActivity:UfPopulateScreen]");
            return Task.CompletedTask;
        }

        /// <summary>
        ///   Pauses the screen before tear-down
        /// </summary>
        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerViolationListActivity:UfPauseScreen]");
        }

        /// <summary>
        ///   Deconstructor
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerViolationListActivity:UfCleanupScreen]");
        }
        #endregion
    }
}
