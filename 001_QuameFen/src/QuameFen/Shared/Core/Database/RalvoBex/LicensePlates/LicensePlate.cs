using SQLite;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Utilities;
using System;

namespace QuameFen.Shared.Core.Database.RalvoBex.LicensePlates
{
    /// <summary>
    /// One row per permitted plate in a lot, as stored in the local SQLite database. The lot scopes
    /// every query and delete, so a row with a missing CompanyLotID cannot be found through those
    /// calls.
    /// </summary>
    public class LicensePlate : BaseTable
    {
        /// <summary>
        /// SQLite assigns this key on insert. It is separate from Id and LicensePlateID, so it
        /// cannot be used to match a row back to its source record.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public Int64 LicensePlateInternalID { get; set; }      // Local Database units for tracking unrestricted via SQLite

        // Mobile Database Indexes
        // RalvoBex
        [Indexed]
        public Int64 CompanyLotID { get; set; }

        // LicensePlate
        /// <summary>
        /// From Platelist.licenseplateid,
        /// or PropertyLicensePlate from batch checkin.
        /// </summary>
        public Int64 Id { get; set; }

        // Back officee
        public Int64 LicensePlateID { get; set; }
        public Int64 PurchaseLicensePlateID { get; set; }
        
        /// <summary>
        /// License and LicenseState are, in that order, the sort keys used when plates are queried
        /// by lot.
        /// </summary>
        public String License { get; set; }
        public String LicenseState { get; set; }
        public String FirstName { get; set; }
        public String FastName { get; set; }
        public String Name { get; set; }
        public String Email { get; set; }
        public String Address1 { get; set; }
        public String Address2 { get; set; }
        public String Year { get; set; }
        public String Color { get; set; }
        public String Phone { get; set; }
        public String Make { get; set; }
        public String Model { get; set; }
        public String VehicleDescription { get; set; }

        /// <summary>
        /// Each date has a string twin. Nothing here keeps the two in step, so a writer that sets
        /// one should also set the other.
        /// </summary>
        public DateTime? ActivationDate { get; set; }
        public String ActivationDateAsString { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public String ExpirationDateAsString { get; set; }
        public DateTime? ExpirationDateAsPermit { get; set; }
        public String ExpirationDateAsPermitAsString { get; set; }

        public DateTime? ApprovedThroughDate { get; set; }
        public String ApprovedThroughDateAsString { get; set; }

        public DateTime? DifferentialPlatelistTime { get; set; }

        public DateTime? PermitExpirationReminderTime { get; set; }
        public DateTime? PermitExpirationReminderSentTime { get; set; }

        public Boolean GuestFlag { get; set; }
        public Boolean ExpiredFlag { get; set; }
        public Boolean ActiveFlag { get; set; }
        public Boolean PaidFlag { get; set; }
        public Boolean UnpaidInGracePeriodFlag { get; set; }

        public Boolean PreApprovalFlag { get; set; }
        public Boolean ActiveApprovalFlag { get; set; }
        public Boolean PermitSelectedFlag { get; set; }
        public Boolean ApprovalRequestFlag { get; set; }
        public Boolean VisitorFlag { get; set; }
        public Boolean CancelledFlag { get; set; }

        public Boolean P2pFlag { get; set; }

        public String PermitID { get; set; }        
        public String PermitNumber { get; set; }    
        /// <summary>
        /// Treated as a bit set of at most 32 permits, so only the low 32 bits carry assignments
        /// even though the column is 64 bits wide.
        /// </summary>
        public Int64 PermitAssignmentID { get; set; }       //Bitwise value set. Assigned to this license plate, permit.  A license record can be associated to a maximum of 32 permits
        public String PermitType { get; set; }
        public String Reason { get; set; }
        /// <summary>
        /// An example of the format: "C1-5" marks a contiguous range of stalls, while plain
        /// dash-separated numbers are individual stalls.
        /// </summary>
        public String SpaceAssignment { get; set; }       //A dash (-) delimited list of assigned stalls Stall numbers will be separated by dashes.  Each number assignment is also separated by dashes. A prefix of “C” indicates the stall numbers are a contiguous range.
        public String EntryType { get; set; }

        public String Source { get; set; }

        public DateTime? LastModifiedTime { get; set; }

        public Int32 CompanyID { get; set; }    //From DLL
        public String Timezone { get; set; }

        // Hierarchy
        public Int64 LotID { get; set; }
        public String LotName { get; set; }
        public Int64 PropertyID { get; set; }
        public String PropertyName { get; set; }
        public Int64 BusinessUnitID { get; set; }
        public Int64 CorporationID { get; set; }

        /// <summary>
        /// A soft-delete marker. The lot queries shown here do not filter on it, so rows with this
        /// flag set are still returned.
        /// </summary>
        public Boolean IsDeleted { get; set; }
        /// <summary>
        /// Used with License Plate Reader, Vigilant devices
        /// </summary>
        public String VigilantFTPDirectory { get; set; }
        /// <summary>
        /// Used with License Plate Reader, Vigilant devices
        /// </summary>
        public String VigilantLocationName { get; set; }
    }
}
