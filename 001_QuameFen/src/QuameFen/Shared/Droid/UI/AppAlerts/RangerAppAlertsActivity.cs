/*
 * Shows the alerts screen: puts the title, from the same string resource as the activity label, on
 * the action bar and loads the layout; populate, pause and cleanup only trace.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.AppAlerts
{
    /// <summary>
    /// Hosts the recent alerts list (named in the layout). Started from the main menu.
    /// </summary>
    [Activity(Label = "@string/ranger_app_alerts_title", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class RangerAppAlertsActivity : BaseFragmentActivity
    {
        #region Implemented Abstract Methods
        /// <summary>
        /// The Activity attribute declares orientation and screen-size changes as handled, so
        /// rotating the device does not recreate this activity.
        /// </summary>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerAppAlertsActivity:UfInitializeScreen]");

            // A theme without an action bar leaves ActionBar null, and setting Title on it would
            // throw.
            if (ActionBar != null)
            {
                ActionBar.Title = Resources.GetString(Resource.String.ranger_app_alerts_title);
            }

            SetContentView(Resource.Layout.ranger_app_alerts_activity);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerAppAlertsActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerAppAlertsActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerAppAlertsActivity:UfCleanupScreen]");
        }
        #endregion
    }
}
