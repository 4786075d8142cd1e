/*
 * Adds no members to SaveDocumentReferenceRequestPayload; its parameterless constructor only calls
 * the base constructor, so instances carry the same data.
 */
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveDocumentReference;

namespace QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages
{
	public class ViolationSaveDocumentReferenceOutboxMessage : SaveDocumentReferenceRequestPayload
    {
		public ViolationSaveDocumentReferenceOutboxMessage() : base()
		{
		}
	}
}
