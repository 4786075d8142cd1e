// System Packages.
using System.Threading.Tasks;

// Android Packages.
using Android.App;
using Android.Views;
using Android.Content.PM;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Validation
{
    /// <summary>
    /// Keeps the activity across rotation and screen-size changes via ConfigurationChanges, and
    /// resizes the window for the soft keyboard.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_validation_label", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class RangerEditValidationActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Android.OS.Bundle oBundle)
        {
            Logger.Trace("[RangerEditValidationActivity:UfInitializeScreen]");
            // Only this hook does more than trace; it installs the RangerEditValidationActivity
            // layout.
            this.SetContentView(Resource.Layout.RangerEditValidationActivity);
        }

        /// <summary>
        /// Has no await and only traces, so it returns an already completed task.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerEditValidationActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerEditValidationActivity:UfPauseScreen]");
        }
        
        /// <summary>
        /// Pause and cleanup only write trace lines, so no resources are released here.
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerEditValidationActivity:UfCleanupScreen]");
        }
    }
}
