using SQLite;
using BririDex.Shared.Core.Database;
using System;

namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    /// <summary>
    /// One entry of the app event log.
    /// </summary>
    public class AppEvent : BaseTable
    {
        [PrimaryKey, AutoIncrement]
        public Int64 AppEventInternalID { get; set; }

        public String Title { get; set; }
        public String Message { get; set; }

        /// <summary>
        /// Both enums are stored as their numbers, so a priority can be filtered by comparison.
        /// </summary>
        public AppEventCategoryType Category { get; set; }
        public AppEventPriorityType Priority { get; set; }

        [Indexed]
        public DateTime CreatedDate { get; set; }
    }
}
