/*
 * Lets the user request a patrol assignment either for the current lot alone or for every lot of
 * its property. UfPopulateForm labels the two radio buttons with the lot and property names. The
 * submit handler reads the all-lots radio, gets the lot, and calls RequestPatrolAssignment with
 * the lot's CompanyLotID and that flag. When the request succeeds, it shows a timed alert and
 * finishes the hosting activity. A view coordinator holds a content group and an
 * activity-indicator group, and this file only ever shows the content group.
 */
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using TinyIoC;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.UI.ViewCoordination;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.UI.Alert;


namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotAssignment
{
  public class RangerLotAssignmentRequestFragment : BaseFragment
  {
    /// <summary>
    /// Switches between the Content group (the request layout) and the Activity group (the shared
    /// indicator); ShowGroup selects which group is on screen.
    /// </summary>
    protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
    protected bool IsPopulated { get; set; }


    #region public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)

    public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
    {
      Logger.Trace("[RangerLotAssignmentRequestFragment:UfPrepareForm]");

      View view = oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_lotassignment_request_fragment, oContainer, false);
      return view;
    }

    #endregion

    #region public override void UfInitializeForm(View view, Bundle savedInstanceState)

    public override void UfInitializeForm(View view, Bundle savedInstanceState)
    {
      Logger.Trace("[RangerLotAssignmentRequestFragment:UfInitializeForm]");

      IsPopulated = false;
      RangerActivityIndicatorBuilder oActivityBuilder = new RangerActivityIndicatorBuilder(View);
      oActivityBuilder.SetTopLabel("Updating")
                      .SetBottomLabel("Please Wait...");

      // The host must be a BaseFragmentActivity; the cast throws InvalidCastException if this
      // fragment is placed in any other activity.
      m_oViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = (BaseFragmentActivity)Activity };
      m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = View.FindViewById(Resource.Id.ranger_pp_lotdetail_lotassignment_request_layout) }, true));
      m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = View.FindViewById(Resource.Id.ranger_activity_indicator_content) }, false));
      // Starts with the form visible and the indicator hidden.
      m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);

      Button oButtonSubmit = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_lotassignment_request_button_submit);
      if (oButtonSubmit != null)
      {
        oButtonSubmit.Click += async (object sender, System.EventArgs e) =>
        {
          if (!EventLimiter.IsEventTooSoon(oButtonSubmit))
          {
            Logger.Trace("[RangerLotAssignmentRequestFragment:UfInitializeForm:Click] Submit Clicked!");

            RadioButton oRadioAllLotsForProperty = View.FindViewById<RadioButton>(Resource.Id.ranger_pp_lotdetail_lotassignment_request_radio_alllotsforproperty);

            bool bAllLotsForProperty = false;
            // Only a found and checked all-lots radio yields true. If the radio is missing or
            // unchecked, the request covers only the selected lot.
            if (oRadioAllLotsForProperty != null && oRadioAllLotsForProperty.Checked)
              bAllLotsForProperty = true;
            Logger.Trace("[RangerLotAssignmentRequestFragment:UfInitializeForm:Click] bAllLotsForProperty=" + bAllLotsForProperty);

            PropertyModel oPropertyModel = new PropertyModel();
            QuameFen.Shared.Core.Database.RalvoBex.Properties.Lot oLot = await oPropertyModel.GetLot();
            // Without a lot, the click does nothing: no request is sent and the screen stays open.
            if (oLot != null)
            {
              Logger.Trace("[RangerPatrolAssignmentFragment:UfInitializeForm] oLot=" + oLot);

              PatrolModel oPatrolModel = new PatrolModel();
              // A request that could not be queued is not confirmed, and the screen stays open.
              if (!await oPatrolModel.RequestPatrolAssignment(oLot.CompanyLotID, bAllLotsForProperty))
                return;

              IAlertManager<RangerAlertType> oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
              // The null-conditional call skips the notice if the resolved manager is null, and
              // the activity is still finished.
              oAlertManager?.Notify("Assignment Requested", "Lot assignment has been requested.", RangerAlertType.Timed);

              // Closes the request activity, which returns the user to the screen that started it.
              Activity.Finish();
            }
          }
        };
      }
    }

    #endregion

    #region public async override Task UfPopulateForm()

    /// <summary>
    /// Labels each choice with real names. For a lot named A1 on property Harbor, the radios read
    /// Only Lot "A1" and All Lots for Property "Harbor". Without a lot, both keep the text from the
    /// layout.
    /// </summary>
    public async override Task UfPopulateForm()
    {
      Logger.Trace("[RangerLotAssignmentRequestFragment:UfPopulateForm]");

      PropertyModel oPropertyModel = new PropertyModel();
      QuameFen.Shared.Core.Database.RalvoBex.Properties.Lot oLot = await oPropertyModel.GetLot();
      if (oLot != null)
      {
        RadioButton oRadioOnlySelectedLot = View.FindViewById<RadioButton>(Resource.Id.ranger_pp_lotdetail_lotassignment_request_radio_onlyselectedlot);
        RadioButton oRadioAllLotsForProperty = View.FindViewById<RadioButton>(Resource.Id.ranger_pp_lotdetail_lotassignment_request_radio_alllotsforproperty);

        if (oRadioOnlySelectedLot != null)
          oRadioOnlySelectedLot.Text = "Only Lot \"" + oLot.Name + "\"";

        if (oRadioAllLotsForProperty != null)
          oRadioAllLotsForProperty.Text = "All Lots for Property \"" + oLot.PropertyName + "\"";
      }
    }

    #endregion

  }
}
