using SQLite;
using BririDex.Shared.Core.Database;
using System;

namespace QuameFen.Shared.Core.Database.RalvoBex.AssignedSpaces
{
    /// <summary>
    /// One assigned space of a lot and who holds it, as stored in the local SQLite database. The
    /// lot scopes every query and delete.
    /// </summary>
    public class AssignedSpace : BaseTable
    {
        [PrimaryKey, AutoIncrement]
        public Int64 AssignedSpaceInternalID { get; set; }

        [Indexed]
        public Int64 CompanyLotID { get; set; }

        public String Space { get; set; }
        public String License { get; set; }
        public String LicenseState { get; set; }
        public String FirstName { get; set; }
        public String LastName { get; set; }
        public String Address1 { get; set; }
        public String Email { get; set; }
        public String Phone { get; set; }

        public Boolean GuestFlag { get; set; }

        public DateTime? SpaceExpirationDate { get; set; }
        public DateTime? PlateExpirationDate { get; set; }
    }
}
