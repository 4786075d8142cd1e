/*
 * Response payload for handleTowJobStatus. It holds a context with thread and session IDs and a
 * status with an ID and a time, and both stay null unless they are filled from the response.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus
{
    public class HandleTowJobStatusResponsePayload : RangerResponsePayload
    {
        public TowJobStatusContextDataObject Context { get; set; }
        public TowJobStatusStatusDataObject Status { get; set; }
        
        public HandleTowJobStatusResponsePayload()
        {
            Logger.Trace ("[HandleTowJobStatusResponsePayload:HandleTowJobStatusResponsePayload]");
        }
    }
}
