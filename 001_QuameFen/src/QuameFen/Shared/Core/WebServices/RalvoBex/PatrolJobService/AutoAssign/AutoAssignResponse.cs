/*
 * Binds the shared response envelope to AutoAssignResponsePayload without adding members.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.AutoAssign
{
    public class AutoAssignResponse : RangerResponse<AutoAssignResponsePayload>
    {
    }
}
