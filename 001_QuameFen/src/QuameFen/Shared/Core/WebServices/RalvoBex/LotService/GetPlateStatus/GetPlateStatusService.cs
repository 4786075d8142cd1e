using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.GetPlateStatus
{
  /// <summary>
  /// Looks a plate up on a lot: whether it holds a valid permit or guest permit there, or was warned there before. companyLotID is -1 when no lot is selected.
  /// </summary>
  public class GetPlateStatusRequest : RangerRequest<GetPlateStatusRequestPayload>
  {
    /// <summary>
    /// Lowercase alias for Payload, so the same object is reachable under the name "req".
    /// </summary>
    public GetPlateStatusRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class GetPlateStatusRequestPayload : RangerRequestPayload
  {
    public long companyLotID { get; set; }
    public string license { get; set; }
    public string licenseState { get; set; }
    public GPSDataObject GPS { get; set; }
    public GetPlateStatusRequestPayload() : base()
    {
      this.companyLotID = -1;
      this.GPS = new GPSDataObject(true);
    }
  }

  public class GetPlateStatusResponse : RangerResponse<GetPlateStatusResponsePayload>
  {
  }

  public class GetPlateStatusResponsePayload : RangerResponsePayload
  {
    /// <summary>
    /// The plate as the host read it (upper case, without spaces).
    /// </summary>
    public PlateStatusContextDataObject Context { get; set; }
    public PlateStatusResultsDataObject Results { get; set; }
  }

  public class PlateStatusContextDataObject : BaseJsonObject
  {
    public long CompanyLotID { get; set; }
    public string License { get; set; }
    public string LicenseState { get; set; }
  }

  public class PlateStatusResultsDataObject : BaseJsonObject
  {
    public bool ValidPermit { get; set; }
    public bool ValidGuestPermit { get; set; }
    public bool WarningFlag { get; set; }
    public string StatusSummary { get; set; }
    public string StatusDescription { get; set; }
  }

  public class GetPlateStatusService : RangerLotService
  {
    protected const string METHOD_URL_SEGMENT = "getPlateStatus";

    public GetPlateStatusService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
