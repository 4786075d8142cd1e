using System;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Save;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveDocumentReference;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveStatus;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Update;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using Sec = QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;
using Val = QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Validate;
using Xunit;
using static QuameFen.Tests.WebServices.BackEndFixture;

namespace QuameFen.Tests.WebServices
{
    [Collection("BackEnd")]
    public class ViolationServiceTests
    {
        private readonly BackEndFixture backEnd;

        public ViolationServiceTests(BackEndFixture backEnd) { this.backEnd = backEnd; }

        private static Task<ExecuteResult<SaveResponsePayload>> Save(long sessionID, string license, string clientToken) =>
            Invoke<SaveRequest, SaveRequestPayload, SaveResponse, SaveResponsePayload, SaveService>(new SaveRequestPayload
            {
                violationTypeID = 71, patrolJobID = 300001, companyLotID = 2001, sessionID = sessionID, username = "", space = "7",
                statusTime = DateTime.Now, clientToken = clientToken, license = license, licenseState = "VA", vehicleMake = "Ford", vehicleColor = "Red",
            });

        private static async Task<ViolationDataObject> Fetch(long violationID)
        {
            var r = await Invoke<GetViolationByIDRequest, GetViolationByIDRequestPayload, GetViolationByIDResponse, GetViolationByIDResponsePayload, GetViolationByIDService>(
                new GetViolationByIDRequestPayload { ID = violationID });
            Assert.True(r.Success, r.ErrorMessage);
            return r.Result.Violations.Single();
        }

        [Fact]
        public async Task Login_opens_a_session_and_a_wrong_password_is_refused()
        {
            var ok = await Invoke<Sec.ValidateRequest, Sec.ValidateRequestPayload, Sec.ValidateResponse, Sec.ValidateResponsePayload, Sec.ValidateService>(
                new Sec.ValidateRequestPayload { username = "DRIVER1", password = "patrol123", clientType = 2 });
            Assert.True(ok.Success);
            Assert.True(ok.Result.Context.SessionID > 0);
            Assert.Equal(10, ok.Result.Context.CompanyID);
            Assert.Equal(1, ok.Result.Context.SessionCredentialsType);
            Assert.Equal("D-101", ok.Result.Context.DriverNumber);
            Assert.Equal("harbor-refresh-token", ok.Result.Dropbox.RefreshToken);

            var bad = await Invoke<Sec.ValidateRequest, Sec.ValidateRequestPayload, Sec.ValidateResponse, Sec.ValidateResponsePayload, Sec.ValidateService>(
                new Sec.ValidateRequestPayload { username = "driver1", password = "wrong", clientType = 2 });
            Assert.False(bad.Success);
            Assert.True(bad.Executed);
            Assert.False(bad.IsHostTransactionRejected());
            Assert.Equal(10, bad.ErrorCode);
            Assert.Equal("Invalid username or password.", bad.ErrorMessage);
        }

        [Fact]
        public async Task Save_stores_a_new_violation_and_a_second_save_is_the_duplicate_error_30()
        {
            long session = await Login();
            var first = await Save(session, "NEW 7001", "G0000000000000000000000000007001");
            Assert.True(first.Success, first.ErrorMessage);
            long id = first.Result.Context.ID;
            Assert.True(id > 100001);
            Assert.Equal("NEW", first.Result.Context.Status);

            var fetched = await Fetch(id);
            Assert.Equal("G0000000000000000000000000007001", fetched.clientToken);
            Assert.Equal("NEW7001", fetched.license.Replace(" ", ""));
            Assert.Equal("Bayview North Lot", fetched.lotName);
            Assert.Equal(DateTimeKind.Utc, fetched.createdDate.Kind);

            // Sent again from the outbox: the host answers error 30 and names the existing entry.
            var again = await Save(session, "NEW 7001", "G0000000000000000000000000007001");
            Assert.False(again.Success);
            Assert.True(again.Executed);
            Assert.Equal(30, again.ErrorCode);
            Assert.Equal(id, again.Result.Context.ID);
        }

        [Fact]
        public async Task Save_of_a_plate_with_a_valid_permit_is_disallowed_with_the_reason()
        {
            long session = await Login();
            var result = await Save(session, "RES1001", "G0000000000000000000000000007002");
            Assert.True(result.Success);
            Assert.Contains("DISALLOWED", result.Result.Context.Status);
            Assert.Contains("RES1001", result.Result.Display[0]);
        }

        [Fact]
        public async Task Status_detail_validation_document_and_tow_changes_reach_the_violation()
        {
            long session = await Login();
            long id = (await Save(session, "EDT7003", "G0000000000000000000000000007003")).Result.Context.ID;

            var status = await Invoke<SaveStatusRequest, SaveStatusRequestPayload, SaveStatusResponse, SaveStatusResponsePayload, SaveStatusService>(
                new SaveStatusRequestPayload { violationID = id, sessionID = session, status = "READY", statusTime = DateTime.Now, driverNotes = "ready" });
            Assert.True(status.Success, status.ErrorMessage);

            var update = await Invoke<UpdateRequest, UpdateRequestPayload, UpdateResponse, UpdateResponsePayload, UpdateService>(
                new UpdateRequestPayload { violationID = id, license = "EDT7003", licenseState = "VA", vehicleYear = "2020", vehicleColor = "Blue", vehicleMake = "Kia", vehicleModel = "Soul", caseNumber = "C-9" });
            Assert.True(update.Success, update.ErrorMessage);

            var validated = await Invoke<Val.ValidateRequest, Val.ValidateRequestPayload, Val.ValidateResponse, Val.ValidateResponsePayload, Val.ValidateService>(
                new Val.ValidateRequestPayload { SessionID = session, ViolationID = id, ValidationTime = DateTime.Now });
            Assert.True(validated.Success, validated.ErrorMessage);

            var document = new SaveDocumentReferenceRequestPayload { violationID = id, sessionID = session, path = $"/violations/{id}/photo1.jpg" };
            var doc = await Invoke<SaveDocumentReferenceRequest, SaveDocumentReferenceRequestPayload, SaveDocumentReferenceResponse, SaveDocumentReferenceResponsePayload, SaveDocumentReferenceService>(document);
            Assert.True(doc.Success, doc.ErrorMessage);
            var docAgain = await Invoke<SaveDocumentReferenceRequest, SaveDocumentReferenceRequestPayload, SaveDocumentReferenceResponse, SaveDocumentReferenceResponsePayload, SaveDocumentReferenceService>(document);
            Assert.False(docAgain.Success);
            Assert.Contains("document already exists", docAgain.ErrorMessage.ToLower());

            var tow = await Invoke<HandleTowJobStatusRequest, HandleTowJobStatusRequestPayload, HandleTowJobStatusResponse, HandleTowJobStatusResponsePayload, HandleTowJobStatusService>(
                new HandleTowJobStatusRequestPayload { sessionID = session, violationID = id, towJobStatusID = 1018, towJobStatusTime = DateTime.Now, towJobLotID = 901 });
            Assert.True(tow.Success, tow.ErrorMessage);
            Assert.Equal(1018, tow.Result.Status.StatusID);
            Assert.NotEqual(DateTime.MinValue, tow.Result.Status.StatusTime);

            var v = await Fetch(id);
            Assert.Equal("READY", v.status);
            Assert.Equal("2020 Blue Kia Soul", v.vehicleDescription);
            Assert.Equal("C-9", v.caseNumber);
            Assert.True(v.validatedFlag);
            Assert.NotNull(v.lastValidatedTime);
            Assert.True(v.documentsAvailableFlag);
            Assert.True(v.towJobID > 0);
            Assert.Equal(1018, v.towJobStatusID);
            Assert.Equal("D-101", v.towJobAssignedDriverNumber);
        }

        [Fact]
        public async Task Host_errors_keep_the_reply_and_only_refusals_are_rejections()
        {
            // A status the host does not know: answered, not successful, the reply still read.
            long session = await Login();
            long id = (await Save(session, "TOW7004", "G0000000000000000000000000007004")).Result.Context.ID;
            var unknown = await Invoke<HandleTowJobStatusRequest, HandleTowJobStatusRequestPayload, HandleTowJobStatusResponse, HandleTowJobStatusResponsePayload, HandleTowJobStatusService>(
                new HandleTowJobStatusRequestPayload { sessionID = session, violationID = id, towJobStatusID = 4242, towJobStatusTime = DateTime.Now });
            Assert.False(unknown.Success);
            Assert.True(unknown.Executed);
            Assert.NotNull(unknown.Result);
            Assert.Equal(40, unknown.ErrorCode);
            Assert.False(unknown.IsHostTransactionRejected());

            // An unknown session.
            var noSession = await Invoke<SaveStatusRequest, SaveStatusRequestPayload, SaveStatusResponse, SaveStatusResponsePayload, SaveStatusService>(
                new SaveStatusRequestPayload { violationID = id, sessionID = 1, status = "READY", statusTime = DateTime.Now });
            Assert.Equal(1, noSession.ErrorCode);
            Assert.False(noSession.Success);

            // A method the host refuses outright: rejected, so the outbox drops it.
            var refused = await new ServiceInvoker().InvokeWebServiceMethod<SaveStatusRequest, SaveStatusRequestPayload, SaveStatusResponse, SaveStatusResponsePayload, NoSuchMethodService, SaveStatusResponsePayload>(
                new SaveStatusRequestPayload(), new ExecuteResult<SaveStatusResponsePayload>(), async (p, r) => { r.Success = true; });
            Assert.True(refused.Executed);
            Assert.False(refused.Success);
            Assert.Equal(404, refused.ErrorCode);
            Assert.True(refused.IsHostTransactionRejected());
        }

        [Fact]
        public async Task An_unreachable_host_is_not_executed_and_can_be_retried()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string saved = Environment.GetEnvironmentVariable(RangerService.BASE_URL_VARIABLE);
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, $"http://127.0.0.1:{port}/pp/");
            try
            {
                var result = await Invoke<GetViolationByIDRequest, GetViolationByIDRequestPayload, GetViolationByIDResponse, GetViolationByIDResponsePayload, GetViolationByIDService>(
                    new GetViolationByIDRequestPayload { ID = 100001 });
                Assert.False(result.Executed);
                Assert.False(result.Success);
                Assert.False(result.IsHostTransactionRejected());
            }
            finally
            {
                Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, saved);
            }
        }

        public class NoSuchMethodService : RangerViolationService
        {
            public NoSuchMethodService() { MethodUrlSegment = "noSuchMethod"; }
        }
    }
}
