/*
 * Response payload of getViolationByID, holding the returned violations as a list of
 * ViolationDataObject. The constructor only writes a trace and leaves the list null.
 */
using System.Collections.Generic;

using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID
{
    public class GetViolationByIDResponsePayload : RangerResponsePayload
    {
        /// <summary>
        /// The violation asked for, as a list of one.
        /// </summary>
        public List<ViolationDataObject> Violations { get; set; }

        public GetViolationByIDResponsePayload ()
        {
            Logger.Trace ("[GetViolationByIDResponsePayload:GetViolationByIDResponsePayload]");
        }
    }
}
