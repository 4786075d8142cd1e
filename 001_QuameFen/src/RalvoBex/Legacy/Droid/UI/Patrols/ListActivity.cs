/*
 * Hosts the patrol list screen. UfInitializeScreen replaces the app-name label from the attribute
 * with the patrol list title and sets the content layout. The populate, pause and cleanup hooks
 * only write trace logs.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;

namespace RalvoBex.Legacy.Droid.UI.Patrols
{
    [Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ListActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[Patrols.ListActivity:UfInitializeScreen]");
            this.ActionBar.Title = this.Resources.GetString(Resource.String.ranger_pp_patrols_list_activity_title);
            this.SetContentView(Resource.Layout.ranger_pp_patrols_list_activity);
        }
        /// <summary>
        /// Nothing is loaded here; the task completes without awaiting anything.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[Patrols.ListActivity:UfPopulateScreen]");
        }
        public override void UfPauseScreen()
        {
            Logger.Trace("[Patrols.ListActivity:UfPauseScreen]");
        }
        public override void UfCleanupScreen()
        {
            Logger.Trace("[Patrols.ListActivity:UfCleanupScreen]");
        }

    }

}
