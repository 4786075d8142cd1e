/*
 * Request payload reporting a tow job status change for a violation. The tow job ID and lot ID are
 * nullable and may be null, while the fees, boot ID and ticket number are plain strings. The
 * constructor creates a GPSDataObject with a true argument, so GPS is non-null on a newly built
 * instance while the other fields keep their defaults.
 */
using System;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus
{
    public class HandleTowJobStatusRequestPayload : RangerRequestPayload
    {
        public long sessionID { get; set; }
        public long violationID { get; set; }
        public long? towJobID { get; set; }
        public long towJobStatusID { get; set; }
        public DateTime towJobStatusTime { get; set; }
        public string towJobBootID { get; set; }
        public string towJobDroppedFee { get; set; }
        public string towJobUnbootedFee { get; set; }
        public long? towJobLotID { get; set; }
        public string towJobTicketNumber { get; set; }
        public string DriverNotes { get; set; }
        public GPSDataObject GPS { get; set; }
        
        public HandleTowJobStatusRequestPayload()
        {
            Logger.Trace ("[HandleTowJobStatusRequestPayload:HandleTowJobStatusRequestPayload]");

            GPS = new GPSDataObject (true);
        }
    }
}
