/*
 * Defines the request, response and service types of the lot service's listLotsBySession call. The
 * request payload carries the session ID. The response payload lists lots, each with its IDs,
 * names, notes, physical address and coordinates, garage clearance, security flags, and two
 * summary counts with the time they were taken. The service type adds only its method URL segment
 * to RangerLotService.
 */
using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListLotsBySession
{
  /// <summary>
  /// Lists the lots of the session's company with their position, details and summary counts.
  /// </summary>
  public class ListLotsBySessionRequest : RangerRequest<ListLotsBySessionRequestPayload>
  {
    public ListLotsBySessionRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class ListLotsBySessionRequestPayload : RangerRequestPayload
  {
    /// <summary>
    /// Stays 0, the default of long, unless the caller sets it; the constructor does not touch it.
    /// </summary>
    public long SessionID { get; set; }
    public ListLotsBySessionRequestPayload() : base()
    {

    }
  }

  public class ListLotsBySessionResponse : RangerResponse<ListLotsBySessionResponsePayload>
  {
  }

  public class ListLotsBySessionResponsePayload : RangerResponsePayload
  {
    public List<LotDataObject> Lots { get; set; }
  }

  public class LotDataObject : BaseJsonObject
  {
    public long LotID { get; set; }
    public long CompanyLotID { get; set; }
    public long PropertyID { get; set; }
    public string Name { get; set; }
    public string PropertyName { get; set; }
    public string BusinessUnitName { get; set; }
    public string CorporationName { get; set; }
    public string Notes { get; set; }
    public string PhysicalAddress { get; set; }
    public string PhysicalAddress1 { get; set; }
    public string PhysicalCity { get; set; }
    public string PhysicalState { get; set; }
    public string PhysicalZip { get; set; }
    /// <summary>
    /// Nullable, so a lot with no coordinates can be told apart from one at latitude or longitude
    /// zero.
    /// </summary>
    public double? PhysicalLatitude { get; set; }
    public double? PhysicalLongitude { get; set; }
    public bool ParkingGarageFlag { get; set; }
    /// <summary>
    /// Clearance is split into feet and inches, each nullable; for example 6 and 8 stand for 6 ft 8
    /// in.
    /// </summary>
    public int? ParkingGarageHeightFeet { get; set; }
    public int? ParkingGarageHeightInches { get; set; }
    public bool PermitsRequiredFlag { get; set; }
    public bool LotSecurityFlag { get; set; }
    public bool CamerasFlag { get; set; }
    public bool GuardedFlag { get; set; }
    public bool GatedFlag { get; set; }
    public string GateCode { get; set; }
    public bool OtherSecurityFlag { get; set; }
    public long SummaryCountWaiting { get; set; }
    public long SummaryCountViolation { get; set; }
    /// <summary>
    /// Not nullable, unlike the coordinates, so it holds default(DateTime) until a value is set.
    /// </summary>
    public DateTime SummaryCountTimestamp { get; set; }
  }

  public class ListLotsBySessionService : RangerLotService
  {
    protected const string METHOD_URL_SEGMENT = "listLotsBySession";

    public ListLotsBySessionService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
