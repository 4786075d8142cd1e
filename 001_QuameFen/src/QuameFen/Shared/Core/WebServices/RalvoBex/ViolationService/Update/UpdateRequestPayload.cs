/*
 * Request payload for updating a violation's vehicle, space, notes, case number and tow flags.
 * Unlike the save payload, it has no session, user or status fields, and its violationID is a
 * plain long, so it starts at zero rather than null. The constructor creates GPS with a true
 * argument.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Update
{
    public class UpdateRequestPayload : RangerRequestPayload
    {
        public long violationID { get; set; }
        public string vehicleYear { get; set; }
        public string vehicleColor { get; set; }
        public string vehicleMake { get; set; }
        public string vehicleModel { get; set; }
        public string vin { get; set; }
        public string license { get; set; }
        public string licenseState { get; set; }
        public string space { get; set; }
        public string driverNotes { get; set; }
        public string caseNumber { get; set; }
        public GPSDataObject GPS { get; set; }
        public bool isTowNow { get; set; }
        public bool warningTaggedFlag { get; set; }
        
        public UpdateRequestPayload()
        {
            Logger.Trace ("[UpdateRequestPayload:UpdateRequestPayload]");

            GPS = new GPSDataObject (true);
        }
    }
}
