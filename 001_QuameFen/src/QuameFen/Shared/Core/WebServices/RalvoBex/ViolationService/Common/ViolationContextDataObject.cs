using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common
{
    /// <summary>
    /// The violation a violation call worked on: its host ID and its status after the call
    /// (a save the host refuses to record has a status containing "DISALLOWED").
    /// </summary>
    public class ViolationContextDataObject : BaseJsonObject
    {
        public long ID { get; set; }
        public string Status { get; set; }
    }
}
