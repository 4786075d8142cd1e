/*
 * Collects a license number, state, location, tag switch and driver notes for the LPR assistant,
 * then sends them with the cached recognition result and encoded photos to a web service.
 * UfPopulateForm prefills the license number and state from the shared LprAssistantCache. The Done
 * button runs PerformSave, which calls SavePrepare on the UI thread to read and validate the form,
 * then calls AddSupplementalData on a thread pool thread. A true result leads to SaveSuccess,
 * which resets the LPR assistant service and returns to the main activity; a false result shows a
 * dialog through SaveFailure.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.Utilities;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Models.RalvoBex.LprAssistant;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.Cache.LprAssistant;
using RalvoBex.Legacy.Droid.Services.LprAssistant;
using TinyIoC;

namespace RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.UI.LprAssistant.Entry
{
    public class LprAssistantEntryFragment : BaseFragment
    {
        /// <summary>
        /// Plain carrier for one submission: the form values plus the recognition values copied
        /// from the cache, passed one by one to AddSupplementalData.
        /// </summary>
        private class LprAssistantHelper
        {
            public string License { get; set; }
            public string LicenseState { get; set; }
            public string Location { get; set; }
            public bool IsTagged { get; set; }
            public string DriverNotes { get; set; }
            public string LprLicense { get; set; }
            /// <summary>
            /// The confidence values are 0.0 and LprImageIndex is -1 when the cache holds no
            /// recognition summary; see SavePrepare.
            /// </summary>
            public double LprLicenseConfidence { get; set; }
            public string LprLicenseState { get; set; }
            public double LprLicenseStateConfidence { get; set; }
            public int LprImageIndex { get; set; }
            public List<string> Images { get; set; }
        }

        /// <summary>
        /// SavePrepare reads the selected state from this manager, so UfPopulateForm has to create
        /// it first.
        /// </summary>
        protected CodeTableSpinnerManager<string, string> m_oStateListManager;

        protected bool IsPopulated { get; set; }

        public LprAssistantEntryFragment()
        {
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[LprAssistantEntryFragment:UfPrepareForm]");
            return oInflater.Inflate(Resource.Layout.lpr_assistant_entry_fragment, oContainer, false);
        }

        public override void UfInitializeForm(View oView, Bundle oBundle)
        {
            base.UfInitializeForm(oView, oBundle);

            Logger.Trace("[LprAssistantEntryFragment:UfInitializeForm]");

            var btnDone = oView.FindViewById<Button>(Resource.Id.btnDone);
            if (btnDone != null)
            {
                btnDone.Click += (sender, args) =>
                {
                    // Clicks that EventLimiter reports as too soon are ignored, which keeps rapid
                    // taps from starting several saves.
                    if (!EventLimiter.IsEventTooSoon(btnDone))
                    {
                        Logger.Trace("[LprAssistantEntryFragment:UfInitializeForm:Click] Done Clicked!");
                        PerformSave();
                    }
                };
            }
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[LprAssistantEntryFragment:UfPopulateForm]");

            if (!IsPopulated)
            {
                // The cache service or its LprAssistantCache may be absent; the license number is
                // then left as it is, and the state selection starts from an empty string.
                var lprAssistantCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache;

                var state = "";
                if (lprAssistantCache != null)
                {
                    SetTextViewValue   (Resource.Id.textView_LicenseNumber,   lprAssistantCache.LprResultSummary?.License);
                    // A missing summary or state falls back to an empty string, so the spinner
                    // element below is never built with null.
                    state = lprAssistantCache.LprResultSummary?.LicenseState ?? "";
                    Logger.Trace("[LprAssistantEntryFragment:UfPopulateForm] state=" + state);
                }

                // The spinner is filled from StateCodeTable(true). Populate receives an element
                // built from an empty string and the cached state as the initial selection, and it
                // is awaited so the list is ready before the form is used.
                m_oStateListManager = new CodeTableSpinnerManager<string, string>(Activity, View.FindViewById<Spinner>(Resource.Id.spinner_LicenseState), new StateCodeTable(true), Resource.Layout.spinner_row, Resource.Id.spinner_label);
                await m_oStateListManager.Populate(new BririDex.Shared.Core.CodeTables.CodeTableElement<string, string>("", state));
            }
        }

        protected void PerformSave()
        {
            Logger.Trace("[LprAssistantEntryFragment:PerformSave]");

            // Validation runs on the calling UI thread because SavePrepare reads views and may
            // show an AlertDialog; a null result means nothing is sent.
            var request = SavePrepare();
            if (request != null)
            {
                // Calling from background thread because of http call to Web Service in AddSupplementalData
                ThreadPool.QueueUserWorkItem(async delegate (object cb)
                {
                    var straySettingsModel = new LprAssistantModel();
                    // The helper's values are passed in this fixed positional order, so any change
                    // to the AddSupplementalData parameter list must be matched here.
                    var success = await straySettingsModel.AddSupplementalData(
                        request.License,
                        request.LicenseState,
                        request.Location,
                        request.IsTagged,
                        request.DriverNotes,
                        request.LprLicense,
                        request.LprLicenseConfidence,
                        request.LprLicenseState,
                        request.LprLicenseStateConfidence,
                        request.LprImageIndex,
                        request.Images
                    );

                    // Every false result maps to error code -1 and a fixed message; no detail from
                    // the service reaches the user.
                    if (success)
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

        private LprAssistantHelper SavePrepare()
        {
            bool success = false;
            LprAssistantHelper lprAssistantHelper = null;

            Logger.Trace("[LprAssistantEntryFragment:SavePrepare]");

            try
            {
                // ##### Build and Validate Model
                lprAssistantHelper                = new LprAssistantHelper();
                lprAssistantHelper.License        = GetTextViewValue(Resource.Id.textView_LicenseNumber);
                // GetSelected().Code is the state code that the check below requires to be
                // non-blank.
                lprAssistantHelper.LicenseState   = m_oStateListManager.GetSelected().Code;
                lprAssistantHelper.Location       = GetTextViewValue(Resource.Id.textView_Location);
                lprAssistantHelper.IsTagged       = GetSwitchValue(Resource.Id.switch_IsTagged);
                lprAssistantHelper.DriverNotes    = GetTextViewValue(Resource.Id.textView_DriverNotes);

                var lprAssistantCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.LprAssistantCache;
                // Recognition values come only from the cached summary, not from the form, so a
                // license the user has edited is sent alongside the original LPR reading.
                if (lprAssistantCache?.LprResultSummary != null)
                {
                    lprAssistantHelper.LprLicense = lprAssistantCache.LprResultSummary.License;
                    lprAssistantHelper.LprLicenseConfidence = lprAssistantCache.LprResultSummary.LicenseConfidence;
                    // The ISO state code is sent here, while the form prefill used the summary's
                    // LicenseState.
                    lprAssistantHelper.LprLicenseState = lprAssistantCache.LprResultSummary.LicenseStateIsoCode;
                    lprAssistantHelper.LprLicenseStateConfidence = lprAssistantCache.LprResultSummary.LicenseStateConfidence;
                    lprAssistantHelper.LprImageIndex = lprAssistantCache.LprImageIndex;
                }
                else
                {
                    lprAssistantHelper.LprLicense = "";
                    lprAssistantHelper.LprLicenseConfidence = 0.0;
                    lprAssistantHelper.LprLicenseState = "";
                    lprAssistantHelper.LprLicenseStateConfidence = 0.0;
                    lprAssistantHelper.LprImageIndex = -1;
                }
                // Images are whatever SaveEncodedImagesToCache last stored, or an empty list when
                // the cache or its list is null.
                lprAssistantHelper.Images         = lprAssistantCache?.EncodedImages ?? new List<string>();

                // Both license number and state must contain non-whitespace text; for example a
                // license of " " fails. Location, notes and the tag switch are optional.
                if (string.IsNullOrWhiteSpace(lprAssistantHelper.License) || string.IsNullOrWhiteSpace(lprAssistantHelper.LicenseState))
                {
                    var message = "Please enter License Number and License State.";

                    new AlertDialog.Builder(Activity).SetTitle("Validation Error").SetMessage(message).SetPositiveButton("OK", (senderAlert, args) =>
                    {
                        Logger.Trace("[LprAssistantEntryFragment:SavePrepare] OK Pressed");
                    }).Show();
                }
                else
                {
                    success = true;
                }
            }
            catch (ArgumentException argumentException)
            {
                // Only ArgumentException is caught. Its message is shown as it is, and the method
                // then returns null, as a failed validation does.
                new AlertDialog.Builder(Activity).SetTitle("Validation Error").SetMessage(argumentException.Message).SetPositiveButton("OK", (senderAlert, args) =>
                {
                    Logger.Trace("[LprAssistantEntryFragment:SavePrepare] OK Pressed");
                }).Show();
            }

            Logger.Trace($"[LprAssistantEntryFragment:SavePrepare] success={success}");
            if (!success)
            {
                return null;
            }

            return lprAssistantHelper;
        }

        protected void SaveSuccess()
        {
            Logger.Trace("[LprAssistantEntryFragment:SaveSuccess]");

            // Resets the shared LPR assistant service once the data is saved, before this screen
            // is finished.
            TinyIoCContainer.Current.Resolve<ILprAssistantService>().ResetEverything();

            Activity.Finish();
            var intent = new Intent(Activity, typeof(global::QuameFen.RalvoBex.Droid.UI.Main.MainActivity));
            // ClearTop brings an existing MainActivity forward and closes the activities stacked
            // above it in the task.
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
        }

        protected void SaveFailure(int iErrorCode, string sErrorMessage)
        {
            Logger.Trace("[LprAssistantEntryFragment:SaveFailure]");

            // This is reached from the thread pool callback in PerformSave, so the dialog is built
            // on the UI thread.
            Activity.RunOnUiThread(() =>
            {
                new AlertDialog.Builder(Activity).SetTitle("Save Failure").SetMessage(sErrorMessage).SetPositiveButton("OK", (senderAlert, args) =>
                {
                    Logger.Trace("[EditSummaryFragment:SaveFailure] OK Pressed");
                }).Show();
            });
        }
    }
}
