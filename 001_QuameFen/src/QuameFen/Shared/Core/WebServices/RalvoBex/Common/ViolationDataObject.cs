/*
 * Holds one violation record as the host sends it. Newtonsoft fills these properties from the
 * host's JSON keys, and the nested GPS object holds the position as strings. Nullable fields take
 * null when the host sends null or leaves them out. Non-nullable ones keep their defaults (0,
 * false, DateTime.MinValue) when a key is absent.
 */
using System;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.Common
{
    /// <summary>
    /// One violation (or opportunity) as the host sends it; the violation converter copies every
    /// field into the local Violation row. Times come in UTC.
    /// </summary>
    public class ViolationDataObject : BaseJsonObject
    {
        public long violationID { get; set; }
        public long violationTypeID { get; set; }
        public long patrolJobID { get; set; }
        public long companyID { get; set; }
        public long companyLotID { get; set; }
        /// <summary>
        /// Unlike the other IDs this one is nullable, so a missing value stays null instead of
        /// becoming 0.
        /// </summary>
        public long? vehicleID { get; set; }
        public long sessionID { get; set; }

        /// <summary>
        /// The clientToken the violation was saved with (the device's offline ID), empty for
        /// violations not made on a device.
        /// </summary>
        public string clientToken { get; set; }

        public string username { get; set; }
        public string space { get; set; }
        /// <summary>
        /// This field is non-nullable, so an absent key leaves DateTime.MinValue rather than null;
        /// createdDate behaves the same way.
        /// </summary>
        public DateTime statusTime { get; set; }
        public string category { get; set; }
        public string driverNotes { get; set; }
        /// <summary>
        /// When deserialised, GPSDataObject's parameterless constructor runs. Its fields hold the
        /// text the host sent, not the device's current fix.
        /// </summary>
        public GPSDataObject GPS { get; set; }
        public string address1 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
        public string vehicleYear { get; set; }
        public string vehicleColor { get; set; }
        public string vehicleMake { get; set; }
        public string vehicleModel { get; set; }
        public string vin { get; set; }
        public string license { get; set; }
        public string licenseState { get; set; }
        public long? disallowmentRuleID { get; set; }
        public string status { get; set; }
        public bool warningTagRequiredFlag { get; set; }
        public bool userEntryFlag { get; set; }
        public bool preapprovalRequiredFlag { get; set; }
        public bool attendanceRequiredFlag { get; set; }
        public int gracePeriod { get; set; }
        public bool documentsAvailableFlag { get; set; }
        public DateTime? warningTagTime { get; set; }
        public string preapprovalUsername { get; set; }
        public DateTime? preapprovalTime { get; set; }
        public DateTime? lastApprovalNoticeTime { get; set; }
        public DateTime createdDate { get; set; }
        public DateTime? opportunityTime { get; set; }
        public bool opportunityTimeCalculated { get; set; }
        public DateTime? cancelledTime { get; set; }
        /// <summary>
        /// Tow job fields are non-nullable, so an omitted key reads as 0 here and in
        /// towJobStatusID.
        /// </summary>
        public long towJobID { get; set; }
        public long towJobStatusID { get; set; }
        public string towJobStatus { get; set; }
        public string towJobAssignedDriverNumber { get; set; }
        public string towJobAssignedDriverName { get; set; }
        public string towJobAssignedTruckNumber { get; set; }
        public bool isDeleted { get; set; }
        public string lotName { get; set; }
        public string violationDescription { get; set; }
        public string jobStatus { get; set; }
        public string driverUsername { get; set; }
        public string vehicleDescription { get; set; }
        public string caseNumber { get; set; }
        public DateTime? caseNumberTime { get; set; }
        public bool isTowNow { get; set; }
        public bool outcomeBootingFlag { get; set; }
        public string bootID { get; set; }
        public bool towJobIsDeleted { get; set; }
        /// <summary>
        /// The second tow job fields follow the same defaults: 0 for the IDs and false for the flag
        /// when a key is absent.
        /// </summary>
        public long towJobSecondID { get; set; }
        public long towJobSecondStatusID { get; set; }
        public string towJobSecondStatus { get; set; }
        public bool towJobSecondIsDeleted { get; set; }
        public bool warningTaggedFlag { get; set; }
        public DateTime? lastValidatedTime { get; set; }
        /// <summary>
        /// The host sends this time both as a nullable DateTime and as text. The two are
        /// deserialised separately and are not checked against each other.
        /// </summary>
        public string lastValidatedTimeAsString { get; set; }
        public bool validatedFlag { get; set; }
        public int validatedPeriodInMinutes { get; set; }
        public string driveLineType { get; set; }
    }
}
