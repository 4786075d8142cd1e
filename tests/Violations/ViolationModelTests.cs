using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Communication.SignalR.Messages;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.Push;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveStatus;
using QuameFen.Tests.Models;
using QuameFen.Tests.WebServices;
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

        private static async Task<ViolationDataObject> OnServer(long violationID)
        {
            var result = await BackEndFixture.Invoke<GetViolationByIDRequest, GetViolationByIDRequestPayload, GetViolationByIDResponse, GetViolationByIDResponsePayload, GetViolationByIDService>(
                new GetViolationByIDRequestPayload { ID = violationID });
            Assert.True(result.Success, result.ErrorMessage);
            return result.Result.Violations.Single();
        }

        [Fact]
        public async Task A_violation_created_offline_goes_out_through_the_outbox_gets_its_server_id_and_its_pictures_follow_it()
        {
            await OpenLot();
            var violations = new ViolationModel();

            await ModelsDatabase.Offline(async () =>
            {
                Assert.True(await Create("OFF7001"));
                Assert.False(await database.Outbox.SendPendingMessages());
            });
            var offline = await ViolationsDevice.Stored("OFF7001");
            Assert.True(offline.IsOfflineViolation());
            device.SavePicture(offline.OfflineID, "PhotoViolation_1.jpg");

            Assert.True(await database.Outbox.SendPendingMessages());
            Assert.True((await violations.ExecuteListDeviceConfigBySessionAndLot(2001)).Success);

            var created = await ViolationsDevice.Stored("OFF7001");
            Assert.True(created.ViolationID > 0);
            Assert.Equal(offline.OfflineID, created.HistoricalOfflineID);
            Assert.Equal("NEW", (await OnServer(created.ViolationID)).status);

            // The picture waited for the server ID and went up under it.
            Assert.True(await device.Uploader.UploadPendingFiles());
            Assert.False(Directory.Exists(Path.Combine(device.UploadFolderName, offline.OfflineID)));
            Assert.Single(device.DropboxFiles($"/10/Violations/{created.ViolationID}/"));
        }

        [Fact]
        public async Task Status_detail_tow_job_status_and_validation_each_reach_the_host()
        {
            await OpenLot();
            var violations = new ViolationModel();
            var violation = await CreateOnServer("UPD7002");

            Assert.True(await violations.UpdateViolationStatus(violation, "READY", "ready to tow"));
            Assert.True((await violations.UpdateViolationDetail(violation, "2021", "Red", "Ford", "F-150", "VIN9", "UPD7002", "VA", "CASE-9", "B2", true)).Success);
            Assert.True(await violations.UpdateTowJobStatus(violation, 1018, null, null, 901, "T-55", "dropped at the yard"));
            Assert.True(await violations.MarkValidated(violation, System.DateTime.Now));
            Assert.True(await database.Outbox.SendPendingMessages());
            Assert.Equal(0, await database.Outbox.GetPendingMessageCount());

            var onServer = await OnServer(violation.ViolationID);
            Assert.Equal("READY", onServer.status);
            Assert.Equal("Red", onServer.vehicleColor);
            Assert.Equal("CASE-9", onServer.caseNumber);
            Assert.Equal(1018, onServer.towJobStatusID);
            Assert.True(onServer.validatedFlag);
            // The host's status comes back onto the device's first tow job.
            Assert.Equal(1018, (await violations.GetViolation(violation.ViolationID)).TowJobStatusID);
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

            // RES1001 holds a resident permit on the lot.
            Assert.True(await Create("RES1001"));
            var offline = await ViolationsDevice.Stored("RES1001");
            device.SavePicture(offline.OfflineID, "PhotoViolation_1.jpg");
            Assert.True(await database.Outbox.SendPendingMessages());

            Assert.Null(await ViolationsDevice.Stored("RES1001"));
            Assert.False(Directory.Exists(Path.Combine(device.UploadFolderName, offline.OfflineID)));
            Assert.Contains("Violation not Created", device.Alerts);
            Assert.Equal(0, await database.Outbox.GetPendingMessageCount());
        }

        [Fact]
        public async Task A_picture_is_uploaded_and_its_document_reference_saved_for_the_violation()
        {
            await OpenLot();
            var violation = await CreateOnServer("PIC7004");
            Assert.True(await new ViolationModel().SetSelectedViolation(violation));
            device.SavePicture(violation.ViolationID.ToString(), "SignatureViolationApproved_1.jpg");

            Assert.True(await device.Uploader.UploadPendingFiles());
            Assert.True(await database.Outbox.SendPendingMessages());

            string name = device.DropboxFiles($"/10/Violations/{violation.ViolationID}/").Single();
            Assert.StartsWith("SignatureViolationApproved_", name);
            Assert.True((await OnServer(violation.ViolationID)).documentsAvailableFlag);

            var uploader = device.Uploader;
            await uploader.RefreshThumbnailUrls();
            var urls = await uploader.GetConfigurationValue<System.Collections.Generic.List<string>>(DropboxBackgroundModel.THUMBNAIL_URLS_KEY);
            Assert.Equal($"dropthumb://10/Violations/{violation.ViolationID}/{name}", urls.Single());
        }

        [Fact]
        public async Task A_pushed_violation_update_is_fetched_through_the_outbox_onto_the_device_of_the_lot_s_patrol()
        {
            await OpenLot();
            Assert.True(await new PatrolModel().RequestPatrolAssignment(2001));
            Assert.True(await database.Outbox.SendPendingMessages());

            // The office readies the host's violation 100001 on lot 2001 and the host tells the device.
            long session = await new SessionModel().GetConfigurationValue<long>("SessionID");
            Assert.True((await BackEndFixture.Invoke<SaveStatusRequest, SaveStatusRequestPayload, SaveStatusResponse, SaveStatusResponsePayload, SaveStatusService>(
                new SaveStatusRequestPayload { violationID = 100001, sessionID = session, status = "READY", statusTime = System.DateTime.Now })).Success);
            Assert.True(await new PushBackgroundModel().Receive(SignalRMessageType.RalvoBexViolationUpdated, 100001));
            Assert.True(await database.Outbox.SendPendingMessages());

            Assert.Equal("READY", (await ViolationsDevice.Stored("WRN5005")).Status);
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
        }
    }
}
