/*
 * Request type of the violation service's saveSupplementalData call. The inherited Payload is
 * exposed under the read-only name req, and each construction is traced.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveSupplementalData
{
    public class SaveSupplementalDataRequest : RangerRequest<SaveSupplementalDataRequestPayload>
    {
        #region Property Alias

        public SaveSupplementalDataRequestPayload req
        {
            get => Payload;
        }

        #endregion

        public SaveSupplementalDataRequest ()
        {
            Logger.Trace ("[SaveSupplementalDataRequest:SaveSupplementalDataRequest]");
        }
    }
}
