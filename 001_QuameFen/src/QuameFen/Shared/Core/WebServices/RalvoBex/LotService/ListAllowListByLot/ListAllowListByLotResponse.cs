/*
 * Binds the shared response envelope to ListAllowListByLotResponsePayload and adds no members.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAllowListByLot
{
    public class ListAllowListByLotResponse : RangerResponse<ListAllowListByLotResponsePayload>
    {
    }
}
