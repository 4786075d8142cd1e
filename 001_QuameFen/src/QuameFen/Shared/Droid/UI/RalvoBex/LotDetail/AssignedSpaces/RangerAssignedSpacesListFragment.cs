/*
 * Shows a lot's assigned spaces as a list whose first two lines per row swap between space and
 * plate depending on the stored sort order. UfPrepareForm inflates the layout. UfInitializeForm
 * wires the view coordinator and the sort toggle button. UfPopulateForm reads the spaces and sort
 * order through AssignedSpaceModel, installs a new AssignedSpaceListAdapter and relabels the
 * toggle. The action bar menu either opens the add screen from GetAddActivity or runs Refresh,
 * which fetches the list through ExecuteListAssignedSpacesByLot and repopulates only on success.
 * Each load switches the coordinator to its Activity group and ends by switching back to Content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Content;
using Android.Media;
using Android.App;
using Android.Views.InputMethods;
using Android.Runtime;
using Android.Views.Animations;
using Android.Content.Res;


using AndroidX.ViewPager.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.App;

using Humanizer;



using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Common;
using QuameFen.Shared.Common.Extensions;

using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;

using QuameFen.Shared.Core.Database.RalvoBex.AssignedSpaces;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.RalvoBex.AssignedSpaces;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAssignedSpacesByLot;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.AssignedSpaces
{
	public class RangerAssignedSpacesListFragment : BaseFragment
	{
		/// <summary>
		/// Owns the two view groups built in UfInitializeForm; UfPopulateForm and Refresh switch
		/// between them, so it must be set up before either runs.
		/// </summary>
		protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }

		public RangerAssignedSpacesListFragment()
		{
			Logger.Trace("[RangerAssignedSpacesListFragment:RangerAssignedSpacesListFragment]");
			ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
		}


		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[RangerAssignedSpacesListFragment:UfPrepareForm]");
			var view = oInflater.Inflate(QuameFen.Shared.Droid.Resource.Layout.ranger_pp_assigned_space_list_activity, oContainer, false);
			return view;
		}

		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[RangerAssignedSpacesListFragment:UfInitializeForm]");

			// Activity Indicator
			var oActivityIndicatorBuilder = new RangerActivityIndicatorBuilder(this.View);
			// Sets the texts shown in the loading container that the Activity group displays.
			oActivityIndicatorBuilder.SetTopLabel("Loading").SetBottomLabel("Please Wait...");


			ViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)this.Activity };

			// The Content group holds both the list and the empty-state container, so they are
			// shown and hidden together.
			var oViewGroupContent = new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new List<IPlatformView>() { new AndroidView() { View = this.View.FindViewById(Resource.Id.ranger_pp_assigned_space_list_data_container) }, new AndroidView() { View = this.View.FindViewById(Resource.Id.ranger_pp_assigned_space_list_empty_container) } }, true);
			ViewCoordinator.AddInferHidden(oViewGroupContent);

			var oViewGroupActivity = new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView() { View = this.View.FindViewById(Resource.Id.ranger_loading_progress_container) }, false); 
			ViewCoordinator.AddInferHidden(oViewGroupActivity);

			// Starts on Content so the loading indicator is not visible before the first populate.
			ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

			var oButtonToggle = View.FindViewById<Button>(Resource.Id.ranger_pp_assigned_space_list_button_toggle);
			if (oButtonToggle != null)
			{
				oButtonToggle.Click += async (sender, e) =>
				{
					// Clicks the limiter reports as too soon after the previous one are dropped,
					// so rapid taps do not stack toggles and reloads.
					if (!EventLimiter.IsEventTooSoon(oButtonToggle))
					{
						Logger.Trace("[RangerAssignedSpacesListFragment:UfInitializeForm:Click] Toggle Clicked!");
						var oAssignedSpaceModel = new AssignedSpaceModel();
						// The new order is not passed on; UfPopulateForm reads it back through its
						// own AssignedSpaceModel, so the toggle has to be recorded where
						// GetAssignedSpaceListSortOrder looks.
						await oAssignedSpaceModel.ToggleAssignedSpaceListSortOrder();
						await UfPopulateForm();
					}
				};
			}
		}

		public override async Task UfPopulateForm()
		{
			Logger.Trace("[RangerAssignedSpacesListFragment:UfPopulateForm]");

			ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
			// Pauses 250 ms after showing the loading group before reading the data.
			await Task.Delay(TimeSpan.FromMilliseconds(250));

			var oAssignedSpaceModel = new AssignedSpaceModel();
			// Reads the spaces already held by the model; only Refresh calls the web service.
			var oAssignedSpaces = await oAssignedSpaceModel.GetAssignedSpaces(false);
			var oAssignedSpaceSortOrder = await oAssignedSpaceModel.GetAssignedSpaceListSortOrder();
			var showSpaceOnFirstLine = oAssignedSpaceSortOrder == AssignedSpaceSortOrder.Default ||
					   oAssignedSpaceSortOrder == AssignedSpaceSortOrder.SpaceDescending;

			Logger.Trace($"[RangerAssignedSpacesListFragment:UfPopulateForm] showSpaceOnFirstLine={showSpaceOnFirstLine}, assignedSpaceSortOrder={oAssignedSpaceSortOrder}");

			var oListview = View.FindViewById<ListView>(Resource.Id.ranger_pp_assigned_space_list_data_container);
			if (oListview != null)
			{
				// A new adapter is built on every populate because the first-line choice is fixed
				// in its constructor.
				oListview.Adapter = new AssignedSpaceListAdapter(showSpaceOnFirstLine)
				{
					AdapterData = oAssignedSpaces,
					AdapterContext = this.Activity
				};
			}

			var oButtonToggle = View.FindViewById<Button>(Resource.Id.ranger_pp_assigned_space_list_button_toggle);
			if (oButtonToggle != null)
			{
				// Uses the enum member's Description attribute when it has a non-empty one,
				// otherwise its name, so a member without a description shows as its name in
				// capitals, for example "SHOWING SPACEDESCENDING".
				var description = oAssignedSpaceSortOrder.GetAttribute<DescriptionAttribute>()?.Description;
				if (!string.IsNullOrEmpty(description))
				{
					oButtonToggle.Text = "SHOWING " + description?.ToUpper();
				}
				else
				{
					oButtonToggle.Text = "SHOWING " + oAssignedSpaceSortOrder.ToString().ToUpper();
				}
			}

			// Always ends on Content, including when the list view or the button is missing.
			ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
		}

		/// <summary>
		/// Returns true only when the fetch reports Success; a null result counts as failure.
		/// </summary>
		protected async Task<bool> Refresh()
		{
			var success = false;
			Logger.Trace("[RangerAssignedSpacesListFragment:Refresh]");

			ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
			await Task.Delay(TimeSpan.FromMilliseconds(250));

			var oAssignedSpaceModel = new AssignedSpaceModel();
			Logger.Trace("[RangerAssignedSpacesListFragment:Refresh] Retrieve");
			var oExecuteResultAssignedSpaces = await oAssignedSpaceModel.ExecuteListAssignedSpacesByLot();
			Logger.Trace($"[RangerAssignedSpacesListFragment:Refresh] oExecuteResultAssignedSpaces.Success={oExecuteResultAssignedSpaces?.Success}");

			if (oExecuteResultAssignedSpaces?.Success == true)
			{
				Logger.Trace("[RangerAssignedSpacesListFragment:Refresh] Refresh");
				// On success the Content group is restored by UfPopulateForm, which first shows
				// the loading group again and waits another 250 ms.
				await UfPopulateForm();

				success = true;
			}
			else
			{
				// On failure the old list stays on screen and the alert only reports the error.
				ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

				new AlertDialog.Builder(Activity)
					.SetTitle("Refresh Error")
					.SetMessage("Unable to refresh Assigned Spaces")
					.SetPositiveButton("OK", (senderAlert, args) =>
					{
						Logger.Trace("[RangerAssignedSpacesListFragment:Refresh] OK Pressed");
					})
					.Show();
			}

			Logger.Trace($"[RangerAssignedSpacesListFragment:Refresh] success={success}");
			return success;
		}
		protected override bool HasActionBarMenu()
		{
			return true;
		}

		protected override int GetActionBarMenu()
		{
			return Resource.Menu.ranger_fragment_pp_assigned_space_list;
		}

		/// <summary>
		/// Returns true for the two handled item ids and false for any other, leaving those to
		/// other handlers.
		/// </summary>
		protected override bool HandleActionBarMenu(IMenuItem oItem)
		{
			bool oReturn = false;

			Logger.Trace($"[RangerAssignedSpacesListFragment:HandleActionBarMenu] ItemId={oItem?.ItemId} New={Resource.Id.ranger_activity_pp_assigned_space_detail_add_violation}");

			if (oItem.ItemId == Resource.Id.ranger_activity_pp_assigned_space_detail_add_violation)
			{
				Logger.Trace("[RangerAssignedSpacesListFragment:HandleActionBarMenu] Add Violation");
				// Starts whatever activity type GetAddActivity returns.
				this.Activity.StartActivity(GetAddActivity());
				oReturn = true;
			}
			else if (oItem.ItemId == Resource.Id.ranger_activity_pp_assigned_space_detail_refresh)
			{
				Logger.Trace("[RangerAssignedSpacesListFragment:HandleActionBarMenu] Refresh Assigned Spaces");
				// Refresh is started without waiting for it, so true is returned before the
				// refresh finishes.
				Activity.RunOnUiThread(async () =>
				{
					await Refresh();
				});
				oReturn = true;
			}

			return oReturn;
		}

		/// <summary>
		/// Virtual so that a subclass can open a different add screen from the same menu item.
		/// </summary>
		protected virtual Type GetAddActivity()
		{
			return typeof(QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations.RangerViolationAddActivity);
		}

		public class AssignedSpaceListAdapter : BaseListCollectionAdapter<AssignedSpace>
		{
			private bool ShowSpaceOnFirstLine { get; set; }

			public AssignedSpaceListAdapter(bool showSpaceOnFirstLine)
			{
				ShowSpaceOnFirstLine = showSpaceOnFirstLine;
			}

			/// <summary>
			/// Every row reports the same value, the item layout's resource id, so all rows share
			/// one view type.
			/// </summary>
			public override int GetItemViewType(int position)
			{
				return Resource.Layout.ranger_pp_assigned_space_list_item;
			}

			public override View PopulateView(int iPosition, View oView, ViewGroup parent)
			{
				Logger.Trace($"[RangerAssignedSpacesListFragment:AssignedSpaceListAdapter:PopulateView] iPosition={iPosition}");

				// A null item leaves the passed view untouched apart from the trace.
				var oItem = this[iPosition];

				if (oItem != null)
				{
					Logger.Trace($"[RangerAssignedSpacesListFragment:AssignedSpaceListAdapter:PopulateView] oItem={oItem}");

					var oTextViewField = oView.FindViewById<TextView>(Resource.Id.ranger_pp_assigned_space_list_item_text_line_1);
					if (oTextViewField != null)
					{
						string oText = null;

						if (ShowSpaceOnFirstLine)
						{
							oText = "Space: " + oItem.Space;
						}
						else
						{
							oText = "Plate: " + oItem.License + " (" + oItem.LicenseState + ")";
						}

						oTextViewField.Text = oText ?? "";
					}

					oTextViewField = oView.FindViewById<TextView>(Resource.Id.ranger_pp_assigned_space_list_item_text_line_2);
					if (oTextViewField != null)
					{
						string oText = null;

						if (ShowSpaceOnFirstLine)
						{
							oText = "Plate: " + oItem.License + " (" + oItem.LicenseState + ")";
						}
						else
						{
							oText = "Space: " + oItem.Space;
						}

						oTextViewField.Text = oText ?? "";
					}

					oTextViewField = oView.FindViewById<TextView>(Resource.Id.ranger_pp_assigned_space_list_item_text_line_3);
					if (oTextViewField != null)
					{
						List<string> contactInfo = new List<string>();

						// The separating space is added only when the trimmed first name is not
						// blank: " Ann " and "Lee" give "Ann Lee", while a null first name and
						// "Lee" give "Lee".
						string name = oItem?.FirstName?.Trim() + (String.IsNullOrWhiteSpace(oItem?.FirstName?.Trim()) ? "" : " ") + oItem?.LastName?.Trim();
						if (!String.IsNullOrWhiteSpace(name))
						{
							contactInfo.Add("Name: " + name);
						}

						string address = oItem?.Address1?.Trim() ?? "";
						if (!String.IsNullOrWhiteSpace(address))
						{
							contactInfo.Add("Address: " + address);
						}

						string email = oItem?.Email?.Trim() ?? "";
						if (!String.IsNullOrWhiteSpace(email))
						{
							contactInfo.Add("Email: " + email);
						}

						string phone = oItem?.Phone?.Trim() ?? "";
						if (!String.IsNullOrWhiteSpace(phone))
						{
							contactInfo.Add("Phone: " + phone);
						}

						// If the name, address, email and phone are all blank, the row shows this
						// one placeholder line instead of an empty field.
						if (contactInfo.Count == 0)
						{
							contactInfo.Add("No contact information");
						}

						oTextViewField.Text = String.Join("\n", contactInfo);
					}

					oTextViewField = oView.FindViewById<TextView>(Resource.Id.ranger_pp_assigned_space_list_item_text_line_4);
					if (oTextViewField != null)
					{
						// The permit label depends only on GuestFlag.
						oTextViewField.Text = (oItem.GuestFlag == true ? "Guest Permit" : "Permit") ?? "";
					}

					oTextViewField = oView.FindViewById<TextView>(Resource.Id.ranger_pp_assigned_space_list_item_text_line_5);
					if (oTextViewField != null)
					{
						List<string> permitInfo = new List<string>();

						// The space expiration line is always shown, with "Not available" when the
						// formatted date is null; the plate expiration line below is added only
						// for guest permits.
						permitInfo.Add("Permit (Space) Expiration: " + (oItem.SpaceExpirationDate.ToDateAndTimeString() ?? "Not available"));

						if (oItem.GuestFlag)
						{
							permitInfo.Add("Guest (Plate) Expiration: " + (oItem.PlateExpirationDate.ToDateAndTimeString() ?? "Not available"));
						}

						oTextViewField.Text = String.Join("\n", permitInfo);
					}
				}

				Logger.Trace("[RangerAssignedSpacesListFragment:AssignedSpaceListAdapter:PopulateView] Done");
				return oView;
			}
		}
	}
}
