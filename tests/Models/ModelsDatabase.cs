using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BririDex.Shared.Core.Database;
using Microsoft.AspNetCore.Builder;
using BririDex.Shared.Core.Database.Outbox;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Core.WebServices.Common;
using TinyIoC;

namespace QuameFen.Tests.Models
{
    /// <summary>
    /// For one test class: a temporary database and a back-end replacement of its own on fresh
    /// seed data (the services point at it while the class runs), with the outbox and its patrol
    /// senders registered as RalvoBexApplication registers them.
    /// </summary>
    public sealed class ModelsDatabase : IDisposable
    {
        // One outbox for the process, as in the app: a second one would send the same rows.
        private static readonly Lazy<OutboxBackgroundModel> SharedOutbox = new Lazy<OutboxBackgroundModel>(() =>
        {
            var outbox = new OutboxBackgroundModel { RetryInterval = TimeSpan.FromMinutes(10), IdleInterval = TimeSpan.FromMinutes(10) };
            TinyIoCContainer.Current.Register<OutboxBackgroundModel>(outbox);
            foreach (var type in new[] { typeof(PatrolAssignedOutboxMessage), typeof(PatrolUpdatedOutboxMessage), typeof(PatrolUnassignedOutboxMessage),
                typeof(PatrolStatusUpdateOutboxMessage), typeof(PatrolAssignmentRequestOutboxMessage), typeof(PatrolAutoAssignmentRequestOutboxMessage) })
            {
                TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>(type.FullName);
            }
            return outbox;
        });

        private readonly string folder = Path.Combine(Path.GetTempPath(), "models-" + Guid.NewGuid().ToString("N"));
        private readonly string previousUrl = Environment.GetEnvironmentVariable(RangerService.BASE_URL_VARIABLE);
        private readonly WebApplication server;

        public ModelsDatabase()
        {
            Android.Runtime.HostDevice.Boot(folder, null);
            Android.Runtime.HostDevice.UseDefaultApplication();
            TinyIoCContainer.Current.Register(new DatabaseManager("RalvoBex"));
            server = QuameFen.Stubs.Server.Program.Start("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"));
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, server.Urls.First().TrimEnd('/') + "/pp/");
        }

        public OutboxBackgroundModel Outbox => SharedOutbox.Value;

        public static async Task LogIn()
        {
            var result = await new SessionModel().Login("driver1", "patrol123", SessionClientType.RalvoBex);
            if (!result.Success) throw new InvalidOperationException("login failed: " + result);
        }

        /// <summary>
        /// Runs the body with the services pointed at an address where nothing listens.
        /// </summary>
        public static async Task Offline(Func<Task> body)
        {
            string url = Environment.GetEnvironmentVariable(RangerService.BASE_URL_VARIABLE);
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, "http://127.0.0.1:9/pp/");
            try { await body(); }
            finally { Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, url); }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, previousUrl);
            server.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)server).Dispose();
            DatabaseManager.Current.Connection.CloseAsync().GetAwaiter().GetResult();
            Directory.Delete(folder, true);
        }
    }
}
