/*
 * Holds the violation being added: repeat mode, violation type, LPR result, manual plate overrides
 * and the activity type to return to. Two resets clear different scopes, and the getters resolve
 * the plate by preferring a non-blank override.
 */
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.UI.Common.CameraLpr.LprResults;
using QuameFen.Shared.Common;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using System;

namespace RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd
{
    public class ViolationAddCache : ObjectBase
    {
        public bool IsRepeatMode { get; set; }

        public ViolationType ViolationType { get; set; }

        public LprResultSummary LprResultSummary { get; set; }

        public string OverrideLicenseNumber { get; set; }
        public string OverrideLicenseState { get; set; }

        public Type ReturnActivity { get; set; }

        public ViolationAddCache()
        {
            ResetEverything();
        }

        /// <summary>
        /// Clears repeat mode and type, then delegates to ResetLprOnly, so both resets clear the
        /// LPR fields the same way; ReturnActivity is left unchanged.
        /// </summary>
        public void ResetEverything()
        {
            Logger.Trace("[ViolationAddCache:ResetEverything]");

            IsRepeatMode = false;
            ViolationType = null;

            ResetLprOnly();
        }


        /// <summary>
        /// Clears only the LPR result and overrides, keeping IsRepeatMode, ViolationType and
        /// ReturnActivity.
        /// </summary>
        public void ResetLprOnly()
        {
            Logger.Trace("[ViolationAddCache:ResetLprOnly]");

            LprResultSummary = null;
            OverrideLicenseNumber = null;
            OverrideLicenseState = null;
        }

        /// <summary>
        /// A null summary yields null unless an override is set; an empty or all-space override is
        /// ignored, so License ABC123 stays, while override XYZ9 wins.
        /// </summary>
        public string GetLicenseNumberWithOverride()
        {
            var sResult = LprResultSummary?.License;

            if (!string.IsNullOrWhiteSpace(OverrideLicenseNumber))
            {
                sResult = OverrideLicenseNumber;
            }

            Logger.Trace($"[ViolationAddCache:GetLicenseNumberWithOverride] result={sResult}, LprResultSummary?.License={LprResultSummary?.License}, OverrideLicenseNumber={OverrideLicenseNumber}");

            return sResult;
        }
        /// <summary>
        /// Same rule for the state: a non-whitespace OverrideLicenseState replaces the LPR state.
        /// </summary>
        public string GetLicenseStateWithOverride()
        {
            var sResult = LprResultSummary?.LicenseState;

            if (!string.IsNullOrWhiteSpace(OverrideLicenseState))
            {
                sResult = OverrideLicenseState;
            }

            Logger.Trace($"[ViolationAddCache:GetLicenseStateWithOverride] result={sResult}, LprResultSummary?.LicenseState={LprResultSummary?.LicenseState}, OverrideLicenseState={OverrideLicenseState}");

            return sResult;
        }
    }
}
