using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveSupplementalData;

namespace QuameFen.Shared.Core.Models.RalvoBex.LprAssistant.OutboxMessages
{
    /// <summary>
    /// Queued request saving what the LPR assistant collected.
    /// </summary>
    public class SaveSupplementalDataOutboxMessage : SaveSupplementalDataRequestPayload
    {
        public SaveSupplementalDataOutboxMessage() : base()
        {

        }
    }
}
