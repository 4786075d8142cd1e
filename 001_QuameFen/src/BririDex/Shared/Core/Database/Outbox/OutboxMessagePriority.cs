/*
 * Ranks outbox messages; High has the smallest value and Low the largest.
 */
namespace BririDex.Shared.Core.Database.Outbox
{
    public enum OutboxMessagePriority
    {
        High = 10,
        Normal = 20,
        Low = 30,
    }
}
