/*
 * Selects the lot-service method for the active allow-list call by setting MethodUrlSegment in its
 * constructor.
 */
namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActiveAllowListByLot
{
	public class ListActiveAllowListByLotService : Common.RangerLotService
	{
		protected const string METHOD_URL_SEGMENT = "listActiveAllowlistByLot";

		public ListActiveAllowListByLotService() : base()
		{
			MethodUrlSegment = METHOD_URL_SEGMENT;
		}
	}
}
