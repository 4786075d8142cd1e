/*
 * Fragment that reads a plate number and a state, records them as an override in the cache service
 * when they differ from the cached result summary, and then opens the result activity.
 * UfPopulateForm builds the state spinner once. Its starting state is the current lot's physical
 * state in upper case, replaced by GetLprLicenseState when that returns text, and the plate box is
 * prefilled from GetLprLicensePlate. The click handler attached in UfInitializeForm reads
 * m_oStateListManager, which exists only after UfPopulateForm has run. Subclasses supply the two
 * prefill values and the result activity type through virtual methods.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using BririDex.Shared.Core.CodeTables;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.WebServices.RalvoBex;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService;
using QuameFen.Shared.Droid.UI.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using RalvoBex.Legacy.Droid.Services.Cache;
using TinyIoC;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.CheckPlate.Entry
{
    public class RangerCheckPlateEntryFragment : BaseFragment
    {
        #region Constructor
        #endregion Constructor
        #region Properties
        /// <summary>
        /// Holds the lot's physical state in upper case, or an empty string when the lot or its
        /// state is missing or blank.
        /// </summary>
        protected string DefaultStateForStateList { get; set; }
        #endregion Properties

        #region Modal Attributes
        /// <summary>
        /// Stays null until the first UfPopulateForm call and is never rebuilt after that. The
        /// Check Plate handler reads its selection.
        /// </summary>
        protected CodeTableSpinnerManager<string, string> m_oStateListManager;
        #endregion Modal Attributes

        #region Pure Virtual Methods
        /// <summary>
        /// Returns null here. A subclass that returns non-empty text has it written into the plate
        /// box when the spinner is first built.
        /// </summary>
        protected virtual string GetLprLicensePlate() { return null; }
        /// <summary>
        /// Returns null here. A non-empty value replaces the lot's state as the spinner's starting
        /// state.
        /// </summary>
        protected virtual string GetLprLicenseState() { return null; }
        #endregion Pure Virtual Methods

        #region Implemented Abstract Methods
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace();
            return oInflater.Inflate(Resource.Layout.RangerCheckPlateEntryFragment, oContainer, false);
        }
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace();

            // Sets only the labels of the indicator inside this fragment's view. This fragment
            // never shows the indicator itself.
            new RangerActivityIndicatorBuilder(View)
                .SetTopLabel("Adding")
                .SetBottomLabel("Please Wait...");

            Button checkPlateButton = View.FindViewById<Button>(Resource.Id.rangerCheckPlateEntryCheckPlateButton);
            if (checkPlateButton != null)
            {
                checkPlateButton.Click += (sender, e) =>
                {
                    // Returns at once when EventLimiter reports this click as too soon after an
                    // earlier one on the same button.
                    if (EventLimiter.IsEventTooSoon(checkPlateButton))
                    {
                        return;
                    }

                    Logger.Trace("Check Plate Clicked!");

                    HideKeyboard();

                    string licensePlate = GetTextViewValue(Resource.Id.rangerCheckPlateEntryLicensePlateEditText);
                    // Takes the code of the selected spinner element, not its display text.
                    string licenseState = m_oStateListManager.GetSelected().Code;

                    // Both values are required. A value made only of whitespace counts as missing
                    // and leads to the validation dialog.
                    if (!string.IsNullOrWhiteSpace(licensePlate) && !string.IsNullOrWhiteSpace(licenseState))
                    {
                        ICacheService cacheService = TinyIoCContainer.Current.Resolve<ICacheService>();

                        // string.Equals is ordinal and returns false for a null argument. A
                        // missing cache or summary therefore counts as a change, and "abc123"
                        // against a cached "ABC123" is also a change.
                        bool isLicenseNumberChanged =
                            !licensePlate.Equals(
                                cacheService.CheckPlateCache?.LprResultSummary?.License);

                        bool isLicenseStateChanged =
                            !licenseState.Equals(
                                cacheService.CheckPlateCache?.LprResultSummary?.LicenseState);

                        // Example: cached "ABC123"/"CA" and entered "ABC123"/"NV" make
                        // isLicenseStateChanged true, so both entered values are stored as
                        // overrides.
                        bool isOverride =
                            (isLicenseNumberChanged || isLicenseStateChanged);

                        Logger.Trace($"isOverride={isOverride}, isLicenseNumberChanged={isLicenseNumberChanged}, isLicenseStateChanged={isLicenseStateChanged}");

                        // When nothing changed, the override fields are not written, so any values
                        // already in them stay as they are.
                        if (isOverride)
                        {
                            cacheService.CheckPlateCache.OverrideLicenseNumber = licensePlate;
                            cacheService.CheckPlateCache.OverrideLicenseState = licenseState;
                        }

                        // The target comes from GetResultActivity, so a subclass can route to its
                        // own result screen.
                        Intent intent = new Intent(Activity, GetResultActivity());
                        StartActivity(intent);
                    }
                    else
                    {
                        // Pressing OK only closes the dialog. The user stays on the form to
                        // correct the input.
                        new AlertDialog.Builder(Activity)
                            .SetTitle("Validation Error")
                            .SetMessage("License Number and License State are required.")
                            .SetPositiveButton("OK", (senderAlert, args) =>
                            {
                                Logger.Trace("OK Pressed");
                            })
                            .Show();
                    }

                };
            }
        }
        public override async Task UfPopulateForm()
        {
            Logger.Trace();

            #region State List
            // This guard builds the spinner and applies the prefill only once. Later populate
            // calls leave the selected state and any typed plate untouched.
            if (m_oStateListManager == null)
            {
                m_oStateListManager = new CodeTableSpinnerManager<string, string>(this.Activity,
                    View.FindViewById<Spinner>(Resource.Id.rangerCheckPlateEntryStateSpinner),
                    new StateCodeTable(true),
                    Resource.Layout.RangerSpinnerItem,
                    Resource.Layout.RangerSpinnerDropDownItem);
                
                Logger.Trace($"Get State for current Lot");

                PropertyModel model = new PropertyModel();
                Lot lot = await model.GetLot();
                
                DefaultStateForStateList = "";
                if (!string.IsNullOrWhiteSpace(lot?.PhysicalState))
                {
                    DefaultStateForStateList = lot.PhysicalState.ToUpper();
                }

                Logger.Trace($"DefaultStateForStateList={DefaultStateForStateList}, oLot?.PhysicalState={lot?.PhysicalState}");

                // Example: lot state "ca" gives "CA". If GetLprLicenseState returns "NV", the
                // spinner starts at "NV", and if it returns null or "", it starts at "CA".
                string initialLicenseState = DefaultStateForStateList;
                string lprLicenseState = GetLprLicenseState();
                if (!string.IsNullOrEmpty(lprLicenseState))
                {
                    initialLicenseState = lprLicenseState;
                }

                string lprLicensePlate = GetLprLicensePlate();
                if (!string.IsNullOrEmpty(lprLicensePlate))
                {
                    SetTextViewValue(Resource.Id.rangerCheckPlateEntryLicensePlateEditText, lprLicensePlate);
                }

                Logger.Trace($"lprLicensePlate={lprLicensePlate}, lprLicenseState={lprLicenseState}");
                Logger.Trace($"initialLicenseState={initialLicenseState}");
                await m_oStateListManager.Populate(new CodeTableElement<string, string>("", initialLicenseState));
            }
            #endregion State List
        }

        /// <summary>
        /// Overrides refresh with only a trace entry, so nothing on the form is reloaded.
        /// </summary>
        public override async Task UfRefreshForm()
        {
            Logger.Trace($"DO NOTHING. EAT THE REFRESH EVENT.");
        }

        #endregion Implemented Abstract Methods


        /// <summary>
        /// Returns the check-plate result activity type. Subclasses can override it to open a
        /// different activity.
        /// </summary>
        protected virtual Type GetResultActivity()
        {
            return typeof(QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.CheckPlate.Result.RangerCheckPlateResultActivity);
        }

    }
}
