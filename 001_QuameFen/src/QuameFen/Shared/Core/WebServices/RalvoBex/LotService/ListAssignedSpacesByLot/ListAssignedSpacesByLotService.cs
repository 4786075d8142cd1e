/*
 * Defines the request, response and service for listing a lot's assigned spaces: the payload
 * travels under "req", the reply's payload arrives under "d", and the service names its method for
 * GetUrl.
 */
using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAssignedSpacesByLot
{
  /// <summary>
  /// Lists the spaces assigned on a lot and who holds them. ID is the server lot id, as for the allow-list calls.
  /// </summary>
  public class ListAssignedSpacesByLotRequest : RangerRequest<ListAssignedSpacesByLotRequestPayload>
  {
    /// <summary>
    /// Lowercase alias for Payload, so the same object is reachable under the name "req".
    /// </summary>
    public ListAssignedSpacesByLotRequestPayload req
    {
      // Payload is JsonIgnore, so this getter is how the payload reaches the wire.
      get { return this.Payload; }
    }
  }

  public class ListAssignedSpacesByLotRequestPayload : RangerRequestPayload
  {
    public long ID { get; set; }
    public ListAssignedSpacesByLotRequestPayload() : base()
    {
      // Starts at 0, unlike the -1 GetPlateStatus uses for no lot, so the caller sets the server
      // lot id before sending.
      this.ID = 0;
    }
  }

  public class ListAssignedSpacesByLotResponse : RangerResponse<ListAssignedSpacesByLotResponsePayload>
  {
  }

  public class ListAssignedSpacesByLotResponsePayload : RangerResponsePayload
  {
    /// <summary>
    /// Stays null when the reply carries no AssignedSpaces field.
    /// </summary>
    public List<AssignedSpaceDataObject> AssignedSpaces { get; set; }
  }

  public class AssignedSpaceDataObject : BaseJsonObject
  {
    public long AssignedSpaceID { get; set; }
    public long LotID { get; set; }
    public long CompanyLotID { get; set; }
    public string Space { get; set; }
    public string License { get; set; }
    public string LicenseState { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Address1 { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public bool GuestFlag { get; set; }
    /// <summary>
    /// Null when the reply gives no date for the space.
    /// </summary>
    public DateTime? SpaceExpirationDate { get; set; }
    public DateTime? PlateExpirationDate { get; set; }
  }

  public class ListAssignedSpacesByLotService : RangerLotService
  {
    protected const string METHOD_URL_SEGMENT = "listAssignedSpacesByLot";

    public ListAssignedSpacesByLotService()
    {
      // GetUrl appends this after ServiceUrlSegment; with a segment such as ".../LotService.asmx/"
      // the address ends in "LotService.asmx/listAssignedSpacesByLot".
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
