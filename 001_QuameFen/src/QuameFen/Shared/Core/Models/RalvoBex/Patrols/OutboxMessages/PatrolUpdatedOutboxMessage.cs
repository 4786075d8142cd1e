using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.GetPatrolJobByID;


namespace QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages
{
    /// <summary>
    /// Queued fetch of an assigned patrol the host has changed.
    /// </summary>
    public class PatrolUpdatedOutboxMessage : GetPatrolJobByIDRequestPayload
    {
        public PatrolUpdatedOutboxMessage() : base()
        {

        }
    }
}
