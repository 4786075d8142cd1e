using SQLite;
using BririDex.Shared.Core.Database;
using System;

namespace QuameFen.Shared.Core.Database.Common.AppAlerts
{
    /// <summary>
    /// One alert shown to the user and kept for the recent alerts list.
    /// </summary>
    public class AppAlert : BaseTable
    {
        [PrimaryKey, AutoIncrement]
        public Int64 AppAlertInternalID { get; set; }

        public String Title { get; set; }
        public String Message { get; set; }

        [Indexed]
        public DateTime CreatedDate { get; set; }
    }
}
