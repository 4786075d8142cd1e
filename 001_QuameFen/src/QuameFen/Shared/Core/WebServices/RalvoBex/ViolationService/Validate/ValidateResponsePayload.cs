/*
 * Response payload for the validate call. It declares no members of its own, so only what it
 * inherits from RangerResponsePayload can hold response data.
 */
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Validate
{
    public class ValidateResponsePayload : RangerResponsePayload
    {
        public ValidateResponsePayload ()
        {
            Logger.Trace ("[ValidateResponsePayload:ValidateResponsePayload]");
        }
    }
}
