using SQLite;
using BririDex.Shared.Core.Database;
using System;

namespace QuameFen.Shared.Core.Database.VehicleMakesModels
{
    /// <summary>
    /// One vehicle model of one make, behind the make and model choices of the violation forms.
    /// </summary>
    public class VehicleMakeModel : BaseTable
    {
        [PrimaryKey, AutoIncrement]
        public Int64 VehicleMakeModelInternalID { get; set; }

        [Indexed]
        public String Make { get; set; }
        public String Model { get; set; }
    }
}
