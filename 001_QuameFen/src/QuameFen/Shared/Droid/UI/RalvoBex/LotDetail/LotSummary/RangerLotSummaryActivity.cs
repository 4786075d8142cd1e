/*
 * Hosts the lot summary screen: UfInitializeScreen sets the lot summary activity layout, and the
 * constructor and the remaining lifecycle overrides only write trace entries.
 */
using BririDex.Shared.Droid.UI;
using System.Threading.Tasks;
using Android.App;
using BririDex.Shared.Core.Diagnostics;
using Android.OS;


namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotSummary
{
  public class RangerLotSummaryActivity : BaseFragmentActivity
  {
    public RangerLotSummaryActivity()
    {
      Logger.Trace("[RangerLotSummaryActivity:RangerLotSummaryActivity]");
    }


    #region public override void UfInitializeScreen(Bundle oBundle)

    public override void UfInitializeScreen(Bundle oBundle)
    {
      Logger.Trace("[RangerLotSummaryActivity:UfInitializeScreen]");

      SetContentView(Resource.Layout.ranger_pp_lotdetail_lotsummary_activity);
    }

    #endregion

    #region public async override Task UfPopulateScreen()

    /// <summary>
    /// Awaits nothing, so it completes synchronously and returns a finished task.
    /// </summary>
    public async override Task UfPopulateScreen()
    {
      Logger.Trace("[RangerLotSummaryActivity:UfPopulateScreen]");			
    }

    #endregion

    #region public override void UfPauseScreen()

    public override void UfPauseScreen()
    {
      Logger.Trace("[RangerLotSummaryActivity:UfPauseScreen]");
    }

    #endregion

    #region public override void UfCleanupScreen()

    public override void UfCleanupScreen()
    {
      Logger.Trace("[RangerLotSummaryActivity:UfCleanupScreen]");
    }

    #endregion
  }
}
