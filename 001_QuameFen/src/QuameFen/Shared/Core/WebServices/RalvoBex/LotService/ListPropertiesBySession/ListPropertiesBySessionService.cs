/*
 * Defines the request, response and service types of the lot service's listPropertiesBySession
 * call. The request payload carries the session ID, and the response payload lists properties,
 * each with an ID, a name and its corporation's name. The service type adds only its method URL
 * segment to RangerLotService.
 */
using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListPropertiesBySession
{
  /// <summary>
  /// Lists the properties of the session's company.
  /// </summary>
  public class ListPropertiesBySessionRequest : RangerRequest<ListPropertiesBySessionRequestPayload>
  {
    /// <summary>
    /// Same object as Payload, under the name req; there is no setter.
    /// </summary>
    public ListPropertiesBySessionRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class ListPropertiesBySessionRequestPayload : RangerRequestPayload
  {
    /// <summary>
    /// Stays 0, the default of long, when not set; the constructor does not set it.
    /// </summary>
    public long SessionID { get; set; }
    public ListPropertiesBySessionRequestPayload() : base()
    {

    }
  }

  public class ListPropertiesBySessionResponse : RangerResponse<ListPropertiesBySessionResponsePayload>
  {
  }

  public class ListPropertiesBySessionResponsePayload : RangerResponsePayload
  {
    public List<PropertyDataObject> Properties { get; set; }
  }

  public class PropertyDataObject : BaseJsonObject
  {
    public long PropertyID { get; set; }
    public string Name { get; set; }
    public string CorporationName { get; set; }
  }

  public class ListPropertiesBySessionService : RangerLotService
  {
    protected const string METHOD_URL_SEGMENT = "listPropertiesBySession";

    public ListPropertiesBySessionService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
