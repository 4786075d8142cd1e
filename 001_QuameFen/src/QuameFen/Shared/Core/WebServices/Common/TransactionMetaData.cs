using System;

namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// What one web service call sent and got back, kept for the app event log.
    /// </summary>
    public class TransactionMetaData
    {
        public string Url { get; set; }
        public string RequestJson { get; set; }
        public string ResponseJson { get; set; }

        /// <summary>
        /// HTTP status of the reply; 0 when no reply came.
        /// </summary>
        public int StatusCode { get; set; }

        public DateTime StartTime { get; set; }
        public long ElapsedMilliseconds { get; set; }

        public override string ToString ()
        {
            return $"{Url} status={StatusCode} ms={ElapsedMilliseconds} request={RequestJson} response={ResponseJson}";
        }
    }
}
