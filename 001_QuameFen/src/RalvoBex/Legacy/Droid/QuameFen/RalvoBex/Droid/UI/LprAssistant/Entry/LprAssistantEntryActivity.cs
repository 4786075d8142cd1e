/*
 * Hosts the LPR assistant data entry screen by titling the action bar and inflating its layout;
 * the other lifecycle overrides only write trace lines.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.UI.LprAssistant.Entry
{
    /// <summary>
    /// Listing ScreenSize and Orientation in ConfigurationChanges keeps rotation from restarting
    /// the activity, and AdjustResize shrinks the window when the soft keyboard opens.
    /// </summary>
    [Activity(Label = "@string/ranger_lpr_demo_activity_title", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class LprAssistantEntryActivity : BaseFragmentActivity
    {
        public LprAssistantEntryActivity()
        {
            Logger.Trace("[LprAssistantEntryActivity:LprAssistantEntryActivity]");
        }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[LprAssistantEntryActivity:UfInitializeScreen]");
            ActionBar.Title = Resources.GetString(Resource.String.sTitleLegacyApp) + " - LPR Assistant";
            SetContentView(Resource.Layout.lpr_assistant_entry_activity);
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

        /// <summary>
        /// Back ends this activity without calling the base OnBackPressed.
        /// </summary>
        public override void OnBackPressed()
        {
            Finish();
        }
    }
}
