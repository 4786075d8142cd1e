using System.IO;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Tests.Models;
using Xunit;

namespace QuameFen.Tests.Violations
{
    // In the back end's collection, on the database and back end of tests/Models.
    [Collection("BackEnd")]
    public class ViolationModelTests : IClassFixture<ModelsDatabase>, IClassFixture<ViolationsDevice>
    {
        private readonly ModelsDatabase database;
        private readonly ViolationsDevice device;

        public ViolationModelTests(ModelsDatabase database, ViolationsDevice device)
        {
            this.database = database;
            this.device = device;
            _ = device.Uploader;
        }

        /// <summary>
        /// Logs in and opens lot 2001 (Bayview North Lot), as the violation screens do.
        /// </summary>
        private static async Task OpenLot()
        {
            await ModelsDatabase.LogIn();
            Assert.True(await new PatrolModel().SetSelectedPatrolAndLot(2001));
        }

        private static async Task<bool> Create(string license) =>
            (await new ViolationModel().CreateViolation("2019", "Blue", "Honda", "Civic", license, "VA", "", 71, "No Permit", "A4", false, false, "blocking")).Success;

        /// <summary>
        /// A violation sent to the host and fetched back with its server ID, as the list refresh brings it.
        /// </summary>
        private async Task<Violation> CreateOnServer(string license)
        {
            Assert.True(await Create(license));
            Assert.True(await database.Outbox.SendPendingMessages());
            Assert.True((await new ViolationModel().ExecuteListDeviceConfigBySessionAndLot(2001)).Success);
            var violation = await ViolationsDevice.Stored(license);
            Assert.True(violation.ViolationID > 0);
            return violation;
        }

        [Fact]
        public async Task A_duplicate_the_host_already_has_is_taken_as_sent()
        {
            await OpenLot();
            await CreateOnServer("DUP7003");

            Assert.True(await Create("DUP7003"));
            Assert.True(await database.Outbox.SendPendingMessages());

            Assert.Equal(0, await database.Outbox.GetPendingMessageCount());
            Assert.True((await new ViolationModel().ExecuteListDeviceConfigBySessionAndLot(2001)).Success);
            var stored = await TinyIoC.TinyIoCContainer.Current.Resolve<ViolationDataModel>().QueryViolationsByLot(2001);
            Assert.Single(stored, v => v.License == "DUP7003" && v.ViolationID > 0);
        }

        [Fact]
        public async Task A_save_the_host_disallows_is_removed_from_the_device_with_its_pictures()
        {
            await OpenLot();

            // RES1001 holds a resident permit on the lot; made with a picture while the server is out of reach.
            Violation offline = null;
            await ModelsDatabase.Offline(async () =>
            {
                Assert.True(await Create("RES1001"));
                offline = await ViolationsDevice.Stored("RES1001");
                device.SavePicture(offline.OfflineID, "PhotoViolation_1.jpg");
            });
            Assert.True(await database.Outbox.SendPendingMessages());

            Assert.Null(await ViolationsDevice.Stored("RES1001"));
            Assert.False(Directory.Exists(Path.Combine(device.UploadFolderName, offline.OfflineID)));
            Assert.Contains("Violation not Created", device.Alerts);
            Assert.Equal(0, await database.Outbox.GetPendingMessageCount());
        }

        [Fact]
        public async Task Pictures_wait_while_there_is_no_session()
        {
            await OpenLot();
            var violation = await CreateOnServer("NOS7005");
            await new SessionModel().Logout();
            string picture = device.SavePicture(violation.ViolationID.ToString(), "PhotoViolation_1.jpg");

            Assert.False(await device.Uploader.UploadPendingFiles());
            Assert.True(File.Exists(picture));
            // Left there, it would go at the next test's login, once for each uploader this process has started.
            File.Delete(picture);
        }
    }
}
