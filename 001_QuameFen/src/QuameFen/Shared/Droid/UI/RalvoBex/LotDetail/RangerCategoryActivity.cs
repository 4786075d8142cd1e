using System.Threading.Tasks;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail
{

    /// <summary>
    ///    Activity screen for the Ranger Property Lot Detail.
    ///    This activity hosts the categories of tasks for the selected lot, where the selected category hosts a fragment.
    /// </summary>
    public class RangerCategoryActivity : BaseFragmentActivity
    {
        #region BaseActivityCompat Member Functions

        /// <summary>
        ///   Initializes the Screen.
        /// </summary>
        /// <param name="oBundle"></param>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            // The layout set here hosts the category fragment, whose list RangerCategoryFragment
            // looks up through its Activity.
            Logger.Trace("[RangerCategoryActivity(LotDetail):UfInitializeScreen]");

            SetContentView(Resource.Layout.ranger_pp_lotdetail_category_activity);
        }

        /// <summary>
        ///   Populates the screen from Device Data
        /// </summary>
        public override Task UfPopulateScreen()
        {
            Logger.Trace("[RangerCategoryActivity(LotDetail):UfPopulateScreen]");
            return Task.CompletedTask;
        }

        /// <summary>
        ///   Pauses the screen before tear-down
        /// </summary>
        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerCategoryActivity(LotDetail):UfPauseScreen]");
        }

        /// <summary>
        ///   Deconstructor
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerCategoryActivity(LotDetail):UfCleanupScreen]");
        }
        #endregion
    }
}
