using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.Models.Common
{
    /// <summary>
    /// Outcome of a piece of work. Success starts false; ErrorCode 0 means no error.
    /// </summary>
    public class ExecuteResult
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }

        public override string ToString()
        {
            return $"Success={Success} ErrorCode={ErrorCode} ErrorMessage={ErrorMessage}";
        }
    }

    /// <summary>
    /// Outcome of a web service call: Result holds the host's reply whenever one came (also when
    /// the host answered with an error), Executed says whether the host answered at all.
    /// </summary>
    public class ExecuteResult<T> : ExecuteResult
    {
        public T Result { get; set; }
        public bool Executed { get; set; }
        public TransactionMetaData TransactionMetaData { get; set; }

        /// <summary>
        /// True when the host refused the call itself (an HTTP 4xx reply or an HTTP 500 fault),
        /// so sending it again would be refused again. A call that never reached the host, or a
        /// 502/503/504 from a gateway, is not a rejection and can be retried.
        /// </summary>
        public bool IsHostTransactionRejected()
        {
            int iStatusCode = TransactionMetaData?.StatusCode ?? 0;

            return ( iStatusCode >= 400 ) && ( iStatusCode <= 500 );
        }

        public override string ToString()
        {
            return base.ToString() + $" Executed={Executed} Result={Result}";
        }
    }
}
