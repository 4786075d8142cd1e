/*
 * Request body holding one long ID, which the constructor sets to 0 until a caller assigns it.
 */
using QuameFen.Shared.Common;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAllowListByLot
{
    public class ListAllowListByLotRequestPayload : RangerRequestPayload
    {
        public long ID { get; set; }

        public ListAllowListByLotRequestPayload()
        {
            this.ID = 0;
        }
    }
}
