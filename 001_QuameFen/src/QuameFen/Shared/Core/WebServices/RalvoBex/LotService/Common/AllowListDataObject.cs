/*
 * JSON data object for one allow-list entry of a lot. It carries the plate, holder contact,
 * vehicle, activation, expiry and approval dates, status flags, permit data, and lot, property and
 * corporate ownership. LicensePlateModel's converter copies it field by field into a stored
 * LicensePlate, changing only License.
 */
using System;

using BririDex.Shared.Core.WebServices;


namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common
{
    public class AllowListDataObject : BaseJsonObject
    {

        public long Id { get; set; }

        public long LicensePlateID { get; set; }

        public long PurchaseLicensePlateID { get; set; }


        /// <summary>
        /// Upper-cased on conversion; null is stored as "&lt;No Plate&gt;", so the stored value is
        /// never null.
        /// </summary>
        public string License { get; set; }

        public string LicenseState { get; set; }

        public string FirstName { get; set; }

        public string FastName { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Year { get; set; }

        public string Color { get; set; }

        public string Phone { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        public string VehicleDescription { get; set; }



        /// <summary>
        /// Dates come both as a nullable DateTime and as a matching AsString text. Each pair is
        /// copied to storage as received, so neither is derived from the other in this code.
        /// </summary>
        public DateTime? ActivationDate { get; set; }

        public string ActivationDateAsString { get; set; }


        public DateTime? ExpirationDate { get; set; }

        public string ExpirationDateAsString { get; set; }


        public DateTime? ExpirationDateAsPermit { get; set; }

        public string ExpirationDateAsPermitAsString { get; set; }


        public DateTime? ApprovedThroughDate { get; set; }

        public string ApprovedThroughDateAsString { get; set; }


        public DateTime? DifferentialPlatelistTime { get; set; }

        public DateTime? PermitExpirationReminderTime { get; set; }

        public DateTime? PermitExpirationReminderSentTime { get; set; }

        /// <summary>
        /// Each flag is copied to storage unchanged; the converter does not filter rows by any of
        /// them.
        /// </summary>
        public bool GuestFlag { get; set; }

        public bool ExpiredFlag { get; set; }

        public bool ActiveFlag { get; set; }

        public bool PaidFlag { get; set; }

        public bool UnpaidInGracePeriodFlag { get; set; }

        public bool PreApprovalFlag { get; set; }

        public bool ActiveApprovalFlag { get; set; }

        public bool PermitSelectedFlag { get; set; }

        public bool ApprovalRequestFlag { get; set; }

        public bool VisitorFlag { get; set; }

        public bool CancelledFlag { get; set; }

        public bool P2pFlag { get; set; }



        public string PermitID { get; set; }

        public string PermitNumber { get; set; }

        public long PermitAssignmentID { get; set; }

        public string PermitType { get; set; }


        public string Reason { get; set; }

        public string SpaceAssignment { get; set; }

        public string EntryType { get; set; }

        public string Source { get; set; }

        public DateTime? LastModifiedTime { get; set; }


        public int CompanyID { get; set; }

        public string Timezone { get; set; }

        public long LotID { get; set; }

        /// <summary>
        /// The stored row takes this value from the response, not from the company lot ID the
        /// refresh was requested for.
        /// </summary>
        public long CompanyLotID { get; set; }

        public string LotName { get; set; }

        public long PropertyID { get; set; }

        public string PropertyName { get; set; }

        public long BusinessUnitID { get; set; }

        public long CorporationID { get; set; }

        /// <summary>
        /// Rows with this set are still converted and stored; the converter does not drop them.
        /// </summary>
        public bool IsDeleted { get; set; }
        public string VigilantFTPDirectory { get; set; }

        public string VigilantLocationName { get; set; }
    }
}
