using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Droid.Integration.Camera;
using TinyIoC;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Signature
{
    /// <summary>
    ///    Hosts the Signature screen. The camera's result comes back to this activity, which hands
    ///    it to the AndroidCamera singleton as RangerCategoryActivity does on tablets.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_signature_label", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerViolationSignatureActivity : BaseFragmentActivity
    {
        /// <summary>
        ///   Constructor
        /// </summary>
        public RangerViolationSignatureActivity()
        {
            Logger.Trace("[RangerViolationSignatureActivity:RangerViolationSignatureActivity]");
        }

        #region BaseFragmentActivity Member Functions

        /// <summary>
        ///   Initializes the Screen; the layout hosts RangerViolationSignatureFragment.
        /// </summary>
        /// <param name="oBundle"></param>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerViolationSignatureActivity:UfInitializeScreen]");

            SetContentView(Resource.Layout.RangerViolationSignatureActivity);
        }

        /// <summary>
        ///   Populates the screen from Device Data
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerViolationSignatureActivity:UfPopulateScreen]");
        }

        /// <summary>
        ///   Pauses the screen before tear-down
        /// </summary>
        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerViolationSignatureActivity:UfPauseScreen]");
        }

        /// <summary>
        ///   Deconstructor
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerViolationSignatureActivity:UfCleanupScreen]");
        }

        #endregion

        #region Override OnActivityResult
        /// <summary>
        ///   OnActivityResult: the camera's picture of the signature.
        /// </summary>
        protected override void OnActivityResult(int iRequestCode, Result oResultCode, Intent data)
        {
            Logger.Trace("[RangerViolationSignatureActivity:OnActivityResult] iRequestCode=" + iRequestCode.ToString() + " oResultCode=" + oResultCode.ToString());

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
