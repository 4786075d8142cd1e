/*
 * JSON data object holding the status ID and status time returned with a tow job status.
 */
using System;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus
{
    public class TowJobStatusStatusDataObject : BaseJsonObject
    {
        public long StatusID { get; set; }
        public DateTime StatusTime { get; set; }
    }
}
