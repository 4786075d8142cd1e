/*
 * Adds no members to GetViolationByIDRequestPayload; its parameterless constructor only calls the
 * base constructor, so instances match it.
 */
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages
{
    public class ViolationUpdatedOutboxMessage : GetViolationByIDRequestPayload
    {
		public ViolationUpdatedOutboxMessage() : base()
		{

		}
	}
}
