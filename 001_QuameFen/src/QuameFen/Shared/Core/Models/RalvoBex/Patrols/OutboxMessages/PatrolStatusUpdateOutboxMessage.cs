using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.SaveStatus;


namespace QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages
{
    /// <summary>
    /// Queued request saving a patrol's status.
    /// </summary>
    public class PatrolStatusUpdateOutboxMessage : SaveStatusRequestPayload
    {
        public PatrolStatusUpdateOutboxMessage() : base()
        {

        }
    }
}
