/*
 * Hosts the LPR demo screen. The activity shows the activity_lpr_demo layout under a titled action
 * bar and adds no logic of its own: its other screen hooks only write trace lines, and Back closes
 * it outright.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace RalvoBex.Legacy.Droid.UI.LprDemo
{
/// <summary>
/// Orientation and screen size are listed as handled changes, so Android keeps this instance on
/// rotation instead of recreating it. AdjustResize shrinks the window when the soft keyboard opens.
/// </summary>
[Activity(Label = "@string/ranger_lpr_demo_activity_title", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
public class LprDemoActivity : BaseFragmentActivity
{
    /****************************************************************************/
    // Init
    /****************************************************************************/
    public LprDemoActivity() : base()
    {
        Logger.Trace("[LprDemoActivity:LprDemoActivity]");
    }



    /****************************************************************************/
    // UfInitializeScreen
    /****************************************************************************/
    public override void UfInitializeScreen(
        Bundle? oBundle
    )
    {
        Logger.Trace("[LprDemoActivity:UfInitializeScreen]");

        // The null-forgiving operators only silence nullable warnings, so a theme without an
        // action bar makes this line throw.
        ActionBar!.Title = Resources!.GetString(Resource.String.ranger_lpr_demo_activity_title);

        // Everything visible comes from this layout; the activity adds no views or fragments in
        // code.
        SetContentView(Resource.Layout.activity_lpr_demo);
    }

    /****************************************************************************/
    // UfPopulateScreen
    /****************************************************************************/
    public override async Task UfPopulateScreen(
    )
    {
        Logger.Trace("[LprDemoActivity:UfPopulateScreen]");
    }

    /****************************************************************************/
    // UfPauseScreen
    /****************************************************************************/
    public override void UfPauseScreen(
    )
    {
        Logger.Trace("[LprDemoActivity:UfPauseScreen]");
    }

    /****************************************************************************/
    // UfCleanupScreen
    /****************************************************************************/
    public override void UfCleanupScreen(
    )
    {
        Logger.Trace("[LprDemoActivity:UfCleanupScreen]");
    }

    /****************************************************************************/
    // OnBackPressed
    /****************************************************************************/
    public override void OnBackPressed()
    {
        // Finish replaces the base call, so one press of Back closes the activity whatever the
        // base class would otherwise do with it.
        Finish();
    }
}
}
