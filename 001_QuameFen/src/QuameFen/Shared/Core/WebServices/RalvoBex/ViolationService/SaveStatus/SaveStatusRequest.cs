/*
 * Request wrapper for the saveStatus call. req is a read-only alias for the inherited Payload, so
 * either name gives the same SaveStatusRequestPayload.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveStatus
{
    public class SaveStatusRequest : RangerRequest<SaveStatusRequestPayload>
    {
        #region Property Alias

        public SaveStatusRequestPayload req
        {
            get => Payload;
        }

        #endregion

        public SaveStatusRequest ()
        {
            Logger.Trace ("[SaveStatusRequest:SaveStatusRequest]");
        }
    }
}
