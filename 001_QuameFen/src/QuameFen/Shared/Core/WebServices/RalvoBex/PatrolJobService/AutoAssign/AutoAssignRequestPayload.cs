/*
 * Request body for an autoAssign call: a long SessionID set to 0, and a GPS object built with
 * GPSDataObject(true), so GPS is not null unless reassigned.
 */
using QuameFen.Shared.Common;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.AutoAssign
{
    public class AutoAssignRequestPayload : RangerRequestPayload
    {
        public long SessionID { get; set; }
        public GPSDataObject GPS { get; set; }


        public AutoAssignRequestPayload()
        {
            this.SessionID = 0;
            this.GPS = new GPSDataObject(true);
        }
    }
}
