/*
 * Routes the launcher's splash screen by login state. A logged-in user goes to the main activity,
 * and anyone else goes to the login activity in a fresh task. The splash activity is declared with
 * no history, so it does not stay on the back stack after either route.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.RalvoBex.Droid.UI.Login;
using QuameFen.RalvoBex.Droid.UI.Main;
using QuameFen.Shared.Core.Services.AppState;
using QuameFen.Shared.Droid.App;
using QuameFen.Shared.Droid.UI.Splash;
using TinyIoC;

namespace QuameFen.RalvoBex.Droid.UI.Splash;

[Activity(Label = "@string/privprop_general_launcher_name", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, LaunchMode = Android.Content.PM.LaunchMode.SingleTask, NoHistory = true, Theme= "@android:style/Theme.Holo.Light.NoActionBar", MainLauncher = true, Icon = "@mipmap/ic_launcher_adaptive" )]
public class SplashActivity : RangerSplashActivity
{
    protected override async Task HandleAlreadyLoggedIn()
    {
        Logger.Trace("[SplashActivity:HandleAlreadyLoggedIn] Logged In");
        bool bIsTaskRoot = IsTaskRoot;
        Logger.Trace("[SplashActivity:HandleAlreadyLoggedIn] bIsTaskRoot=" + bIsTaskRoot);
        // When the splash is not the task root, it starts nothing and the existing task is left as
        // it is.
        if (bIsTaskRoot)
        {
            Intent launchIntent = new Intent(this, typeof(MainActivity));
            StartActivity(launchIntent);
        }
    }

    protected override async Task HandleNotLoggedIn()
    {
        Logger.Trace("[SplashActivity:HandleNotLoggedIn] NOT Logged In");
        Intent launchIntent = new Intent(this, typeof(LoginActivity));
        // ClearTask together with NewTask discards the activities already in the task, so the
        // login activity becomes its only entry.
        launchIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.ClearTask);
        StartActivity(launchIntent);
    }
}
