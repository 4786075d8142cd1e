/*
 * Request payload carrying a new status for a violation as a plain string, along with its time,
 * the user name, driver notes and GPS. The constructor creates GPS with a true argument, so GPS is
 * set on every new instance.
 */
using System;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveStatus
{
    public class SaveStatusRequestPayload : RangerRequestPayload
    {
        public long violationID { get; set; }
        public long sessionID { get; set; }
        public string username { get; set; }
        public string status { get; set; }
        public DateTime statusTime { get; set; }
        public string driverNotes { get; set; }
        public GPSDataObject GPS { get; set; }

        
        public SaveStatusRequestPayload()
        {
            Logger.Trace ("[SaveStatusRequestPayload:SaveStatusRequestPayload]");

            GPS = new GPSDataObject (true);
        }
    }
}
