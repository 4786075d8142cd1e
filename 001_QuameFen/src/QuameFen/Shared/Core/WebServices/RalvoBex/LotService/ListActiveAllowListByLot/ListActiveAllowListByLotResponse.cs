/*
 * Typed response wrapper binding the active allow-list payload type to RangerResponse; it adds
 * nothing else.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActiveAllowListByLot
{
	public class ListActiveAllowListByLotResponse : RangerResponse<ListActiveAllowListByLotResponsePayload>
    {

	}
}
