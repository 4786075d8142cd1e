/*
 * Response body holding Platelist, the allow-list rows that LicensePlateModel converts and
 * bulk-inserts into the local store for the lot.
 */
using System.Collections.Generic;

using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActiveAllowListByLot
{
    public class ListActiveAllowListByLotResponsePayload : RangerResponsePayload
	{
		public List<AllowListDataObject> Platelist { get; set; }
	}
}
