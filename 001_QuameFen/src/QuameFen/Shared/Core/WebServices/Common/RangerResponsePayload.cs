namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Base of every response payload. ErrorCode 0 means the host did the work; any other code
    /// comes with the host's ErrorMessage (30 = the entry already exists).
    /// </summary>
    public class RangerResponsePayload
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
