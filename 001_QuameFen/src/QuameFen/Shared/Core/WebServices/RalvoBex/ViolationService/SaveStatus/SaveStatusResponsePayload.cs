/*
 * Response payload for saveStatus, holding a violation context and a list of display strings. It
 * has the same shape as the save and update payloads, and the constructor leaves both members
 * null.
 */
using System.Collections.Generic;

using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveStatus
{
    public class SaveStatusResponsePayload : RangerResponsePayload
    {
        public ViolationContextDataObject Context { get; set; }
        public List<string> Display { get; set; }

        public SaveStatusResponsePayload ()
        {
            Logger.Trace ("[SaveStatusResponsePayload:SaveStatusResponsePayload]");
        }
    }
}
