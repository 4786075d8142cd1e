/*
 * Typed request wrapper for the active allow-list call; req exposes the base Payload under that
 * name.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActiveAllowListByLot
{
	public class ListActiveAllowListByLotRequest : RangerRequest<ListActiveAllowListByLotRequestPayload>
	{
		public  ListActiveAllowListByLotRequestPayload req { get { return Payload; } }
	}
}
