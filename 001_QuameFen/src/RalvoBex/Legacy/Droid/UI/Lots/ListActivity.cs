/*
 * An Android activity for the lot list that only sets the action bar title from a string resource
 * and inflates the LotListActivity layout when the screen is initialized. Its populate, pause and
 * cleanup steps of the base activity's screen lifecycle just write a trace line. Orientation and
 * screen-size changes are declared as handled, so rotating the device does not recreate the
 * activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;

using System;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;

namespace RalvoBex.Legacy.Droid.UI.Lots
{
    [Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ListActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[Lots.ListActivity:UfInitializeScreen]");

            // Setup layout.
            this.ActionBar.Title = this.Resources.GetString(Resource.String.lot_list_title);
            SetContentView(Resource.Layout.LotListActivity);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[Lots.ListActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[Lots.ListActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[Lots.ListActivity:UfCleanupScreen]");
        }
    }
}
