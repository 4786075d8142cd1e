using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AndroidHost;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID;
using QuameFen.Tests.Start;
using QuameFen.Tests.WebServices;
using TinyIoC;
using Newtonsoft.Json.Linq;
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
        public const string ViolationList = "RalvoBex.Legacy.Droid.UI.LotDetail.Violations.ViolationListActivity";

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

        /// <summary>
        /// Logs in, opens the lot's violations list (the lot selected as the lot menu selects it),
        /// refreshes it from the server and taps the violation's row.
        /// </summary>
        public static async Task OpenMenu(HostSession host, long lotID = TowLot, string license = "TOW6006")
        {
            host.Act("location 36.8512 -76.2851");
            StartHost.LogIn(host, "driver1", "patrol123");
            await OpenFromList(host, lotID, license);
        }

        public static async Task OpenFromList(HostSession host, long lotID = TowLot, string license = "TOW6006")
        {
            Assert.True(await new PatrolModel().SetSelectedPatrolAndLot(lotID));
            host.Act("start " + ViolationList);
            host.Act("menu outr_shared_common_list_action_refresh");
            var screen = host.Act("wait 1");
            // A row's text runs over two lines: the vehicle, then "Plate: ...".
            var row = Regex.Match(screen, @"\[(\d+)\] [^\[]*Plate: " + license + " ");
            Assert.True(row.Success, screen);
            host.Act("item ranger_pp_lotdetail_violations_list_list " + row.Groups[1].Value);
            Assert.Equal("CategoryActivity", StartHost.TopActivity);
        }

        /// <summary>Opens the menu's row (a second tap on the menu within a second is taken for a double tap: wait first).</summary>
        public static string Row(HostSession host, int row) => host.Act("item viewList " + row);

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

        /// <summary>The server's own row of the violation (fields its replies leave out).</summary>
        public JObject ServerRow(long violationID = TowViolation) =>
            Device.BackEnd.Rows("violations").Single(v => (long)v["violationID"] == violationID);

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
