/*
 * Launcher splash screen that plugs two login-state outcomes into RangerSplashActivity: an already
 * logged-in user goes to MainActivity and anyone else goes to LoginActivity. NoHistory keeps the
 * splash out of the back stack, and SingleTask routes repeated launches to a single existing
 * instance.
 */
using Android.App;
using Android.Content;
using QuameFen.Shared.Droid.UI.Splash;
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.UI.Login;
using RalvoBex.Legacy.Droid.UI.Main;
using System.Threading.Tasks;

namespace RalvoBex.Legacy.Droid.UI.Splash
{
    [Activity(
          MainLauncher = true,
          LaunchMode = Android.Content.PM.LaunchMode.SingleTask,
          Icon = "@mipmap/ic_launcher_adaptive",
          Label = "@string/privprop_general_launcher_name",
          ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize,
          Theme = "@android:style/Theme.Holo.Light.NoActionBar",
          WindowSoftInputMode = Android.Views.SoftInput.AdjustResize,
          NoHistory = true)]
    public class SplashActivity : RangerSplashActivity        
    {
        protected override async Task HandleAlreadyLoggedIn()
        {
            bool bIsTaskRoot = false;
            Logger.Trace($"[SplashActivity:HandleAlreadyLoggedIn] Logged In");

            bIsTaskRoot = this.IsTaskRoot;
            Logger.Trace($"[SplashActivity:HandleAlreadyLoggedIn] bIsTaskRoot={bIsTaskRoot}");
            // MainActivity is started only when the splash is the root of its task. When other
            // activities already sit below it, nothing is started here and those activities
            // remain.
            if (bIsTaskRoot)
            {
                Intent oIntent = new Intent(this, typeof(MainActivity));
                this.StartActivity(oIntent);
            }
        }

        protected override async Task HandleNotLoggedIn()
        {
            Logger.Trace($"[SplashActivity:HandleNotLoggedIn] NOT Logged In");
            Intent oLoginIntent = new Intent(this, typeof(LoginActivity));
            // ClearTask combined with NewTask empties the current task first. The login screen
            // becomes its only activity, so Back cannot return to screens that needed a login.
            oLoginIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.ClearTask);
            StartActivity(oLoginIntent);
        }
    }
}
