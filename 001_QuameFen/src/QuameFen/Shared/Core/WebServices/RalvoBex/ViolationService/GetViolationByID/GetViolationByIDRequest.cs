/*
 * Request type of the violation service's getViolationByID call; it exposes the inherited Payload
 * under the read-only name req and traces each construction.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID
{
    public class GetViolationByIDRequest : RangerRequest<GetViolationByIDRequestPayload>
    {
        #region Property Alias

        public GetViolationByIDRequestPayload req
        {
            get => Payload;
        }

        #endregion

        public GetViolationByIDRequest ()
        {
            Logger.Trace ("[GetViolationByIDRequest:GetViolationByIDRequest]");
        }
    }
}
