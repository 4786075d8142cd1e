/*
 * Empty response body: an autoAssign reply carries only the members of RangerResponsePayload.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.AutoAssign
{
    public class AutoAssignResponsePayload : RangerResponsePayload
    {
    }
}
