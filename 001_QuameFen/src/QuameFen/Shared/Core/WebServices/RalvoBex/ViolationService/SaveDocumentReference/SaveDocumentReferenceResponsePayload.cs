/*
 * Response payload for saveDocumentReference, with the same shape as the save, update and
 * save-status payloads: a violation context and a list of display strings. Both stay null until
 * they are filled from the response.
 */
using System.Collections.Generic;

using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveDocumentReference
{
    public class SaveDocumentReferenceResponsePayload : RangerResponsePayload
    {
        public ViolationContextDataObject Context { get; set; }
        public List<string> Display { get; set; }

        public SaveDocumentReferenceResponsePayload ()
        {
            Logger.Trace ("[SaveDocumentReferenceResponsePayload:SaveDocumentReferenceResponsePayload]");
        }
    }
}
