/*
 * Adds no members to SaveStatusRequestPayload; its parameterless constructor only calls the base
 * constructor, so instances match it.
 */
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveStatus;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages
{
    public class ViolationStatusUpdateOutboxMessage : SaveStatusRequestPayload
    {
		public ViolationStatusUpdateOutboxMessage() : base()
		{

		}
	}
}
