/*
 * The app's main screen. Each time the base populate hook runs, it rechecks the stored session.
 * With a logged-in user it holds a CPU lock through the power management service from the
 * container; with no user it finishes the activity.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.Services.PowerManagementService;
using QuameFen.Shared.Core.Models.Session;
using TinyIoC;

namespace RalvoBex.Legacy.Droid.UI.Main
{
/// <summary>
/// Rotation and screen size changes are handled in place, so the activity is not recreated for
/// them.
/// </summary>
[Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
public class MainActivity : QuameFen.Shared.Droid.UI.Main.RangerMainActivity
{
    /****************************************************************************/
    // Init
    /****************************************************************************/
    public MainActivity(
    ) : base()
    {
        Logger.Trace("[MainActivity:MainActivity]");
    }

    /****************************************************************************/
    // OnResume
    /****************************************************************************/
    protected override void OnResume(
    )
    {
        base.OnResume();
    }



    /****************************************************************************/
    // UfPopulateScreen
    /****************************************************************************/
    public override async Task UfPopulateScreen(
    )
    {
        // The base populate runs first; the login check and the lock follow only once it
        // completes.
        await base.UfPopulateScreen();

        Logger.Trace("[MainActivity:UfPopulateScreen]");

        // Need the pattern here to resume from app spend where we need to
        // check that the user is logged still
        var sessionModel = new SessionModel();
        if (await sessionModel.CheckLogin())
        {
            Logger.Trace("[MainActivity:UfPopulateScreen] User is logged in");

            //////////////////////////////////////////////////
            // User is logged in, so we need to acquire the CPU lock
            //////////////////////////////////////////////////
            Logger.Trace("[MainActivity:UfPopulateScreen] Power Management - Acquire Lock (if not already)");

            var powerManagementService = TinyIoCContainer.Current.Resolve<IPowerManagementService>();
            // This runs on every populate while logged in, so the service gets repeated acquire
            // calls. The next trace shows whether it reports holding the lock, and a null from the
            // container skips both calls.
            powerManagementService?.AcquireCpuLock();

            Logger.Trace($"[MainActivity:UfPopulateScreen] Power Management - hasCpuLock={powerManagementService?.HasCpuLock()}");
        }
        else
        {
            // With no session the activity finishes rather than redirecting, and the lock is not
            // acquired on this path.
            Logger.Trace("[MainActivity:UfPopulateScreen] USER IS NOT LOGGED IN - EXIT THE APP");

            // Exit the app
            Finish();
        }
    }
}
}
