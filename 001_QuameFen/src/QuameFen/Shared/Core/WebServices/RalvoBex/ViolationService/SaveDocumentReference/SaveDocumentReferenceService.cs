/*
 * Endpoint class for saveDocumentReference. The violation base constructor sets the service
 * address first, and then this constructor sets MethodUrlSegment to the method name.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveDocumentReference
{
    public class SaveDocumentReferenceService : RangerViolationService
    {
        #region Constants

        protected const string METHOD_URL_SEGMENT = "saveDocumentReference";

        #endregion

        public SaveDocumentReferenceService () : base ()
        {
            Logger.Trace ("[SaveDocumentReferenceService:SaveDocumentReferenceService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
