/*
 * Lets the user change the tow job status of the violation that ViolationModel returns, and
 * switches which parts of the form are visible as the selected status changes. UfInitializeForm
 * must run first: it registers the view groups with m_oViewCoordinator and builds the lot spinner
 * manager, which UfPopulateForm later fills. UfPopulateForm reads the violation, fills the text
 * fields and status spinner, and hooks the spinner to StatusChanged. A save goes from the button
 * through KeyboardGo and PerformSave, which builds a SaveRequest from the fields and then runs
 * SaveExecute on a thread-pool thread. SaveExecute either finishes the activity or shows an alert
 * and restores CurrentContentViewType, the group that StatusChanged chose last.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using QuameFen.Shared.Common;
using QuameFen.Shared.Common.Enums;
using QuameFen.Shared.Common.Extensions;
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Droid.UI.Common;
using RangerLotListManager = RalvoBex.Legacy.Droid.UI.Common.LotListManager;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Extensions;
using Android.App;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.TowStatus
{
    public class RangerEditViolationTowStatusFragment : BaseFragment
    {
        // MEMBERS
        protected CodeTableSpinnerManager<string, long> m_oStatusListManager;
        /// <summary>
        /// Created only when the layout contains the lot spinner; SavePrepare sends a LotID only
        /// when this manager exists and reports its spinner as shown.
        /// </summary>
        protected RangerLotListManager m_oLotListManager;

        // Layout
        public enum TowStatusCoordinatedViewType
        {
            /// <summary>
            /// Each value names a set of views shown together, registered in UfInitializeForm;
            /// because numbering starts at 1, the members that follow take 2 through 8.
            /// </summary>
            ContentCommon = 1,
            ContentCommonPlusHooked,
            ContentCommonPlusBooted,
            ContentCommonPlusUnbooted,
            ContentCommonPlusDropped,
            ContentCommonPlusQuickClear,
            ContentCommonPlusBootedPlusQuickClear,
            /// <summary>
            /// Shown while a save runs, and hidden again by SaveFailure through
            /// CurrentContentViewType.
            /// </summary>
            Activity
        }
        protected ViewCoordinator<TowStatusCoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<TowStatusCoordinatedViewType>();
        /// <summary>
        /// Written by StatusChanged and read by SaveFailure, so a failed save returns the user to
        /// the layout that matches the selected status.
        /// </summary>
        protected TowStatusCoordinatedViewType CurrentContentViewType = TowStatusCoordinatedViewType.ContentCommon;

        // MODELS
        protected class SaveRequest : ObjectBase
        {
            // Input
            public bool IsSecondTowJob { get; set; }

            /// <summary>
            /// Holds the Code of the selected status spinner element; SaveExecute sends it to
            /// either the first or the second tow job update.
            /// </summary>
            public long TowStatusID { get; set; }
            public string BootID { get; set; }
            /// <summary>
            /// Null unless ValidateCurrency accepted the text; only the first tow job update sends
            /// it, and a non-null value with HOOKED status triggers the confirmation dialog in
            /// PerformSave.
            /// </summary>
            public string DroppedFee { get; set; }
            /// <summary>
            /// Only the second tow job update sends this value.
            /// </summary>
            public string UnbootingFee { get; set; }
            /// <summary>
            /// Null when there is no lot manager or its spinner is not shown; only the first tow
            /// job update sends it.
            /// </summary>
            public long? LotID { get; set; }
            public string TicketNumber { get; set; }
            public string DriverNotes { get; set; }
        }
        /// <summary>
        /// Copied from the violation's OutcomeBootingFlag in UfPopulateForm; StatusChanged uses it
        /// to choose between the two quick clear layouts.
        /// </summary>
        protected bool IsOutcomeBooting;

        // PROPERTIES
        protected bool IsPopulated { get; set; }

        // EVENTS
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerEditViolationTowStatusFragment:UfPrepareForm]");
            // With false, the inflater does not attach the view to oContainer; the fragment host
            // attaches the returned view.
            return oInflater.Inflate(Resource.Layout.RangerFormEditViolationTowStatus, oContainer, false);
        }

        /// <summary>
        /// Registers one coordinated group per layout state, wires the save button and creates the
        /// lot spinner manager; it needs the inflated View, so it must run after UfPrepareForm.
        /// </summary>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerEditViolationTowStatusFragment:UfInitializeForm]");

            // Initialize members
            IsPopulated = false;

            RangerActivityIndicatorBuilder oBuilder = new RangerActivityIndicatorBuilder(View);
            oBuilder.SetTopLabel("Updating");
            oBuilder.SetBottomLabel("Please Wait...");

            // The host activity is cast to BaseFragmentActivity; a host of any other type makes
            // the cast throw InvalidCastException.
            m_oViewCoordinator.PlatformNavigation = new AndroidNavigation()
            {
                Activity = (BaseFragmentActivity)base.Activity
            };

            // These wrappers are shared between the groups below, so the content region, for
            // example, belongs to every content group.
            AndroidView oContentView = new AndroidView() { View = View.FindViewById(Resource.Id.frm_tow_status_content) };
            AndroidView oButtonsView = new AndroidView() { View = View.FindViewById(Resource.Id.frm_tow_status_buttons) };
            AndroidView oPleaseWaitView = new AndroidView() { View = View.FindViewById(Resource.Id.frm_tow_status_please_wait) };
            AndroidView oLoadingViewView = new AndroidView() { View = View.FindViewById(Resource.Id.frm_tow_status_loading) };
            AndroidView oActivityIndicatorView = new AndroidView() { View = View.FindViewById(Resource.Id.frm_tow_status_activity_indicator) };

            // The groups differ only in which extra regions join the content view: for example,
            // ContentCommonPlusUnbooted adds the buttons and please-wait regions, while
            // ContentCommonPlusQuickClear shows the content view alone, the same as ContentCommon.
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.ContentCommon, new List<IPlatformView>() { oContentView }));
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.ContentCommonPlusHooked, new List<IPlatformView>() { oContentView, oActivityIndicatorView }));
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.ContentCommonPlusBooted, new List<IPlatformView>() { oContentView, oButtonsView }));
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.ContentCommonPlusUnbooted, new List<IPlatformView>() { oContentView, oButtonsView, oPleaseWaitView }));
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.ContentCommonPlusDropped, new List<IPlatformView>() { oContentView, oLoadingViewView }));
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.ContentCommonPlusQuickClear, new List<IPlatformView>() { oContentView }));
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.ContentCommonPlusBootedPlusQuickClear, new List<IPlatformView>() { oContentView, oButtonsView }));
            // Unlike the content groups, this group wraps only the main activity region and is
            // registered with a false third argument.
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.Activity, new AndroidView() { View = View.FindViewById(Resource.Id.frm_tow_status_activity_main) }, false));
            // This is the layout shown before data loads; StatusChanged replaces it once the
            // status spinner has been populated.
            m_oViewCoordinator.ShowGroup(TowStatusCoordinatedViewType.ContentCommonPlusDropped);

            // Wire up events
            Button oButtonSave = View.FindViewById<Button>(Resource.Id.frm_tow_status_button_save);
            // If the layout has no save button, nothing is wired and no save can start from a
            // click.
            if (oButtonSave != null)
            {
                oButtonSave.Click += (object sender, EventArgs eArgs) =>
                {
                    // Clicks that EventLimiter reports as too soon for this button are dropped, so
                    // a quick double tap does not start two saves.
                    if (!EventLimiter.IsEventTooSoon(oButtonSave))
                    {
                        Logger.Trace("[RangerEditViolationTowStatusFragment:UfInitializeForm:Click] Save Clicked!");
                        // Routes the click through KeyboardGo, which calls the base handler and
                        // then PerformSave, so button saves and keyboard saves follow the same
                        // path.
                        KeyboardGo(null);
                    }
                };
            }

            // The manager is built here but filled only at the end of UfPopulateForm.
            Spinner oLotSpinner = View.FindViewById<Spinner>(Resource.Id.frm_tow_status_spinner_lot);
            if (oLotSpinner != null)
            {
                m_oLotListManager = new RangerLotListManager(base.Activity, oLotSpinner, false);
            }
        }

        /// <summary>
        /// The body runs only while IsPopulated is false. Because IsPopulated becomes true only
        /// when a violation is found, a null violation leaves the form unpopulated and a later call
        /// tries again.
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm]");

            if (!IsPopulated)
            {
                // Get backing violation
                ViolationModel oViolationModel = new ViolationModel();
                Violation oViolation = await oViolationModel.GetViolation();
                if (oViolation != null)
                {
                    // Determine which fields are to be populated based on which tow was called (first or second)
                    string sTicketNumber = "";
                    string sDriverNotes = "";
                    // Booting and unbooting calls keep their ticket and notes in separate fields;
                    // the same IsUnbootingCall test sets IsSecondTowJob in SavePrepare, so the
                    // fields shown here are the ones saved.
                    if (!oViolation.IsUnbootingCall())
                    {
                        sTicketNumber = oViolation.TowJobTicketNumber;
                        sDriverNotes = oViolation.TowJobDriverNotes;
                    }
                    else
                    {
                        sTicketNumber = oViolation.TowJobSecondTicketNumber;
                        sDriverNotes = oViolation.TowJobSecondDriverNotes;
                    }

                    // Populate list
                    Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm] Init spinner manager");

                    // Boot ID
                    SetTextViewValue(Resource.Id.frm_tow_status_text_boot, oViolation.TowJobBootID);

                    // Driver notes and ticket number
                    SetTextViewValue(Resource.Id.frm_tow_status_text_ticket, sTicketNumber);
                    SetTextViewValue(Resource.Id.frm_tow_status_text_driver_notes, sDriverNotes);

                    // Status spinner
                    Spinner oStatusSpinner = View.FindViewById<Spinner>(Resource.Id.frm_tow_status_spinner_status);
                    // The status code table is built from the active status ID and the booting and
                    // unbooting flags, so the entries offered depend on the violation's current
                    // state.
                    if (oStatusSpinner != null)
                    {
                        // Manager for the spinner and backing code table (filter on existing terminal state)
                        m_oStatusListManager = new CodeTableSpinnerManager<string, long>(base.Activity, oStatusSpinner, new PPTowStatusCodeTable(oViolation.GetActiveTowJobStatusID(), oViolation.IsBootingCall(), oViolation.IsUnbootingCall()), Resource.Layout.RangerSpinnerItem, Resource.Id.spinner_item_text);
                        Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm] Populate Lists");
                        // This is awaited before the handler is attached and before StatusChanged
                        // runs, so GetSelected in StatusChanged reads a populated list.
                        await m_oStatusListManager.Populate(new CodeTableElement<string, long>("", oViolation.GetActiveTowJobStatusID()));

                        // Set before the first StatusChanged call below, which depends on it.
                        IsOutcomeBooting = oViolation.OutcomeBootingFlag;

                        oStatusSpinner.ItemSelected += async (object sender, AdapterView.ItemSelectedEventArgs e) =>
                        {
                            Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm] Tow Status ItemSelected");
                            // Selections that EventLimiter reports as too soon for this spinner do
                            // not change the layout.
                            if (!EventLimiter.IsEventTooSoon(oStatusSpinner))
                            {
                                StatusChanged(IsOutcomeBooting);
                            }
                        };
                        // This direct call matches the layout to the initial selection without
                        // waiting for an ItemSelected event.
                        StatusChanged(IsOutcomeBooting);
                    }
                    IsPopulated = true;
                }

                // The lot list is filled on each call that finds IsPopulated false, even when no
                // violation was returned.
                await m_oLotListManager.Populate(null);
            }

            Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm] Complete");
        }

        /// <summary>
        /// Chooses the layout and focused field from both the code and the display text of the
        /// selected status, because several entries share the HOOKED code and differ only in
        /// display text. For example, HOOKED shown as "Booted" gives ContentCommonPlusBooted and
        /// focuses the boot field. QUICKCLEAR with isBootingOutcome true gives
        /// ContentCommonPlusBootedPlusQuickClear.
        /// </summary>
        protected void StatusChanged(bool isBootingOutcome)
        {
            // Determine which page to be rendering
            Logger.Trace($"[RangerEditViolationTowStatusFragment:StatusChanged] isBootingOutcome={isBootingOutcome}");
            Logger.Trace($"[RangerEditViolationTowStatusFragment:StatusChanged] BEFORE CurrentViewType={CurrentContentViewType}");
            // This default is kept only by the ContentCommon fallback.
            int iFocusID = Resource.Id.frm_tow_status_text_driver_notes;
            if (m_oStatusListManager != null)
            {
                long? lCode = m_oStatusListManager?.GetSelected()?.Code;
                string sDisplay = m_oStatusListManager?.GetSelected()?.Display;

                Logger.Trace($"[RangerEditViolationTowStatusFragment:StatusChanged] code={lCode}");
                Logger.Trace("[RangerEditViolationTowStatusFragment:StatusChanged] display=" + sDisplay);

                // With no selection, neither the layout nor the focus changes; only a trace line
                // is written.
                if (lCode != null && sDisplay != null)
                {
                    // Hooked
                    if (lCode == (long)JobStatusEnum.HOOKED && sDisplay == "Hooked")
                    {
                        CurrentContentViewType = TowStatusCoordinatedViewType.ContentCommonPlusHooked;
                        iFocusID = Resource.Id.frm_tow_status_text_dropped;
                    }
                    // Booted
                    else if (lCode == (long)JobStatusEnum.HOOKED && sDisplay == "Booted")
                    {
                        CurrentContentViewType = TowStatusCoordinatedViewType.ContentCommonPlusBooted;
                        iFocusID = Resource.Id.frm_tow_status_text_boot;
                    }
                    // Unbooted
                    else if (lCode == (long)JobStatusEnum.HOOKED && sDisplay == "Unbooted")
                    {
                        CurrentContentViewType = TowStatusCoordinatedViewType.ContentCommonPlusUnbooted;
                        iFocusID = Resource.Id.frm_tow_status_text_unbooting;
                    }
                    // Serviced
                    else if (lCode == (long)JobStatusEnum.HOOKED && sDisplay == "Serviced")
                    {
                        // Serviced uses the same layout and focus as Hooked.
                        CurrentContentViewType = TowStatusCoordinatedViewType.ContentCommonPlusHooked;
                        iFocusID = Resource.Id.frm_tow_status_text_dropped;
                    }
                    else if (lCode == (long)JobStatusEnum.DROPPED)
                    {
                        CurrentContentViewType = TowStatusCoordinatedViewType.ContentCommonPlusDropped;
                        iFocusID = Resource.Id.frm_tow_status_text_ticket;

                    }

                    // Booted Quick Clear
                    else if (lCode == (long)JobStatusEnum.QUICKCLEAR && isBootingOutcome)
                    {
                        CurrentContentViewType = TowStatusCoordinatedViewType.ContentCommonPlusBootedPlusQuickClear;
                        iFocusID = Resource.Id.frm_tow_status_text_boot;
                    }
                    else if (lCode == (long)JobStatusEnum.QUICKCLEAR)
                    {
                        CurrentContentViewType = TowStatusCoordinatedViewType.ContentCommonPlusQuickClear;
                        iFocusID = Resource.Id.frm_tow_status_text_ticket;
                    }
                    else
                    {
                        CurrentContentViewType = TowStatusCoordinatedViewType.ContentCommon;
                    }
                    // The group is shown before focus is set, so the focused field belongs to the
                    // visible layout.
                    m_oViewCoordinator.ShowGroup(CurrentContentViewType);
                    SetFocus(iFocusID);
                }
                else 
                {
                    Logger.Trace("[RangerEditViolationTowStatusFragment:StatusChanged] Invalid selection");
                }

            }
            Logger.Trace("[RangerEditViolationTowStatusFragment:StatusChanged] AFTER CurrentViewType=" + CurrentContentViewType.ToString());
        }

        /// <summary>
        /// The override returns void, so callers cannot await the save. The base handler runs
        /// first, then the save.
        /// </summary>
        protected override async void KeyboardGo(View oView)
        {
            base.KeyboardGo(oView);
            Logger.Trace("[RangerEditViolationTowStatusFragment:KeyboardGo]");

            await PerformSave();
        }

        // METHODS - OTHER
        protected async Task PerformSave()
        {
            // The violation is read again at save time rather than taken from UfPopulateForm.
            Logger.Trace("[RangerEditViolationTowStatusFragment:PerformSave]");

            // Get backing violation
            ViolationModel oViolationModel = new ViolationModel();
            Violation oViolation = await oViolationModel.GetViolation();
            // The lambdas below capture this local, so the background save uses the violation read
            // here.
            Violation oThisViolation = oViolation;

            // Process save
            SaveRequest oSaveRequest = SavePrepare(oThisViolation);
            // A null request means no violation was found; no layout change or save follows.
            if (oSaveRequest != null)
            {
                // A HOOKED status with a dropped fee needs confirmation first. DroppedFee is
                // non-null only for a positive amount, so "25" opens the dialog, while "0" or an
                // empty field saves straight away.
                if (oSaveRequest.TowStatusID == (long)JobStatusEnum.HOOKED && !string.IsNullOrWhiteSpace(oSaveRequest.DroppedFee))
                {
                    new Android.App.AlertDialog.Builder(Activity)
                         .SetTitle($"Hooked with Dropped Fee")
                         .SetMessage($"This Tow Job will be automatically Quick Cleared because a Dropped Fee has been collected.")
                         .SetPositiveButton("OK", (senderAlert, args) =>
                         {
                             Logger.Trace($"[RangerEditViolationTowStatusFragment:SaveFailure] OK Pressed");

                             // The Activity group is shown before the work is queued. SaveExecute
                             // then runs on a pool thread, so its success and failure handlers run
                             // off the UI thread.
                             m_oViewCoordinator.ShowGroup(TowStatusCoordinatedViewType.Activity);
                             System.Threading.ThreadPool.QueueUserWorkItem(async o =>
                             {
                                 await SaveExecute(oThisViolation, oSaveRequest);
                             });
                         })
                        .SetNegativeButton("Cancel", (senderAlert, args) =>
                        {
                            // Cancel queues no save, and the form stays on its current layout.
                            Logger.Trace($"[RangerEditViolationTowStatusFragment:SaveFailure] Cancel Pressed");
                        })
                        .Show();
                }
                else
                {
                    // With no dropped fee to confirm, the save starts at once by the same path as
                    // the OK button.
                    m_oViewCoordinator.ShowGroup(TowStatusCoordinatedViewType.Activity);
                    System.Threading.ThreadPool.QueueUserWorkItem(async o =>
                    {
                        await SaveExecute(oThisViolation, oSaveRequest);
                    });
                }
            }
        }

        /// <summary>
        /// Returns null when the violation is null. The trace line below then logs an empty
        /// request.
        /// </summary>
        protected SaveRequest SavePrepare(Violation violation)
        {
            SaveRequest oRequest = null;
            if (violation != null)
            {
                oRequest = new SaveRequest();
                oRequest.IsSecondTowJob = violation.IsUnbootingCall();
                // Both TowStatusID and the display text come from the current spinner selection,
                // so they reflect the status the user chose before pressing save.
                oRequest.TowStatusID = m_oStatusListManager.GetSelected().Code;

                string sDisplay = m_oStatusListManager.GetSelected().Display;
                Logger.Trace($"[RangerEditViolationTowStatusFragment:SavePrepare] oRequest.TowStatusID={oRequest.TowStatusID}, display={sDisplay}");

                Logger.Trace($"[RangerEditViolationTowStatusFragment:SavePrepare] IsOutcomeBooting={violation.IsBootingOutcome()}");

                // Both fee fields are read whatever layout is showing; SaveExecute decides which
                // one is sent, based on IsSecondTowJob.
                oRequest.UnbootingFee = ValidateCurrency(GetTextViewValue(Resource.Id.frm_tow_status_text_unbooting));
                oRequest.BootID = GetTextViewValue(Resource.Id.frm_tow_status_text_boot);
                // Even when the lot spinner is shown, LotID can still be null if nothing is
                // selected.
                oRequest.LotID = (m_oLotListManager == null || !m_oLotListManager.IsShown())
                    ? (long?)null
                    : m_oLotListManager?.GetSelected()?.ID;

                oRequest.DroppedFee = ValidateCurrency(GetTextViewValue(Resource.Id.frm_tow_status_text_dropped));
                oRequest.TicketNumber = GetTextViewValue(Resource.Id.frm_tow_status_text_ticket, "", true);
                oRequest.DriverNotes = GetTextViewValue(Resource.Id.frm_tow_status_text_driver_notes, "", true);
            }
            Logger.Trace($"[RangerEditViolationTowStatusFragment:SavePrepare] request=" + oRequest?.ToDebugJson());
            return oRequest;
        }

        /// <summary>
        /// Returns the input string unchanged when it parses to a positive decimal, and null
        /// otherwise. For example, "12.50" returns "12.50" as typed, while "", "0", "-3" and any
        /// text that ToDecimal cannot parse return null.
        /// </summary>
        protected string ValidateCurrency(string currency)
        {
            string validated = currency;

            decimal? number = currency.ToDecimal();
            if (string.IsNullOrEmpty(currency))
            {
                validated = null;
            }
            else if (!number.HasValue)
            {
                validated = null;
            }
            else if (number.Value <= decimal.Zero)
            {
                validated = null;
            }
            Logger.Trace($"[RangerEditViolationTowStatusFragment:SavePrepare] validated=" + validated + ", currency=" + currency);
            return validated;
        }

        /// <summary>
        /// The first tow job update sends the dropped fee and lot, and the second sends the
        /// unbooting fee; both send status, boot ID, ticket and notes.
        /// </summary>
        protected async Task SaveExecute(Violation oViolation, SaveRequest oSaveRequest)
        {
            // Invoke Violation Model
            ViolationModel oViolationModel = new ViolationModel();
            bool bResult = false;
            if (!oSaveRequest.IsSecondTowJob)
            {
                bResult = await oViolationModel.UpdateTowJobStatus(oViolation
               , oSaveRequest.TowStatusID
               , oSaveRequest.BootID
               , oSaveRequest.DroppedFee
               , oSaveRequest.LotID
               , oSaveRequest.TicketNumber
               , oSaveRequest.DriverNotes);
            }
            else
            {
                bResult = await oViolationModel.UpdateTowJobSecondStatus(oViolation
               , oSaveRequest.TowStatusID
               , oSaveRequest.BootID
               , oSaveRequest.UnbootingFee
               , oSaveRequest.TicketNumber
               , oSaveRequest.DriverNotes);
            }
            
            // Check results
            if (bResult)
            {
                // Runs on the pool thread from PerformSave.
                SaveSuccess();
            }
            else
            {
                // A false result from either update ends here, and the alert shows the fixed
                // message.
                SaveFailure(-1, "Failed to update Tow Status");
            }
        }

        /// <summary>
        /// Finishing the host activity closes the form once the update has succeeded.
        /// </summary>
        protected void SaveSuccess()
        {
            Logger.Trace($"[RangerEditViolationTowStatusFragment:SaveSuccess]");

            // Return to Violation Details
            Activity.Finish();
        }

        /// <summary>
        /// Called from a pool thread, so all UI work is posted to the UI thread through
        /// RunOnUiThread.
        /// </summary>
        protected void SaveFailure(int iErrorCode, string sErrorMessage)
        {
            Logger.Trace($"[RangerEditViolationTowStatusFragment:SaveFailure]");

            // Display a toast or alert of the error that occurred.
            Activity.RunOnUiThread(() =>
            {
                new Android.App.AlertDialog.Builder(Activity)
                     .SetTitle($"Save Failure")
                     .SetMessage(sErrorMessage)
                     .SetPositiveButton("OK", (senderAlert, args) =>
                     {
                         Logger.Trace($"[EditSummaryFragment:SaveFailure] OK Pressed");
                     })
                    .Show();

                // Replaces the Activity group with the last content layout, so the user can edit
                // the fields and save again.
                m_oViewCoordinator.ShowGroup(CurrentContentViewType);
            });
        }
    }
}
