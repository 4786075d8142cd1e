using SQLite;
using BririDex.Shared.Core.Database;
using System;

namespace QuameFen.Shared.Core.Database.RalvoBex.Properties
{
    /// <summary>
    /// One property, the owner of one or more lots.
    /// </summary>
    public class Property : BaseTable
    {
        [PrimaryKey, AutoIncrement]
        public Int64 PropertyInternalID { get; set; }

        public String Name { get; set; }
        public String CorporationName { get; set; }
    }
}
