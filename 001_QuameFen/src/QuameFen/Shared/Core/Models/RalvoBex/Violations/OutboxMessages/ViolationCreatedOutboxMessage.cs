/*
 * Adds no members to SaveRequestPayload; its parameterless constructor only calls the base
 * constructor.
 */
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Save;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages
{
	public class ViolationCreatedOutboxMessage : SaveRequestPayload
    {
		public ViolationCreatedOutboxMessage() : base()
		{

		}
	}
}
