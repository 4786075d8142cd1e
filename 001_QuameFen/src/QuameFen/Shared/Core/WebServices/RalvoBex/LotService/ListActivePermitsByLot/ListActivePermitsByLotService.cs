/*
 * Defines the request and response shapes for listing active permits by lot, each wrapping its own
 * payload type in the generic Ranger request or response base. The service class only sets its
 * method URL segment, and the request payload adds a single ID field.
 */
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActivePermitsByLot
{
  public class ListActivePermitsByLotRequest : RangerRequest<ListActivePermitsByLotRequestPayload>
  {
    /// <summary>
    /// Read-only alias for the base class's Payload, so callers change the payload only through its
    /// own properties.
    /// </summary>
    public ListActivePermitsByLotRequestPayload req
	  {
		  get { return this.Payload; }
	  }

    public ListActivePermitsByLotRequest()
		  : base()
		{
    }
  }

  public class ListActivePermitsByLotRequestPayload : RangerRequestPayload
  {
    public long ID { get; set; }

    public ListActivePermitsByLotRequestPayload():base()
    {
      ID = 0;
    }
  }

  public class ListActivePermitsByLotResponse : RangerResponse<ListActivePermitsByLotResponsePayload>
  {
    public ListActivePermitsByLotResponse()
    : base()
    {
    }
  }

  public class ListActivePermitsByLotResponsePayload : RangerResponsePayload
  {
    /// <summary>
    /// The constructor does not set this list, so it stays null until assigned.
    /// </summary>
    public List<AllowListDataObject> Platelist { get; set; }

    public ListActivePermitsByLotResponsePayload() : base()
    {
    }
  }

  public class ListActivePermitsByLotService : RangerLotService
  {
    protected const string METHOD_URL_SEGMENT = "listActivePermitsByLot";

    public ListActivePermitsByLotService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
