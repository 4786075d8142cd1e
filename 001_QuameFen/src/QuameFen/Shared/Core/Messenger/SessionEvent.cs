/*
 * Session events for messaging: login and logout besides Unknown.
 */
namespace QuameFen.Shared.Core.Messenger
{
    public enum SessionEvent
    {
        Unknown,
        Login,
        Logout
    }
}
