using SQLite;
using BririDex.Shared.Core.Database;
using QuameFen.Shared.Core.Database.RalvoBex.Common;
using System;

namespace QuameFen.Shared.Core.Database.RalvoBex.Violations
{
    /// <summary>
    /// One violation type a lot allows. The same ViolationTypeID may be stored once per lot.
    /// </summary>
    public class ViolationType : BaseTable, ICompanyLotID
    {
        [PrimaryKey, AutoIncrement]
        public Int64 ViolationTypeInternalID { get; set; }

        public Int64 ViolationTypeID { get; set; }
        [Indexed]
        public Int64 CompanyLotID { get; set; }
        public Int64 CompanyID { get; set; }

        public String Description { get; set; }
        public Int32 Order { get; set; }
        public String Category { get; set; }
        public Int32 RulesCount { get; set; }
        public Int32 LotCount { get; set; }
        public Boolean WarningTagRequiredPossibly { get; set; }
        public Boolean IsDeleted { get; set; }
        public Boolean ReadyNow { get; set; }

        /// <summary>
        /// A blocking violation (fire lane, driveway) is ready at once, with no grace period.
        /// </summary>
        [Ignore]
        public Boolean Blocks
        {
            get { return ReadyNow; }
        }
    }
}
