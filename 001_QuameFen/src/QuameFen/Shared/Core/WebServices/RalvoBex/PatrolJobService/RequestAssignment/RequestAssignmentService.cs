using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.RequestAssignment
{
  /// <summary>
  /// Asks the host to assign the session's user to patrol a lot, or every lot of its property.
  /// </summary>
  public class RequestAssignmentRequest : RangerRequest<RequestAssignmentRequestPayload>
  {
    /// <summary>
    /// Lowercase alias for Payload, so the same object is reachable under the name "req".
    /// </summary>
    public RequestAssignmentRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class RequestAssignmentRequestPayload : RangerRequestPayload
  {
    public long SessionID { get; set; }
    public long companyLotID { get; set; }
    public bool allLotsForProperty { get; set; }
    public GPSDataObject GPS { get; set; }
    public RequestAssignmentRequestPayload() : base()
    {
      this.GPS = new GPSDataObject(true);
    }
  }

  public class RequestAssignmentResponse : RangerResponse<RequestAssignmentResponsePayload>
  {
  }

  public class RequestAssignmentResponsePayload : RangerResponsePayload
  {
    /// <summary>
    /// The jobs now assigned by this request.
    /// </summary>
    public List<PatrolJobDataObject> PatrolJobs { get; set; }
  }

  public class RequestAssignmentService : RangerPatrolJobService
  {
    protected const string METHOD_URL_SEGMENT = "requestAssignment";

    public RequestAssignmentService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
