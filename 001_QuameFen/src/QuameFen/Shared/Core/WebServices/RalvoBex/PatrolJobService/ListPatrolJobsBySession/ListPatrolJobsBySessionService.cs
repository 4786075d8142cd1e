/*
 * Defines the request, response and service types of the patrol job service's
 * listPatrolJobsBySession call. The request payload carries the session ID, and the response
 * payload lists PatrolJobDataObject entries. The service type adds only its method URL segment to
 * RangerPatrolJobService.
 */
using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.ListPatrolJobsBySession
{
  /// <summary>
  /// Lists the patrol jobs assigned to the session's user.
  /// </summary>
  public class ListPatrolJobsBySessionRequest : RangerRequest<ListPatrolJobsBySessionRequestPayload>
  {
    /// <summary>
    /// Same object as Payload, under the name req; read-only.
    /// </summary>
    public ListPatrolJobsBySessionRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class ListPatrolJobsBySessionRequestPayload : RangerRequestPayload
  {
    public long SessionID { get; set; }
    public ListPatrolJobsBySessionRequestPayload() : base()
    {

    }
  }

  public class ListPatrolJobsBySessionResponse : RangerResponse<ListPatrolJobsBySessionResponsePayload>
  {
  }

  public class ListPatrolJobsBySessionResponsePayload : RangerResponsePayload
  {
    /// <summary>
    /// Uses the same PatrolJobDataObject type as the cancellation and status responses.
    /// </summary>
    public List<PatrolJobDataObject> PatrolJobs { get; set; }
  }

  public class ListPatrolJobsBySessionService : RangerPatrolJobService
  {
    protected const string METHOD_URL_SEGMENT = "listPatrolJobsBySession";

    public ListPatrolJobsBySessionService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
