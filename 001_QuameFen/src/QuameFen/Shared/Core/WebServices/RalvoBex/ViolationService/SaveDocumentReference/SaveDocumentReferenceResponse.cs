/*
 * Response wrapper for saveDocumentReference, binding the generic ranger response to
 * SaveDocumentReferenceResponsePayload. Its constructor only chains to the base and logs.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveDocumentReference
{
    public class SaveDocumentReferenceResponse : RangerResponse<SaveDocumentReferenceResponsePayload>
    {
        public SaveDocumentReferenceResponse () : base()
        {
            Logger.Trace ("[SaveDocumentReferenceResponse:SaveDocumentReferenceResponse]");
        }
    }
}
