/*
 * Collects a new violation from the form, checks it and saves it through
 * ViolationModel.CreateViolation. UfInitializeForm sets up the form and activity-indicator panels
 * and wires the Save button. UfPopulateForm builds the four spinner managers, and
 * ViolationSavePrepare reads from them, so population must come before any save. A save goes Save
 * or keyboard Go, then KeyboardGo, PerformSave, and ViolationSavePrepare on the UI thread. The
 * save itself, ViolationSaveExecute, then runs on a thread pool thread and hands its result back
 * to the UI thread. There, success calls OnComplete and then OnReturnToStartingScreen, and failure
 * calls SaveFailure.
 */
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.RalvoBex.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

using Android.Views;
using Android.Widget;
using Android.App;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.CodeTables;
using QuameFen.Shared.Core.CodeTables;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations
{
    /// <summary>
    /// The form of a new violation in the selected lot: type, vehicle, plate, space, tow now, tag
    /// and notes. Save creates the violation on the device and queues it for the host (outbox).
    /// Subclasses supply the plate read by LPR, the repeat mode and the type to start with, and
    /// where to go once saved.
    /// </summary>
    public class RangerViolationAddFragment : BaseFragment
    {
        /// <summary>
        /// Holds two panels, the form (Content) and the activity indicator (Activity); ShowGroup
        /// switches between them, so only one is in view while a save runs.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();

        /// <summary>
        /// Stays null until UfPopulateForm creates it; ViolationSavePrepare dereferences all four
        /// managers without a null check.
        /// </summary>
        protected RangerViolationTypeListManager m_oViolationTypeListManager;
        protected CodeTableSpinnerManager<string, string> m_oVehicleColorListManager;
        protected RangerVehicleMakeModelListManager m_oVehicleMakeModelListManager;
        protected CodeTableSpinnerManager<string, string> m_oStateListManager;

        /// <summary>
        /// Set back to false in UfInitializeForm, so a newly built view is filled again, while
        /// later UfPopulateForm calls on the same view leave the user's entries alone.
        /// </summary>
        protected bool IsPopulated { get; set; }

        /// <summary>
        /// A snapshot of the form taken on the UI thread, so the background save works from plain
        /// values and never reads views.
        /// </summary>
        protected class AddViolationHelper
        {
            public ViolationType ViolationType { get; set; }
            public string Year { get; set; }
            public string Color { get; set; }
            public string Make { get; set; }
            public string Model { get; set; }
            public string VIN { get; set; }
            public string LicenseNumber { get; set; }
            public string LicenseState { get; set; }
            public string SpaceLandmark { get; set; }
            public bool IsTowNow { get; set; }
            public bool IsTagged { get; set; }
            public string DriverNotes { get; set; }
            /// <summary>
            /// Not passed to CreateViolation; it only reaches OnComplete once the save has
            /// succeeded.
            /// </summary>
            public bool IsRepeatMode { get; set; }
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Android.OS.Bundle oBundle)
        {
            Logger.Trace("[RangerViolationAddFragment:UfPrepareForm]");
            return oInflater.Inflate(Resource.Layout.ranger_pp_violation_add_fragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Android.OS.Bundle savedInstanceState)
        {
            Logger.Trace("[RangerViolationAddFragment:UfInitializeForm]");

            this.IsPopulated = false;

            // Labels the indicator panel that takes the form's place while the violation is saved.
            RangerActivityIndicatorBuilder oBuilder = new RangerActivityIndicatorBuilder(this.View);
            oBuilder.SetTopLabel("Saving");
            oBuilder.SetBottomLabel("Please Wait...");

            this.m_oViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = (BaseFragmentActivity)this.Activity };
            this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = this.View.FindViewById(Resource.Id.ranger_pp_violation_add_content) }, true));
            this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = this.View.FindViewById(Resource.Id.ranger_activity_indicator_content) }, false));
            // Starts with the form in view; PerformSave and SaveFailure switch between the two
            // panels later.
            this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            Button oButtonSave = this.View.FindViewById<Button>(Resource.Id.ranger_pp_violation_add_save_button);
            if (oButtonSave != null)
            {
                // Goes through KeyboardGo, so a tap on Save and the keyboard's Go action take the
                // same save path.
                oButtonSave.Click += (a, c) =>
                {
                    // A second tap while the first save runs is dropped.
                    if (!EventLimiter.IsEventTooSoon(oButtonSave))
                    {
                        Logger.Trace("[RangerViolationAddFragment:UfInitializeForm:Click] Save Clicked!");
                        KeyboardGo(null);
                    }
                };
            }
        }

        /// <summary>
        /// Fills the form once: the plate and state read by LPR, the starting type and repeat mode.
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerViolationAddFragment:UfPopulateForm]");
            if (!this.IsPopulated)
            {
                this.IsPopulated = true;

                // The plate read by LPR, if any, fills the license field; it can still be edited
                // before saving.
                SetTextViewValue(Resource.Id.ranger_pp_violation_add_license_edittext, this.GetLprLicensePlate());
                SetSwitchValue(Resource.Id.ranger_pp_violation_add_repeat_switch, this.GetRepeatMode(), false);

                this.m_oViolationTypeListManager = new RangerViolationTypeListManager(this.Activity, this.View.FindViewById<Spinner>(Resource.Id.ranger_pp_violation_add_type_spinner), true);
                this.m_oVehicleColorListManager = new CodeTableSpinnerManager<string, string>(this.Activity, this.View.FindViewById<Spinner>(Resource.Id.ranger_pp_violation_add_color_spinner), new VehicleColorCodeTable(true), Resource.Layout.SimpleSpinnerCustomBackground, Resource.Id.simple_spinner_custom_background_text);
                this.m_oVehicleMakeModelListManager = new RangerVehicleMakeModelListManager(this.Activity, this.View.FindViewById<Spinner>(Resource.Id.ranger_pp_violation_add_make_spinner), this.View.FindViewById<Spinner>(Resource.Id.ranger_pp_violation_add_model_spinner));
                this.m_oStateListManager = new CodeTableSpinnerManager<string, string>(this.Activity, this.View.FindViewById<Spinner>(Resource.Id.ranger_pp_violation_add_state_spinner), new StateCodeTable(true), Resource.Layout.SimpleSpinnerCustomBackground, Resource.Id.simple_spinner_custom_background_text);

                // The spinners are filled one after another; the type spinner starts on the type
                // the subclass supplies, and null means none is supplied.
                await this.m_oViolationTypeListManager.Populate(this.GetFirstViolationType());
                await this.m_oVehicleColorListManager.Populate(null);
                await this.m_oVehicleMakeModelListManager.Populate("", "");
                // When LPR read no state, ?? "" still gives the element a non-null value to
                // preselect.
                await this.m_oStateListManager.Populate(new CodeTableElement<string, string>("", this.GetLprLicenseState() ?? ""));
            }

            Logger.Trace("[RangerViolationAddFragment:UfPopulateForm] Complete");
        }

        protected override void KeyboardGo(View oView)
        {
            // The base handling runs first, and then the save starts.
            base.KeyboardGo(oView);
            Logger.Trace("[RangerViolationAddFragment:KeyboardGo]");
            this.PerformSave();
        }

        protected void PerformSave()
        {
            Logger.Trace("[RangerViolationAddFragment:PerformSave]");
            // Validation runs here on the UI thread because it reads views and may show a dialog;
            // null means the dialog is already up and the form stays in place.
            AddViolationHelper oHelper = this.ViolationSavePrepare();
            Logger.Trace("[RangerViolationAddFragment:PerformSave] oHelper=" + StringUtilities.ForceString(oHelper));

            if (oHelper != null)
            {
                // The indicator replaces the form before the work is queued, so the fields can't
                // be changed while the save runs.
                this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
                // PerformSave returns as soon as the work item is queued; the outcome is handled
                // entirely inside ViolationSaveExecute.
                ThreadPool.QueueUserWorkItem(async cb =>
                {
                    await this.ViolationSaveExecute(oHelper);
                });
            }
        }

        /// <summary>
        /// Reads the form. A missing type, or a vehicle known by none of make/model, plate or VIN,
        /// is refused with a dialog and gives null.
        /// </summary>
        protected AddViolationHelper ViolationSavePrepare()
        {
            bool bSuccess = false;
            AddViolationHelper oHelper = null;

            Logger.Trace("[RangerViolationAddFragment:ViolationSavePrepare]");

            try
            {
                oHelper = new AddViolationHelper();
                oHelper.ViolationType = this.m_oViolationTypeListManager.GetSelected();
                oHelper.Year = GetTextViewValue(Resource.Id.ranger_pp_violation_add_year_edittext);
                // A spinner with nothing selected yields an empty code instead of null.
                oHelper.Color = this.m_oVehicleColorListManager.GetSelected()?.Code ?? "";
                oHelper.Make = this.m_oVehicleMakeModelListManager.GetMasterSelected();
                oHelper.Model = this.m_oVehicleMakeModelListManager.GetDetailSelected();
                oHelper.VIN = GetTextViewValue(Resource.Id.ranger_pp_violation_add_vin_edittext);
                oHelper.LicenseNumber = GetTextViewValue(Resource.Id.ranger_pp_violation_add_license_edittext);
                oHelper.LicenseState = this.m_oStateListManager.GetSelected()?.Code ?? "";
                oHelper.SpaceLandmark = GetTextViewValue(Resource.Id.ranger_pp_violation_add_space_edittext);
                oHelper.IsTowNow = GetSwitchValue(Resource.Id.ranger_pp_violation_add_townow_switch);
                oHelper.IsTagged = GetSwitchValue(Resource.Id.ranger_pp_violation_add_tagged_switch);
                oHelper.DriverNotes = GetTextViewValue(Resource.Id.ranger_pp_violation_add_notes_edittext);
                oHelper.IsRepeatMode = GetSwitchValue(Resource.Id.ranger_pp_violation_add_repeat_switch);

                string sErrorMessage = null;
                // INVALID_ID marks a type entry that isn't a real violation type, so choosing it
                // counts as no selection.
                if (oHelper.ViolationType == null || oHelper.ViolationType.ViolationTypeID == RangerViolationTypeListManager.INVALID_ID)
                {
                    sErrorMessage = "Please select a Violation Type.";
                }
                else if ((oHelper.Make.Length == 0 || oHelper.Model.Length == 0) && oHelper.LicenseNumber.Length == 0 && oHelper.VIN.Length == 0)
                {
                    sErrorMessage = "Please enter a Make/Model, a License Number, or a VIN.";
                }

                if (sErrorMessage != null)
                {
                    this.ShowValidationError(sErrorMessage);
                }
                else
                {
                    bSuccess = true;
                }
            }
            catch (ArgumentException ae)
            {
                this.ShowValidationError(ae.Message);
            }

            Logger.Trace("[RangerViolationAddFragment:ViolationSavePrepare] bSuccess=" + bSuccess.ToString());
            // The helper is returned only when validation passed; otherwise the caller gets null
            // even though it was filled.
            return bSuccess ? oHelper : null;
        }

        protected void ShowValidationError(string sErrorMessage)
        {
            new AlertDialog.Builder(this.Activity)
            .SetTitle("Validation Error")
            .SetMessage(sErrorMessage)
            .SetPositiveButton("OK", (senderAlert, args) =>
            {
                Logger.Trace($"[RangerViolationAddFragment:ShowValidationError] OK Pressed");
            })
            .Show();
        }

        protected async Task<bool> ViolationSaveExecute(AddViolationHelper oHelper)
        {
            Logger.Trace("[RangerViolationAddFragment:ViolationSaveExecute]");

            // Runs off the UI thread; ViolationType is non-null here because ViolationSavePrepare
            // rejected a missing type.
            ExecuteResult oResult = await new ViolationModel().CreateViolation(
                oHelper.Year,
                oHelper.Color,
                oHelper.Make,
                oHelper.Model,
                oHelper.LicenseNumber,
                oHelper.LicenseState,
                oHelper.VIN,
                oHelper.ViolationType.ViolationTypeID,
                oHelper.ViolationType.Description,
                oHelper.SpaceLandmark,
                oHelper.IsTowNow,
                oHelper.IsTagged,
                oHelper.DriverNotes);

            Logger.Trace("[RangerViolationAddFragment:ViolationSaveExecute] oResult.Success=" + oResult.Success.ToString());

            // The completion hooks, dialogs and Finish all touch the UI, so they are posted back
            // to the UI thread.
            this.Activity.RunOnUiThread(() =>
            {
                if (oResult.Success)
                {
                    // On success the indicator stays up while the hooks run and the screen is
                    // left.
                    this.OnComplete(oHelper.IsRepeatMode, oHelper.ViolationType);
                    this.OnReturnToStartingScreen();
                }
                else
                {
                    this.SaveFailure(oResult.ErrorMessage);
                }
            });

            // This value only reaches a caller that awaits this method; PerformSave does not await
            // it.
            return oResult.Success;
        }

        protected void SaveFailure(string sErrorMessage)
        {
            Logger.Trace($"[RangerViolationAddFragment:SaveFailure]");

            new AlertDialog.Builder(this.Activity)
            .SetTitle("Save Failure")
            .SetMessage(sErrorMessage)
            .SetPositiveButton("OK", (senderAlert, args) =>
            {
                Logger.Trace($"[RangerViolationAddFragment:SaveFailure] OK Pressed");
            })
            .Show();

            // The form comes back with its entries intact, so the user can correct them and save
            // again.
            this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);
        }

        #region Subclass hooks

        /// <summary>
        /// The default hooks start the form with repeat mode off, no plate, no state and no
        /// preselected type.
        /// </summary>
        protected virtual bool GetRepeatMode()
        {
            return false;
        }

        protected virtual string GetLprLicensePlate()
        {
            return null;
        }

        protected virtual string GetLprLicenseState()
        {
            return null;
        }

        protected virtual ViolationType GetFirstViolationType()
        {
            return null;
        }

        /// <summary>
        /// Called once the violation is saved, before OnReturnToStartingScreen.
        /// </summary>
        protected virtual void OnComplete(bool isRepeatMode, ViolationType violationType)
        {
        }

        /// <summary>
        /// Leaves the form once the violation is saved.
        /// </summary>
        protected virtual void OnReturnToStartingScreen()
        {
            // By default, leaving the form means finishing the hosting activity.
            this.Activity.Finish();
        }

        #endregion
    }
}
