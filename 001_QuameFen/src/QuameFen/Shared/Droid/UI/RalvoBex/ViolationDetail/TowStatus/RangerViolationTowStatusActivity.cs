/*
 * Hosts the tow status screen: UfInitializeScreen sets its base layout, and the other lifecycle
 * overrides only write trace lines.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.TowStatus
{
    /// <summary>
    /// Orientation and screen size changes are handled by the running activity instead of
    /// recreating it. AdjustResize resizes the window when the soft keyboard opens.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_tow_status_label", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class RangerViolationTowStatusActivity : BaseFragmentActivity
    {
        // METHODS - MATCH DESIGNER
        public RangerViolationTowStatusActivity() 
            : base()
        {
            Logger.Trace("[RangerViolationTowStatusActivity:RangerViolationTowStatusActivity]");
        }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace($"[RangerViolationTowStatusActivity:UfInitializeScreen]");

            // The screen's content comes entirely from this layout; nothing else is set up here.
            SetContentView(Resource.Layout.RangerFormEditViolationTowStatus_Base);
        }

        /// <summary>
        /// Contains no await, so the method completes synchronously.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace($"[RangerViolationTowStatusActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace($"[RangerViolationTowStatusActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace($"[RangerViolationTowStatusActivity:UfCleanupScreen]");
        }
    }
}
