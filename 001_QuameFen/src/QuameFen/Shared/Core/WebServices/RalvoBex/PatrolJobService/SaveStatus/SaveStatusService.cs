/*
 * Defines the request, response and service types of the patrol job service's saveStatus call. The
 * request payload carries the session, the patrol job, the new status code with its time, and a
 * GPS object; the response payload lists patrol jobs. The service type adds only its method URL
 * segment to RangerPatrolJobService.
 */
using System;
using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.Common;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.SaveStatus
{
  /// <summary>
  /// Records a new status of a patrol job.
  /// </summary>
  public class SaveStatusRequest : RangerRequest<SaveStatusRequestPayload>
  {
    public SaveStatusRequestPayload req
    {
      get { return this.Payload; }
    }
  }

  public class SaveStatusRequestPayload : RangerRequestPayload
  {
    public long SessionID { get; set; }
    public long patrolJobID { get; set; }
    public string status { get; set; }
    /// <summary>
    /// A plain DateTime, so it holds default(DateTime) unless the caller sets it.
    /// </summary>
    public DateTime statusTime { get; set; }
    public GPSDataObject GPS { get; set; }
    public SaveStatusRequestPayload() : base()
    {
      this.GPS = new GPSDataObject(true);
    }
  }

  public class SaveStatusResponse : RangerResponse<SaveStatusResponsePayload>
  {
  }

  public class SaveStatusResponsePayload : RangerResponsePayload
  {
    public List<PatrolJobDataObject> PatrolJobs { get; set; }
  }

  public class SaveStatusService : RangerPatrolJobService
  {
    protected const string METHOD_URL_SEGMENT = "saveStatus";

    public SaveStatusService()
    {
      this.MethodUrlSegment = METHOD_URL_SEGMENT;
    }
  }
}
