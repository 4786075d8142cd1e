/*
 * Credential kinds for a session, driver or user; Unknown is zero.
 */
namespace QuameFen.Shared.Core.Models.Session
{
    public enum SessionCredentialsType
    {
        Unknown,
        Driver,
        User
    }
}
