/*
 * Hosts the properties screen. Initialization sets the action bar title from resources and then
 * inflates the properties layout; the populate, pause and cleanup steps only write traces.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;

namespace QuameFen.RalvoBex.Droid.UI.Properties
{
    [Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ListActivity : BaseFragmentActivity
    {
        /// <summary>
        /// ActionBar is used directly, so the activity's theme has to provide an action bar or this
        /// line throws before the layout is set.
        /// </summary>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[Properties.ListActivity:UfInitializeScreen]");

            // Set language and title
            this.ActionBar.Title = this.Resources.GetString(Resource.String.ranger_pp_properties_activity_section_title);
            
            // Create the various main containers for the app
            this.SetContentView(Resource.Layout.app_screen_properties);
        }

        /// <summary>
        /// Nothing is loaded here. The screen's content comes from the inflated layout.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[Properties.ListActivity:UfPopulateScreen]");
        }


        public override void UfPauseScreen()
        {
            Logger.Trace("[Properties.ListActivity:UfPauseScreen]");
        }
        
        public override void UfCleanupScreen()
        {
            Logger.Trace("[Properties.ListActivity:UfCleanupScreen]");
        }
    }
}
