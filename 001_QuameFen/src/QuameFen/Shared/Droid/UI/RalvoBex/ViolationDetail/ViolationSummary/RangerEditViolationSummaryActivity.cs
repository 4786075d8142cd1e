// System Packages.
using System.Threading.Tasks;

// Android Packages.
using Android.App;
using Android.Views;
using Android.Content.PM;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationSummary
{
    /// <summary>
    /// Same window settings as the other detail screens: kept alive across rotation and screen-size
    /// changes, and resized for the soft keyboard.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_violation_summary_label", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class RangerEditViolationSummaryActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Android.OS.Bundle oBundle)
        {
            Logger.Trace("[RangerEditViolationSummaryActivity:UfInitializeScreen]");
            // The RangerEditViolationSummaryActivity layout set here is the only setup this
            // activity performs.
            this.SetContentView(Resource.Layout.RangerEditViolationSummaryActivity);
        }

        /// <summary>
        /// Has no await, so it finishes synchronously after the trace.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerEditViolationSummaryActivity:UfPopulateScreen]");
        }

        /// <summary>
        /// Pause and cleanup keep no state and only trace.
        /// </summary>
        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerEditViolationSummaryActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerEditViolationSummaryActivity:UfCleanupScreen]");
        }
    }
}
