/*
 * Sets up the shared login fragment for this client as a content-user login and, once login
 * succeeds, opens the main activity.
 */
using Android.Content;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.RalvoBex.Droid.UI.Main;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Droid.UI.Login;

namespace QuameFen.RalvoBex.Droid.UI.Login;

public class LoginFragment : RangerLoginFragment
{
    public LoginFragment()
    {
        // These are set in the constructor, so the base class has both values before any login
        // runs.
        base.ClientType = SessionClientType.RalvoBex;
        base.LoginType = LoginViewType.ContentUser;
        Logger.Trace("[LoginFragment:LoginFragment] ClientType=" + base.ClientType);
        Logger.Trace("[LoginFragment:LoginFragment] LoginType=" + base.LoginType);
    }

    protected override void HandleLoginSuccess()
    {
        Logger.Trace("[LoginFragment:HandleLoginSuccess]");
        Intent intent = new Intent(base.Activity, typeof(MainActivity));
        StartActivity(intent);
    }
}
