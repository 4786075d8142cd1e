using SQLite;
using BririDex.Shared.Core.Database;
using QuameFen.Shared.Core.Database.RalvoBex.Common;
using QuameFen.Shared.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace QuameFen.Shared.Core.Database.RalvoBex.Violations
{
    /// <summary>
    /// One violation of a lot, as stored in the local SQLite database. A violation made on the
    /// device has ViolationID 0 and an OfflineID until the host's copy replaces it; the host's
    /// copy echoes that id back as HistoricalOfflineID.
    /// </summary>
    public class Violation : BaseTable, ICompanyLotID, ILastAlertDateTime
    {
        public const long HOOKED_STATUS_ID = 1005;

        [PrimaryKey, AutoIncrement]
        public Int64 ViolationInternalID { get; set; }      // Local only; ViolationID is 0 for every offline violation

        [Indexed]
        public Int64 ViolationID { get; set; }
        [Indexed]
        public String OfflineID { get; set; }
        public String HistoricalOfflineID { get; set; }
        public DateTime LastAlertDateTime { get; set; }

        public Int64 ViolationTypeID { get; set; }
        public Int64 PatrolJobID { get; set; }
        public Int64 CompanyID { get; set; }
        [Indexed]
        public Int64 CompanyLotID { get; set; }
        public Int64? VehicleID { get; set; }
        public Int64? SessionID { get; set; }

        public String Username { get; set; }
        public String Space { get; set; }
        public String Category { get; set; }
        public String DriverNotes { get; set; }
        /// <summary>
        /// NEW, READY, TICKETED, WARNING...; never null, the list sort compares it.
        /// </summary>
        public String Status { get; set; }
        public DateTime? StatusTime { get; set; }

        // Position, in the host's text form
        public String Latitude { get; set; }
        public String Longitude { get; set; }
        public String GpsTime { get; set; }

        public String Address1 { get; set; }
        public String City { get; set; }
        public String State { get; set; }
        public String Zip { get; set; }

        // Vehicle
        public String VehicleYear { get; set; }
        public String VehicleColor { get; set; }
        public String VehicleMake { get; set; }
        public String VehicleModel { get; set; }
        public String VehicleDescription { get; set; }
        public String Vin { get; set; }
        public String License { get; set; }
        public String LicenseState { get; set; }

        public Int64? DisallowmentRuleID { get; set; }
        public Boolean WarningTagRequiredFlag { get; set; }
        public Boolean UserEntryFlag { get; set; }
        public Boolean PreapprovalRequiredFlag { get; set; }
        public Boolean AttendanceRequiredFlag { get; set; }
        public Int32 GracePeriod { get; set; }
        public Boolean DocumentsAvailableFlag { get; set; }
        public DateTime? WarningTagTime { get; set; }
        public String PreapprovalUsername { get; set; }
        public DateTime? PreapprovalTime { get; set; }
        public DateTime? LastApprovalNoticeTime { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? OpportunityTime { get; set; }
        public Boolean OpportunityTimeCalculated { get; set; }
        public DateTime? CancelledTime { get; set; }
        public Boolean IsDeleted { get; set; }
        public String LotName { get; set; }
        public String ViolationDescription { get; set; }
        public String JobStatus { get; set; }
        public String DriverUsername { get; set; }
        public String CaseNumber { get; set; }
        public DateTime? CaseNumberTime { get; set; }
        public Boolean IsTowNow { get; set; }
        public Boolean WarningTaggedFlag { get; set; }
        public DateTime? LastValidatedTime { get; set; }
        public String LastValidatedTimeAsString { get; set; }
        public Boolean ValidatedFlag { get; set; }
        public Int32 ValidatedPeriodInMinutes { get; set; }
        public String DriveLineType { get; set; }

        // First tow (or booting) job, as the host has it
        public Int64 TowJobID { get; set; }
        public Int64 TowJobHostStatusID { get; set; }
        public String TowJobHostStatusDescription { get; set; }
        public String TowJobAssignedDriverNumber { get; set; }
        public String TowJobAssignedDriverName { get; set; }
        public String TowJobAssignedTruckNumber { get; set; }
        public String TowJobBootID { get; set; }
        public Boolean OutcomeBootingFlag { get; set; }
        public Boolean TowJobIsDeleted { get; set; }

        // Second (unbooting) job, as the host has it
        public Int64 TowJobSecondJobID { get; set; }
        public Int64 TowJobSecondHostStatusID { get; set; }
        public String TowJobSecondHostStatusDescription { get; set; }
        public Boolean TowJobSecondIsDeleted { get; set; }

        // Device only: kept when the host's copy of the violation is stored again
        public Boolean IsPinned { get; set; }
        /// <summary>
        /// MinValue until the Tow Now alert has been raised for this violation.
        /// </summary>
        public DateTime LastTowNowAlertDateTime { get; set; }
        public DateTime? LastApprovedSignatureDateTime { get; set; }
        /// <summary>
        /// Status the driver set on the first job; TowJobStatusTime is MinValue when none is set.
        /// </summary>
        public Int64 TowJobStatusID { get; set; }
        public DateTime TowJobStatusTime { get; set; }
        public String TowJobDroppedFee { get; set; }
        public Int64 TowJobLotID { get; set; }
        public String TowJobTicketNumber { get; set; }
        public String TowJobDriverNotes { get; set; }
        public Int64 TowJobSecondStatusID { get; set; }
        public DateTime TowJobSecondStatusTime { get; set; }
        public String TowJobSecondUnbootingFee { get; set; }
        public String TowJobSecondTicketNumber { get; set; }
        public String TowJobSecondDriverNotes { get; set; }

        [Ignore]
        public DateTimeOffset? TowJobStatusDateTimeOffsetVirtual
        {
            get { return TowJobStatusTime.Equals(DateTime.MinValue) ? null : ((DateTime?)TowJobStatusTime).ToDateTimeOffset(); }
        }

        [Ignore]
        public DateTimeOffset? TowJobSecondStatusDateTimeOffsetVirtual
        {
            get { return TowJobSecondStatusTime.Equals(DateTime.MinValue) ? null : ((DateTime?)TowJobSecondStatusTime).ToDateTimeOffset(); }
        }

        /// <summary>
        /// Made on the device and not yet known to the host.
        /// </summary>
        public bool IsOfflineViolation()
        {
            return ViolationID == 0;
        }

        /// <summary>
        /// Year, colour, make and model, the blank ones left out: "2015 Red Ford Focus".
        /// </summary>
        public String GenerateVehicleDescription()
        {
            return Join(" ", VehicleYear, VehicleColor, VehicleMake, VehicleModel);
        }

        public String GetFormattedVehicleDescription(String sDefault)
        {
            String sDescription = String.IsNullOrWhiteSpace(VehicleDescription) ? GenerateVehicleDescription() : VehicleDescription.Trim();
            return (sDescription.Length > 0) ? sDescription : sDefault;
        }

        /// <summary>
        /// "ABC123 (TX)", or only the plate when the state is blank.
        /// </summary>
        public String GetFormattedLicensePlate(String sDefault)
        {
            if (String.IsNullOrWhiteSpace(License))
            {
                return sDefault;
            }
            return String.IsNullOrWhiteSpace(LicenseState) ? License.Trim() : License.Trim() + " (" + LicenseState.Trim() + ")";
        }

        /// <summary>
        /// "1 Main St, Austin, TX 78701", the blank parts left out.
        /// </summary>
        public String GetFormattedAddress(String sDefault)
        {
            String sAddress = Join(", ", Address1, City, Join(" ", State, Zip));
            return (sAddress.Length > 0) ? sAddress : sDefault;
        }

        public String GetFormattedDroppedFee()
        {
            return FormatFee(TowJobDroppedFee);
        }

        public String GetFormattedUnbootingFee()
        {
            return FormatFee(TowJobSecondUnbootingFee);
        }

        /// <summary>
        /// The violation has become a tow or booting job on the host.
        /// </summary>
        public bool HasConvertedFromViolationToTowOrBootingJob()
        {
            return TowJobID > 0;
        }

        public bool IsTowable()
        {
            return (TowJobID > 0) && (TowJobIsDeleted == false);
        }

        public bool IsBootingOutcome()
        {
            return OutcomeBootingFlag;
        }

        /// <summary>
        /// A booting outcome whose unbooting job does not exist yet: the first job boots.
        /// </summary>
        public bool IsBootingCall()
        {
            return IsBootingOutcome() && (HasSecondTowJob() == false);
        }

        /// <summary>
        /// A booting outcome with its second, unbooting, job: that job is the active one.
        /// </summary>
        public bool IsUnbootingCall()
        {
            return IsBootingOutcome() && HasSecondTowJob();
        }

        /// <summary>
        /// An unbooting call on a violation flagged Tow Now: the vehicle is towed once unbooted.
        /// </summary>
        public bool IsUnbootingToTowCall()
        {
            return IsUnbootingCall() && IsTowNow;
        }

        /// <summary>
        /// The second job has a status, set by the driver or by the host.
        /// </summary>
        public bool HasSecondTowJobBecomeActive()
        {
            return HasSecondTowJob() && ((TowJobSecondStatusID != 0) || (TowJobSecondHostStatusID != 0));
        }

        /// <summary>
        /// The driver's status of the job in hand: the second job's on an unbooting call.
        /// </summary>
        public long GetActiveTowJobStatusID()
        {
            return IsUnbootingCall() ? TowJobSecondStatusID : TowJobStatusID;
        }

        /// <summary>
        /// Hooked with a dropped fee collected: the host clears such a job by itself.
        /// </summary>
        public bool IsHookedTowStatusWithDroppedFee()
        {
            return (GetActiveTowJobStatusID() == HOOKED_STATUS_ID) && (String.IsNullOrWhiteSpace(TowJobDroppedFee) == false);
        }

        protected bool HasSecondTowJob()
        {
            return (TowJobSecondJobID > 0) && (TowJobSecondIsDeleted == false);
        }

        protected static String FormatFee(String sFee)
        {
            Decimal dFee;
            if (Decimal.TryParse(sFee, NumberStyles.Currency, CultureInfo.InvariantCulture, out dFee))
            {
                return dFee.ToString("C", CultureInfo.GetCultureInfo("en-US"));
            }
            return sFee ?? "";
        }

        protected static String Join(String sSeparator, params String[] sParts)
        {
            List<String> oParts = new List<String>();
            foreach (String sPart in sParts)
            {
                if (String.IsNullOrWhiteSpace(sPart) == false)
                {
                    oParts.Add(sPart.Trim());
                }
            }
            return String.Join(sSeparator, oParts);
        }
    }
}
