/*
 * Adds no members to ValidateRequestPayload; its parameterless constructor only calls the base
 * constructor.
 */
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Validate;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages
{
    public class ViolationValidateOutboxMessage : ValidateRequestPayload
    {
		public ViolationValidateOutboxMessage() : base()
		{

		}
	}
}
