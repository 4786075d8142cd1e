namespace QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages
{
    /// <summary>
    /// Identifies which patrol (or, before the host has made one, which lot) an outbox message
    /// belongs to.
    /// </summary>
    public class PatrolOutboxContext
    {
        public PatrolOutboxContext()
        { }

        public long PatrolJobID { get; set; }
        public long CompanyLotID { get; set; }
    }
}
