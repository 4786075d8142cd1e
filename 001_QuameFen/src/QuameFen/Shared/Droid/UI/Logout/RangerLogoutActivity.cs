/*
 * Shows the logout screen by loading its layout; all four overrides write a trace line, and none
 * sets an action bar title.
 */
using System.Threading.Tasks;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.Logout
{
    /// <summary>
    /// Hosts the logout fragment (the app's, named in the layout); all of the work happens there.
    /// </summary>
    public class RangerLogoutActivity : BaseFragmentActivity
    {
        #region Implemented Abstract Methods
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerLogoutActivity:UfInitializeScreen]");

            SetContentView(Resource.Layout.ranger_logout_activity);
        }

        /// <summary>
        /// Nothing is loaded here, so the returned task completes as soon as the trace line is
        /// written.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerLogoutActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerLogoutActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerLogoutActivity:UfCleanupScreen]");
        }
        #endregion
    }
}
