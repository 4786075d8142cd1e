/*
 * Request body carrying the lot ID to list; ID stays 0 until LicensePlateModel sets it from the
 * resolved lot.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActiveAllowListByLot
{
    public class ListActiveAllowListByLotRequestPayload : RangerRequestPayload
    {
        public long ID { get; set; }

        public ListActiveAllowListByLotRequestPayload()
        {
            ID = 0;
        }
    }
}
