/*
 * Fragment that checks a plate against the current lot and shows the permit outcome. On the first
 * UfPopulateForm it reads the plate and state, with any overrides, from the cache service and
 * calls InitiateLicensePlateQuery. That method shows the activity indicator, runs the lookup on a
 * background task and maps the response to a PermitStatus and display strings. It then fills the
 * views on the main thread and shows the content again. ViewCoordinator switches between the
 * Content and Activity groups, which UfInitializeForm registers, so that method must run before
 * the query. The Done button and the action bar add item open other activities.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Views;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using QuameFen.Shared.Core.WebServices.RalvoBex;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.GetPlateStatus;
using QuameFen.Shared.Droid.UI.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.Shared.Core.Models.Common;
using Xamarin.Essentials;
using RalvoBex.Legacy.Droid.Services.Cache;
using TinyIoC;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.CheckPlate.Result
{
    public class RangerCheckPlateResultFragment : BaseFragment
    {
        /// <summary>
        /// Permit outranks GuestPermit, and Unknown is used when the lookup fails.
        /// </summary>
        enum PermitStatus
        {
            Unknown = 0,
            NoPermit = 1,
            GuestPermit = 2,
            Permit = 3
        }

        #region Constructor
        public RangerCheckPlateResultFragment() : base()
        {
            Logger.Trace();
            // The coordinator is created in the constructor so it exists before UfInitializeForm
            // registers groups on it.
            ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
        }

        #endregion Constructor

        #region Properties
        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }
        /// <summary>
        /// Starts false on each new instance and is set before the first query is awaited. A second
        /// populate call during the lookup therefore starts no second query.
        /// </summary>
        protected bool PopulatedFirstTime { get; set; }
        #endregion Properties

        #region Pure Virtual Methods
        /// <summary>
        /// Returns null here. The query in UfPopulateForm reads the cache service, not this method
        /// or GetLicenseState.
        /// </summary>
        protected virtual string GetLicensePlate()
        {
            return null;
        }
        protected virtual string GetLicenseState()
        {
            return null;
        }
        #endregion Pure Virtual Methods

        #region Form Methods
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace();
            return oInflater.Inflate(Resource.Layout.RangerCheckPlateResultFragment, oContainer, false);
        }
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace();

            new RangerActivityIndicatorBuilder(View)
                .SetTopLabel("Checking Plate")
                .SetBottomLabel("Please Wait...");

            // The cast throws InvalidCastException if the hosting activity is not a
            // BaseFragmentActivity.
            ViewCoordinator.PlatformNavigation =
                new AndroidNavigation
                {
                    Activity = (BaseFragmentActivity)Activity
                };



            View contentView = View.FindViewById(Resource.Id.rangerCheckPlateResultContentView);

            // The content group lists only the content view, and inferHideOthers hides every
            // other group when it is shown, so showing Content hides the indicator view.
            var contentGroup = new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content,
                new List<IPlatformView>()
                {
                        new AndroidView()
                        {
                            View = contentView
                        }
                },
                inferHideOthers: true);
            ViewCoordinator.AddInferHidden(contentGroup);

            // [START] --- Activity ----------------------
            var activityGroup =
                new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity,
                    new AndroidView()
                    {
                        View = View.FindViewById(Resource.Id.rangerActivityIndicatorView)
                    }
                );
            // This is the indicator group that InitiateLicensePlateQuery shows while the lookup
            // runs.
            ViewCoordinator.AddInferHidden(activityGroup);

            // The content stays visible until a query begins.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);



            Button doneButton = View.FindViewById<Button>(Resource.Id.rangerCheckPlateResultDoneButton);
            if (doneButton != null)
            {
                doneButton.Click += (sender, e) =>
                {
                    // Returns at once when EventLimiter reports this click as too soon after an
                    // earlier one.
                    if (EventLimiter.IsEventTooSoon(doneButton))
                    {
                        return;
                    }

                    Logger.Trace("Done Clicked!");

                    Intent intent = new Intent(Activity, GetDoneTargetActivity());
                    // ClearTop closes any activities above an existing instance of the target in
                    // the task and brings that instance forward.
                    intent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                };
            }

        }
        public override async Task UfPopulateForm()
        {
            Logger.Trace();

            if (!PopulatedFirstTime)
            {
                PopulatedFirstTime = true;

                // If the cache service or its CheckPlateCache is null, both arguments are null and
                // the query still runs with them.
                ICacheService cacheService = TinyIoCContainer.Current.Resolve<ICacheService>();

                await InitiateLicensePlateQuery(
                    licensePlate: cacheService?.CheckPlateCache?.GetLicenseNumberWithOverride(),
                    licenseState: cacheService?.CheckPlateCache?.GetLicenseStateWithOverride()
                );
            }
        }
        #endregion Form Methods

        #region Connectivity Methods
        protected async Task InitiateLicensePlateQuery(string licensePlate, string licenseState)
        {
            // Runs on the calling thread, so the indicator appears before any background work
            // starts.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

            // This task is not awaited, so the method completes as soon as the work is queued.
            // Results return to the UI only through MainThread below.
            Task.Run(async () =>
            {
                ExecuteResult<GetPlateStatusResponsePayload> response =
                    await ExecutePlateQuery(
                        licenseNumber: licensePlate,
                        licenseState: licenseState
                    );

                // These defaults reach the screen unchanged when the lookup fails: status Unknown
                // and empty plate and permit text.
                PermitStatus permitStatus = PermitStatus.Unknown;
                string plate = "";
                string guestPermit = "";
                string permit = "";
                string description = "";

                // The response counts as a success only if it exists, reports Success, and has
                // both a Result and a Results object.
                if (response != null
                    && response.Success
                    && response.Result != null
                    && response.Result.Results != null)
                {
                    GetPlateStatusResponsePayload result = response.Result;

                    // ValidPermit is checked first, so a plate with both flags shows Permit.
                    // Example: ValidPermit false and ValidGuestPermit true give GuestPermit, with
                    // permit "No" and guestPermit "Yes".
                    if (result?.Results?.ValidPermit == true)
                    {
                        permitStatus = PermitStatus.Permit;
                    }
                    else
                    {
                        if (result?.Results?.ValidGuestPermit == true)
                        {
                            permitStatus = PermitStatus.GuestPermit;
                        }
                        else
                        {
                            permitStatus = PermitStatus.NoPermit;
                        }
                    }

                    // Example: License "ABC123" and LicenseState "CA" give "ABC123 (CA)".
                    plate = $"{result.Context.License} ({result.Context.LicenseState})";
                    permit = result.Results.ValidPermit ? "Yes" : "No";
                    guestPermit = result.Results.ValidGuestPermit ? "Yes" : "No";
                    description = result.Results.StatusDescription;
                }
                else
                {
                    // Uses the response's ErrorMessage, or "Lookup not performed" when the
                    // response or its message is null.
                    description = response?.ErrorMessage ?? "Lookup not performed";
                }

                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // View is null once the fragment's view has been destroyed before the lookup
                    // finished. In that case the results are dropped.
                    if (View == null)
                    {
                        return;
                    }

                    await SetPlateStatus(
                        permitStatus: permitStatus,
                        licensePlate: plate,
                        permit: permit,
                        guestPermit: guestPermit,
                        description: description
                    );

                    // The content returns only after every view is filled, replacing the
                    // indicator.
                    ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
                });
            });
        }
        #endregion Connectivity Methods


        protected async Task<ExecuteResult<GetPlateStatusResponsePayload>> ExecutePlateQuery(string licenseNumber, string licenseState)
        {
            Logger.Trace();

            // The lot comes from PropertyModel, and -1 is used as the lot ID when no lot is found.
            var lot = await new PropertyModel()?.GetLot();
            long companyLotID = lot?.CompanyLotID ?? -1;

            Logger.Trace($"companyLotID={companyLotID}");

            return await ExecutePlateQuery(companyLotID, licenseNumber, licenseState);
        }
        /// <summary>
        /// Passes the arguments straight to PropertyModel.CheckPlate and returns its result
        /// unchanged.
        /// </summary>
        protected async Task<ExecuteResult<GetPlateStatusResponsePayload>> ExecutePlateQuery(long companyLotID, string licensePlate, string licenseState)
        {
            ExecuteResult<GetPlateStatusResponsePayload> ret = new ExecuteResult<GetPlateStatusResponsePayload>();
            Logger.Trace($"companyLotID={companyLotID}, licensePlate={licensePlate}, licenseState={licenseState}");
            
            PropertyModel model = new PropertyModel();

            ExecuteResult<GetPlateStatusResponsePayload> result =
                await model.CheckPlate(
                    companyLotID: companyLotID,
                    licensePlate: licensePlate,
                    licenseState: licenseState);

            Logger.Trace("Done");

            return result;
        }
        private async Task SetPlateStatus(PermitStatus permitStatus, string licensePlate, string permit, string guestPermit, string description)
        {
            // If the layout has no status view, the colour banner is skipped but the four text
            // fields below are still set.
            TextView licensePlateStatus =
                View.FindViewById<TextView>(Resource.Id.rangerLicensePlateStatus);
            if (licensePlateStatus != null)
            {
                switch (permitStatus)
                {
                    case PermitStatus.NoPermit:
                        licensePlateStatus.SetBackgroundColor(Color.DarkRed);
                        licensePlateStatus.SetTextColor(Color.White);

                        licensePlateStatus.Text = "NO PERMIT";
                        break;

                    case PermitStatus.Permit:
                        licensePlateStatus.SetBackgroundColor(Color.DarkGreen);
                        licensePlateStatus.SetTextColor(Color.White);

                        licensePlateStatus.Text = "PERMIT";
                        break;

                    case PermitStatus.GuestPermit:
                        licensePlateStatus.SetBackgroundColor(Color.DarkGreen);
                        licensePlateStatus.SetTextColor(Color.White);

                        licensePlateStatus.Text = $"GUEST PERMIT";
                        break;

                    // Unknown, or any other value, shows a gold banner with black text.
                    case PermitStatus.Unknown:
                    default:
                        licensePlateStatus.SetBackgroundColor(Color.Gold);
                        licensePlateStatus.SetTextColor(Color.Black);

                        licensePlateStatus.Text = $"UNKNOWN";
                        break;
                }
            }

            SetTextViewValue(Resource.Id.rangerCheckPlateResultLicensePlateTextView, licensePlate);
            SetTextViewValue(Resource.Id.rangerCheckPlateResultPermitTextView, permit);
            SetTextViewValue(Resource.Id.rangerCheckPlateResultGPermitTextView, guestPermit);
            SetTextViewValue(Resource.Id.rangerCheckPlateResultDescriptionTextView, description);
        }


        /// <summary>
        /// Together with GetActionBarMenu, this gives the screen an action bar built from menu_add.
        /// </summary>
        protected override bool HasActionBarMenu()
        {
            return true;
        }
        protected override int GetActionBarMenu()
        {
            return Resource.Menu.menu_add;
        }
        protected override bool HandleActionBarMenu(IMenuItem oItem)
        {
            bool handled = false;

            Logger.Trace($"ItemId={oItem?.ItemId} New={Resource.Menu.menu_add}");
            // Only action_add is handled. Any other item returns false so it can be handled
            // elsewhere.
            if (oItem.ItemId == Resource.Id.action_add)
            {
                Logger.Trace("Add Violation");
                // Uses the StartActivity overload that takes an activity Type.
                Activity.StartActivity(PrepareToAddViolationAndGetTargetActivity());
                handled = true;
            }

            return handled;
        }


        /// <summary>
        /// Here it only returns the violation-add activity type. Subclasses can override it to
        /// prepare data before returning a target.
        /// </summary>
        protected virtual Type PrepareToAddViolationAndGetTargetActivity()
        {
            return typeof(QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations.RangerViolationAddActivity);
        }
        /// <summary>
        /// Returns null here. Subclasses supply the activity that the Done button opens.
        /// </summary>
        protected virtual Type GetDoneTargetActivity()
        {
            return null;
        }

    }
}
