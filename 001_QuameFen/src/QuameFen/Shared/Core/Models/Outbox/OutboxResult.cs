using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.Models.Outbox
{
    /// <summary>
    /// What a sender reports for one outbox message: whether it may leave the outbox, and the
    /// host call's metadata for the app event log.
    /// </summary>
    public class OutboxResult
    {
        public OutboxResult(bool bSent, TransactionMetaData oTransactionMetaData)
        {
            Sent = bSent;
            TransactionMetaData = oTransactionMetaData;
        }

        public bool Sent { get; }
        public TransactionMetaData TransactionMetaData { get; }
    }
}
