/*
 * Defines the patrol list screen as an activity built on the shared base fragment activity, with
 * each screen hook writing a trace line. Only initialization does real work: it sets the action
 * bar title and inflates a fragment wrapper layout. The populate, pause and cleanup hooks only
 * log.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Util;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Framework;
using BririDex.Shared.Core.UI;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.RalvoBex.Droid.UI.LotDetail;
using Android.Content.PM;
using Android.OS;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using BririDex.Shared.Core.Interfaces;
using QuameFen.Shared.Core.Database.RalvoBex.ReadOnly;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using BririDex.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.UI.Alert;
using BririDex.Shared.Droid.UI.Security;
using QuameFen.Shared.Core.CloudStorage.RalvoBex.UpDown;
using QuameFen.Shared.Core.Database.RalvoBex.Security;
using BririDex.Shared.Core.Framework.Security;

namespace QuameFen.RalvoBex.Droid.UI.Patrols
{
    /// <summary>
    /// Declaring orientation and screen-size changes tells Android that the activity handles
    /// rotation itself, so it is not destroyed and recreated when the device turns.
    /// </summary>
    [Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ListActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[Patrols.ListActivity:UfInitializeScreen]");

            // The title comes from a string resource, so it follows the device language instead of
            // being fixed in code.
            this.ActionBar.Title = this.Resources.GetString(Resource.String.ranger_patrol_list_patrol);

            // All visible content comes from this wrapper layout; the activity itself adds no
            // views.
            this.SetContentView(Resource.Layout.activity_fragment_wrapper);
        }

        /// <summary>
        /// No data is loaded here; the returned task completes as soon as the trace line has been
        /// written.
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
