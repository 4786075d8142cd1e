using SQLite;
using BririDex.Shared.Core.Database;
using QuameFen.Shared.Core.Database.RalvoBex.Common;
using System;

namespace QuameFen.Shared.Core.Database.RalvoBex.Patrols
{
    /// <summary>
    /// One patrol job assigned to this device, for one lot, as stored in the local SQLite
    /// database.
    /// </summary>
    public class Patrol : BaseTable, ICompanyLotID
    {
        [PrimaryKey, AutoIncrement]
        public Int64 PatrolInternalID { get; set; }

        [Indexed]
        public Int64 PatrolJobID { get; set; }
        [Indexed]
        public Int64 CompanyLotID { get; set; }

        public String AccountName { get; set; }
        public String AccountCode { get; set; }
        public String JobDescription { get; set; }
        public String Reason { get; set; }
        public String Notes { get; set; }

        /// <summary>
        /// A LotPatrolStatusCodeTable code.
        /// </summary>
        public String Status { get; set; }
        public DateTime? StatusTime { get; set; }

        public String PropertyName { get; set; }
        public String LotName { get; set; }
        public String PhysicalAddress { get; set; }
        public Boolean ParkingGarageFlag { get; set; }
        public Int32? ParkingGarageHeightFeet { get; set; }
        public Int32? ParkingGarageHeightInches { get; set; }

        public DateTime ReceivedDate { get; set; }

        /// <summary>
        /// Set once the device has asked the host to take the patrol back; the patrol stays stored
        /// until the host unassigns it.
        /// </summary>
        public Boolean UnassignmentRequestedFlag { get; set; }
    }
}
