using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID;
using QuameFen.Tests.Start;
using QuameFen.Tests.WebServices;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.ViolationDetail
{
    /// <summary>
    /// For the violation detail tests: the start tests' server and device, a camera picture and a
    /// Dropbox account folder in the device folder; OpenMenu logs in as the seeded driver, brings a
    /// lot's violations from the server, selects one as a tap in the violations list does and opens
    /// the violation menu.
    /// </summary>
    public sealed class ViolationDetailHost : IDisposable
    {
        public const string Menu = "RalvoBex.Legacy.Droid.UI.ViolationDetail.CategoryActivity";

        // The seeded violation the office has made tow job 700001 (lot 2002, plate TOW6006).
        public const long TowLot = 2002, TowViolation = 100002;

        private readonly string previousDropboxRoot = Environment.GetEnvironmentVariable("DROPBOX_STANDIN_ROOT");

        public StartHost Device { get; } = new StartHost();

        public ViolationDetailHost()
        {
            Environment.SetEnvironmentVariable("DROPBOX_STANDIN_ROOT", Path.Combine(Device.Home, "dropbox"));
            Directory.CreateDirectory(Path.Combine(Device.Home, "camera"));
            File.WriteAllBytes(Path.Combine(Device.Home, "camera", "photo.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0xFF, 0xD9 });
        }

        public HostSession Boot() => Device.Boot();

        public static async Task<Violation> OpenMenu(HostSession host, long lotID = TowLot, string license = "TOW6006")
        {
            host.Act("location 36.8512 -76.2851");
            StartHost.LogIn(host, "driver1", "patrol123");
            Assert.True(await new PatrolModel().SetSelectedPatrolAndLot(lotID));
            Assert.True((await new ViolationModel().ExecuteListDeviceConfigBySessionAndLot(lotID)).Success);
            var violation = (await TinyIoCContainer.Current.Resolve<ViolationDataModel>().QueryViolationsByLot(lotID)).Single(v => v.License == license);
            Assert.True(await new ViolationModel().SetSelectedViolation(violation));
            host.Act("start " + Menu);
            return violation;
        }

        /// <summary>Opens the menu's row after the list's double-tap guard has passed.</summary>
        public static string Row(HostSession host, int row)
        {
            host.Act("wait 1");
            return host.Act("item viewList " + row);
        }

        /// <summary>Sends what the screens queued (pictures first) and gives the server's record of the violation.</summary>
        public static async Task<ViolationDataObject> OnServer(long violationID = TowViolation)
        {
            await TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>().UploadPendingFiles();
            await TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>().SendPendingMessages();
            var result = await BackEndFixture.Invoke<GetViolationByIDRequest, GetViolationByIDRequestPayload, GetViolationByIDResponse, GetViolationByIDResponsePayload, GetViolationByIDService>(
                new GetViolationByIDRequestPayload { ID = violationID });
            Assert.True(result.Success, result.ErrorMessage);
            return result.Result.Violations.Single();
        }

        /// <summary>The company's (10) files in the cloud replacement under a folder.</summary>
        public string[] CloudFiles(string remoteFolder)
        {
            string local = Path.Combine(Device.Home, "dropbox", "harbor-refresh-token") + remoteFolder.Replace('/', Path.DirectorySeparatorChar);
            return Directory.Exists(local) ? Directory.GetFiles(local).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
        }

        public void Dispose()
        {
            Device.Dispose();
            Environment.SetEnvironmentVariable("DROPBOX_STANDIN_ROOT", previousDropboxRoot);
        }
    }
}
