using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.Integration.Camera;
using TinyIoC;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail
{

    /// <summary>
    ///    Activity screen for Ranger Property Violations.
    ///    This activity hosts categories for working with the violation, where the selected category hosts a fragment.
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
            // The layout set here must contain the viewList and, on tablets, viewDetailContainer
            // that RangerCategoryFragment looks up through its Activity.
            Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfInitializeScreen]");

            // *** CONFIGURE ACTION BAR ***
            SetContentView(Resource.Layout.activity_ranger_pp_violation_detail);
        }

        /// <summary>
        ///   Populates the screen from Device Data
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfPopulateScreen]");

            // ACCESS MODEL
            var oViolationModel = new ViolationModel();

            // GET CURRENT VIOLATION
            var oViolation = await oViolationModel.GetViolation();
            if (oViolation != null)
            {
                // The title gets its vehicle suffix only when a current violation exists;
                // otherwise the title is left unchanged.
                ActionBar.Title = Resources.GetString(Resource.String.ranger_pp_violation_detail_label) +
                    " - " + oViolation.GetFormattedVehicleDescription("No Vehicle Description");
            }
        }

        /// <summary>
        ///   Pauses the screen before tear-down
        /// </summary>
        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfPauseScreen]");
        }

        /// <summary>
        ///   Deconstructor
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfCleanupScreen]");
        }
        #endregion

        #region Helper Routines
        /// <summary>
        ///   Called when the navigation bar default back button is pressed.
        /// </summary>
        public override void OnBackPressed()
        {
            // Closes this screen directly instead of using the default back handling.
            Finish();
        }
        #endregion

        #region Override OnActivityResult
        /// <summary>
        ///   OnActivityResult.
        /// </summary>
        /// <param name="iRequestCode"></param>
        /// <param name="oResultCode"></param>
        /// <param name="data"></param>
        protected override void OnActivityResult(int iRequestCode, Result oResultCode, Intent data)
        {
            // Used only for the trace below; the base class is always called first and the camera
            // result does not change what happens afterwards.
            bool bHandled = false;

            Logger.Trace("[RangerCategoryActivity(ViolationDetail):OnActivityResult] iRequestCode=" + iRequestCode.ToString());
            Logger.Trace("[RangerCategoryActivity(ViolationDetail):OnActivityResult] oResultCode=" + oResultCode.ToString() +
                "  (OK=" + ((int)Result.Ok).ToString() + ", Canceled=" + ((int)Result.Canceled).ToString() + ")");

            // Let the base class do it
            base.OnActivityResult(iRequestCode, oResultCode, data);

            // Let the camera do it
            var oCamera = TinyIoCContainer.Current.Resolve<AndroidCamera>();
            // The resolved camera gets every result, whatever the request code, and decides itself
            // whether the result belongs to it.
            if (oCamera != null)
            {
                bHandled = oCamera.OnActivityResult(iRequestCode, oResultCode, data);
            }

            Logger.Trace("[RangerCategoryActivity(ViolationDetail):OnActivityResult] bHandled=" + bHandled.ToString());
        }
        #endregion
    }
}
