// System Packages.
using System.Threading.Tasks;

// Android Packages.
using Android.App;
using Android.Views;
using Android.Content.PM;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pin
{
    /// <summary>
    /// ConfigurationChanges lists ScreenSize and Orientation, so Android keeps this activity alive
    /// across rotation and screen-size changes instead of recreating it; AdjustResize shrinks the
    /// window when the soft keyboard opens.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_pin_label", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class RangerViolationPinActivity : BaseFragmentActivity
    {
        public RangerViolationPinActivity()
        {
            Logger.Trace($"[RangerViolationPinActivity:RangerViolationPinActivity]");
        }

        public override void UfInitializeScreen(Android.OS.Bundle oBundle)
        {
            Logger.Trace($"[RangerViolationPinActivity:UfInitializeScreen]");
            // Setting the RangerViolationPinActivity layout is the only work this activity does
            // itself; the other overrides only trace.
            this.SetContentView(Resource.Layout.RangerViolationPinActivity);
        }

        /// <summary>
        /// Contains no await, so the task it returns is already complete when the method returns.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace($"[RangerViolationPinActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace($"[RangerViolationPinActivity:UfPauseScreen]");
        }
        
        public override void UfCleanupScreen()
        {
            Logger.Trace($"[RangerViolationPinActivity:UfCleanupScreen]");
        }
    }
}
