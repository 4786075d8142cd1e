/*
 * Lets the user edit a violation's vehicle, license, case, space and warning-tag details and saves
 * them through ViolationModel.UpdateViolationDetail. UfPopulateForm loads the violation once into
 * CurrentViolation and fills the text fields and switch. It then builds and fills the color,
 * make/model and state spinner managers. Save goes through KeyboardGo to PerformSave, where
 * ViolationSavePrepare reads the widgets on the UI thread into an EditViolationHelper and enforces
 * the identification rule. Only then is the indicator shown and ViolationSaveExecute run on a
 * thread-pool thread. Success finishes the activity; failure shows an alert and brings the fields
 * back.
 */
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.CodeTables;
using QuameFen.Shared.Core.CodeTables;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationSummary
{
    public class RangerEditViolationSummaryFragment : BaseFragment
    {
        /// <summary>
        /// Switches between the vehicle summary fields and the activity indicator container.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();

        /// <summary>
        /// Created in UfPopulateForm and read in ViolationSavePrepare; they stay null until a
        /// violation has been loaded.
        /// </summary>
        protected CodeTableSpinnerManager<string, string> m_oVehicleColorListManager;
        /// <summary>
        /// Drives the make and model spinner pair; GetMasterSelected gives the make and
        /// GetDetailSelected the model.
        /// </summary>
        protected RangerVehicleMakeModelListManager m_oVehicleMakeModelListManager;
        protected CodeTableSpinnerManager<string, string> m_oStateListManager;

        /// <summary>
        /// Set only after all three spinner lists are filled, so a null violation or a failed load
        /// leaves the next populate call free to try again.
        /// </summary>
        protected bool IsPopulated { get; set; }
        /// <summary>
        /// Target of UpdateViolationDetail; PerformSave does nothing while it is null.
        /// </summary>
        protected Violation CurrentViolation { get; set; }

        /// <summary>
        /// Carries the widget values from the UI thread to the save on the pool thread, so the
        /// worker never reads the views.
        /// </summary>
        protected class EditViolationHelper
        {
            public string Year { get; set; }
            public string Color { get; set; }
            public string Make { get; set; }
            public string Model { get; set; }

            public string VIN { get; set; }
            public string LicenseNumber { get; set; }
            public string LicenseState { get; set; }
            public string CaseNumber { get; set; }
            public string SpaceLandmark { get; set; }
            public bool IsTagged { get; set; }
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Android.OS.Bundle oBundle)
        {
            Logger.Trace("[RangerEditViolationSummaryFragment:UfPrepareForm]");
            return oInflater.Inflate(Resource.Layout.RangerEditViolationSummaryFragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Android.OS.Bundle savedInstanceState)
        {
            Logger.Trace("[RangerEditViolationSummaryFragment:UfInitializeForm]");

            // Activity Indicator
            this.IsPopulated = false;

            RangerActivityIndicatorBuilder oBuilder = new RangerActivityIndicatorBuilder(this.View);
            oBuilder.SetTopLabel("Updating");
            oBuilder.SetBottomLabel("Please Wait...");

            this.m_oViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = (BaseFragmentActivity)this.Activity };
            this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = this.View.FindViewById(Resource.Id.ranger_edit_vehicle_summary_section_group_linearlayout) }, true));
            this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = this.View.FindViewById(Resource.Id.activity_indicator_container_linearlayout) }, false));
            this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            // Save
            Android.Widget.Button oButtonSave = this.View.FindViewById<Android.Widget.Button>(Resource.Id.ranger_edit_vehicle_summary_field_save_button);
            if (oButtonSave != null)
            {
                oButtonSave.Click += (a, c) =>
                {
                    if(!EventLimiter.IsEventTooSoon(oButtonSave) )
                    { 
                        Logger.Trace("[RangerEditViolationSummaryFragment:UfInitializeForm:Click] Save Clicked!");
                        // Accepted clicks run KeyboardGo with a null view, which then calls
                        // PerformSave; clicks EventLimiter reports as too soon are dropped.
                        KeyboardGo(null);
                    }
                };
            }
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerEditViolationSummaryFragment:UfPopulateForm]");
            if( !this.IsPopulated )
            { 
                this.CurrentViolation = await new ViolationModel().GetViolation();

                // A null violation leaves the form empty and IsPopulated false.
                if(this.CurrentViolation != null)
                { 
                    Logger.Trace("[RangerEditViolationSummaryFragment:UfPopulateForm] Init spionner manager");

                    SetTextViewValue(Resource.Id.ranger_edit_vehicle_summary_license_entry_edittext, this.CurrentViolation.License);
                    SetTextViewValue(Resource.Id.ranger_edit_vehicle_summary_year_entry_edittext, this.CurrentViolation.VehicleYear);
                    SetTextViewValue(Resource.Id.ranger_edit_vehicle_summary_vin_entry_edittext, this.CurrentViolation.Vin);
                    SetTextViewValue(Resource.Id.ranger_edit_vehicle_summary_casenumber_entry_edittext, this.CurrentViolation.CaseNumber);
                    SetTextViewValue(Resource.Id.ranger_edit_vehicle_summary_space_entry_edittext, this.CurrentViolation.Space);
                    SetSwitchValue(Resource.Id.ranger_edit_vehicle_summary_warning_tag_entry_switch, this.CurrentViolation.WarningTaggedFlag, this.CurrentViolation.WarningTaggedFlag);

                    // The three managers are built only after a violation exists, which the null
                    // check in PerformSave relies on for ViolationSavePrepare.
                    this.m_oVehicleColorListManager = new CodeTableSpinnerManager<string, string>(this.Activity, this.View.FindViewById<Spinner>(Resource.Id.ranger_edit_vehicle_summary_color_entry_spinner), new VehicleColorCodeTable(true), Resource.Layout.SimpleSpinnerCustomBackground, Resource.Id.simple_spinner_custom_background_text);
                    this.m_oVehicleMakeModelListManager = new RangerVehicleMakeModelListManager(this.Activity, this.View.FindViewById<Spinner>(Resource.Id.ranger_edit_vehicle_summary_make_entry_spinner), this.View.FindViewById<Spinner>(Resource.Id.ranger_edit_vehicle_summary_model_entry_spinner));
                    this.m_oStateListManager = new CodeTableSpinnerManager<string, string>(this.Activity, this.View.FindViewById<Spinner>(Resource.Id.ranger_edit_vehicle_summary_state_entry_spinner), new StateCodeTable(true), Resource.Layout.SimpleSpinnerCustomBackground, Resource.Id.simple_spinner_custom_background_text);

                    Logger.Trace("[RangerEditViolationSummaryFragment:UfPopulateForm] Populate Lists");
                    // Each stored value is trimmed before being handed to its list, so
                    // VehicleColor, VehicleMake, VehicleModel and LicenseState must be non-null or
                    // Trim throws NullReferenceException. The lists fill one after another.
                    await this.m_oVehicleColorListManager.Populate(new CodeTableElement<string, string> ("", this.CurrentViolation.VehicleColor.Trim()));
                    await this.m_oVehicleMakeModelListManager.Populate(this.CurrentViolation.VehicleMake.Trim(), this.CurrentViolation.VehicleModel.Trim());
                    await this.m_oStateListManager.Populate(new CodeTableElement<string, string>("", this.CurrentViolation.LicenseState.Trim()));
                    this.IsPopulated = true;
                }
            }

            Logger.Trace("[RangerEditViolationSummaryFragment:UfPopulateForm] Complete");
        }

        protected override void KeyboardGo(View oView)
        {
            base.KeyboardGo(oView);
            Logger.Trace("[RangerEditViolationSummaryFragment:KeyboardGo]");
            this.PerformSave();
        }

        protected void PerformSave()
        {
            Logger.Trace("[RangerEditViolationSummaryFragment:PerformSave]");
            // A Save before a violation has loaded is ignored, which also keeps
            // ViolationSavePrepare away from the unset spinner managers.
            if (this.CurrentViolation == null)
            {
                return;
            }
            EditViolationHelper oHelper = this.ViolationSavePrepare();
            Logger.Trace("[RangerEditViolationSummaryFragment:PerformSave] oHelper=" + StringUtilities.ForceString(oHelper));

            // A null helper means validation failed and its alert is already showing, so the form
            // stays visible.
            if(oHelper != null)
            { 
                // The indicator is shown only after validation passes, and stays until SaveFailure
                // restores the fields or SaveSuccess finishes the activity.
                this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
                // The async lambda is async void and its bool result is dropped;
                // ViolationSaveExecute reports the outcome itself.
                ThreadPool.QueueUserWorkItem(async cb =>
                {
                    await this.ViolationSaveExecute(oHelper);
                });
            }
        }

        protected EditViolationHelper ViolationSavePrepare()
        {
            // Starts false so the exception path and the failed rule both return null.
            bool bSuccess = false;
            EditViolationHelper oHelper = null;
            
            Logger.Trace("[RangerEditViolationSummaryFragment:ViolationSavePrepare]");

            try
            {
                oHelper = new EditViolationHelper();
                oHelper.Year = GetTextViewValue(Resource.Id.ranger_edit_vehicle_summary_year_entry_edittext);
                // GetSelected().Code takes the code of the chosen color and, below, of the chosen
                // state.
                oHelper.Color = this.m_oVehicleColorListManager.GetSelected().Code;
                oHelper.Make = this.m_oVehicleMakeModelListManager.GetMasterSelected();
                oHelper.Model = this.m_oVehicleMakeModelListManager.GetDetailSelected();
                oHelper.VIN = GetTextViewValue(Resource.Id.ranger_edit_vehicle_summary_vin_entry_edittext);
                oHelper.LicenseNumber = GetTextViewValue(Resource.Id.ranger_edit_vehicle_summary_license_entry_edittext);
                oHelper.LicenseState = this.m_oStateListManager.GetSelected().Code;
                oHelper.CaseNumber = GetTextViewValue(Resource.Id.ranger_edit_vehicle_summary_casenumber_entry_edittext);
                oHelper.SpaceLandmark = GetTextViewValue(Resource.Id.ranger_edit_vehicle_summary_space_entry_edittext);
                oHelper.IsTagged = GetSwitchValue(Resource.Id.ranger_edit_vehicle_summary_warning_tag_entry_switch);

                // A record needs both Make and Model, or else a License Number or VIN. For
                // example, Make Ford with an empty Model, license and VIN shows the error; the
                // same with license ABC123 passes. Year, color, state, case number and space are
                // not checked. Make and Model are always read, and LicenseNumber and VIN only when
                // one of them is empty. A null there throws NullReferenceException, which the
                // catch below does not handle.
                if (oHelper.Make.Length == 0 || oHelper.Model.Length == 0)
                {
                    if (oHelper.LicenseNumber.Length == 0 && oHelper.VIN.Length == 0)
                    {
                        string sErrorMessage = "Please enter a Make/Model, a License Number, or a VIN.";

                        new AlertDialog.Builder(this.Activity)
                        .SetTitle("Validation Error")
                        .SetMessage(sErrorMessage)
                        .SetPositiveButton("OK", (senderAlert, args) =>
                        {
                            Logger.Trace($"[RangerEditViolationSummaryFragment:ViolationSavePrepare] OK Pressed");
                        })
                        .Show();
                    }
                    else
                    {
                        bSuccess = true;
                    }
                }
                else
                { 
                    bSuccess = true; // We had Make and Model, this is honky dory...
                }
            }
            catch(ArgumentException ae)
            {
                new AlertDialog.Builder(this.Activity)
                .SetTitle("Validation Error")
                .SetMessage(ae.Message)
                .SetPositiveButton("OK", (senderAlert, args) =>
                {
                    Logger.Trace($"[RangerEditViolationSummaryFragment:ViolationSavePrepare] OK Pressed");
                })
                .Show();

            }

            Logger.Trace("[RangerEditViolationSummaryFragment:ViolationSavePrepare] bSuccess=" + bSuccess.ToString());
            if (!bSuccess)
            {
                return null;
            }

            return oHelper;
        }

        protected async Task<bool> ViolationSaveExecute(EditViolationHelper oHelper)
        {
            Logger.Trace("[RangerEditViolationSummaryFragment:ViolationSaveExecute]");

            // Get data context
            ViolationModel oViolationModel = new ViolationModel();

            Logger.Trace("[RangerEditViolationSummaryFragment:ViolationSaveExecute] ===============================================================");
            Logger.Trace("[RangerEditViolationSummaryFragment:ViolationSaveExecute] Execute Update Violation Detail...");

            // Execute update...
            ExecuteResult oResult =  await oViolationModel.UpdateViolationDetail(
                this.CurrentViolation,
                oHelper.Year, 
                oHelper.Color, 
                oHelper.Make, 
                oHelper.Model, 
                oHelper.VIN, 
                oHelper.LicenseNumber,
                oHelper.LicenseState,
                oHelper.CaseNumber, 
                oHelper.SpaceLandmark,
                oHelper.IsTagged);

            Logger.Trace("[RangerEditViolationSummaryFragment:ViolationSaveExecute] ...Update Violation Detail Complete!!");
            Logger.Trace("[RangerEditViolationSummaryFragment:ViolationSaveExecute] ===============================================================");

            Logger.Trace("[RangerEditViolationSummaryFragment:ViolationSaveExecute] oResult.Success=" + oResult.Success.ToString());
            // Runs on the pool thread, so SaveFailure marshals its UI work; the returned bool
            // mirrors oResult.Success.
            if (oResult.Success)
            {
                this.SaveSuccess();
            }
            else
            {
                this.SaveFailure(oResult.ErrorCode, oResult.ErrorMessage);
            }

            return oResult.Success;
        }

        protected void SaveSuccess()
        {
            Logger.Trace($"[RangerEditViolationSummaryFragment:SaveSuccess]");
            // Finishing the hosting activity closes the screen while the indicator is still shown.
            this.Activity.Finish();
        }

        protected void SaveFailure(int iErrorCode, string sErrorMessage)
        {
            Logger.Trace($"[RangerEditViolationSummaryFragment:SaveFailure]");
            // Marshalled to the UI thread because it is called from the pool-thread save.
            this.Activity.RunOnUiThread(() =>
            {
                new AlertDialog.Builder(this.Activity)
                .SetTitle("Save Failure")
                .SetMessage(sErrorMessage)
                .SetPositiveButton("OK", (senderAlert, args) =>
                {
                    Logger.Trace($"[EditSummaryFragment:SaveFailure] OK Pressed");
                })
                .Show();

                // Bringing the fields back lets the user correct them and save again.
                this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);
            });
        }
    }
}
