/*
 * Response payload for the save call, holding a ViolationContextDataObject and a list of display
 * strings. The constructor creates neither, so both stay null unless the response supplies them.
 */
using System.Collections.Generic;

using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Save
{
    public class SaveResponsePayload : RangerResponsePayload
    {
        public ViolationContextDataObject Context { get; set; }
        public List<string> Display { get; set; }

        public SaveResponsePayload ()
        {
            Logger.Trace ("[SaveResponsePayload:SaveResponsePayload]");
        }
    }
}
