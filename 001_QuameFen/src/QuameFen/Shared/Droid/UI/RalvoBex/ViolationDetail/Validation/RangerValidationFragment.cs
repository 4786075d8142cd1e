using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Validation
{
    /// <summary>
    ///   Validation Fragment. On phones this is contained within the RangerValidationActivity, and on tablets resides in the RangerCategoryTabletActivity
    /// </summary>
    public class RangerValidationFragment : BaseFragment
    {
        /// <summary>
        ///   Constructor.
        /// </summary>
        public RangerValidationFragment()
        {
            // On phones this fragment is hosted by RangerValidationActivity and on tablets it sits
            // in the category detail panel.
            Logger.Trace("[RangerValidationFragment:RangerValidationFragment]");
        }

        #region BaseFragment Member Functions

        /// <summary>
        ///   Prepare the Screen
        /// </summary>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerValidationFragment:UfPrepareForm]");

            // Inflate View
            return oInflater.Inflate(Resource.Layout.content_ranger_pp_violation_validate, oContainer, false);
        }

        /// <summary>
        ///   Initialize the Screen
        /// </summary>
        /// <param name="savedInstanceState"></param>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerValidationFragment:UfInitializeForm]");

            // Retreive the button - may not be visible if readonly
            Button oButtonEdit = View.FindViewById<Button>(Resource.Id.btnBad);

            // Just to be safe
            if (oButtonEdit != null)
            {
                // Attach event handler - this will be valid for resources of any length of lifetime.
                oButtonEdit.Click += (a, args) =>
                {
                    // The edit screen opens as a separate activity in both layouts; this panel
                    // changes only when it is populated again.
                    if (!EventLimiter.IsEventTooSoon(oButtonEdit))
                    {
                        Logger.Trace("[RangerValidationFragment:UfInitializeForm] Validate Clicked!");

                        // Open the Editor Activity
                        Intent oIntent = new Intent(Activity, typeof(RangerEditValidationActivity));

                        // JUST RUN!
                        StartActivity(oIntent);
                    }
                };
            }
        }

        /// <summary>
        ///   FRAGMENT POPULATE
        /// </summary>
        public override async Task UfPopulateForm()
        {
            // When there is no current violation, both text views keep their layout defaults.
            Logger.Trace("[RangerValidationFragment:UfPopulateForm]");

            // ACCESS MODEL
            var oViolationModel = new ViolationModel();

            // GET CURRENT VIOLATION
            var oViolation = await oViolationModel.GetViolation();
            if (oViolation != null)
            {
                Logger.Trace("[RangerValidationFragment:UfPopulateForm] oViolation=" + oViolation.ToString());

                // REFLECT WHETHER VALID OR NOT
                bool bIsValidated = false;
                // Validity needs both a timestamp and a positive period; a zero or negative period
                // always shows NO.
                if (oViolation.LastValidatedTime.HasValue && (oViolation.ValidatedPeriodInMinutes > 0))
                {
                    var validatedAge = DateTime.Now.Subtract(oViolation.LastValidatedTime.Value);
                    // The boundary is inclusive. Example: validated at 10:00 with a 30-minute
                    // period shows YES through 10:30:00 and NO after it, measured in local time.
                    bIsValidated = (validatedAge <= TimeSpan.FromMinutes(oViolation.ValidatedPeriodInMinutes));
                    Logger.Trace(string.Format("[RangerValidationFragment:UfPopulateForm] validatedAge={0}, oViolation.ValidatedPeriodInMinutes={1}", validatedAge.ToString(), oViolation.ValidatedPeriodInMinutes));
                }

                SetTextViewValue(Resource.Id.textViewValidationActive, bIsValidated ? "YES" : "NO", false);

                // REFLRECT TIME STAMP 
                string sValidationTimestamp = "";
                if (oViolation.LastValidatedTime.HasValue)
                {
                    // An empty string is passed as the fallback, and the timestamp view is set to
                    // blank when there is no validation time.
                    sValidationTimestamp = oViolation.LastValidatedTime.ToDateAndTimeString("");
                }

                SetTextViewValue(Resource.Id.textViewValidationTimestamp, sValidationTimestamp, false);
            }
        }
        #endregion
    }
}
