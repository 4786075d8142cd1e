using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.RequestCancellation;


namespace QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages
{
    /// <summary>
    /// Queued request asking the host to take a patrol back from this driver.
    /// </summary>
    public class PatrolUnassignedOutboxMessage : RequestCancellationRequestPayload
    {
        public PatrolUnassignedOutboxMessage() : base()
        {

        }
    }
}
