/*
 * Adds no members to UpdateRequestPayload; its parameterless constructor only calls the base
 * constructor.
 */
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Update;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages
{
	public class ViolationDetailUpdateOutboxMessage : UpdateRequestPayload
	{
		public ViolationDetailUpdateOutboxMessage() : base()
		{
		}
	}
}
