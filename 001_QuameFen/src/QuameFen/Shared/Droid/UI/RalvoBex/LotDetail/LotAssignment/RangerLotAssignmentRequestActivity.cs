/*
 * Hosts the screen for requesting a lot assignment, which RangerLotAssignmentFragment starts from
 * its assign button; UfInitializeScreen sets the request layout, and the other lifecycle overrides
 * only trace.
 */
using BririDex.Shared.Droid.UI;
using System.Threading.Tasks;
using Android.App;
using BririDex.Shared.Core.Diagnostics;
using Android.OS;


namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotAssignment
{
  /// <summary>
  /// AdjustResize resizes the window when the soft keyboard opens. Handling orientation and
  /// screen-size changes in the activity keeps Android from recreating the activity, and with it
  /// the fragment, on rotation.
  /// </summary>
  [Activity(Label = "@string/ranger_pp_lotdetail_lotassignment_request_activity_title",
            WindowSoftInputMode = Android.Views.SoftInput.AdjustResize,
            ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
  public class RangerLotAssignmentRequestActivity : BaseFragmentActivity
  {
    #region public override void UfInitializeScreen(Bundle oBundle)

    public override void UfInitializeScreen(Bundle oBundle)
    {
      Logger.Trace("[RangerLotAssignmentRequestActivity:UfInitializeScreen]");

      SetContentView(Resource.Layout.ranger_pp_lotdetail_lotassignment_request_activity);
    }

    #endregion

    #region public async override Task UfPopulateScreen()

    public async override Task UfPopulateScreen()
    {
      Logger.Trace("[RangerLotAssignmentRequestActivity:UfPopulateScreen]");
    }

    #endregion

    #region public override void UfPauseScreen()

    public override void UfPauseScreen()
    {
      Logger.Trace("[RangerLotAssignmentRequestActivity:UfPauseScreen]");
    }

    #endregion

    #region public override void UfCleanupScreen()

    public override void UfCleanupScreen()
    {
      Logger.Trace("[RangerLotAssignmentRequestActivity:UfCleanupScreen]");
    }

    #endregion

  }
}
