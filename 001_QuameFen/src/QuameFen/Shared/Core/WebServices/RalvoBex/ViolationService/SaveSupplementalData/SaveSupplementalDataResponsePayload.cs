/*
 * Response payload of saveSupplementalData; it declares no members of its own, and its constructor
 * only traces.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveSupplementalData
{
    public class SaveSupplementalDataResponsePayload : RangerResponsePayload
    {
        public SaveSupplementalDataResponsePayload ()
        {
            Logger.Trace ("[SaveSupplementalDataResponsePayload:SaveSupplementalDataResponsePayload]");
        }
    }
}
