/*
 * Kinds of SignalR messages: acknowledgement, ping, and RalvoBex lot, job, violation and
 * notification updates; Unknown is the zero default.
 */
namespace QuameFen.Shared.Core.Communication.SignalR.Messages
{
    public enum SignalRMessageType
    {
        Unknown,

        Ack,

        RalvoBexTowCompanyLotsUpdated,
        RalvoBexSpotterJobAssigned,
        RalvoBexSpotterJobUnassigned,
        RalvoBexSpotterJobUpdated,
        RalvoBexViolationUpdated,

        Ping,

        RalvoBexSpotterNotification
    }
}
