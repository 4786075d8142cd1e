/*
 * Hosts the lot assignment screen: UfInitializeScreen sets the content view to the lot assignment
 * activity layout, and the constructor and the other lifecycle overrides only write trace entries.
 */
using BririDex.Shared.Droid.UI;
using System.Threading.Tasks;
using Android.App;
using BririDex.Shared.Core.Diagnostics;
using Android.OS;


namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotAssignment
{
  public class RangerLotAssignmentActivity : BaseFragmentActivity
  {
    public RangerLotAssignmentActivity()
    {
      Logger.Trace("[RangerLotAssignmentActivity:RangerLotAssignmentActivity]");
    }


    #region public override void UfInitializeScreen(Bundle oBundle)

    public override void UfInitializeScreen(Bundle oBundle)
    {
      Logger.Trace("[RangerLotAssignmentActivity:UfInitializeScreen]");

      SetContentView(Resource.Layout.ranger_pp_lotdetail_lotassignment_activity);
    }

    #endregion

    #region public async override Task UfPopulateScreen()

    /// <summary>
    /// Declared async but awaits nothing, so the task it returns has already completed by the time
    /// the caller gets it.
    /// </summary>
    public async override Task UfPopulateScreen()
    {
      Logger.Trace("[RangerLotAssignmentActivity:UfPopulateScreen]");			
    }

    #endregion

    #region public override void UfPauseScreen()

    public override void UfPauseScreen()
    {
      Logger.Trace("[RangerLotAssignmentActivity:UfPauseScreen]");
    }

    #endregion

    #region public override void UfCleanupScreen()

    public override void UfCleanupScreen()
    {
      Logger.Trace("[RangerLotAssignmentActivity:UfCleanupScreen]");
    }

    #endregion
  }
}
