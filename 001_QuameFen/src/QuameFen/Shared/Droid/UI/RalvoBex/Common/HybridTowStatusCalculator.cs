/*
 * Works out a tow status for a violation that has been turned into a tow or booting job, giving a
 * status code, a display label, a timestamp and a driver. All values are computed once, from the
 * constructor. For unbooting calls the status comes from the second tow job once that job is
 * active; before that a fixed booted status is used. Otherwise the first tow job's IDs are used.
 * When the violation is null or was never converted, HasValidHybridTowStatus stays false and every
 * other property stays null.
 */
using System;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;

namespace QuameFen.Shared.Droid.UI.RalvoBex.Common
{
    public class HybridTowStatusCalculator
    {
        /// <summary>
        /// Callers should check this before reading the other properties. It is false when the
        /// violation is null or was not converted.
        /// </summary>
        public bool HasValidHybridTowStatus { get; protected set; } = false;

        public long? HybridTowStatus { get; protected set; }
        public string HybridTowStatusLabel { get; protected set; }
        public DateTimeOffset? HybridTowStatusDateTimeOffset { get; protected set; }
        public string HybridTowStatusDriver { get; protected set; }

        /// <summary>
        /// The calculation runs right away, so every property is final once the constructor returns
        /// unless a subclass calls CalculateHybridTowStatus again.
        /// </summary>
        public HybridTowStatusCalculator(Violation violation)
        {
            CalculateHybridTowStatus(violation);
        }

        protected void CalculateHybridTowStatus(Violation violation)
        {
            // The null check short-circuits, so the conversion check is never called on a null
            // violation.
            if ((violation != null) && (violation.HasConvertedFromViolationToTowOrBootingJob()))
            {
                //Likely this was successful, so we are capturing this for later
                HasValidHybridTowStatus = true;

                // The table is built from the violation's booting, unbooting and unbooting-to-tow
                // flags. The status ID is always null and contractorToPoolCall is always false
                // here.
                var statusCodeTable = new PPTowStatusCodeTable(HybridTowStatusID: null,
                                                                    bootedCall: violation.IsBootingCall(),
                                                                    unbootedCall: violation.IsUnbootingCall(),
                                                                    contractorToPoolCall: false,
                                                                    unbootedToTowCall: violation.IsUnbootingToTowCall());

                if (violation.IsUnbootingCall())
                {
                    // Until the second job is active, its status fields are not used. The booted
                    // status takes the first job's timestamp.
                    if (!violation.HasSecondTowJobBecomeActive())
                    {
                        HybridTowStatus = 1005;//Unassigned/Booted | NEW
                        HybridTowStatusLabel = "Booted";
                        HybridTowStatusDateTimeOffset = violation.TowJobStatusDateTimeOffsetVirtual;
                    }
                    else
                    {
                        HybridTowStatus = statusCodeTable.GetHighestStatus(hostDefinedStatusID: violation.TowJobSecondStatusID,
                                                                                hostAssignedStatusID: violation.TowJobSecondHostStatusID);

                        // When the table has no display text for the code, the number itself
                        // becomes the label. For example, status 42 with no match gives "42".
                        HybridTowStatusLabel = statusCodeTable.MatchCodeGetDisplay((int)HybridTowStatus) ?? $"{HybridTowStatus}";
                        HybridTowStatusDateTimeOffset = violation.TowJobSecondStatusDateTimeOffsetVirtual;
                    }
                }
                else
                {
                    HybridTowStatus = statusCodeTable.GetHighestStatus(hostDefinedStatusID: violation.TowJobStatusID,
                                                                            hostAssignedStatusID: violation.TowJobHostStatusID);

                    HybridTowStatusLabel = statusCodeTable.MatchCodeGetDisplay((int)HybridTowStatus) ?? $"{HybridTowStatus}";
                    HybridTowStatusDateTimeOffset = violation.TowJobStatusDateTimeOffsetVirtual;
                }

                // A blank or whitespace-only driver name falls back to the driver number.
                HybridTowStatusDriver = (!string.IsNullOrWhiteSpace(violation.TowJobAssignedDriverName)) ? violation.TowJobAssignedDriverName : violation.TowJobAssignedDriverNumber;
            }
        }
    }
}
