/*
 * Base of the patrol job services. Its constructor traces the call and sets the service URL
 * segment, which ends with a slash, for its subclasses to inherit.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.Common
{
    public class RangerPatrolJobService : RangerService
    {
        #region Constants

        protected const string SERVICE_URL_SEGMENT = "https://www.service.example/pp/patrolJobService.asmx/";

        #endregion

        public RangerPatrolJobService () : base ()
        {
            Logger.Trace ("[RangerPatrolJobService:RangerPatrolJobService]");

            ServiceUrlSegment = SERVICE_URL_SEGMENT;
        }
    }
}
