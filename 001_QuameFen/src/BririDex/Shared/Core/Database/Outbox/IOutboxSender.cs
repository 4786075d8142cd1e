/*
 * Contract for sending one outbox message, reporting success as an awaited boolean.
 */
using System.Threading.Tasks;

namespace BririDex.Shared.Core.Database.Outbox
{
    public interface IOutboxSender
    {
        Task<bool> SendMessage(OutboxMessage oOutboxMessage);
    }
}
