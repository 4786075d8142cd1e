/*
 * Response wrapper for the validate call, typed on ValidateResponsePayload. The constructor only
 * chains to the base and logs.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Validate
{
    public class ValidateResponse : RangerResponse<ValidateResponsePayload>
    {
        public ValidateResponse () : base()
        {
            Logger.Trace ("[ValidateResponse:ValidateResponse]");
        }
    }
}
