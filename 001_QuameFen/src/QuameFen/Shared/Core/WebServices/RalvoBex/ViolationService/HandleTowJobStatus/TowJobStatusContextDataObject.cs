/*
 * JSON data object holding the thread and session IDs returned with a tow job status.
 */
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus
{
    public class TowJobStatusContextDataObject : BaseJsonObject
    {
        public long ThreadID { get; set; }
        public long SessionID { get; set; }
    }
}
