/*
 * Lists the current lot's violations ordered by the sort order the model holds, with distances
 * from the device's last known position. UfInitializeForm sets up a view coordinator with a
 * content group (the list and its empty view) and an indicator group, and it makes the toggle
 * button flip the stored sort order and repopulate. UfPopulateForm shows the indicator, fetches
 * proximity violations, binds a fresh ViolationListAdapter, clears the selected violation, labels
 * the toggle with the current order and shows the content again. The action bar menu refreshes the
 * lot's data or opens the add screen returned by the overridable GetAddActivity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations.Transformation;
using QuameFen.Shared.Core.Utilities;
using QuameFen.Shared.Droid.UI.Common;


namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations
{
  public class RangerViolationListFragment : BaseFragment
  {
    /// <summary>
    /// Created in the constructor so it exists before UfInitializeForm adds its groups;
    /// UfPopulateForm uses it to swap the list for the indicator while loading.
    /// </summary>
    protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }

    public RangerViolationListFragment()
    {
      Logger.Trace("[RangerViolationListFragment:ListFragment]");
      ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
    }


    #region public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)

    public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
    {
      Logger.Trace("[RangerViolationListFragment:UfPrepareForm]");

      View view = oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_violations_list_fragment, oContainer, false);
      return view;
    }

    #endregion

    #region public override void UfInitializeForm(View view, Bundle savedInstanceState)

    public override void UfInitializeForm(View view, Bundle savedInstanceState)
    {
      Logger.Trace("[RangerViolationListFragment:UfInitializeForm]");

      RangerActivityIndicatorBuilder oActivityBuilder = new RangerActivityIndicatorBuilder(View);
      oActivityBuilder.SetTopLabel("Loading")
                      .SetBottomLabel("Please Wait...");

      ViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = (BaseFragmentActivity)Activity };

      AndroidView oViewContent = new AndroidView { View = View.FindViewById(Resource.Id.ranger_pp_lotdetail_violations_list_list) };
      AndroidView oViewEmpty = new AndroidView { View = View.FindViewById(Resource.Id.ranger_pp_lotdetail_violations_list_empty) };
      // The list and its empty placeholder form one group, so they are shown and hidden together.
      ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new List<IPlatformView> { oViewContent, oViewEmpty }, true));
      ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = View.FindViewById(Resource.Id.ranger_activity_indicator_content) }, false));
      ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
      
      Button oButtonToggle = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_violations_list_toggle);
      if (oButtonToggle != null)
      {
        oButtonToggle.Click += async (sender, e) =>
        {
          if (!EventLimiter.IsEventTooSoon(oButtonToggle))
          {
            Logger.Trace("[RangerViolationListFragment:UfInitializeForm:Click] Toggle Clicked!");
            ViolationModel oViolationModel = new ViolationModel();
            // The new order is stored in the model, and the full repopulate reads it back, so the
            // list and the button text always follow the model rather than any local state.
            await oViolationModel.ToggleViolationListSortOrder();
            await UfPopulateForm();
          }
        };
      }
    }

    #endregion

    #region public override async Task UfPopulateForm()

    public async override Task UfPopulateForm()
    {
      Logger.Trace("[RangerViolationListFragment:UfPopulateForm]");
      
      ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

      ViolationModel oViolationModel = new ViolationModel();
      // The position may be null when no geolocation manager resolves; it is passed on unchanged.
      List<ProximityViolation> oProximityViolations = await oViolationModel.GetProximityViolations(GetCurrentPosition());

      ListView lvList = View.FindViewById<ListView>(Resource.Id.ranger_pp_lotdetail_violations_list_list);
      if (lvList != null)
      {
        // Each populate binds a new adapter over the fresh list, replacing the previous one.
        lvList.SetAdapter(new ViolationListAdapter {  AdapterData = oProximityViolations, AdapterContext = Activity } );
      }
      await oViolationModel.ClearSelectedViolation();

      Button oButtonToggle = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_violations_list_toggle);
      if (oButtonToggle != null)
      {
        // The label prefers a non-empty Description attribute and otherwise uses the enum name,
        // both uppercased. A value described as "By Distance" shows SHOWING BY DISTANCE, and one
        // with no description named Newest shows SHOWING NEWEST.
        ViolationSortOrder eSortOrder = await oViolationModel.GetViolationListSortOrder();

        string sSortOrderDescription = null;
        System.ComponentModel.DescriptionAttribute oSortOrderDescription = eSortOrder.GetAttribute<System.ComponentModel.DescriptionAttribute>();
        if (oSortOrderDescription != null && !string.IsNullOrEmpty(oSortOrderDescription.Description))
          sSortOrderDescription = oSortOrderDescription.Description;
        else
          sSortOrderDescription = eSortOrder.ToString();
        oButtonToggle.Text = "SHOWING " + sSortOrderDescription?.ToUpper();
      }

      ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
    }

    #endregion

    #region private IGeolocationPosition GetCurrentPosition()

    /// <summary>
    /// Uses the manager's LastPosition, the most recent fix it holds, rather than requesting a new
    /// reading; returns null if IGeolocationManager resolves to null.
    /// </summary>
    private IGeolocationPosition GetCurrentPosition()
    {
      IGeolocationPosition oGeolocation = null;

      IGeolocationManager oGeolocationManager = TinyIoC.TinyIoCContainer.Current.Resolve<IGeolocationManager>();
      if (oGeolocationManager != null)
        oGeolocation = oGeolocationManager.LastPosition;

      Logger.Trace("[RangerViolationListFragment:GetCurrentPosition] geolocationPosition=" + oGeolocation.ToDebugJson());
      return oGeolocation;
    }

    #endregion


    #region ViolationListAdapter

    /// <summary>
    /// Fills each row of the violation list from one ProximityViolation, setting tint, description,
    /// VIN, details, distance, status, ID and tow flags.
    /// </summary>
    public class ViolationListAdapter : BaseListCollectionAdapter<ProximityViolation>
    {
      /// <summary>
      /// Built once per adapter and shared by every row to map a violation status code to its
      /// display text.
      /// </summary>
      protected PPViolationStatusCodeTable PPViolationStatusCodeTable { get; set; } = new PPViolationStatusCodeTable(null);

      public override int GetItemViewType(int position)
      {
        // Every position reports the same value, the item layout's id, so all rows are treated as
        // one view type.
        return Resource.Layout.ranger_pp_lotdetail_violations_list_item;
      }

      public override View PopulateView(int iPosition, View oView, ViewGroup parent)
      {
        Logger.Trace("[RangerViolationListFragment:ViolationListAdapter:PopulateView] iPosition=" + iPosition);

        ProximityViolation oItem = this[iPosition];
        // When the item or its violation is null, the view is returned as passed in, with no field
        // changed.
        if (oItem != null && oItem.Violation != null)
        {
          Logger.Trace("[RangerViolationListFragment:ViolationListAdapter:PopulateView] oItem=" + oItem);

          // LAYOUT

          RelativeLayout rlLayout = oView.FindViewById<RelativeLayout>(Resource.Id.ranger_pp_lotdetail_violations_list_item_layout);
          if (rlLayout != null)
          {
            // Tow Now takes precedence over Pinned for the tint; the transparent branch clears any
            // tint the view already had.
            if (oItem.Violation.IsTowNow)
              rlLayout.SetBackgroundResource(Resource.Drawable.ranger_list_item_row_tint_towabove);
            else if (oItem.Violation.IsPinned)
              rlLayout.SetBackgroundResource(Resource.Drawable.ranger_list_item_row_tint_pinned);
            else
              rlLayout.SetBackgroundColor(Color.Transparent);
          }

          TextView tv = null;

          // DESCRIPTION

          tv = oView.FindViewById<TextView>(Resource.Id.ranger_pp_lotdetail_violations_list_item_descriptions);
          if (tv != null)
          {
            string sVehDescription = oItem.Violation.GetFormattedVehicleDescription("No Vehicle Description");
            string sPlate = null;
            // The empty-string fallback makes a missing plate read No Plate; otherwise, for
            // example, Plate: ABC123 appears on the second line under the vehicle description.
            string sFormattedLicensePlate = oItem.Violation.GetFormattedLicensePlate("");
            if (sFormattedLicensePlate != null && sFormattedLicensePlate.Length > 0)
              sPlate = "Plate: " + sFormattedLicensePlate;
            else
              sPlate = "No Plate";

            tv.Text = sVehDescription + "\n" + sPlate;
          }

          // VIN

          tv = oView.FindViewById<TextView>(Resource.Id.ranger_pp_lotdetail_violations_list_item_vin);
          if (tv != null)
          {
            string sVin = null;
            // A null or empty VIN hides the row's VIN field and blanks its text.
            if (oItem.Violation.Vin != null && oItem.Violation.Vin.Length > 0)
              sVin = "VIN: " + oItem.Violation.Vin;

            if (sVin != null)
            {
              tv.Visibility = ViewStates.Visible;
              tv.Text = sVin;
            }
            else
            {
              tv.Visibility = ViewStates.Gone;
              tv.Text = "";
            }
          }

          // DETAILS

          tv = oView.FindViewById<TextView>(Resource.Id.ranger_pp_lotdetail_violations_list_item_details);
          if (tv != null)
            tv.Text = oItem.Violation.ViolationDescription.ForceString();

          // DISTANCE

          tv = oView.FindViewById<TextView>(Resource.Id.ranger_pp_lotdetail_violations_list_item_distance);
          if (tv != null)
          {
            // Shows "Distance Unknown" as the fallback text when ProximityUtilities cannot give a
            // distance.
            tv.Text = ProximityUtilities.DistanceHumanized(oItem.DistanceInMeters, oItem.Timestamp, "Distance Unknown");
          }

          // STATUS

          tv = oView.FindViewById<TextView>(Resource.Id.ranger_pp_lotdetail_violations_list_item_status);
          if (tv != null)
          {
            // Tow status is shown only for a towable violation with a non-zero tow job status; the
            // tow code table is built per row because it depends on the booting and unbooting
            // flags, and an unmatched ID is shown as its number.
            if (oItem.Violation.IsTowable() && oItem.Violation.TowJobStatusID != 0)
            {
              PPTowStatusCodeTable oTowStatusCodeTable = new PPTowStatusCodeTable(null, oItem.Violation.IsBootingCall(), oItem.Violation.IsUnbootingCall());
              string sStatus = oTowStatusCodeTable.MatchCodeGetDisplay(oItem.Violation.TowJobStatusID) ?? oItem.Violation.TowJobStatusID.ToString();
              string sTimePassed = "(" + (DateTime.Now - oItem.Violation.TowJobStatusTime).DefaultHumanize() + ")";

              tv.Text = "Tow Status: " + sStatus + "  " + sTimePassed;
            }
            else
            {
              // An unmatched status falls back to the raw code. With no StatusTime, the null
              // suffix joins as empty, giving for example "Violation Status: X" followed by two
              // trailing spaces.
              string sStatus = (PPViolationStatusCodeTable.MatchCodeGetDisplay(oItem.Violation.Status) ?? oItem.Violation.Status);
              string sTimePassed = null;

              if (oItem.Violation.StatusTime != null)
                sTimePassed = "(" + (DateTime.Now - oItem.Violation.StatusTime.Value).DefaultHumanize() + ")";

              tv.Text = "Violation Status: " + sStatus + "  " + sTimePassed;
            }
          }

          // ID & TIMESTAMP

          tv = oView.FindViewById<TextView>(Resource.Id.ranger_pp_lotdetail_violations_list_item_id);
          if (tv != null)
          {
            string sViolationID = null;
            // Offline violations show <Not Available> in place of an ID; the created age is always
            // appended.
            if (!oItem.Violation.IsOfflineViolation())
              sViolationID = oItem.Violation.ViolationID.ToString();
            else
              sViolationID = "<Not Available>";

            tv.Text = "ID # " + sViolationID + " created " + (DateTime.Now - oItem.Violation.CreatedDate).DefaultHumanize(2);
          }

          // TOWNOW

          tv = oView.FindViewById<TextView>(Resource.Id.ranger_pp_lotdetail_violations_list_item_assign);
          if (tv != null)
          {
            // The flags join as Tow Now, Pinned, or Tow Now and Pinned; when neither is set, the
            // label is hidden and cleared.
            if (oItem.Violation.IsTowNow || oItem.Violation.IsPinned)
            {
              tv.Visibility = ViewStates.Visible;
              tv.Text = (oItem.Violation.IsTowNow ? "Tow Now" : "") +
                        (oItem.Violation.IsTowNow && oItem.Violation.IsPinned ? " and " : "") +
                        (oItem.Violation.IsPinned ? "Pinned" : "");
            }
            else
            {
              tv.Visibility = ViewStates.Gone;
              tv.Text = "";
            }
          }
        }

        Logger.Trace("[RangerViolationListFragment:ViolationListAdapter:PopulateView] Done");

        return oView;
      }
    }
    #endregion


    #region protected override bool HasActionBarMenu()

    protected override bool HasActionBarMenu()
    {
      return true;
    }

    #endregion

    #region protected override int GetActionBarMenu()

    protected override int GetActionBarMenu()
    {
      return Resource.Menu.outr_shared_common_list_action;
    }

    #endregion

    #region protected override bool HandleActionBarMenu(IMenuItem oItem)

    /// <summary>
    /// Returns true for the refresh and add items and false for any other item, leaving the rest to
    /// other handlers.
    /// </summary>
    protected override bool HandleActionBarMenu(IMenuItem oItem)
    {
      bool bHandled = false;

      Logger.Trace(string.Format("[RangerViolationListFragment:HandleActionBarMenu] ItemId={0} New={1}", oItem?.ItemId, Resource.Id.ranger_tows_list_action_add));
      if (oItem.ItemId == Resource.Id.outr_shared_common_list_action_refresh)
      {
        Logger.Trace("[RangerViolationListFragment:HandleActionBarMenu] Refresh");
        // The repopulate is queued on the main thread because it touches views. Its task is not
        // awaited, so the menu handler returns at once. The lot's violations and violation types
        // are fetched from the host first.
        MainThread.InvokeOnMainThreadAsync(async () =>
        {
          var oLot = await new QuameFen.Shared.Core.Models.RalvoBex.Properties.PropertyModel().GetLot();
          if (oLot != null)
            await new ViolationModel().ExecuteListDeviceConfigBySessionAndLot(oLot.CompanyLotID);
          // Repopulates even when no lot is found, in which case only the lot's configuration
          // fetch is skipped.
          await UfPopulateForm();
        });
        bHandled = true;
      }
      else if (oItem.ItemId == Resource.Id.ranger_tows_list_action_add)
      {
        Logger.Trace("[RangerViolationListFragment:HandleActionBarMenu] Add Violation");

        Type i = GetAddActivity();
        // Starts whichever activity type GetAddActivity returns, with no extras.
        Activity.StartActivity(i);

        bHandled = true;
      }

      return bHandled;
    }

    #endregion

    /// <summary>
    /// Subclasses override this to open a different add screen; by default it opens
    /// RangerViolationAddActivity.
    /// </summary>
    protected virtual Type GetAddActivity()
    {
      return typeof(RangerViolationAddActivity);
    }
  }
}
