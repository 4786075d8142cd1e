/*
 * Request wrapper for the violation save call. req is a read-only alias for the inherited Payload,
 * so both names return the same SaveRequestPayload.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Save
{
    public class SaveRequest : RangerRequest<SaveRequestPayload>
    {
        #region Property Alias

        public SaveRequestPayload req
        {
            get => Payload;
        }

        #endregion

        public SaveRequest ()
        {
            Logger.Trace ("[SaveRequest:SaveRequest]");
        }
    }
}
