using System;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.Common
{
    /// <summary>
    /// One patrol job (a lot to patrol) as the host sends it. Status is the job's status code,
    /// AssignedUsername the driver patrolling it (empty when nobody is), UnassignmentRequested
    /// whether that driver asked to be taken off it.
    /// </summary>
    public class PatrolJobDataObject : BaseJsonObject
    {
        public long PatrolJobID { get; set; }
        public long CompanyLotID { get; set; }
        public long LotID { get; set; }
        public string LotName { get; set; }
        public string PropertyName { get; set; }
        public string AccountName { get; set; }
        public string AccountCode { get; set; }
        public string JobDescription { get; set; }
        public string Reason { get; set; }
        public string Notes { get; set; }
        public string Status { get; set; }
        public DateTime? StatusTime { get; set; }
        public string PhysicalAddress { get; set; }
        public bool ParkingGarageFlag { get; set; }
        public int? ParkingGarageHeightFeet { get; set; }
        public int? ParkingGarageHeightInches { get; set; }
        public DateTime ReceivedDate { get; set; }
        public string AssignedUsername { get; set; }
        public bool UnassignmentRequested { get; set; }
        public bool IsDeleted { get; set; }
    }
}
