/*
 * Lists the SignalR manager request kinds; Unknown is the zero default.
 */
namespace BririDex.Shared.Core.Communication.SignalR.Requests
{
    public enum SignalRManagerRequestType
    {
        Unknown,
        Connect,
        Disconnect,
        Reset,
        Send,
        CheckAutoReconnect,
    }
}
