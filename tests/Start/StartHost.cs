using System;
using System.IO;
using System.Linq;
using AndroidHost;
using Android.Runtime;
using Microsoft.AspNetCore.Builder;
using QuameFen.RalvoBex.Droid.App;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.WebServices.Common;
using TinyIoC;

namespace QuameFen.Tests.Start
{
    /// <summary>
    /// For the start tests: the back-end replacement on fresh seed data and a temporary device
    /// folder; Boot() runs the app through the host from its Application, as a new process would.
    /// </summary>
    public sealed class StartHost : IDisposable
    {
        private readonly string previousUrl = Environment.GetEnvironmentVariable(RangerService.BASE_URL_VARIABLE);
        private readonly string previousHome = Environment.GetEnvironmentVariable("ANDROID_HOST_HOME");
        private readonly OutboxBackgroundModel previousOutbox;
        private readonly WebApplication server;

        public string Home { get; } = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
        public string Url { get; }

        /// <summary>The back end's data, to read what a job stored.</summary>
        public QuameFen.Stubs.Server.BackEnd BackEnd => (QuameFen.Stubs.Server.BackEnd)server.Services.GetService(typeof(QuameFen.Stubs.Server.BackEnd));

        public StartHost()
        {
            TinyIoCContainer.Current.TryResolve(out previousOutbox);
            server = QuameFen.Stubs.Server.Program.Start("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"));
            Url = server.Urls.First().TrimEnd('/') + "/pp/";
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, Url);
            Environment.SetEnvironmentVariable("ANDROID_HOST_HOME", Home);
        }

        /// <summary>Starts the app on the device folder; a second Boot is a new start of the same device.</summary>
        public HostSession Boot() => HostSession.Start(Home, typeof(RalvoBexApplication).Assembly);

        public static string TopActivity => HostDevice.TopActivity?.GetType().Name;

        public static string LogIn(HostSession host, string username, string password)
        {
            host.Act("type ranger_login_username " + username);
            host.Act("type ranger_login_password " + password);
            return host.Act("tap ranger_login_button");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, previousUrl);
            Environment.SetEnvironmentVariable("ANDROID_HOST_HOME", previousHome);
            if (previousOutbox != null) TinyIoCContainer.Current.Register<OutboxBackgroundModel>(previousOutbox);
            server.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)server).Dispose();
            BririDex.Shared.Core.Database.DatabaseManager.Current?.Connection.CloseAsync().GetAwaiter().GetResult();
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }
}
