/*
 * Request payload naming a document by path for a violation. The constructor presets location to
 * 1, description to "Violation photo", label to an empty string and GPS to a new GPSDataObject.
 * Only violationID, sessionID and path start at zero or null and need to be set by the caller.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveDocumentReference
{
    public class SaveDocumentReferenceRequestPayload : RangerRequestPayload
    {
        public long violationID { get; set; }
        public long sessionID { get; set; }
        public long location { get; set; }
        public string path { get; set; }
        public string description { get; set; }
        public string label { get; set; }
        public GPSDataObject GPS { get; set; }
        
        public SaveDocumentReferenceRequestPayload()
        {
            Logger.Trace ("[SaveDocumentReferenceRequestPayload:SaveDocumentReferenceRequestPayload]");

            location = 1;
            description = "Violation photo";
            label = "";
            GPS = new GPSDataObject (true);
        }
    }
}
