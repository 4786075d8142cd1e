/*
 * Wraps a ListAllowListByLotRequestPayload in the shared RangerRequest envelope; req simply
 * returns the inherited Payload.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAllowListByLot
{
    public class ListAllowListByLotRequest : RangerRequest<ListAllowListByLotRequestPayload>
    {
        public ListAllowListByLotRequestPayload req
        {
            get { return this.Payload; }
        }
    }
}
