using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.GetPatrolJobByID
{
  /// <summary>
  /// Fetches one patrol job (after the host said it was assigned, updated or unassigned).
  /// </summary>
  public class GetPatrolJobByIDRequest : RangerRequest<GetPatrolJobByIDRequestPayload>
  {
    /// <summary>
    /// Lowercase alias for Payload, so the same object is reachable under the name "req".
    /// </summary>
    public GetPatrolJobByIDRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class GetPatrolJobByIDRequestPayload : RangerRequestPayload
  {
    public long ID { get; set; }
    public GetPatrolJobByIDRequestPayload() : base()
    {
      this.ID = 0;
    }
  }

  public class GetPatrolJobByIDResponse : RangerResponse<GetPatrolJobByIDResponsePayload>
  {
  }

  public class GetPatrolJobByIDResponsePayload : RangerResponsePayload
  {
    /// <summary>
    /// The job asked for, as a list of one.
    /// </summary>
    public List<PatrolJobDataObject> PatrolJobs { get; set; }
  }

  public class GetPatrolJobByIDService : RangerPatrolJobService
  {
    protected const string METHOD_URL_SEGMENT = "getPatrolJobByID";

    public GetPatrolJobByIDService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
