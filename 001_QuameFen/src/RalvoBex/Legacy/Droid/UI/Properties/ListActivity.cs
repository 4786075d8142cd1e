/*
 * Hosts a properties list screen: UfInitializeScreen sets the action bar title from a string
 * resource and the ranger_properties_list layout as content, while populate, pause and cleanup
 * only trace.
 */
using Android.App;
using Android.Content;
using BririDex.Shared.Droid.UI;

namespace RalvoBex.Legacy.Droid.UI.Properties
{
	/// <summary>
	/// Orientation and ScreenSize changes are handled without recreating the activity, so the list
	/// screen stays in place when the device rotates.
	/// </summary>
	[Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class ListActivity : BaseFragmentActivity
	{
        public override void UfInitializeScreen(Android.OS.Bundle oBundle)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[Properties.ListActivity:UfInitializeScreen]");
            // The title is set in code, replacing the app name that the attribute gives as Label.
            ActionBar.Title = Resources.GetString(Resource.String.ranger_pp_locations_detail_activitytitle);

            this.SetContentView(Resource.Layout.ranger_properties_list);
        }

        public async override System.Threading.Tasks.Task UfPopulateScreen()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[Properties.ListActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[Properties.ListActivity:UfPauseScreen]");

        }

        public override void UfCleanupScreen()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[Properties.ListActivity:UfCleanupScreen]");

        }


    }
}
