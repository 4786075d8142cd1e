/*
 * Describes the autoAssign call of the patrol-job service: the constructor copies the autoAssign
 * constant into the inherited MethodUrlSegment, giving each instance that method name for its
 * RangerPatrolJobService base.
 */
using System.Net.Http;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.AutoAssign;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.AutoAssign
{
    public class AutoAssignService : RangerPatrolJobService
    {
        protected const string METHOD_URL_SEGMENT = "autoAssign";

        public AutoAssignService()
        {
            this.MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
