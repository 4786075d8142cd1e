/*
 * Describes the listAllowlistByLot call: the constructor copies that constant into the inherited
 * MethodUrlSegment, so each instance carries the method name for its RangerLotService base.
 */
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using System.Net.Http;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAllowListByLot
{
    public class ListAllowListByLotService : RangerLotService
    {
        protected const string METHOD_URL_SEGMENT = "listAllowlistByLot";

        public ListAllowListByLotService()
        {
            this.MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
