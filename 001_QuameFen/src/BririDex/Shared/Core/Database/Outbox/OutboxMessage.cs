using SQLite;
using System;

namespace BririDex.Shared.Core.Database.Outbox
{
    /// <summary>
    /// One queued message waiting to be sent. The sender is found by MessageTypeName, the full
    /// name of the payload type, and reads the payload and its context back from their JSON.
    /// </summary>
    public class OutboxMessage : BaseTable
    {
        [PrimaryKey, AutoIncrement]
        public Int64 OutboxMessageInternalID { get; set; }

        public String MessageTypeName { get; set; }
        public String MessageJson { get; set; }
        public String ContextJson { get; set; }

        /// <summary>
        /// Lower values are sent first (OutboxMessagePriority).
        /// </summary>
        [Indexed]
        public OutboxMessagePriority Priority { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
