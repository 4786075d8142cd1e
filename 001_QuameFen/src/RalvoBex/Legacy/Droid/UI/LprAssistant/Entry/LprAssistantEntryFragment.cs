/*
 * Runs the form where the user confirms a plate after the photo step. On its first population it
 * puts the cached recognizer licence into a text field and the cached state into a state spinner.
 * Done calls SavePrepare, which merges the typed values with the cached recognizer values and
 * encoded pictures into a helper. SavePrepare shows a dialog when licence or state is missing. A
 * valid helper is passed to LprAssistantModel.AddSupplementalData on a thread-pool thread. Success
 * resets the LPR Assistant service and returns to MainActivity, and failure shows a dialog on the
 * UI thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TinyIoC;
using RalvoBex.Legacy.Droid.Services.LprAssistant;
using RalvoBex.Legacy.Droid.Services.Cache;
using Android.Runtime;
using System.Collections.Generic;
using QuameFen.Shared.Core.Models.RalvoBex.LprAssistant;
using QuameFen.Shared.Core.Extensions;
using RalvoBex.Legacy.Droid.UI.Main;
using RalvoBex.Legacy.Droid.UI.LprAssistant.Photo;
using QuameFen.Shared.Core.CodeTables;

namespace RalvoBex.Legacy.Droid.UI.LprAssistant.Entry
{
    public class LprAssistantEntryFragment : BaseFragment
    {
        // region Construction and Finalization

        /// <summary>
        /// Constructs and initializes the instance
        /// </summary>
        public LprAssistantEntryFragment() : base()
        {
        }

        /// <summary>
        /// Built in UfPopulateForm and read by SavePrepare, so a Done click depends on the form
        /// having been populated first.
        /// </summary>
        protected CodeTableSpinnerManager<string, string> m_oStateListManager;

        // region Attributes

        protected bool IsPopulated { get; set; }

        // region Methods

        /// <summary>
        /// Prepares the form by getting the UI and assigning control variables
        /// </summary>
        /// <param name="oInflater"></param>
        /// <param name="oContainer"></param>
        /// <param name="oBundle"></param>
        /// <returns></returns>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[LprAssistantEntryFragment:UfPrepareForm]");

            // attachToRoot is false, so the view is returned unattached and the base fragment adds
            // it to the container.
            return oInflater.Inflate(Resource.Layout.lpr_assistant_entry_content, oContainer, false);
        }

        /// <summary>
        /// Initializes the form (may wish to wait until after populate form sets up the data structures for controls)
        /// </summary>
        /// <param name="oView"></param>
        /// <param name="oBundle"></param>
        public override void UfInitializeForm(View oView, Bundle oBundle)
        {
            // The base initialization runs first, so the base fragment has finished its own setup
            // before the Done button is wired up.
            base.UfInitializeForm(oView, oBundle);

            Logger.Trace("[LprAssistantEntryFragment:UfInitializeForm]");

            Button btnDone = oView.FindViewById<Button>(Resource.Id.btnDone);

            if (btnDone != null)
            {
                btnDone.Click += (object sender, EventArgs args) =>
                {
                    // A save starts only for clicks that EventLimiter does not flag as too soon
                    // for this button.
                    if (!EventLimiter.IsEventTooSoon(btnDone))
                    {
                        Logger.Trace("[LprAssistantEntryFragment:UfInitializeForm:Click] Done Clicked!");

                        // Save and close (or validate)
                        PerformSave();
                    }
                };
            }
        }

        /// <summary>
        /// Populates the LPR information with the information from CacheService
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[LprAssistantEntryFragment:UfPopulateForm]");

            if (!IsPopulated)
            {
                // Load cache values
                var lprAssistantCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache;
                // Stays empty when no cache is available, so the spinner gets an empty state
                // instead of null.
                string lprState = "";
                if (lprAssistantCache != null)
                {
                    // Load single values into the form
                    SetTextViewValue(Resource.Id.lpr_license, lprAssistantCache.LprResultSummary?.License);
                    // The form shows the recognizer's LicenseState, while SavePrepare sends
                    // LicenseStateIsoCode as the recognizer state. The two fields are read from
                    // different properties.
                    lprState = lprAssistantCache.LprResultSummary?.LicenseState ?? "";
                    Logger.Trace("[LprAssistantEntryFragment:UfPopulateForm] state=" + lprState);
                }

                // State
                m_oStateListManager = new CodeTableSpinnerManager<string, string>(Activity, View.FindViewById<Spinner>(Resource.Id.lpr_state), new StateCodeTable(true), Resource.Layout.single_spinner_codetable_item_blue, Resource.Id.spinnerItemTextView);
                // The cached state is passed as the initial element. Awaiting it before setting
                // IsPopulated means a failed populate leaves the flag false and allows a retry.
                await m_oStateListManager.Populate(new CodeTableElement<string, string>("", lprState));
                IsPopulated = true;
            }

            // Done
        }

        /// <summary>
        /// Runs on the UI thread from the Done click. Validation and its dialogs happen here, and
        /// only the model call moves off the UI thread.
        /// </summary>
        protected void PerformSave()
        {
            Logger.Trace("[LprAssistantEntryFragment:PerformSave]");

            // Prepare and validate
            var lprAssistantHelper = SavePrepare();

            // A null result means validation failed, and the matching dialog has already been
            // shown, so nothing else happens.
            if (lprAssistantHelper != null)
            {
                // Async this call to the Model to save
                ThreadPool.QueueUserWorkItem(async cb =>
                {
                    var lprAssistantModel = new LprAssistantModel();
                    // The arguments are positional: the five form values first, then the
                    // recognizer licence, confidence, state, state confidence, image index and the
                    // encoded images.
                    var result = await lprAssistantModel.AddSupplementalData(lprAssistantHelper.License, lprAssistantHelper.LicenseState, lprAssistantHelper.Location, lprAssistantHelper.IsTagged, lprAssistantHelper.DriverNotes, lprAssistantHelper.LprLicense, lprAssistantHelper.LprLicenseConfidence, lprAssistantHelper.LprLicenseState, lprAssistantHelper.LprLicenseStateConfidence, lprAssistantHelper.LprImageIndex, lprAssistantHelper.Images);
                    if (result)
                    {
                        SaveSuccess();
                    }
                    else
                    {
                        SaveFailure(-1, "Failed to save");
                    }

                });
            }
        }

        // Extract

        private class LprAssistantHelper
        {
            /// <summary>
            /// License through DriverNotes come from the form. The Lpr* values and LprImageIndex
            /// come from the cached recognizer result, and Images comes from the encoded pictures
            /// the photo screen cached.
            /// </summary>
            public string License { get; set; }
            public string LicenseState { get; set; }
            public string Location { get; set; }
            public bool IsTagged { get; set; }
            public string DriverNotes { get; set; }
            public string LprLicense { get; set; }
            public double LprLicenseConfidence { get; set; }
            public string LprLicenseState { get; set; }
            public double LprLicenseStateConfidence { get; set; }
            public int LprImageIndex { get; set; }
            public List<string> Images { get; set; }
        }

        /// <summary>
        /// Returns the filled helper only when validation passed, and null otherwise. Every failure
        /// path shows an alert before it returns.
        /// </summary>
        private LprAssistantHelper SavePrepare()
        {
            var prepped = false;
            LprAssistantHelper result = null;

            Logger.Trace("[LprAssistantEntryFragment:SavePrepare]");

            try
            {
                result = new LprAssistantHelper();
                result.License = GetTextViewValue(Resource.Id.lpr_license);
                // The selected spinner element's Code becomes the typed state, which is checked
                // for blank further down.
                result.LicenseState = m_oStateListManager.GetSelected().Code;
                result.Location = GetTextViewValue(Resource.Id.collection_location);
                result.IsTagged = GetSwitchValue(Resource.Id.flag_tag);
                result.DriverNotes = GetTextViewValue(Resource.Id.driver_notes);

                var lprAssistantCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache;
                if (lprAssistantCache?.LprResultSummary != null)
                {
                    result.LprLicense = lprAssistantCache.LprResultSummary.License;
                    result.LprLicenseConfidence = lprAssistantCache.LprResultSummary.LicenseConfidence;
                    result.LprLicenseState = lprAssistantCache.LprResultSummary.LicenseStateIsoCode;
                    result.LprLicenseStateConfidence = lprAssistantCache.LprResultSummary.LicenseStateConfidence;
                    result.LprImageIndex = lprAssistantCache.LprImageIndex;
                }
                else
                {
                    // Without a recognizer result, empty strings, zero confidences and
                    // LprImageIndex -1 are sent. -1 is the same "no picture chosen" value the
                    // photo screen stores when it clears the result.
                    result.LprLicense = "";
                    result.LprLicenseConfidence = 0;
                    result.LprLicenseState = "";
                    result.LprLicenseStateConfidence = 0;
                    result.LprImageIndex = -1;
                }
                // Falls back to an empty list when the cache or its encoded images are missing, so
                // the model never receives null images.
                result.Images = lprAssistantCache?.EncodedImages ?? new List<string>();

                // Make sure we have some LPR data!
                if (string.IsNullOrWhiteSpace(result.License) || string.IsNullOrWhiteSpace(result.LicenseState))
                {
                    string errorMessage = "Please enter License Number and License State.";

                    // Just show an Android System Dialog here
                    new AlertDialog.Builder(this.Activity).SetTitle("Validation Error")
                        .SetMessage(errorMessage)
                        .SetPositiveButton("OK", (senderAlert, args) =>
                        {
                            Logger.Trace("[LprAssistantEntryFragment:SavePrepare] OK Pressed");
                        })
                        .Show();
                }
                else
                {
                    // Prepped!
                    prepped = true;
                }

            }
            catch (ArgumentException lException)
            {
                // Just show an Android System Dialog here
                new AlertDialog.Builder(this.Activity).SetTitle("Validation Error")
                    .SetMessage(lException.Message)
                    .SetPositiveButton("OK", (senderAlert, args) =>
                    {
                        Logger.Trace("[LprAssistantEntryFragment:SavePrepare] OK Pressed");
                    })
                    .Show();
            }

            Logger.Trace(String.Format("[LprAssistantEntryFragment:SavePrepare] success={0}", prepped));

            // result was already allocated before validation, so this check is what turns an
            // invalid form into null for PerformSave.
            return prepped ? result : null;
        }

        /// <summary>
        /// Handles when save was successful, so go to next Step
        /// </summary>
        protected void SaveSuccess()
        {
            Logger.Trace("[LprAssistantEntryFragment:SaveSuccess]");

            // Next Step, so remove Current Step
            TinyIoCContainer.Current.Resolve<ILprAssistantService>().ResetEverything();

            // Go immediatly back to the MainActivity
            Activity.Finish();
            // ClearTop brings an existing MainActivity forward and finishes the activities above
            // it. The photo and entry screens therefore leave the back stack.
            Intent intent = new Intent(Activity, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
        }

        protected void SaveFailure(int iErrorCode, String sErrorMessage)
        {
            Logger.Trace("[LprAssistantEntryFragment:SaveFailure]");

            // Needs to run on UI thread because it is an event callback
            this.Activity.RunOnUiThread(() =>
            {
                new AlertDialog.Builder(this.Activity).SetTitle("Save Failure")
                    .SetMessage(sErrorMessage)
                    .SetPositiveButton("OK", (senderAlert, args) =>
                    {
                        Logger.Trace("[EditSummaryFragment:SaveFailure] OK Pressed");
                    })
                    .Show();
            });
        }
    }
}
