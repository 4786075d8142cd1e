/*
 * Looks up the permit status of one license plate for the current lot and shows the outcome as a
 * colored status banner plus text fields. On the first UfPopulateForm the plate and state are read
 * from the resolved cache service, the loading group is shown, and the query runs on a background
 * task. The response is reduced to a PermitStatus and a set of labels, which are written to the
 * views back on the main thread before the content group is shown again. The Done button and the
 * issue-citation menu item open activities whose types come from virtual methods that subclasses
 * can override.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Droid.UI.Common;
using System.Threading.Tasks;
using BririDex.Shared.Droid.UI.ViewCoordination;

using Android.Content;
using Xamarin.Essentials;
using RalvoBex.Legacy.Droid.Services.Cache;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.GetPlateStatus;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.BrowsePlates.Result
{
    public class RangerBrowsePlatesResultFragment : BaseFragment
    {
        /// <summary>
        /// Holds two groups built in UfInitializeForm, the content views and the loading layout,
        /// and the fragment switches between them with ShowGroup.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }

        /// <summary>
        /// Set on the first UfPopulateForm so the plate lookup starts only once per fragment
        /// instance; later populate calls do nothing.
        /// </summary>
        protected bool PopulatedFirstTime { get; set; }

        public RangerBrowsePlatesResultFragment() : base()
        {
            ViewCoordinator = new ViewCoordinator<CoordinatedViewType> ();
        }

        protected virtual string GetLicensePlate()
        {
            return null;
        }
        protected virtual string GetLicenseState()
        {
            return null;
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            return oInflater.Inflate(QuameFen.Shared.Droid.Resource.Layout.ralvobex_lotdetail_browseplates_result, oContainer, false);
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            // Sets the text shown in the loading layout while a plate check is running.
            RangerActivityIndicatorBuilder activityIndicatorBuilder = new RangerActivityIndicatorBuilder(View);
            activityIndicatorBuilder.SetTopLabel("Checking Plate").SetBottomLabel("Please Wait...");

            ViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)Activity };
            AndroidView dataView = new AndroidView() { View = View.FindViewById(QuameFen.Shared.Droid.Resource.Id.ralvoBex_lotDetail_browsePlates_result_data_layout) };
            AndroidView buttonView = new AndroidView() { View = View.FindViewById(QuameFen.Shared.Droid.Resource.Id.ralvoBex_lotDetail_browsePlates_result_button_layout) };
            // The Content group holds both the data layout and the button layout, so they are
            // shown and hidden together; the loading layout forms the separate Activity group.
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new List<IPlatformView>() { dataView, buttonView }, true));
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView() { View = View.FindViewById(QuameFen.Shared.Droid.Resource.Id.ralvoBex_lotDetail_browsePlates_result_loading_layout) }, false));
            // The screen starts on content; InitiateLicensePlateQuery moves to the loading group
            // and back.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            Button doneButton = View.FindViewById<Button>(QuameFen.Shared.Droid.Resource.Id.ralvoBex_lotDetail_browsePlates_result_done_button_button);
            if (doneButton != null)
            {
                doneButton.Click += async (sender, e) =>
                {
                    // Clicks the limiter reports as too soon are ignored, so a quick double tap
                    // starts only one navigation.
                    if (EventLimiter.IsEventTooSoon (doneButton) == false)
                    {
                        // The target comes from GetDoneTargetActivity, which returns null here, so
                        // subclasses supply the activity to return to.
                        Intent doneIntent = new Intent (Activity, GetDoneTargetActivity());
                        // ClearTop finishes any activities above an existing instance of the
                        // target in the back stack instead of stacking a new copy on top.
                        doneIntent.AddFlags(ActivityFlags.ClearTop);
                        StartActivity(doneIntent);
                    }
                };
            }
        }

        public override async Task UfPopulateForm()
        {
            if (PopulatedFirstTime == false)
            {
                PopulatedFirstTime = true;

                ICacheService cacheService = TinyIoC.TinyIoCContainer.Current.Resolve<ICacheService>();
                // If the cache service or its CheckPlateCache is null, the null-conditional chain
                // passes null plate and state to the query.
                await InitiateLicensePlateQuery(cacheService?.CheckPlateCache?.GetLicenseNumberWithOverride(), cacheService?.CheckPlateCache?.GetLicenseStateWithOverride());
            }
        }

        protected async Task InitiateLicensePlateQuery(string licensePlate, string licenseState)
        {
            // Shows the loading indicator before the work is handed to a background task.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

            // The Task.Run is not awaited, so the returned task completes as soon as the lookup
            // has been started, before any result arrives; the views are updated later from the
            // callback below.
            Task.Run(async () =>
            {
                ExecuteResult<GetPlateStatusResponsePayload> result = await ExecutePlateQuery (licensePlate, licenseState);

                // These defaults remain in place when the lookup fails, so a failed check shows
                // UNKNOWN with empty labels.
                PermitStatus permitStatus = PermitStatus.Unknown;

                string plate = string.Empty;
                String permitLabel = string.Empty;
                String guestPermitLabel = string.Empty;
                string warningLabel = string.Empty;
                string summary = string.Empty;
                string description = string.Empty;

                if (result != null && result.Success == true && result.Result != null && result.Result.Results != null)
                {
                    GetPlateStatusResponsePayload apiResult = result.Result;

                    // The flags are tested in priority order. Example: ValidPermit false,
                    // ValidGuestPermit true, WarningFlag true gives GuestPermit, while the three
                    // labels below are still set independently to "No", "Yes" and "Yes".
                    if (apiResult?.Results?.ValidPermit == true)
                    {
                        permitStatus = PermitStatus.Permit;
                    }
                    else if (apiResult?.Results?.ValidGuestPermit == true)
                    {
                        permitStatus = PermitStatus.GuestPermit;
                    }
                    else if (apiResult?.Results?.WarningFlag == true)
                    {
                        permitStatus = PermitStatus.Warning;
                    }
                    else
                    {
                        permitStatus = PermitStatus.NoPermit;
                    }

                    // Example: License "ABC123" with LicenseState "CA" displays as "ABC123 (CA)".
                    plate = $"{apiResult.Context.License} ({apiResult.Context.LicenseState})";
                    permitLabel = apiResult.Results.ValidPermit ? "Yes" : "No";
                    guestPermitLabel = apiResult.Results.ValidGuestPermit ? "Yes" : "No";
                    warningLabel = apiResult.Results.WarningFlag ? "Yes" : "No";

                    summary = apiResult.Results.StatusSummary;
                    // Null, empty or whitespace-only summary and description are replaced with
                    // fixed placeholder text so the fields never appear blank after a successful
                    // lookup.
                    if (string.IsNullOrWhiteSpace(summary))
                    {
                        summary = "No Reason";
                    }
                    description = apiResult.Results.StatusDescription;
                    if (string.IsNullOrWhiteSpace(description))
                    {
                        description = "No Description";
                    }
                }
                else
                {
                    // On failure the service error message is shown in the description field, or
                    // the fallback text when there is no result at all.
                    plate = "";
                    description = result?.ErrorMessage ?? "Lookup not performed";
                }

                // The views are touched only on the main thread, because Android UI objects cannot
                // be changed from the background task.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // The fragment's view may be gone by the time the lookup returns, for example
                    // after the user leaves the screen; in that case the result is dropped.
                    if (View == null)
                    {
                        return;
                    }
                    await SetPlateStatus(permitStatus, plate, permitLabel, guestPermitLabel, warningLabel, summary, description);
                    ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
                });
            });
        }

        protected async Task<ExecuteResult<GetPlateStatusResponsePayload>> ExecutePlateQuery(string licenseNumber, string licenseState)
        {
            // Uses the CompanyLotID of the current lot, or -1 when no lot is returned, and passes
            // it to the overload that performs the check.
            long lotID = (await (new PropertyModel().GetLot()))?.CompanyLotID ?? -1;
            return await ExecutePlateQuery(lotID, licenseNumber, licenseState);
        }

        protected async Task<ExecuteResult<GetPlateStatusResponsePayload>> ExecutePlateQuery(long companyLotID, string licensePlate, string licenseState)
        {
            PropertyModel model = new PropertyModel();

            ExecuteResult<GetPlateStatusResponsePayload> result = await model.CheckPlate(companyLotID, licensePlate, licenseState);

            return result;
        }

        /// <summary>
        /// Fills the banner and the six text fields; it runs on the main thread and expects View to
        /// be non-null, which the caller checks first.
        /// </summary>
        private async Task SetPlateStatus(PermitStatus permitStatus, string licensePlate, string permitLabel, string guestPermitLabel, string warningLabel, string summary, string description)
        {
            TextView permitStatusTextView = View.FindViewById<TextView>(QuameFen.Shared.Droid.Resource.Id.PermitStatusTextView);
            if (permitStatusTextView != null)
            {
                // Unknown and Warning share the gold banner with black text, and both permit kinds
                // share dark green with white text, so only the banner text tells them apart.
                switch (permitStatus)
                {
                    case PermitStatus.NoPermit:
                        permitStatusTextView.SetBackgroundColor(Android.Graphics.Color.DarkRed);
                        permitStatusTextView.SetTextColor(Android.Graphics.Color.White);
                        permitStatusTextView.Text = "NO PERMIT";
                        break;
                    case PermitStatus.Warning:
                        permitStatusTextView.SetBackgroundColor(Android.Graphics.Color.Gold);
                        permitStatusTextView.SetTextColor(Android.Graphics.Color.Black);
                        permitStatusTextView.Text = "WARNING";
                        break;
                    case PermitStatus.GuestPermit:
                        permitStatusTextView.SetBackgroundColor(Android.Graphics.Color.DarkGreen);
                        permitStatusTextView.SetTextColor(Android.Graphics.Color.White);
                        permitStatusTextView.Text = "GUEST PERMIT";
                        break;
                    case PermitStatus.Permit:
                        permitStatusTextView.SetBackgroundColor(Android.Graphics.Color.DarkGreen);
                        permitStatusTextView.SetTextColor(Android.Graphics.Color.White);
                        permitStatusTextView.Text = "PERMIT";
                        break;
                    case PermitStatus.Unknown:
                    default:
                        permitStatusTextView.SetBackgroundColor(Android.Graphics.Color.Gold);
                        permitStatusTextView.SetTextColor(Android.Graphics.Color.Black);
                        permitStatusTextView.Text = "UNKNOWN";
                        break;
                }
            }

            SetTextViewValue(QuameFen.Shared.Droid.Resource.Id.ralvoBex_lotDetail_browsePlates_result_plate_textview, licensePlate, false);
            SetTextViewValue(QuameFen.Shared.Droid.Resource.Id.ralvoBex_lotDetail_browsePlates_result_validpermit_textview, permitLabel, false);
            SetTextViewValue(QuameFen.Shared.Droid.Resource.Id.ralvoBex_lotDetail_browsePlates_result_validguestpermit_textview, guestPermitLabel, false);
            SetTextViewValue(QuameFen.Shared.Droid.Resource.Id.ralvoBex_lotDetail_browsePlates_result_warning_textview, warningLabel, false);

            SetTextViewValue(QuameFen.Shared.Droid.Resource.Id.ralvoBex_lotDetail_browsePlates_result_summary_textview, summary, false);
            SetTextViewValue(QuameFen.Shared.Droid.Resource.Id.ralvoBex_lotDetail_browsePlates_result_description_textview, description, false);
        }

        /// <summary>
        /// Unknown is the first member, so it is also the enum's default value.
        /// </summary>
        private enum PermitStatus
        {
            Unknown,
            NoPermit,
            Warning,
            GuestPermit,
            Permit
        }

        protected override bool HasActionBarMenu()
        {
            return true;
        }

        protected override int GetActionBarMenu()
        {
            return QuameFen.Shared.Droid.Resource.Menu.ralvobex_lotdetail_browseplates_result;
        }

        /// <summary>
        /// Returns true only for the issue-citation item, marking it handled; any other item gets
        /// false.
        /// </summary>
        protected override bool HandleActionBarMenu(IMenuItem oItem)
        {
            bool bResult = false;
            if (oItem.ItemId == QuameFen.Shared.Droid.Resource.Id.ralvobex_lotdetail_browseplates_result_menu_issuecitation)
            {
                Activity.StartActivity(PrepareToAddViolationAndGetTargetActivity());

                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Subclasses can override this to prepare state before the violation screen opens, or to
        /// point to another activity type.
        /// </summary>
        protected virtual System.Type PrepareToAddViolationAndGetTargetActivity()
        {
            return typeof(RangerViolationAddActivity);
        }

        /// <summary>
        /// Null by default; the Done button relies on an override to supply its target.
        /// </summary>
        protected virtual System.Type GetDoneTargetActivity()
        {
            return null;
        }
    }
}
