/*
 * Turns a plate recognition response into a summary: the plate text, its region code and both
 * confidences, plus a one-line message for display. Only the first result is used. The status
 * modes, the state abbreviation and the summary confidence are computed on each read from the
 * stored values.
 */
namespace RalvoBex.Legacy.Droid.UI.Common.CameraLpr.LprResults
{
    using RalvoBex.Legacy.Droid.WebServices.OpenAlpr.Models;
    using QuameFen.Shared.Common;
    using System;

    public class LprResultSummary : ObjectBase
    {
        public string License { get; private set; }

        public double LicenseConfidence { get; private set; }

        public LprStatusMode LicenseStatusMode => GetLprStatusMode(LicenseConfidence);

        public string LicenseState => GetStateAbbreviationFromIsoCode(this.LicenseStateIsoCode);

        public string LicenseStateIsoCode { get; private set; }

        public double LicenseStateConfidence { get; private set; }

        public LprStatusMode LicenseStateStatusMode => GetLprStatusMode(LicenseStateConfidence);

        public string SummaryMessage { get; private set; }

        /// <summary>
        /// The weaker of the two confidences sets the summary; for example, 92.4 for the plate and
        /// 87.1 for the region gives 87.1, which is Marginal.
        /// </summary>
        public double SummaryConfidence => Math.Min(this.LicenseConfidence, this.LicenseStateConfidence);

        public LprStatusMode SummaryStatusMode => GetLprStatusMode(SummaryConfidence);

        private LprResultSummary(string license, double licenseConfidence, string licenseStateIsoCode, double licenseStateConfidence, string summaryMessage)
        {
            License = license;
            LicenseConfidence = licenseConfidence;
            LicenseStateIsoCode = licenseStateIsoCode;
            LicenseStateConfidence = licenseStateConfidence;
            SummaryMessage = summaryMessage;
        }

        /// <summary>
        /// A null response, an error response and a response without a usable first plate each set
        /// only SummaryMessage. The confidences then stay 0 and the strings stay null, so every
        /// status is Failure and IsValid is false.
        /// </summary>
        public LprResultSummary(RecognizeResult recognizeResult)
        {
            if (recognizeResult != null)
            {
                if (!recognizeResult.IsError())
                {
                    // Only the first result is checked; a blank plate there counts as no plate,
                    // even if later results have one.
                    if ((recognizeResult.Results != null) && (recognizeResult.Results.Count > 0) && (!string.IsNullOrWhiteSpace(recognizeResult.Results[0].Plate)))
                    {
                        var result = recognizeResult.Results[0];
                        this.License = result.Plate;
                        this.LicenseConfidence = result.Confidence;
                        this.LicenseStateIsoCode = result.Region;
                        this.LicenseStateConfidence = result.RegionConfidence;
                        // For example, plate ABC123 with region "us-va" and confidences 92.4 and
                        // 87.1 gives "ABC123, VA, 87.1%".
                        this.SummaryMessage = $"{this.License}, {this.LicenseState}, {this.SummaryConfidence:0.#}%";
                    }
                    else
                    {
                        this.SummaryMessage = "No plate found";
                    }
                }
                else
                {
                    this.SummaryMessage = $"Error: {recognizeResult.Error}";
                }
            }
            else
            {
                this.SummaryMessage = "No response from server";
            }
        }

        /// <summary>
        /// Both parts are required, so a plate whose region code is not five characters long (which
        /// gives a null state) is still invalid.
        /// </summary>
        public bool IsValid() => !string.IsNullOrWhiteSpace(this.License) && !string.IsNullOrWhiteSpace(this.LicenseState);

        private LprStatusMode GetLprStatusMode(double confidence)
        {
            LprStatusMode lprStatusMode;

            // Examples: 95 or exactly 90 is Success, 45 is Marginal, and 1 or 0 is Failure, since
            // Marginal needs a value strictly above 1.
            if (confidence >= 90)
            {
                lprStatusMode = LprStatusMode.Success;
            }
            else if (confidence > 1)
            {
                lprStatusMode = LprStatusMode.Marginal;
            }
            else
            {
                lprStatusMode = LprStatusMode.Failure;
            }

            return lprStatusMode;
        }

        /// <summary>
        /// Extracts the last two characters out of the ISO 3166-2 code and uppercases them, forming the abbreviation used in the United States.
        ///
        /// If input is invalid, then null is returned.
        /// </summary>
        /// <param name="stateIsoCode">A string containing the State ISO code, e.g. "us-va", or null.</param>
        /// <returns>Traditional two-letter abbreviation used for states in the USA, or null if input is invalid.</returns>
        private string GetStateAbbreviationFromIsoCode(string stateIsoCode)
        {
            string abbreviation = null;

            // Only the length is checked. Any five-character code gives its last two characters,
            // and other lengths, such as "gb", give null.
            if (!string.IsNullOrEmpty(stateIsoCode) && (stateIsoCode.Length == 5)) // US state
            {
                abbreviation = stateIsoCode.Substring(3).ToUpper();
            }

            return abbreviation;
        }
    }
}
