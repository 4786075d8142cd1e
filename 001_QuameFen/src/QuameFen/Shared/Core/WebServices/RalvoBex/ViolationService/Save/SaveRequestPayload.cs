/*
 * Request payload for saving a violation with its vehicle, location and status details. The
 * nullable violationID, companyID, vehicleID and statusTime may be left null, whereas the plain
 * long and bool fields default to zero and false. The constructor only creates a GPSDataObject
 * with a true argument, so GPS is set on a new instance while every other field keeps its default
 * value.
 */
using System;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Save
{
    public class SaveRequestPayload : RangerRequestPayload
    {
        public long? violationID { get; set; }
        public long violationTypeID { get; set; }
        public long patrolJobID { get; set; }
        public long? companyID { get; set; }
        public long companyLotID { get; set; }
        public long? vehicleID { get; set; }
        public long sessionID { get; set; }
        public string username { get; set; }
        public string space { get; set; }
        public DateTime? statusTime { get; set; }
        public string category { get; set; }
        public string driverNotes { get; set; }
        public string clientToken { get; set; }
        public GPSDataObject GPS { get; set; }
        public string vehicleYear { get; set; }
        public string vehicleColor { get; set; }
        public string vehicleMake { get; set; }
        public string vehicleModel { get; set; }
        public string vin { get; set; }
        public string license { get; set; }
        public string licenseState { get; set; }
        public bool isTowNow { get; set; }
        public bool warningTaggedFlag { get; set; }
        
        public SaveRequestPayload()
        {
            Logger.Trace ("[SaveRequestPayload:SaveRequestPayload]");

            GPS = new GPSDataObject (true);
        }
    }
}
