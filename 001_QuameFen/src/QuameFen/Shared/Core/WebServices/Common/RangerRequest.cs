using Newtonsoft.Json;

namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Request envelope. Subclasses expose Payload again as "req", which is the only member that
    /// goes on the wire: {"req":{...}}.
    /// </summary>
    public class RangerRequest<T> where T : RangerRequestPayload
    {
        [JsonIgnore]
        public T Payload { get; set; }
    }
}
