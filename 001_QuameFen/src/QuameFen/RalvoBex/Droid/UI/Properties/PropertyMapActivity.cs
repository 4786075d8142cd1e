/*
 * Hosts the property map screen. Initialization sets the properties section title and inflates the
 * map layout; the populate, pause and cleanup steps only write traces.
 */
using System.Threading.Tasks;
using Android.App;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;
using Android.OS;
using Android.Content.PM;

namespace QuameFen.RalvoBex.Droid.UI.Properties
{
    [Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class PropertyMapActivity : BaseFragmentActivity
    {
        /// <summary>
        /// Reads ActionBar directly, so the theme has to provide one. The title uses the same
        /// resource string as the properties list screen.
        /// </summary>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[PropertyMapActivity:UfInitializeScreen]");

            // Set language and title
            this.ActionBar.Title = this.Resources.GetString(Resource.String.ranger_pp_properties_activity_section_title);
            
            // Create the various main containers for the app
            this.SetContentView(Resource.Layout.app_screen_property_map);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[PropertyMapActivity:UfPopulateScreen]");
        }


        public override void UfPauseScreen()
        {
            Logger.Trace("[PropertyMapActivity:UfPauseScreen]");
        }
        
        public override void UfCleanupScreen()
        {
            Logger.Trace("[PropertyMapActivity:UfCleanupScreen]");
        }
    }
}
