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
    /// Same window settings as the edit screens; its label resource is also used by
    /// RangerEditViolationSummaryActivity.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_violation_summary_label", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class RangerViolationSummaryActivity : BaseFragmentActivity
    {

        /// <summary>
        /// The constructor only traces; all setup happens in UfInitializeScreen.
        /// </summary>
        public RangerViolationSummaryActivity()
        {
            Logger.Trace($"[RangerViolationSummaryActivity:RangerViolationSummaryActivity]");
        }

        public override void UfInitializeScreen(Android.OS.Bundle oBundle)
        {
            Logger.Trace($"[RangerViolationSummaryActivity:UfInitializeScreen]");
            // Installs the RangerViolationSummaryActivity layout, the one piece of work this
            // activity does.
            this.SetContentView(Resource.Layout.RangerViolationSummaryActivity);
        }

        /// <summary>
        /// No await, so the returned task is complete as soon as the trace line is written.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace($"[RangerViolationSummaryActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace($"[RangerViolationSummaryActivity:UfPauseScreen]");
        }
        
        /// <summary>
        /// Pause and cleanup hold nothing to release and only log.
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace($"[RangerViolationSummaryActivity:UfCleanupScreen]");
        }
    }
}
