/*
 * Shows a violation's tow job details read-only and offers an edit button that opens
 * RangerEditViolationTowStatusActivity. UfPrepareForm inflates the layout, UfInitializeForm wires
 * the edit click, and UfPopulateForm loads the violation through a new ViolationModel and writes
 * each field into its text view. When the violation has a booting outcome, most fields show two
 * lines, one for booting and one for unbooting, built from the first and second tow job values;
 * otherwise a single value is shown. The button's visibility is decided in UfPopulateForm, while
 * its click handler loads the violation again on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationStatus;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.TowStatus
{
	/// <summary>
	/// A <see cref="Fragment"/> that shows the current tow status informaton for a <see cref="Violation"/>.
	/// </summary>
	public class RangerViolationTowStatusFragment : BaseFragment
	{
		#region Main Builder

		/// <summary>
		/// Constructor.
		/// </summary>
		public RangerViolationTowStatusFragment()
		{
			Logger.Trace();
		}

		/// <summary>
		/// Prepare 
		/// </summary>
		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace();
			// With attachToRoot false the inflated view is returned, not added to oContainer,
			// which only supplies layout parameters.
			return oInflater.Inflate(Resource.Layout.ranger_pp_violation_tow_status_fragment, oContainer, false);
		}

		/// <summary>
		/// Initialize UI elements.
		/// </summary>
		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace();

			// Wire up button clicks
			Button oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_violation_tow_status_fragment_button_edit);
			if (oButtonEdit != null)
			{
				// The handler is an async lambda, so the awaits below run after the click event
				// has returned.
				oButtonEdit.Click += async (object sender, EventArgs e) =>
				{
					// A click is ignored entirely when EventLimiter reports it as too soon for
					// this button.
					if (!EventLimiter.IsEventTooSoon(oButtonEdit))
					{
						// The handler waits 100 ms before it loads the violation.
						await Task.Delay(100);

						Logger.Trace("[RangerViolationTowStatusFragment:UfInitializeForm] Edit Clicked!");

						// Check to see if this is a tow job assigned to a different driver name
						ViolationModel oViolationModel = new ViolationModel();
						// The violation is loaded again on each click rather than kept from
						// UfPopulateForm, so the check uses whatever GetViolation returns at click
						// time.
						Core.Database.RalvoBex.Violations.Violation oViolation = await oViolationModel.GetViolation();
						// The driver check runs first; because of the short-circuit,
						// IsBootingOutcome is evaluated only when the job belongs to another
						// driver, and booting outcomes skip the warning.
						if (await oViolationModel.IsViolationAssignedToDifferentDriver(oViolation) && !oViolation.IsBootingOutcome())
						{
							// The dialog can't be dismissed by back or outside taps, so only OK,
							// which navigates, or Cancel, which only logs, closes it.
							new Android.App.AlertDialog.Builder(Activity)
								.SetTitle("Edit Tow Status")
								.SetMessage("This Tow is assigned to a different driver.\n\nAre you sure you want to edit the Tow Status?")
								.SetCancelable(false)
								.SetPositiveButton("OK", (senderAlert, args) =>
								{
									Logger.Trace("[RangerViolationTowStatusFragment:Alert] OK");
									NavigateToEditScreen();
								})
								.SetNegativeButton("Cancel", (senderAlert, args) =>
								{
									Logger.Trace("[RangerViolationTowStatusFragment:Alert] Cancel");
								})
								.Show();
						}
						else
						{
							NavigateToEditScreen();
						}
					}
				};
			}
		}

		/// <summary>
		/// Opens the Edit Screen.
		/// </summary>
		protected void NavigateToEditScreen()
		{
			// The intent carries no extras, so the edit screen gets no violation identifier from
			// here.
			Intent oIntent = new Intent(Activity, typeof(RangerEditViolationTowStatusActivity));
			StartActivity(oIntent);
		}

		/// <summary>
		/// When GetViolation returns null, nothing is written, and the edit button keeps whatever
		/// visibility it had.
		/// </summary>
		public override async Task UfPopulateForm()
		{
			Logger.Trace();

			ViolationModel oViolationModel = new ViolationModel();
			Core.Database.RalvoBex.Violations.Violation oViolation = await oViolationModel.GetViolation();

			if (oViolation != null)
			{
				// The booting-outcome flag is read once and reused by the status, fee, ticket,
				// notes and host description blocks below.
				bool bWasBootingOutcome = oViolation.IsBootingOutcome();
				Logger.Trace($"[RangerViolationTowStatusFragment:UfPopulateForm] oViolation={oViolation}");
				Logger.Trace($"[RangerViolationTowStatusFragment:UfPopulateForm] oViolation.IsBootingCall()={oViolation.IsBootingCall()}");
				Logger.Trace($"[RangerViolationTowStatusFragment:UfPopulateForm] oViolation.IsUnbootingCall()={oViolation.IsUnbootingCall()}");

				// Format the Tow Status
				StringBuilder sbTowJobStatus = new StringBuilder();
				if (bWasBootingOutcome)
				{
					// The value is booting and unbooting - never dropped.
					PPTowStatusCodeTable oBootingCodeTable = new PPTowStatusCodeTable(null, true, false, false);
					// Each half uses its own code table and picks the higher of the job status and
					// its host status, so the booting line reads the first job's IDs and the
					// unbooting line the second job's.
					long iBootStatus = oBootingCodeTable.GetHighestStatus(oViolation.TowJobStatusID, oViolation.TowJobHostStatusID);
					string sBootingTowJobStatusDescription = oBootingCodeTable.MatchCodeGetDisplay(iBootStatus) ?? "Unknown";

					PPTowStatusCodeTable oUnbootingCodeTable = new PPTowStatusCodeTable(null, false, true, false);
					long iUnbootStatus = oUnbootingCodeTable.GetHighestStatus(oViolation.TowJobSecondStatusID, oViolation.TowJobSecondHostStatusID);
					string sUnbootingTowJobStatusDescription = oUnbootingCodeTable.MatchCodeGetDisplay(iUnbootStatus) ?? "Unknown";

					sbTowJobStatus.Append(sBootingTowJobStatusDescription + "  (for Booting)" + "\n" + sUnbootingTowJobStatusDescription + "  (for Unbooting)");
				}
				else
				{
					// Outside a booting outcome only TowJobStatusID is mapped; the host status ID
					// is not consulted, and the table flags come from the call type.
					sbTowJobStatus.Append(new PPTowStatusCodeTable(null, oViolation.IsBootingCall(), oViolation.IsUnbootingCall(), false).MatchCodeGetDisplay(oViolation.TowJobStatusID) ?? "Unknown");
				}
				SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_tow_status, sbTowJobStatus.ToString());

				string sTowJobStatusTimeText = "";
				// DateTime.MinValue stands for no status time and leaves the field blank.
				if (!oViolation.TowJobStatusTime.Equals(DateTime.MinValue))
				{
					sTowJobStatusTimeText = oViolation.TowJobStatusTime.ToDateAndTimeString();
				}
				SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_date_time, sTowJobStatusTimeText);

				SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_tow_boot, oViolation.TowJobBootID);

				// Resolve the lot description.
				string sLotName = "";
				// The lot list is fetched only for a positive lot ID; a null list or no matching
				// ID leaves the name blank, and with duplicate IDs the first match wins.
				if (oViolation.TowJobLotID > 0)
				{
					Logger.Trace("[RangerViolationTowStatusFragment:UfPopulateForm] oViolation.TowJobLotID=" + oViolation.TowJobLotID.ToString());
					List<QuameFen.Shared.Core.Models.Types.Lot> tmpLots = await oViolationModel.GetLots();
					if (tmpLots != null)
					{
						var tmpFindLot = tmpLots.FirstOrDefault(lot => lot.ID == oViolation.TowJobLotID);
						if (tmpFindLot != null)
						{
							sLotName = tmpFindLot.Description;
						}
					}
				}
				SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_lot, sLotName);

				// A booting outcome shows the unbooting fee in the dropped-fee field.
				if (bWasBootingOutcome)
				{
					SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_dropped_fee, oViolation.GetFormattedUnbootingFee());
				}
				else
				{
					SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_dropped_fee, oViolation.GetFormattedDroppedFee());
				}

				string sTowJobStatusTicketNumber;
				if (bWasBootingOutcome)
				{
					// Only the two-line form substitutes "Unknown" for missing values; the
					// single-line branch passes the raw value through.
					sTowJobStatusTicketNumber = (oViolation.TowJobTicketNumber.OrDefault("Unknown") + "  (for Booting)" + "\n" + oViolation.TowJobSecondTicketNumber.OrDefault("Unknown") + "  (for Unbooting)");
				}
				else
				{
					sTowJobStatusTicketNumber = oViolation.TowJobTicketNumber;
				}
				SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_ticket_number, sTowJobStatusTicketNumber);

				string sTowJobStatusDriverNotes;
				if (bWasBootingOutcome)
				{
					sTowJobStatusDriverNotes = (oViolation.TowJobDriverNotes.OrDefault("Unknown") + "  (for Booting)" + "\n" + oViolation.TowJobSecondDriverNotes.OrDefault("Unknown") + "  (for Unbooting)");
				}
				else
				{
					sTowJobStatusDriverNotes = oViolation.TowJobDriverNotes;
				}
				SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_driver_notes, sTowJobStatusDriverNotes);

				// Format the Tow Job ID
				StringBuilder sbTowJobIDs = new StringBuilder();
				// An ID of zero or less shows as "Unknown" in the two-line form; e.g. TowJobID 0
				// and second ID 57 give "Unknown  (for Booting)\n57  (for Unbooting)". In the
				// single form such an ID leaves the field empty.
				if (oViolation.IsBootingOutcome())
				{
					string sTowJobID = oViolation.TowJobID > 0 ? oViolation.TowJobID.ToString() : "Unknown";
					string sTowJobSecondID = oViolation.TowJobSecondJobID > 0 ? oViolation.TowJobSecondJobID.ToString() : "Unknown";

					sbTowJobIDs.Append(sTowJobID + "  (for Booting)" + "\n" + sTowJobSecondID + "  (for Unbooting)");
				}
				else if (oViolation.TowJobID > 0)
				{
					sbTowJobIDs.Append(oViolation.TowJobID);
				}
				SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_tow_id, sbTowJobIDs.ToString());

				SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_towing_driver, oViolation.TowJobAssignedDriverName);
				SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_truck, oViolation.TowJobAssignedTruckNumber);

				string sHostTowJobStatusDescription;
				if (bWasBootingOutcome)
				{
					sHostTowJobStatusDescription = (oViolation.TowJobHostStatusDescription.OrDefault("Unknown") + "  (for Booting)" + "\n" + oViolation.TowJobSecondHostStatusDescription.OrDefault("Unknown") + "  (for Unbooting)");
				}
				else
				{
					sHostTowJobStatusDescription = oViolation.TowJobHostStatusDescription;
				}
				SetTextViewValue(Resource.Id.ranger_pp_violation_tow_status_fragment_status_description, sHostTowJobStatusDescription);

				// Show the "Edit" button if the tow job is updatable
				bool bUpdatabale = await oViolationModel.IsTowJobStatusUpdatable(oViolation);
				// Editability is judged from the active tow job status ID with the call-type
				// flags, separately from the model's updatable check.
				PPTowStatusCodeTable oTowStatusCodeTable = new PPTowStatusCodeTable(oViolation.GetActiveTowJobStatusID(), oViolation.IsBootingCall(), oViolation.IsUnbootingCall(), false);
				bool bVisible = oTowStatusCodeTable.IsEditable();

				Logger.Trace("[RangerViolationTowStatusFragment:UfPopulateForm] bUpdatabale=" + bUpdatabale.ToString());
				Logger.Trace("[RangerViolationTowStatusFragment:UfPopulateForm] bVisible=" + bVisible.ToString());

				Button oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_violation_tow_status_fragment_button_edit);
				if (oButtonEdit != null)
				{
					// The button shows only when both checks pass; Invisible hides it but keeps
					// its layout space.
					oButtonEdit.Visibility = (bUpdatabale && bVisible) ? ViewStates.Visible : ViewStates.Invisible;
				}
			}
		}

		#endregion
	}
}
