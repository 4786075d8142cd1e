/*
 * Holds one plate check's LPR result together with optional manual overrides for license number
 * and state, and resolves which value to use. Reset clears all three, and the constructor calls
 * it, so a new cache starts empty.
 */
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.UI.Common.CameraLpr.LprResults;

namespace RalvoBex.Legacy.Droid.Services.Cache.CheckPlate
{
    public class CheckPlateCache
    {
        public LprResultSummary LprResultSummary { get; set; }
        public string OverrideLicenseNumber { get; set; }
        public string OverrideLicenseState { get; set; }

        public CheckPlateCache()
        {
            Reset();
        }

        public void Reset()
        {
            LprResultSummary = null;
            OverrideLicenseNumber = null;
            OverrideLicenseState = null;
        }

        /// <summary>
        /// Starts from the LPR license, null when no summary is set, and swaps in the override only
        /// when it has non-whitespace text; License ABC123 with override "  " returns ABC123, while
        /// override XYZ9 returns XYZ9.
        /// </summary>
        public string GetLicenseNumberWithOverride()
        {
            var sResult = LprResultSummary?.License;

            if (!string.IsNullOrWhiteSpace(OverrideLicenseNumber))
            {
                sResult = OverrideLicenseNumber;
            }

            Logger.Trace($"[CheckPlateCache:GetLicenseNumberWithOverride] result={sResult}, LprResultSummary?.License={LprResultSummary?.License}, OverrideLicenseNumber={OverrideLicenseNumber}");

            return sResult;
        }
        public string GetLicenseStateWithOverride()
        {
            var sResult = LprResultSummary?.LicenseState;

            if (!string.IsNullOrWhiteSpace(OverrideLicenseState))
            {
                sResult = OverrideLicenseState;
            }

            Logger.Trace($"[CheckPlateCache:GetLicenseStateWithOverride] result={sResult}, LprResultSummary?.LicenseState={LprResultSummary?.LicenseState}, OverrideLicenseState={OverrideLicenseState}");

            return sResult;
        }
    }
}
