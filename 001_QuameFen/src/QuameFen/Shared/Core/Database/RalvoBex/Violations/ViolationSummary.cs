using QuameFen.Shared.Common;
using QuameFen.Shared.Core.Database.RalvoBex.Common;

namespace QuameFen.Shared.Core.Database.RalvoBex.Violations
{
    /// <summary>
    /// The violation counts of one lot or patrol, from the violations stored on the device.
    /// Assigned says whether the lot is patrolled from this device, so that its violations are
    /// stored here at all.
    /// </summary>
    public class ViolationSummary<T> : ObjectBase where T : class, ICompanyLotID
    {
        public T Item { get; set; }
        public bool Assigned { get; set; }

        public int ViolationCount { get; set; }
        public int TowNowCount { get; set; }
        /// <summary>
        /// Violations still in their grace period (not READY).
        /// </summary>
        public int WaitingCount { get; set; }
        /// <summary>
        /// Violations that are READY to be acted on.
        /// </summary>
        public int OpportunityCount { get; set; }

        public bool HasTowNow
        {
            get { return TowNowCount > 0; }
        }

        public ViolationSummary()
        {
        }

        public ViolationSummary(ViolationSummary<T> oViolationSummary)
        {
            Item = oViolationSummary.Item;
            Assigned = oViolationSummary.Assigned;
            ViolationCount = oViolationSummary.ViolationCount;
            TowNowCount = oViolationSummary.TowNowCount;
            WaitingCount = oViolationSummary.WaitingCount;
            OpportunityCount = oViolationSummary.OpportunityCount;
        }
    }
}
