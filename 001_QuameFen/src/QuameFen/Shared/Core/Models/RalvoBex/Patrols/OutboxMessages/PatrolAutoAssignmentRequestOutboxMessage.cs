/*
 * Reuses the auto-assign request payload unchanged as an outbox message type, adding no members of
 * its own.
 */
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.AutoAssign;


namespace QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages
{
    public class PatrolAutoAssignmentRequestOutboxMessage : AutoAssignRequestPayload
    {
        public PatrolAutoAssignmentRequestOutboxMessage() : base()
        {

        }
    }
}
