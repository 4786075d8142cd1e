/*
 * Request wrapper for the saveDocumentReference call. req is a getter-only alias for the inherited
 * Payload, so both names return the same SaveDocumentReferenceRequestPayload object.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveDocumentReference
{
    public class SaveDocumentReferenceRequest : RangerRequest<SaveDocumentReferenceRequestPayload>
    {
        #region Property Alias

        public SaveDocumentReferenceRequestPayload req
        {
            get => Payload;
        }

        #endregion

        public SaveDocumentReferenceRequest ()
        {
            Logger.Trace ("[SaveDocumentReferenceRequest:SaveDocumentReferenceRequest]");
        }
    }
}
