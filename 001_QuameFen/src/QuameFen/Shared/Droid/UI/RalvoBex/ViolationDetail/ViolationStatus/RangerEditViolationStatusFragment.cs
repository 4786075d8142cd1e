using System;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.Shared.Common;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.Types;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.TowStatus;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationStatus
{
	/// <summary>
	/// A <see cref="Fragment"/> for editing violation status on the <see cref="Violation"/> detail.
	/// </summary>
	public class RangerEditViolationStatusFragment : BaseFragment
	{
		#region Main Builder

		/// <summary>
		/// View coordinator.
		/// </summary>
		protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();

		/// <summary>
		/// Request Object: Used to pass values when save button is hit.
		/// </summary>
		protected class SaveRequest : ObjectBase
		{
			/// <summary>
			/// The code that represents the violation status.
			/// </summary>
			public string ViolationStatusCode { get; set; }

			/// <summary>
			/// The driver notes.
			/// </summary>
			public string DriverNotes { get; set; }
		}

		/// <summary>
		/// Violation Status list manager.
		/// </summary>
		protected CodeTableSpinnerManager<string, string> m_oStatusListManager;

		/// <summary>
		/// Indicates whether or not the form has already been populated once.
		/// This is required for when the screen is backgrounded and then returned
		/// to. The fragment gets removed/destroyed. 
		/// </summary>
		protected bool IsPopulated { get; set; }

		/// <summary>
		/// Prepare the form.
		/// </summary>
		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace();
			// attachToRoot is false, so the fragment system adds the view to the container.
			return oInflater.Inflate(Resource.Layout.ranger_pp_edit_violation_status_fragment, oContainer, false);  //container may be null
		}

		/// <summary>
		/// Prepare the form with data.
		/// </summary>
		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace();

			// Start indicators
			IsPopulated = false;
			new RangerActivityIndicatorBuilder(View).SetTopLabel("Updating").SetBottomLabel("Please Wait...");

			m_oViewCoordinator.PlatformNavigation = new AndroidNavigation {Activity = (BaseFragmentActivity) Activity};
			// Content is visible at start. PerformSave switches to the Activity group (the busy
			// view), and SaveFailure switches back.
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView {View = View.FindViewById(Resource.Id.ranger_pp_edit_violation_status_fragment_content)}, true));
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView {View = View.FindViewById(Resource.Id.ranger_pp_edit_violation_status_fragment_background_worker)}, false));
			m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);

			Button oButtonSave = View.FindViewById<Button>(Resource.Id.ranger_pp_edit_violation_status_fragment_button_save);
			if (oButtonSave != null)
			{
				oButtonSave.Click += (a, c) =>
				{
					// Save is routed through KeyboardGo, so the button and the keyboard Go action
					// share one save path. EventLimiter drops repeated taps.
					if (!EventLimiter.IsEventTooSoon(oButtonSave))
					{
						Logger.Trace("[RangerEditViolationStatusFragment:UfInitializeForm:Click] Save Clicked!");
						KeyboardGo(null);
					}
				};
			}
		}

		/// <summary>
		/// Populate the form with data.
		/// </summary>
		public override async Task UfPopulateForm()
		{
			Logger.Trace();

			// Populate the form a single time
			if (!IsPopulated)
			{
				ViolationModel oViolationModel = new ViolationModel();
				Core.Database.RalvoBex.Violations.Violation oViolation = await oViolationModel.GetViolation();
				if (oViolation != null)
				{
					Logger.Trace("[RangerEditViolationStatusFragment:UfPopulateForm] Init spionner manager");
					SetTextViewValue(Resource.Id.ranger_pp_edit_violation_status_fragment_driver_notes, oViolation.DriverNotes);

					m_oStatusListManager = new CodeTableSpinnerManager<string, string>(
						Activity,
						View.FindViewById<Spinner>(Resource.Id.ranger_pp_edit_violation_status_fragment_spinner_status),
						new PPViolationStatusCodeTable(oViolation.Status),
						Resource.Layout.ranger_pp_common_spinner_item,
						Resource.Id.ranger_pp_common_spinner_dropdown_item);

					// Populate the lists
					Logger.Trace("[RangerEditViolationStatusFragment:UfPopulateForm] Populate Lists");
					// Preselects the violation's current status in the spinner.
					await m_oStatusListManager.Populate(new CodeTableElement<string, string>("", oViolation.Status));
					IsPopulated = true;
				}
			}

			Logger.Trace("[RangerEditViolationStatusFragment:UfPopulateForm] Complete");
		}
		#endregion

		#region Save Form

		/// <summary>
		/// Handle the "Go' on a soft keyboard.
		/// </summary>
		protected override void KeyboardGo(View oView)
		{
			base.KeyboardGo(oView);
			Logger.Trace();

			// Do the save here
			PerformSave();
		}

		/// <summary>
		/// Populate the request object.
		/// </summary>
		protected SaveRequest SavePrepare()
		{
			// If there is no list manager or nothing is selected, the status code is null, and it
			// is still sent to UpdateViolationStatus.
			SaveRequest oRequest = new SaveRequest
			{
				ViolationStatusCode = m_oStatusListManager?.GetSelected()?.Code,
				DriverNotes = GetTextViewValue(Resource.Id.ranger_pp_edit_violation_status_fragment_driver_notes),
			};

			Logger.Trace($"[RangerEditViolationStatusFragment:SavePrepare] oRequest={oRequest}");

			return oRequest;
		}

		/// <summary>
		/// Begin the save process.
		/// </summary>
		protected void PerformSave()
		{
			Logger.Trace();

			// This screen will be handle the busy indicator
			m_oViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

			// Prepare the request
			SaveRequest oSaveRequest = SavePrepare();
			if (oSaveRequest != null)
			{
				// The save runs on a thread pool thread, so anything that touches views from here
				// must be marshalled to the UI thread, as SaveFailure does.
				ThreadPool.QueueUserWorkItem(async cb =>
				{
					// Update the violation status
					ViolationModel oViolationModel = new ViolationModel();
					// The violation is read again at save time instead of reusing the copy that
					// filled the form.
					Core.Database.RalvoBex.Violations.Violation oViolation = await oViolationModel.GetViolation();
					if (await oViolationModel.UpdateViolationStatus(oViolation, oSaveRequest.ViolationStatusCode, oSaveRequest.DriverNotes))
					{
						SaveSuccess();
					}
					else
					{
						// -1 is a generic code. Only the message is shown to the user.
						SaveFailure(-1, "Failed to save status");
					}
				});
			}
		}

		/// <summary>
		/// The save was successful.
		/// </summary>
		protected void SaveSuccess()
		{
			Logger.Trace();
			Activity.Finish();
		}

		/// <summary>
		/// The save has failed.
		/// </summary>
		protected void SaveFailure(int iErrorCode, string sErrorMessage)
		{
			Logger.Trace();

			// Show error message
			// We are running off the worker thread - force this code to be run on the activity thread.
			Activity.RunOnUiThread(() =>
			{
				new AlertDialog.Builder(Activity)
					.SetTitle("Save Failure")
					.SetMessage(sErrorMessage)
					.SetPositiveButton("OK", (object senderAlert, DialogClickEventArgs args) =>
					{
						Logger.Trace("[EditSummaryFragment:SaveFailure] OK Pressed");
					})
					.Show();

				// The form is shown again so the user can correct it and retry.
				m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);
			});
		}

		#endregion
	}
}
