/*
 * Defines the request, response and service types of the lot service's listDropLotsBySession call.
 * The request payload carries only a session ID, and the response payload lists drop lots, each an
 * ID and a description. The service type adds nothing to RangerLotService but its method URL
 * segment.
 */
using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListDropLotsBySession
{
  /// <summary>
  /// Lists the lots the session's tow company drops towed vehicles at (the towJobLotID of a dropped status).
  /// </summary>
  public class ListDropLotsBySessionRequest : RangerRequest<ListDropLotsBySessionRequestPayload>
  {
    /// <summary>
    /// Exposes the inherited Payload under the name req; with no setter, it reads the same object
    /// Payload holds.
    /// </summary>
    public ListDropLotsBySessionRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class ListDropLotsBySessionRequestPayload : RangerRequestPayload
  {
    public long SessionID { get; set; }
    public ListDropLotsBySessionRequestPayload() : base()
    {

    }
  }

  public class ListDropLotsBySessionResponse : RangerResponse<ListDropLotsBySessionResponsePayload>
  {
  }

  public class ListDropLotsBySessionResponsePayload : RangerResponsePayload
  {
    public List<DropLotDataObject> DropLots { get; set; }
  }

  public class DropLotDataObject : BaseJsonObject
  {
    public long ID { get; set; }
    public string Description { get; set; }
  }

  public class ListDropLotsBySessionService : RangerLotService
  {
    protected const string METHOD_URL_SEGMENT = "listDropLotsBySession";

    public ListDropLotsBySessionService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
