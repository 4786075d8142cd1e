/*
 * Hosts the LPR capture step of adding a violation. It titles the action bar "Add" followed by the
 * singular violation label and inflates the ViolationLprAddActivity layout. The populate, pause
 * and cleanup hooks only write traces. Pressing Back resets the violation add service, which the
 * existing note says clears the LPR result and the add form, and then finishes the activity.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.Violations
{
    using System.Threading.Tasks;

    using Android.App;

    using BririDex.Shared.Core.Diagnostics;
    using BririDex.Shared.Droid.UI;

    using RalvoBex.Legacy.Droid.Services.ViolationAdd;

    using TinyIoC;

    /// <summary>
    /// Unlike the other screens here, this activity declares no ConfigurationChanges, so Android
    /// recreates it on rotation.
    /// </summary>
    [ Activity(
          Label = "@string/ranger_pp_violation_violation_label_singular",
          WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class ViolationLprAddActivity : BaseFragmentActivity
    {
        public ViolationLprAddActivity()
        {
            Logger.Trace("[ViolationLprAddActivity:ViolationLprAddActivity]");
        }


        public override void UfInitializeScreen(Android.OS.Bundle oBundle)
        {
            Logger.Trace("[ViolationLprAddActivity:UfInitializeScreen]");

            // The title is built by prefixing the literal word "Add" to the singular violation
            // label resource.
            this.ActionBar.Title = "Add " + this.Resources.GetString(Resource.String.ranger_pp_violation_violation_label_singular);
            this.SetContentView(Resource.Layout.ViolationLprAddActivity);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[ViolationLprAddActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[ViolationLprAddActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[ViolationLprAddActivity:UfCleanupScreen]");
        }

        /// <summary>
        /// Replaces the default back handling without calling the base method. The reset runs
        /// before Finish, so the LPR and form state are cleared when the user backs out.
        /// </summary>
        public override void OnBackPressed()
        {
            // Clean up LPR (also clears the Add Violation form)
            IViolationAddService violationAddService = TinyIoCContainer.Current.Resolve<IViolationAddService>();
            violationAddService?.ResetEverything();

            this.Finish();
        }
    }
}
