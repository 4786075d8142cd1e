/*
 * Shows the user's nearby lots, each with a selection switch, and turns the selection into patrol
 * assignment requests. UfPrepareForm inflates the layout, UfInitializeForm sets up the view groups
 * and wires the assign button, and UfPopulateForm loads the data, applies the current location,
 * sorts by distance and binds the adapter. The adapter and the button handler share the same
 * ProximityViolationSummary objects, so toggling a row's switch changes what gets assigned. Until
 * UfPopulateForm has run, AddNearbyLotTransformation is null and the button sees no selected lots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.Lists;

using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Utilities;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Core.UI.Alert;

using RalvoBex.Legacy.Droid.UI.Common;
using RalvoBex.Legacy.Droid.UI.Lots.Transformations;

namespace RalvoBex.Legacy.Droid.UI.Lots
{
	/// <summary>
	/// A fragment representing a list of Items.
	/// </summary>
	public class LotAddNearbyListFragment : BaseFragment
	{
		/// <summary>
		/// Switches visibility between the content group and the activity-indicator group. It is
		/// created in the constructor so it already exists when UfInitializeForm registers the
		/// groups.
		/// </summary>
		protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }

		/// <summary>
		/// Null until UfPopulateForm assigns it, which is why the click handler reads it with
		/// null-conditional access.
		/// </summary>
		protected AddNearbyLotTransformation AddNearbyLotTransformation { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="RalvoBex.Legacy.Droid.UI.Lots.LotAddNearbyListFragment"/> class.
		/// </summary>
		public LotAddNearbyListFragment()
		{
			Logger.Trace("[LotAddNearbyListFragment:ListFragment]");
			ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
		}

		#region OVERRIDES

		/// <summary>
		/// UfPrepares the form.
		/// </summary>
		/// <returns>The form.</returns>
		/// <param name="oInflater">O inflater.</param>
		/// <param name="oContainer">O container.</param>
		/// <param name="oBundle">O bundle.</param>
		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[LotAddNearbyListFragment:UfPrepareForm]");
			return oInflater.Inflate(Resource.Layout.fragment_add_nearby_lot_list, oContainer, false);
		}

		/// <summary>
		/// UfIntitializes the form.
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[LotAddNearbyListFragment:UfInitializeForm]");

			var oIndicatorBuilder = new RangerActivityIndicatorBuilder(View);
			oIndicatorBuilder.SetTopLabel("Loading").SetBottomLabel("Please Wait...");

			// The hosting activity must be a BaseFragmentActivity; any other host makes this cast
			// throw.
			ViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)Activity };
			// The list, its empty view and the toggle button form the Content group, and the
			// indicator alone forms the Activity group, so only one of the two groups is visible
			// at a time.
			ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new List<BririDex.Shared.Core.UI.ViewCoordination.IPlatformView>
				{
					new AndroidView() { View = View.FindViewById(Resource.Id.list) },
					new AndroidView() { View = View.FindViewById(Resource.Id.emptyList) },
					new AndroidView() { View = View.FindViewById(Resource.Id.button_toggle_select) }
				}, true));
			ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView() { View = View.FindViewById(Resource.Id.vActivityIndicator) }, false));
			ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

			var oButtonToggle = View.FindViewById<Button>(Resource.Id.button_toggle_select);
			if (oButtonToggle != null) 
			{
				oButtonToggle.Click += async (object sender, EventArgs e) => 
				{
					// Drops a click that comes too soon after an earlier click on the same button.
					if (EventLimiter.IsEventTooSoon(oButtonToggle))
						return;

					Logger.Trace("[LotAddNearbyListFragment:UfInitializeForm:UfInitializeForm:Click] Request Assignment Clicked!");

					// The checked state of request_assignment_switch decides whether the existing
					// patrols are cancelled. If the switch is not found, no cancellation happens.
					var unassignmentRequested = false;

					var requestAssignmentSwitch = View.FindViewById<Switch>(Resource.Id.request_assignment_switch);
					if (requestAssignmentSwitch != null)
					{
						unassignmentRequested = requestAssignmentSwitch.Checked;
					}

					Logger.Trace($"[LotAddNearbyListFragment:UfInitializeForm:UfInitializeForm:Click] unassignmentRequested={unassignmentRequested}");

					// Because IsSelected starts true, every listed lot is included unless the user
					// switched it off. The result is null when there is no transformation or
					// summary list.
					List<Lot> lotsSelected = AddNearbyLotTransformation?.ProximityViolationSummaries?.
						Where(pvs => pvs.IsSelected).
						Select(pvs =>  pvs.Item).ToList();

					var lotsSelectedCount = lotsSelected?.Count ?? 0;

					// This counts every patrol in the transformation, not successful
					// cancellations. It is only used for the confirmation text.
					var patrolsUnassignCount = !unassignmentRequested ? 0 : AddNearbyLotTransformation?.Patrols?.Count ?? 0;

					var sbConfirmationMessage = new StringBuilder();

					// For example, 1 selected lot and 3 patrols with unassignment on produce "1
					// lot will be assigned." then a blank line, then "3 lots will be unassigned."
					if (lotsSelectedCount > 0)
						sbConfirmationMessage.Append($"{lotsSelectedCount} lot{(lotsSelectedCount != 1 ? "s" : "")} will be assigned.\n\n");
					else
						sbConfirmationMessage.Append("No lots will be assigned.\n\n");

					if (patrolsUnassignCount > 0)
						sbConfirmationMessage.Append($"{patrolsUnassignCount} lot{(patrolsUnassignCount != 1 ? "s" : "")} will be unassigned.");
					else
						sbConfirmationMessage.Append("No lots will be unassigned.");

					// Turns the dialog's button callbacks into an awaitable result. The dialog is
					// not cancelable, so the task completes only through OK or Cancel.
					var tcsUpdateConfirmed = new TaskCompletionSource<bool>();

					new Android.App.AlertDialog.Builder(Activity).
						SetTitle("Lot Assignment").
						SetMessage(sbConfirmationMessage.ToString()).
						SetCancelable(false).
						SetPositiveButton("OK", (senderAlert, args) => {
							Logger.Trace("[LotAddNearbyListFragment:UfInitializeForm:UfInitializeForm:Click] OK Pressed");
							tcsUpdateConfirmed.TrySetResult(true);
						}).
						SetNegativeButton("Cancel", (senderAlert, args) => {
							Logger.Trace("[LotAddNearbyListFragment:UfInitializeForm:UfInitializeForm:Click] Cancel Pressed");
							tcsUpdateConfirmed.TrySetResult(false);
						}).
						Show();

					Logger.Trace("[LotAddNearbyListFragment:UfInitializeForm:UfInitializeForm:Click] Waiting...");
					bool isUpdateConfirmed = await tcsUpdateConfirmed.Task;
					Logger.Trace($"[LotAddNearbyListFragment:UfInitializeForm:UfInitializeForm:Click] ...Done  isUpdateConfirmed={isUpdateConfirmed}");

					if (isUpdateConfirmed)
					{
						if (unassignmentRequested)
						{
							// Cancellations are awaited one at a time and all finish before any
							// assignment starts. A failed cancellation is only logged.
							var patrolModel = new PatrolModel();

							var unassignCount = 0;
							foreach (var patrol in AddNearbyLotTransformation?.Patrols.OrEmptyIfNull()) 
							{
								// Null entries are skipped instead of stopping the loop.
								if (patrol == null)
									continue;

								bool patrolUnassignSuccess = await patrolModel.RequestPatrolCancellation(patrol.PatrolJobID);
								if (patrolUnassignSuccess)
									unassignCount++;

								Logger.Trace($"[LotAddNearbyListFragment:UfInitializeForm:UfInitializeForm:Click] UNASSSIGN patrol.PatrolJobID={patrol.PatrolJobID}, success={patrolUnassignSuccess}");
							}
						}

						// Assignments are requested one lot at a time by CompanyLotID. Failures
						// are logged but are not counted or shown to the user.
						var assignCount = 0;
						var assignPatrolModel = new PatrolModel();

						foreach (var lot in lotsSelected.OrEmptyIfNull())
						{
							if (lot == null)
								continue;

							bool patrolAssignSuccess = await assignPatrolModel.RequestPatrolAssignment(lot.CompanyLotID);
							if (patrolAssignSuccess)
								assignCount++;

							Logger.Trace($"[LotAddNearbyListFragment:UfInitializeForm:UfInitializeForm:Click] ASSSIGN lot.CompanyLotID={lot.CompanyLotID}, success={patrolAssignSuccess}");
						}

						// The message reports only successes; for example, 2 successes out of 3
						// lots gives "for 2 lots". With no successes, no message is shown.
						if (assignCount > 0)
						{
							// Show a message of success
							var alertManager = TinyIoC.TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
							if (alertManager != null)
							{
								alertManager.Notify("Assignment Requested", $"Lot assignment has been requested for {assignCount} lots.", RangerAlertType.Timed);
							}
						}

						// The activity closes after any confirmed run, whatever the results.
						// Pressing Cancel leaves the screen open.
						Activity.Finish();
					}
				}; // Click
			}

			// If the list view is missing, the event subscription throws; the exception is caught
			// here and only logged.
			try
			{
				var patrolListView = View.FindViewById<ListView>(Resource.Id.list);
				// Row clicks only pass through the event limiter. Selection is changed through
				// each row's switch instead.
				patrolListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
				{
					if (EventLimiter.IsEventTooSoon(patrolListView))
						return;
				};
			}
			catch (Exception ex)
			{
				Logger.Trace("[ListCheckFragment:UfInitializeForm] EXCEPTION E=" + ex.ToString());
			}
		}

		/// <summary>
		/// UfPopulates the form.
		/// </summary>
		public override async Task UfPopulateForm()
		{
			Logger.Trace("[LotAddNearbyListFragment:UfPopulateForm]");

			// Shows the indicator while data loads; the content group is shown again at the end.
			ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

			// A new transformation on each populate discards any earlier selections.
			AddNearbyLotTransformation = new AddNearbyLotTransformation();
			await AddNearbyLotTransformation.Populate();
			// The location is applied before sorting because ProximityAscending orders lots by
			// their distance from this position.
			await AddNearbyLotTransformation.UpdateCurrentLocation(GetCurrentPosition());
			await AddNearbyLotTransformation.Sort(PatrolSortOrder.ProximityAscending);

			var patrolListView = View.FindViewById<ListView>(Resource.Id.list);
			if (patrolListView != null)
			{
				// The adapter data is the same list the click handler filters, so switch changes
				// flow straight into the assignment step.
				patrolListView.Adapter = new NearbyLotsListAdapter(AddNearbyLotTransformation)
				{
					AdapterData = AddNearbyLotTransformation.ProximityViolationSummaries,
					AdapterContext = Activity,
				};
			}

			ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
		}

		#endregion // OVERRIDES

		#region UTILITY

		/// <summary>
		/// Returns the geolocation manager's last known position. The result is null if no manager
		/// is registered or it has no position yet.
		/// </summary>
		private IGeolocationPosition? GetCurrentPosition()
		{
			IGeolocationPosition? geolocationPosition = null;

			var geolocationManager = TinyIoC.TinyIoCContainer.Current.Resolve<IGeolocationManager>();
			if (geolocationManager != null)
			{
				geolocationPosition = geolocationManager.LastPosition;
			}

			Logger.Trace($"[LotAddNearbyListFragment:PatrolListAdapter:PopulateView] geolocationPosition={geolocationPosition.ToDebugJson()}");
			return geolocationPosition;
		}

		#endregion // UTILITY

		#region LIST ADAPTER

		protected class NearbyLotsListAdapter : BaseListCollectionAdapter<ProximityViolationSummary>
		{
			private LotTransformation AdapterLotTransformation { get; set; }
			
			public NearbyLotsListAdapter(LotTransformation lotTransformation)
			{
				AdapterLotTransformation = lotTransformation;
			}

			/// <summary>
			/// Every row uses the same layout, so there is only one view type.
			/// </summary>
			public override int GetItemViewType(int position)
			{
				return Resource.Layout.fragment_add_nearby_lot_list_item;
			}

			public override View? PopulateView(int iPosition, View oView, ViewGroup parent)
			{
				Logger.Trace($"[LotAddNearbyListFragment:NearbyLotsListAdapter:PopulateView] iPosition={iPosition}");

				// Get the item we're working with
				var oItem = this[iPosition];
				if (oItem != null)
				{
					Logger.Trace($"[LotAddNearbyListFragment:NearbyLotsListAdapter:PopulateView] oItem={oItem}");

					var infoBackgroundRelativeLayout = oView.FindViewById<RelativeLayout>(Resource.Id.patrol_info_background);
					if (infoBackgroundRelativeLayout != null)
					{
						// The background is set in both branches, so a view never keeps a tow-now
						// highlight from an earlier item.
						if (oItem.TowNowCount > 0)
						{
							infoBackgroundRelativeLayout.SetBackgroundResource(Resource.Drawable.tow_now_patrol_background);
						}
						else
						{
							infoBackgroundRelativeLayout.SetBackgroundColor(Android.Graphics.Color.Transparent);
						}
					}

					var switchSelected = oView.FindViewById<Switch>(Resource.Id.switch_selected);
					if (switchSelected != null)
					{
						//Always clear and reset the listener, otherwise the listener
						//might try to update the field we just populated
						switchSelected.SetOnCheckedChangeListener(null);

						switchSelected.Checked = oItem.IsSelected;

						// The listener keeps the row's position and writes the new switch state
						// into IsSelected of the summary at that index in AdapterData.
						switchSelected.SetOnCheckedChangeListener(new NearbyLotsOnCheckedChangeListener()
						{
							Position = iPosition,
							UpdateAction = (position, selected) =>
							{
								Logger.Trace($"[LotAddNearbyListFragment:NearbyLotsListAdapter:PopulateView] Toggle Switch! iPosition={iPosition}");
								this.AdapterData[position].IsSelected = selected;
								return;
							}
						});
					}
					
					TextView? textViewFieldValue = null;
					
					textViewFieldValue = oView.FindViewById<TextView>(Resource.Id.label_lot_name);
					if (textViewFieldValue != null)
					{
						textViewFieldValue.Text = BririDex.Shared.Core.Utilities.StringUtilities.ForceString(oItem.Item.Name);
					}

					textViewFieldValue = oView.FindViewById<TextView>(Resource.Id.label_lot_property);
					if (textViewFieldValue != null)
					{
						textViewFieldValue.Text = BririDex.Shared.Core.Utilities.StringUtilities.ForceString(oItem.Item.PropertyName);
					}

					textViewFieldValue = oView.FindViewById<TextView>(Resource.Id.label_lot_date);
					if (textViewFieldValue != null)
					{
						// The distance text is built from the meters and timestamp, and falls back
						// to "Distance Unknown".
						textViewFieldValue.Text = ProximityUtilities.DistanceHumanized(oItem.DistanceInMeters, oItem.Timestamp, "Distance Unknown");
					}

					textViewFieldValue = oView.FindViewById<TextView>(Resource.Id.label_lot_status);
					if (textViewFieldValue != null)
					{
						// The counts are cast to int, and the singular phrase is used only when a
						// count is exactly 1. For example, 1 pending and 0 violations gives "1",
						// the singular waiting phrase, then "0" and the plural violation phrase.
						var intPendingCount = (int)oItem.Item.SummaryCountWaiting;
						var intViolationCount = (int)oItem.Item.SummaryCountViolation;

						string waitingPhrase;
						if (intPendingCount == 1)
							waitingPhrase = AdapterContext.GetString(Resource.String.pending_waiting_for_scan);
						else
							waitingPhrase = AdapterContext.GetString(Resource.String.pendings_waiting_for_scan);

						string violationPhrase;
						if (intViolationCount == 1)
							violationPhrase = AdapterContext.GetString(Resource.String.violation_not_verified);
						else
							violationPhrase = AdapterContext.GetString(Resource.String.violations_not_verified);

						textViewFieldValue.Text = intPendingCount + " " + waitingPhrase + ",  " + intViolationCount + " " + violationPhrase;
					}
				}

				Logger.Trace("[LotAddNearbyListFragment:NearbyLotsListAdapter:PopulateView] Done");

				return oView;
			}
		}

		/// <summary>
		/// Connects Android's checked-change callback to a C# delegate. It derives from
		/// Java.Lang.Object so the Java side can hold it as a listener.
		/// </summary>
		public class NearbyLotsOnCheckedChangeListener : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
		{
			public int Position { get; init; }
			public Action<int, bool> UpdateAction { get; init; }

			public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
			{
				// A missing UpdateAction makes the callback do nothing.
				this.UpdateAction?.Invoke(this.Position, isChecked);
			}
		}
		
		#endregion // LIST ADAPTER
	}
}
