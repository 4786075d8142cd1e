/*
 * Hosts the LPR Assistant entry screen. The base activity's lifecycle calls the Uf* hooks.
 * UfInitializeScreen sets the action bar title and the content layout, and the other hooks only
 * write trace lines. The entry form itself lives in the layout, and the Back button closes the
 * screen.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.UI.Main;
using Android.Content;
using Android.Runtime;

namespace RalvoBex.Legacy.Droid.UI.LprAssistant.Entry
{
    /// <summary>
    /// With ScreenSize and Orientation handled by the activity, a rotation keeps the same instance.
    /// The hosted form therefore keeps what the user has typed.
    /// </summary>
    [Activity(Label = "@string/ranger_lpr_demo_activity_title", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class LprAssistantEntryActivity : BaseFragmentActivity
    {
        // region Construction and Finalization

        /// <summary>
        /// Constructs this instance
        /// </summary>
        public LprAssistantEntryActivity() : base()
        {
            Logger.Trace("[LprAssistantEntryActivity:LprAssistantEntryActivity]");
        }

        // region Initialization and Cleanup

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[LprAssistantEntryActivity:UfInitializeScreen]");

            // The title becomes the app name title resource plus " - LPR Assistant". It is built
            // from the resource string at runtime, so it follows the device language only for the
            // first part.
            ActionBar.Title = Resources.GetString(Resource.String.app_name_title) + " - " + "LPR Assistant";
            // This layout is expected to contain the entry form. UfInitializeScreen must run
            // before anything looks up views in it.
            SetContentView(Resource.Layout.lpr_assistant_entry);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[LprAssistantEntryActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[LprAssistantEntryActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[LprAssistantEntryActivity:UfCleanupScreen]");
        }

        // region Overrides

        public override void OnBackPressed()
        {
            // Calls Finish directly instead of base.OnBackPressed, so Back always closes this
            // activity and returns to whatever is beneath it on the back stack.
            Finish();
        }
    }
}
