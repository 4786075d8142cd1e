/*
 * Job events for messaging; only Selected besides Unknown.
 */
namespace QuameFen.Shared.Core.Messenger
{
    public enum JobEvent
    {
        Unknown,
        Selected
    }
}
