using System;

namespace QuameFen.Shared.Core.Database.RalvoBex.Properties
{
    /// <summary>
    /// This is used as way of returning an instance of a generic object without
    /// having to include everything that the object has.
    /// </summary>
    public interface ISummaryCount
    {
        long CompanyLotID { get; set; }

        long SummaryCountWaiting { get; set; }
        long SummaryCountViolation { get; set; }
        DateTime SummaryCountTimestamp { get; set; }
    }
}
