using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.RequestAssignment;


namespace QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages
{
    /// <summary>
    /// Queued request asking the host to assign a lot's patrol (or all the property's lots) to this driver.
    /// </summary>
    public class PatrolAssignmentRequestOutboxMessage : RequestAssignmentRequestPayload
    {
        public PatrolAssignmentRequestOutboxMessage() : base()
        {

        }
    }
}
