using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.GetPatrolJobByID;


namespace QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages
{
    /// <summary>
    /// Queued fetch of a patrol the host has newly assigned to this driver.
    /// </summary>
    public class PatrolAssignedOutboxMessage : GetPatrolJobByIDRequestPayload
    {
        public PatrolAssignedOutboxMessage() : base()
        {

        }
    }
}
