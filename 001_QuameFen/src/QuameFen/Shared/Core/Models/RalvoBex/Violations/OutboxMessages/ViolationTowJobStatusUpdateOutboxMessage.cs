/*
 * Adds no members to HandleTowJobStatusRequestPayload; its parameterless constructor only calls
 * the base constructor, so instances match it.
 */
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages
{
    public class ViolationTowJobStatusUpdateOutboxMessage : HandleTowJobStatusRequestPayload
    {
		public ViolationTowJobStatusUpdateOutboxMessage() : base()
		{

		}
	}
}
