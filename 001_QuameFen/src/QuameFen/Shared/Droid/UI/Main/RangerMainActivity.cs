/*
 * Shows the main screen: the app name goes on the action bar when there is one and the layout is
 * loaded; populate, pause and cleanup only trace.
 */
using System.Threading.Tasks;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.Main
{
    /// <summary>
    /// Hosts the main menu (the app's menu fragment, named in the layout) under the app's name.
    /// </summary>
    public class RangerMainActivity : BaseFragmentActivity
    {
        #region Implemented Abstract Methods
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerMainActivity:UfInitializeScreen]");

            // ActionBar is null under a theme without an action bar, and this check keeps the
            // title step from throwing.
            if (ActionBar != null)
            {
                ActionBar.Title = Resources.GetString(Resource.String.ranger_general_app_name);
            }

            SetContentView(Resource.Layout.ranger_main_activity);
        }

        /// <summary>
        /// Completes as soon as the trace line is written, with nothing to await.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerMainActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerMainActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerMainActivity:UfCleanupScreen]");
        }
        #endregion
    }
}
