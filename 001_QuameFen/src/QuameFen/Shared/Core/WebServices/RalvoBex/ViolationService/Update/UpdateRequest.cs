/*
 * Request wrapper for the violation update call. req is a getter-only alias for the inherited
 * Payload, so both names return the same UpdateRequestPayload.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Update
{
    public class UpdateRequest : RangerRequest<UpdateRequestPayload>
    {
        #region Property Alias

        public UpdateRequestPayload req
        {
            get => Payload;
        }

        #endregion

        public UpdateRequest ()
        {
            Logger.Trace ("[UpdateRequest:UpdateRequest]");
        }
    }
}
