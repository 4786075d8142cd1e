/*
 * Hosts the property map screen by filling in the lifecycle hooks of BaseFragmentActivity.
 * UfInitializeScreen sets the action bar title and then inflates the map layout, while the
 * populate, pause and cleanup hooks only write trace lines.
 */
using Android.App;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using System.Threading.Tasks;

namespace RalvoBex.Legacy.Droid.UI.Properties
{
    /// <summary>
    /// ConfigurationChanges lists orientation and screen size, so Android does not recreate this
    /// activity when either changes.
    /// </summary>
    [Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class PropertyMapActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[PropertyMapActivity:UfInitializeScreen]");

            this.ActionBar.Title = this.Resources.GetString(Resource.String.ranger_pp_text_propertymap_title);

            SetContentView(Resource.Layout.ranger_pp_propertymap_activity);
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
