/*
 * Request payload of getViolationByID, holding the ID of the violation to fetch; the constructor
 * traces the call, then sets the ID to 0.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID
{
    public class GetViolationByIDRequestPayload : RangerRequestPayload
    {
        public long ID { get; set; }

        public GetViolationByIDRequestPayload()
        {
            Logger.Trace ("[GetViolationByIDRequestPayload:GetViolationByIDRequestPayload]");

            ID = 0;
        }
    }
}
