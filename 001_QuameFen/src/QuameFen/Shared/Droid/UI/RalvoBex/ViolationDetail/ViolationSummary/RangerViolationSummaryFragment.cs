/*
 * Shows the current violation's fields and an edit button. UfPrepareForm inflates the layout,
 * UfInitializeForm wires the edit button to open the edit activity, and UfPopulateForm loads the
 * violation through ViolationModel. It then fills the text views and switches and shows the edit
 * button only for a violation that is neither offline nor deleted. UfInitializeForm and
 * UfPopulateForm read View, the fragment's root, so they rely on the view returned by
 * UfPrepareForm being in place.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;

using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using Android.Content;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationSummary
{
    /// <summary>
    /// RangerViolationSummaryFragment
    /// 
    /// </summary>
    public class RangerViolationSummaryFragment : BaseFragment
    {
        /// <summary>
        /// RangerViolationSummaryFragment
        /// 
        /// </summary>
        public RangerViolationSummaryFragment() : base()
        {
           Logger.Trace("[RangerViolationSummaryFragment:RangerViolationSummaryFragment]");
        }

        /// <summary>
        /// UfPrepareForm
        /// 
        /// </summary>
        /// <param name="oInflater"></param>
        /// <param name="oContainer"></param>
        /// <param name="oBundle"></param>
        /// <returns></returns>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerViolationSummaryFragment:UfPrepareForm]");
            // Passing false for attachToRoot returns the inflated view without adding it to the
            // container, which the fragment framework does itself.
            return oInflater.Inflate(Resource.Layout.ranger_pp_violation_summary_fragment, oContainer, false);
        }

        /// <summary>
        /// UfInitializeForm
        /// 
        /// </summary>
        /// <param name="view"></param>
        /// <param name="savedInstanceState"></param>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerViolationSummaryFragment:UfInitializeForm]");

            Button oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_violation_summary_edit);


            // A layout without this button leaves the fragment with no edit action and no click
            // handler.
            if (null != oButtonEdit)
            {
                oButtonEdit.Click += (a, c) =>
                {
                    // The click is ignored whenever EventLimiter.IsEventTooSoon returns true for
                    // this button, so a quick double tap does not open the edit screen twice.
                    if (false == EventLimiter.IsEventTooSoon(oButtonEdit))
                    {
                        Logger.Trace("[RangerViolationSummaryFragment:UfInitializeForm] Edit Clicked!");

                        // The intent carries no extras, so nothing about which violation to edit
                        // is passed through it.
                        Intent oIntent = new Intent(Activity, typeof(RangerEditViolationSummaryActivity));
                        this.StartActivity(oIntent);
                    }
                };
            }
        }

        /// <summary>
        /// UfPopulateForm
        /// 
        /// </summary>
        /// <returns></returns>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerViolationSummaryFragment:UfPopulateForm]");

            // Populate the view
            ViolationModel oViolationModel = new ViolationModel();
            // GetViolation takes no arguments. When it returns null, no field is set and the edit
            // button keeps whatever visibility it already had.
            Violation oViolation = await oViolationModel.GetViolation();
            if (null != oViolation)
            {
                string sViolationID = null;
                // An offline violation shows "Not Available" in place of its ViolationID. For
                // example, an uploaded violation with ID 1234 shows "1234".
                if (false == oViolation.IsOfflineViolation())
                {
                    sViolationID = oViolation.ViolationID.ToString();
                }
                else
                {
                    sViolationID = "Not Available";
                }
                SetTextViewValue(Resource.Id.ranger_pp_violation_summary_id, StringUtilities.ForceString(sViolationID), false);

                SetTextViewValue(Resource.Id.ranger_pp_violation_summary_vehicle_description, oViolation.VehicleDescription, false);
                SetTextViewValue(Resource.Id.ranger_pp_violation_summary_vin, oViolation.Vin, false);
                SetTextViewValue(Resource.Id.ranger_pp_violation_summary_license_plate, oViolation.GetFormattedLicensePlate("No License Plate"), false);
                SetTextViewValue(Resource.Id.ranger_pp_violation_summary_drivetrain, oViolation.DriveLineType, false);
                // The attendance flag is shown as the text "Yes" or "No" rather than on a switch.
                SetTextViewValue(Resource.Id.ranger_pp_violation_summary_required_attendance, oViolation.AttendanceRequiredFlag ? "Yes" : "No", false);
                SetTextViewValue(Resource.Id.ranger_pp_violation_summary_case, oViolation.CaseNumber, false);
                SetTextViewValue(Resource.Id.ranger_pp_violation_summary_space, oViolation.Space, false);
                // Both flags below go to switches, unlike the other fields, which are set as text.
                SetSwitchValue(Resource.Id.ranger_pp_violation_summary_warning_tagged_enabled, oViolation.WarningTaggedFlag, true);
                SetSwitchValue(Resource.Id.ranger_pp_violation_summary_tow_now_enabled, oViolation.IsTowNow, true);
                SetTextViewValue(Resource.Id.ranger_pp_violation_summary_booting_enabled, oViolation.ViolationDescription, false);
                // Each formatted field receives the text to show when it has no value, for example
                // "No Address" here.
                SetTextViewValue(Resource.Id.ranger_pp_violation_summary_address, oViolation.GetFormattedAddress("No Address"), false);

                // The button is looked up again by the same id that UfInitializeForm used, so the
                // visibility set here applies to the button that has the click handler.
                Button oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_violation_summary_edit);
                if (null != oButtonEdit)
                {
                    //
                    // Disable the edit button for violations that have not completed uploading
                    //
                    if (true == oViolation.IsOfflineViolation() || true == oViolation.IsDeleted)
                    {
                        // Hiding uses Gone, so the button also takes no space in the layout.
                        Logger.Trace("[RangerViolationSummaryFragment:UfPopulateForm] Edit DISABLED.  Offline or Deleted.");
                        oButtonEdit.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // Setting Visible explicitly restores a button that an earlier call hid,
                        // once the violation is neither offline nor deleted.
                        oButtonEdit.Visibility = ViewStates.Visible;
                    }
                }
            }
        }
    }
}
