using Newtonsoft.Json;

namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Response envelope; the host wraps the payload in "d" ({"d":{...}}).
    /// </summary>
    public class RangerResponse<T> where T : RangerResponsePayload
    {
        [JsonProperty( "d" )]
        public T Payload { get; set; }
    }
}
