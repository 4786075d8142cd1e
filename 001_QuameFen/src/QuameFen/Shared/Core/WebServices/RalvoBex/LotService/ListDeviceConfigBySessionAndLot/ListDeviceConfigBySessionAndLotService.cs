/*
 * Defines the request, reply and service types for the lot method listDeviceConfigBySessionAndLot,
 * which ServiceInvoker calls as a JSON POST. The payload goes out under "req" with the lot and
 * session IDs. The reply's "d" carries violation types, violations and opportunities.
 */
using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListDeviceConfigBySessionAndLot
{
  /// <summary>
  /// What a device needs for one lot: the violation types it offers (always a list, maybe empty) and its open violations and opportunities.
  /// </summary>
  public class ListDeviceConfigBySessionAndLotRequest : RangerRequest<ListDeviceConfigBySessionAndLotRequestPayload>
  {
    /// <summary>
    /// This is the only member that is serialised, since the base Payload is ignored.
    /// </summary>
    public ListDeviceConfigBySessionAndLotRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class ListDeviceConfigBySessionAndLotRequestPayload : RangerRequestPayload
  {
    public long companyLotID { get; set; }
    public long SessionID { get; set; }
    /// <summary>
    /// Nothing is set here, so both IDs go out as 0 unless the caller assigns them. GetPlateStatus,
    /// by contrast, defaults its lot to -1.
    /// </summary>
    public ListDeviceConfigBySessionAndLotRequestPayload() : base()
    {

    }
  }

  public class ListDeviceConfigBySessionAndLotResponse : RangerResponse<ListDeviceConfigBySessionAndLotResponsePayload>
  {
  }

  public class ListDeviceConfigBySessionAndLotResponsePayload : RangerResponsePayload
  {
    public List<ViolationTypeDataObject> ViolationTypes { get; set; }
    public List<ViolationDataObject> Violations { get; set; }
    public List<ViolationDataObject> Opportunities { get; set; }
  }

  public class ListDeviceConfigBySessionAndLotService : RangerLotService
  {
    protected const string METHOD_URL_SEGMENT = "listDeviceConfigBySessionAndLot";

    public ListDeviceConfigBySessionAndLotService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
