/*
 * Records that the current violation was validated, using the time at which the form was first
 * filled. UfInitializeForm registers two coordinated view groups, the field group and the activity
 * indicator. It shows the fields and sends Save clicks to KeyboardGo. UfPopulateForm stamps
 * ValidatedTime with DateTime.Now once and shows it. KeyboardGo then runs PerformValidate, which
 * shows the indicator, copies the time into a ValidateRequest and calls MarkValidated on a
 * thread-pool thread. Success finishes the activity; failure shows an alert on the UI thread and
 * brings the fields back. UfPopulateForm must run before Save, or the request carries
 * default(DateTime).
 */
using System.Threading;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.Common;
using System;

using Android.Views;
using Android.App;
using Android.Content;

using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Validation
{
    public class RangerEditValidationFragment : BaseFragment
    {
        /// <summary>
        /// Switches between the form fields and the busy indicator; ShowGroup is called from UI
        /// setup, PerformValidate and ValidateFailure.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();

        protected class ValidateRequest : QuameFen.Shared.Common.ObjectBase
        {
            public DateTime ValidatedTime { get; set; }
        }

        protected DateTime ValidatedTime { get; set; }
        /// <summary>
        /// Cleared in UfInitializeForm, so a newly built form gets a new timestamp, while later
        /// populate calls on the same form keep the first one.
        /// </summary>
        protected bool IsPopulated { get; set; }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Android.OS.Bundle oBundle)
        {
            Logger.Trace("[RangerEditValidationFragment:UfPrepareForm]");
            return oInflater.Inflate(Resource.Layout.RangerEditValidationFragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Android.OS.Bundle savedInstanceState)
        {
            Logger.Trace("[RangerEditValidationFragment:UfInitializeForm]");

            // Activity Indicator
            this.IsPopulated = false;

            RangerActivityIndicatorBuilder oBuilder = new RangerActivityIndicatorBuilder(this.View);
            oBuilder.SetTopLabel("Updating");
            oBuilder.SetBottomLabel("Please Wait...");

            // The hosting activity must be a BaseFragmentActivity; any other type makes this cast
            // throw InvalidCastException.
            this.m_oViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = (BaseFragmentActivity)this.Activity };
            this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = this.View.FindViewById(Resource.Id.ranger_edit_validation_field_group_linearlayout) }, true));
            this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = this.View.FindViewById(Resource.Id.activity_indicator_container_linearlayout) }, false));
            this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            // Save
            Android.Widget.Button oButtonSave = this.View.FindViewById<Android.Widget.Button>(Resource.Id.ranger_edit_validitation_field_save_button);
            if (oButtonSave != null)
            {
                oButtonSave.Click += (a, c) =>
                {
                    // Clicks that EventLimiter reports as too soon for this button are dropped, so
                    // they do not start another validation.
                    if(!EventLimiter.IsEventTooSoon(oButtonSave) )
                    { 
                        Logger.Trace("[RangerEditValidationFragment:UfInitializeForm:Click] Save Clicked!");
                        KeyboardGo(null);
                    }
                };
            }
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerEditValidationFragment:UfPopulateForm]");
            if (!this.IsPopulated)
            {

                // DateTime.Now has Kind Local, so ToLocalTime below returns the same value and the
                // text shown equals the time that is saved.
                this.ValidatedTime = DateTime.Now;

                // TIME
                SetTextViewValue(Resource.Id.ranger_edit_validation_entry_textview, this.ValidatedTime.ToLocalTime().ToDateAndTimeString());
                this.IsPopulated = true;
            }
            Logger.Trace("[RangerEditValidationFragment:UfPopulateForm] Complete");
        }

        protected override void KeyboardGo(View oView)
        {
            base.KeyboardGo(oView);
            Logger.Trace("[RangerEditValidationFragment:KeyboardGo]");
            this.PerformValidate();
        }

        /// <summary>
        /// As written this always returns a request, so the null check in PerformValidate always
        /// passes.
        /// </summary>
        protected ValidateRequest ValidatePrepare()
        {
            ValidateRequest oRequest = new ValidateRequest();
            oRequest.ValidatedTime = this.ValidatedTime;
            
            Logger.Trace($"[RangerEditValidationFragment:ValidatePrepare] oRequest={oRequest}");
            return oRequest;
        }

        protected void PerformValidate()
        {
            Logger.Trace($"[RangerEditValidationFragment:PerformValidate]");
            // The indicator stays up until ValidateFailure restores the fields or ValidateSuccess
            // finishes the activity.
            this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

            ValidateRequest oValidateRequest = this.ValidatePrepare();

            if (oValidateRequest != null)
            {
                // Loading and marking run on a pool thread so the UI thread stays free; the lambda
                // is async void, so nothing waits for it.
                ThreadPool.QueueUserWorkItem(async cb =>
                {
                    // Get data context
                    ViolationModel oViolationModel = new ViolationModel();
                    // The violation is loaded again inside the worker rather than kept from
                    // populate.
                    Violation oViolation = await oViolationModel.GetViolation();

                    // Execute update...
                    if( await oViolationModel.MarkValidated(oViolation, oValidateRequest.ValidatedTime) )
                    {
                        this.ValidateSuccess();
                    }
                    else
                    { 
                        // A false result from MarkValidated is reported with code -1 and a fixed
                        // message.
                        this.ValidateFailure(-1, "Failed to validate");
                    }
                });
            }
        }

        protected void ValidateSuccess()
        {
            Logger.Trace($"[RangerEditValidationFragment:ValidateSuccess]");
            this.Activity.Finish();
        }

        protected void ValidateFailure(int iErrorCode, string sErrorMessage)
        {
            Logger.Trace($"[RangerEditValidationFragment:ValidateFailure]");
            // Called from the pool thread, so the alert and the switch back to the fields are
            // marshalled onto the UI thread.
            this.Activity.RunOnUiThread(() =>
            {
                new AlertDialog.Builder(this.Activity)
                .SetTitle("Validate Failure")
                .SetMessage(sErrorMessage)
                .SetPositiveButton("OK", (senderAlert, args) =>
                {
                    Logger.Trace($"[EditSummaryFragment:ValidateFailure] OK Pressed");
                })
                .Show();

                this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);
            });
        }
    }
}
