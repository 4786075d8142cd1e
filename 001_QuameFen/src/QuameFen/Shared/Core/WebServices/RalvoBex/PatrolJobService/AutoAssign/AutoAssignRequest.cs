/*
 * Wraps an AutoAssignRequestPayload in the shared RangerRequest envelope; req just returns the
 * inherited Payload.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.AutoAssign
{
    public class AutoAssignRequest : RangerRequest<AutoAssignRequestPayload>
    {
        public AutoAssignRequestPayload req
        {
            get { return this.Payload; }
        }
    }
}
