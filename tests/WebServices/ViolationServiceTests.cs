/*
 * Checks how ServiceInvoker sorts the outcomes of a call: an error answered by the host, a method
 * the host refuses, and a host that cannot be reached. The calls go to the shared back-end
 * fixture, using its login and its Invoke helper. The unreachable case points the service URL
 * variable at a closed port for a single call and restores the variable afterwards.
 */
using System;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Save;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveStatus;
using Xunit;
using static QuameFen.Tests.WebServices.BackEndFixture;

namespace QuameFen.Tests.WebServices
{
    [Collection("BackEnd")]
    public class ViolationServiceTests
    {
        /// <summary>
        /// Taking the fixture in the constructor is what makes xUnit start the server and set the
        /// service URL before any test runs.
        /// </summary>
        private readonly BackEndFixture backEnd;

        public ViolationServiceTests(BackEndFixture backEnd) { this.backEnd = backEnd; }

        /// <summary>
        /// Every save uses the same type, patrol job, lot and vehicle; only the session, license
        /// and client token vary.
        /// </summary>
        private static Task<ExecuteResult<SaveResponsePayload>> Save(long sessionID, string license, string clientToken) =>
            Invoke<SaveRequest, SaveRequestPayload, SaveResponse, SaveResponsePayload, SaveService>(new SaveRequestPayload
            {
                violationTypeID = 71, patrolJobID = 300001, companyLotID = 2001, sessionID = sessionID, username = "", space = "7",
                statusTime = DateTime.Now, clientToken = clientToken, license = license, licenseState = "VA", vehicleMake = "Ford", vehicleColor = "Red",
            });

        [Fact]
        public async Task Host_errors_keep_the_reply_and_only_refusals_are_rejections()
        {
            // A status the host does not know: answered, not successful, the reply still read.
            long session = await Login();
            // The new violation's ID is read from the context of the save reply.
            long id = (await Save(session, "TOW7004", "G0000000000000000000000000007004")).Result.Context.ID;
            var unknown = await Invoke<HandleTowJobStatusRequest, HandleTowJobStatusRequestPayload, HandleTowJobStatusResponse, HandleTowJobStatusResponsePayload, HandleTowJobStatusService>(
                new HandleTowJobStatusRequestPayload { sessionID = session, violationID = id, towJobStatusID = 4242, towJobStatusTime = DateTime.Now });
            Assert.False(unknown.Success);
            Assert.True(unknown.Executed);
            Assert.NotNull(unknown.Result);
            // The result is marked executed, keeps the reply and carries error code 40, yet it
            // does not count as a rejection.
            Assert.Equal(40, unknown.ErrorCode);
            Assert.False(unknown.IsHostTransactionRejected());

            // A method the host refuses outright: rejected, so the outbox drops it.
            var refused = await new ServiceInvoker().InvokeWebServiceMethod<SaveStatusRequest, SaveStatusRequestPayload, SaveStatusResponse, SaveStatusResponsePayload, NoSuchMethodService, SaveStatusResponsePayload>(
                new SaveStatusRequestPayload(), new ExecuteResult<SaveStatusResponsePayload>(), async (p, r) => { r.Success = true; });
            Assert.True(refused.Executed);
            Assert.False(refused.Success);
            Assert.Equal(404, refused.ErrorCode);
            // The 404 reply, unlike the error above, is classed as a rejection of the host
            // transaction.
            Assert.True(refused.IsHostTransactionRejected());
        }

        [Fact]
        public async Task An_unreachable_host_is_not_executed_and_can_be_retried()
        {
            // Binding port 0 and then stopping the listener leaves a port number that nothing is
            // listening on when the request is made.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string saved = Environment.GetEnvironmentVariable(RangerService.BASE_URL_VARIABLE);
            // This overrides the fixture's URL; the finally block restores it, so later tests in
            // the collection still reach the server.
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, $"http://127.0.0.1:{port}/pp/");
            try
            {
                var result = await Invoke<GetViolationByIDRequest, GetViolationByIDRequestPayload, GetViolationByIDResponse, GetViolationByIDResponsePayload, GetViolationByIDService>(
                    new GetViolationByIDRequestPayload { ID = 100001 });
                // With no reply at all, the call is not executed, not successful and not a
                // rejection, so it can be sent again.
                Assert.False(result.Executed);
                Assert.False(result.Success);
                Assert.False(result.IsHostTransactionRejected());
            }
            finally
            {
                Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, saved);
            }
        }

        /// <summary>
        /// Inherits everything from RangerViolationService and changes only the method segment in
        /// the URL.
        /// </summary>
        public class NoSuchMethodService : RangerViolationService
        {
            public NoSuchMethodService() { MethodUrlSegment = "noSuchMethod"; }
        }
    }
}
