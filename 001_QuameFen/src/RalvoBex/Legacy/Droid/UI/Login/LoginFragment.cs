/*
 * Login form for this client: it tags the session with the RalvoBex client type, opens on the
 * content-user login view, and starts MainActivity when login succeeds.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI.DataBinding;
using RalvoBex.Legacy.Droid.Services.PowerManagementService;
using RalvoBex.Legacy.Droid.UI.Main;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Droid.UI.Login;
using TinyIoC;

using static BririDex.Shared.Droid.UI.DataBinding.DataValidator;

namespace RalvoBex.Legacy.Droid.UI.Login
{
    public class LoginFragment : RangerLoginFragment
    {
        /// <summary>
        /// Marks the session as ralvobex. Login opens on the content-user view.
        /// </summary>
        public LoginFragment()
        {
            // ** Keep in Sessionm **
            ClientType = SessionClientType.RalvoBex;

            // ** Initial LoginType **
            this.LoginType = LoginViewType.ContentUser;

            // Both values are set in the constructor, so they are already in place when the
            // fragment's base code runs later.
            Logger.Trace($"[LoginFragment:LoginFragment] ClientType={ClientType.ToString()}");
            Logger.Trace($"[LoginFragment:LoginFragment] LoginType={LoginType.ToString()}");
        }

        /// <summary>HandleLoginSuccess</summary>
        protected override void HandleLoginSuccess()
        {
            Logger.Trace("[LoginFragment:HandleLoginSuccess]");

            // ** Start the MAIN Activity **
            Intent intent = new Intent(Activity, typeof(MainActivity));
            // Only starts MainActivity; the login activity is not finished here.
            StartActivity(intent);
        }
    }
}
