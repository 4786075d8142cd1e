using SQLite;
using BririDex.Shared.Core.Database;
using QuameFen.Shared.Core.Database.RalvoBex.Common;
using System;

namespace QuameFen.Shared.Core.Database.RalvoBex.Properties
{
    /// <summary>
    /// One lot of a property, as stored in the local SQLite database. CompanyLotID is the id the
    /// device works with; LotID is the server's id that the lot services take.
    /// </summary>
    public class Lot : BaseTable, ICompanyLotID, ISummaryCount
    {
        [PrimaryKey, AutoIncrement]
        public Int64 LotInternalID { get; set; }

        [Indexed]
        public Int64 CompanyLotID { get; set; }
        public Int64 LotID { get; set; }

        public String Name { get; set; }
        public String PropertyName { get; set; }
        public String CorporationName { get; set; }
        public String BusinessUnitName { get; set; }
        public String Notes { get; set; }

        public String PhysicalAddress { get; set; }
        public String PhysicalAddress1 { get; set; }
        public String PhysicalState { get; set; }
        public Double? PhysicalLatitude { get; set; }
        public Double? PhysicalLongitude { get; set; }

        public Boolean ParkingGarageFlag { get; set; }
        public Int32? ParkingGarageHeightFeet { get; set; }
        public Int32? ParkingGarageHeightInches { get; set; }
        public Boolean PermitsRequiredFlag { get; set; }
        public Boolean LotSecurityFlag { get; set; }
        public Boolean CamerasFlag { get; set; }
        public Boolean GuardedFlag { get; set; }
        public Boolean GatedFlag { get; set; }
        public String GateCode { get; set; }
        public Boolean OtherSecurityFlag { get; set; }

        /// <summary>
        /// The server's counts for the lot, shown for lots whose violations are not on the device.
        /// </summary>
        public Int64 SummaryCountWaiting { get; set; }
        public Int64 SummaryCountViolation { get; set; }
        public DateTime SummaryCountTimestamp { get; set; }

        /// <summary>
        /// Feet 7 and inches 6 give "7 feet 6 inches"; empty when either is missing.
        /// </summary>
        public String GetFormattedParkingGarageHeight()
        {
            String sHeight = "";
            if (ParkingGarageHeightFeet != null && ParkingGarageHeightInches != null)
            {
                sHeight = ParkingGarageHeightFeet.Value.ToString() + " feet " + ParkingGarageHeightInches.Value.ToString() + " inches";
            }
            return sHeight;
        }
    }
}
