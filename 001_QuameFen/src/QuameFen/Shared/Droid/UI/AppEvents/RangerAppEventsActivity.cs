/*
 * Shows the event log screen: the action bar gets its title from the string resource the activity
 * label also uses, the layout is loaded, and the remaining overrides only trace.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.AppEvents
{
    /// <summary>
    /// Hosts the application event log (named in the layout). Started from the main menu.
    /// </summary>
    [Activity(Label = "@string/ranger_app_events_title", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class RangerAppEventsActivity : BaseFragmentActivity
    {
        #region Implemented Abstract Methods
        /// <summary>
        /// Rotation and screen-size changes are declared handled by the attribute, so they leave
        /// this activity running instead of recreating it.
        /// </summary>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerAppEventsActivity:UfInitializeScreen]");

            if (ActionBar != null)
            {
                ActionBar.Title = Resources.GetString(Resource.String.ranger_app_events_title);
            }

            SetContentView(Resource.Layout.ranger_app_events_activity);
        }

        /// <summary>
        /// Runs synchronously and returns a completed task, as nothing in it is awaited.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerAppEventsActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerAppEventsActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerAppEventsActivity:UfCleanupScreen]");
        }
        #endregion
    }
}
