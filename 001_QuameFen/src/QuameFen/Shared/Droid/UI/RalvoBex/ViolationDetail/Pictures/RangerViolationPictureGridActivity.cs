using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Droid.Integration.Camera;
using TinyIoC;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pictures
{
    /// <summary>
    ///    Hosts the Pictures screen. The camera's result comes back to this activity, which hands
    ///    it to the AndroidCamera singleton as RangerCategoryActivity does on tablets.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_pictures_label", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerViolationPictureGridActivity : BaseFragmentActivity
    {
        /// <summary>
        ///   Constructor
        /// </summary>
        public RangerViolationPictureGridActivity()
        {
            Logger.Trace("[RangerViolationPictureGridActivity:RangerViolationPictureGridActivity]");
        }

        #region BaseFragmentActivity Member Functions

        /// <summary>
        ///   Initializes the Screen; the layout hosts RangerViolationPictureGridFragment.
        /// </summary>
        /// <param name="oBundle"></param>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerViolationPictureGridActivity:UfInitializeScreen]");

            SetContentView(Resource.Layout.RangerViolationPictureGridActivity);
        }

        /// <summary>
        ///   Populates the screen from Device Data
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerViolationPictureGridActivity:UfPopulateScreen]");
        }

        /// <summary>
        ///   Pauses the screen before tear-down
        /// </summary>
        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerViolationPictureGridActivity:UfPauseScreen]");
        }

        /// <summary>
        ///   Deconstructor
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerViolationPictureGridActivity:UfCleanupScreen]");
        }

        #endregion

        #region Override OnActivityResult
        /// <summary>
        ///   OnActivityResult: the camera's picture.
        /// </summary>
        protected override void OnActivityResult(int iRequestCode, Result oResultCode, Intent data)
        {
            Logger.Trace("[RangerViolationPictureGridActivity:OnActivityResult] iRequestCode=" + iRequestCode.ToString() + " oResultCode=" + oResultCode.ToString());

            base.OnActivityResult(iRequestCode, oResultCode, data);

            var oCamera = TinyIoCContainer.Current.Resolve<AndroidCamera>();
            if (oCamera != null)
            {
                oCamera.OnActivityResult(iRequestCode, oResultCode, data);
            }
        }
        #endregion
    }
}
