/*
 * Defines the request, response and service types of the patrol job service's requestCancellation
 * call. The request payload names a session and a patrol job and carries a GPS object, and the
 * response payload lists patrol jobs. The service type adds only its method URL segment to
 * RangerPatrolJobService.
 */
using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.RequestCancellation
{
  /// <summary>
  /// Asks the host to take the session's user off a patrol job.
  /// </summary>
  public class RequestCancellationRequest : RangerRequest<RequestCancellationRequestPayload>
  {
    public RequestCancellationRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class RequestCancellationRequestPayload : RangerRequestPayload
  {
    public long SessionID { get; set; }
    public long patrolJobID { get; set; }
    public GPSDataObject GPS { get; set; }
    public RequestCancellationRequestPayload() : base()
    {
      // Created in the constructor, so GPS is not null unless a caller sets it so.
      this.GPS = new GPSDataObject(true);
    }
  }

  public class RequestCancellationResponse : RangerResponse<RequestCancellationResponsePayload>
  {
  }

  public class RequestCancellationResponsePayload : RangerResponsePayload
  {
    public List<PatrolJobDataObject> PatrolJobs { get; set; }
  }

  public class RequestCancellationService : RangerPatrolJobService
  {
    protected const string METHOD_URL_SEGMENT = "requestCancellation";

    public RequestCancellationService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
