/*
 * Response type of getViolationByID, typed on GetViolationByIDResponsePayload; its constructor
 * calls the base constructor and then traces.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID
{
    public class GetViolationByIDResponse : RangerResponse<GetViolationByIDResponsePayload>
    {
        public GetViolationByIDResponse () : base()
        {
            Logger.Trace ("[GetViolationByIDResponse:GetViolationByIDResponse]");
        }
    }
}
