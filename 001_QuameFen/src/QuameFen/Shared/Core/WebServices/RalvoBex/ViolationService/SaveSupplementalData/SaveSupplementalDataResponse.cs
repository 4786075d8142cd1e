/*
 * Response type of saveSupplementalData, typed on SaveSupplementalDataResponsePayload; the
 * constructor calls the base constructor and then traces.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveSupplementalData
{
    public class SaveSupplementalDataResponse : RangerResponse<SaveSupplementalDataResponsePayload>
    {
        public SaveSupplementalDataResponse () : base()
        {
            Logger.Trace ("[SaveSupplementalDataResponse:SaveSupplementalDataResponse]");
        }
    }
}
