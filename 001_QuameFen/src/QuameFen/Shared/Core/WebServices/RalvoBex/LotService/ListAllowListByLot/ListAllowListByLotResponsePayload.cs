/*
 * Response body whose Platelist carries AllowListDataObject entries; nothing here creates the
 * list, so it stays null until assigned.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using System.Collections.Generic;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAllowListByLot
{
    public class ListAllowListByLotResponsePayload : RangerResponsePayload
    {
        public List<AllowListDataObject> Platelist { get; set; }
    }
}
