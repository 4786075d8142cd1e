/*
 * Request wrapper for the violation validate call. req is a read-only alias for the inherited
 * Payload, so both names return the same ValidateRequestPayload.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Validate
{
    public class ValidateRequest : RangerRequest<ValidateRequestPayload>
    {
        #region Property Alias

        public ValidateRequestPayload req
        {
            get => Payload;
        }

        #endregion

        public ValidateRequest ()
        {
            Logger.Trace ("[ValidateRequest:ValidateRequest]");
        }
    }
}
