namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Base of every request payload; the payload is what the server reads under "req".
    /// </summary>
    public class RangerRequestPayload
    {
    }
}
