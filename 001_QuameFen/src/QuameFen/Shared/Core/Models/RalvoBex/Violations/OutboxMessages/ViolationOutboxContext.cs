/*
 * Holds the ID of one violation and carries no other state or behaviour.
 */
namespace QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages
{
	public class ViolationOutboxContext
	{
		public ViolationOutboxContext()
		{ }

		public long ViolationID { get; set; }
	}
}
