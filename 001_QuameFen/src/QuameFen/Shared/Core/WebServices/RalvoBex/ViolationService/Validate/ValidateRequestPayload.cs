/*
 * Request payload for validating a violation, with session and violation IDs, a validation time
 * and GPS. The constructor creates GPS with a true argument and leaves the other fields at their
 * default values.
 */
using System;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Validate
{
    public class ValidateRequestPayload : RangerRequestPayload
    {
        public long SessionID { get; set; }
        public long ViolationID { get; set; }
        public DateTime ValidationTime { get; set; }
        public GPSDataObject GPS { get; set; }


        public ValidateRequestPayload()
        {
            Logger.Trace ("[ValidateRequestPayload:ValidateRequestPayload]");

            GPS = new GPSDataObject (true);
        }
    }
}
