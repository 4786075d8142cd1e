/*
 * Client kinds for a session, LotManager or RalvoBex; Unknown is zero.
 */
namespace QuameFen.Shared.Core.Models.Session
{
    public enum SessionClientType
    {
        Unknown,

        LotManager,
        RalvoBex,
    }
}
