/*
 * Backs the LPR assistant photo screen. Initialization sets the action-bar title and the content
 * layout. The populate, pause and cleanup hooks only write trace lines. Pressing Back clears the
 * shared LPR assistant service state before the activity closes.
 */
using System.Threading.Tasks;

using Android.App;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using TinyIoC;

namespace RalvoBex.Legacy.Droid.UI.LprAssistant.Photo {
    [Activity(Label = "@string/ranger_lpr_demo_activity_title",
              WindowSoftInputMode = Android.Views.SoftInput.AdjustResize)]
    public class LprAssistantPhotoActivity : BaseFragmentActivity {

        public LprAssistantPhotoActivity () {
            Logger.Trace("[LprAssistantPhotoActivity:LprAssistantPhotoActivity]");
        }

        public override void UfInitializeScreen (Android.OS.Bundle oBundle) {
            Logger.Trace("[LprAssistantPhotoActivity:UfInitializeScreen]");
            // The title is the app-name string resource followed by a fixed " - LPR Assistant"
            // suffix.
            ActionBar.Title = Resources.GetString(Resource.String.ranger_app_name) + " - LPR Assistant";
            SetContentView(Resource.Layout.ranger_lpr_assistant_my_fragment_activity);
        }

        public override async Task UfPopulateScreen () {
            Logger.Trace("[LprAssistantPhotoActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen () {
            Logger.Trace("[LprAssistantPhotoActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen () {
            Logger.Trace("[LprAssistantPhotoActivity:UfCleanupScreen]");
        }

        /// <summary>
        /// Back resets the service resolved from the TinyIoC container before Finish, so its state
        /// does not carry into the next visit. base.OnBackPressed is not called; Finish alone
        /// closes the activity.
        /// </summary>
        public override void OnBackPressed () {
            var oLprAssistantService = TinyIoCContainer.Current.Resolve<Services.LprAssistant.ILprAssistantService>();
            oLprAssistantService.ResetEverything();

            Finish();
        }
    }
}
