using System;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.TransferNotificationToDevice;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.GetPlateStatus;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActiveAllowListByLot;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActivePermitsByLot;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAllowListByLot;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAssignedSpacesByLot;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListDeviceConfigBySessionAndLot;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListDropLotsBySession;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListLotsBySession;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListPropertiesBySession;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.AutoAssign;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.GetPatrolJobByID;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.ListPatrolJobsBySession;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.RequestAssignment;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.RequestCancellation;
using Patrol = QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.SaveStatus;
using Xunit;
using static QuameFen.Tests.WebServices.BackEndFixture;

namespace QuameFen.Tests.WebServices
{
    [Collection("BackEnd")]
    public class LotAndPatrolServiceTests
    {
        private readonly BackEndFixture backEnd;

        public LotAndPatrolServiceTests(BackEndFixture backEnd) { this.backEnd = backEnd; }

        private static Task<QuameFen.Shared.Core.Models.Common.ExecuteResult<GetPlateStatusResponsePayload>> PlateStatus(long companyLotID, string license) =>
            Invoke<GetPlateStatusRequest, GetPlateStatusRequestPayload, GetPlateStatusResponse, GetPlateStatusResponsePayload, GetPlateStatusService>(
                new GetPlateStatusRequestPayload { companyLotID = companyLotID, license = license, licenseState = "VA" });

        [Fact]
        public async Task Lot_lists_of_the_session_give_lots_properties_drop_lots_and_device_config()
        {
            long session = await Login();
            var lots = await Invoke<ListLotsBySessionRequest, ListLotsBySessionRequestPayload, ListLotsBySessionResponse, ListLotsBySessionResponsePayload, ListLotsBySessionService>(
                new ListLotsBySessionRequestPayload { SessionID = session });
            Assert.True(lots.Success, lots.ErrorMessage);
            Assert.Equal(new long[] { 2001, 2002, 2003 }, lots.Result.Lots.Select(l => l.CompanyLotID).OrderBy(i => i));
            var north = lots.Result.Lots.Single(l => l.CompanyLotID == 2001);
            Assert.Equal("Bayview Apartments", north.PropertyName);
            Assert.Equal(36.8508, north.PhysicalLatitude);

            var properties = await Invoke<ListPropertiesBySessionRequest, ListPropertiesBySessionRequestPayload, ListPropertiesBySessionResponse, ListPropertiesBySessionResponsePayload, ListPropertiesBySessionService>(
                new ListPropertiesBySessionRequestPayload { SessionID = session });
            Assert.Equal(2, properties.Result.Properties.Count);

            var dropLots = await Invoke<ListDropLotsBySessionRequest, ListDropLotsBySessionRequestPayload, ListDropLotsBySessionResponse, ListDropLotsBySessionResponsePayload, ListDropLotsBySessionService>(
                new ListDropLotsBySessionRequestPayload { SessionID = session });
            Assert.Contains(dropLots.Result.DropLots, l => l.ID == 901);

            var config = await Invoke<ListDeviceConfigBySessionAndLotRequest, ListDeviceConfigBySessionAndLotRequestPayload, ListDeviceConfigBySessionAndLotResponse, ListDeviceConfigBySessionAndLotResponsePayload, ListDeviceConfigBySessionAndLotService>(
                new ListDeviceConfigBySessionAndLotRequestPayload { companyLotID = 2001, SessionID = session });
            Assert.True(config.Success, config.ErrorMessage);
            Assert.Equal(3, config.Result.ViolationTypes.Count);
            Assert.Contains(config.Result.Violations, v => v.violationID == 100001 && v.GPS.Latitude == "36.850810");

            // Another company's lot is not found for this session.
            var foreign = await Invoke<ListDeviceConfigBySessionAndLotRequest, ListDeviceConfigBySessionAndLotRequestPayload, ListDeviceConfigBySessionAndLotResponse, ListDeviceConfigBySessionAndLotResponsePayload, ListDeviceConfigBySessionAndLotService>(
                new ListDeviceConfigBySessionAndLotRequestPayload { companyLotID = 3101, SessionID = session });
            Assert.Equal(20, foreign.ErrorCode);
        }

        [Fact]
        public async Task Allow_lists_permits_and_assigned_spaces_come_from_the_lot()
        {
            var active = await Invoke<ListActiveAllowListByLotRequest, ListActiveAllowListByLotRequestPayload, ListActiveAllowListByLotResponse, ListActiveAllowListByLotResponsePayload, ListActiveAllowListByLotService>(
                new ListActiveAllowListByLotRequestPayload { ID = 1001 });
            Assert.Equal(new[] { "GST2002", "RES1001" }, active.Result.Platelist.Select(p => p.License).OrderBy(s => s));
            Assert.All(active.Result.Platelist, p => Assert.Equal(2001, p.CompanyLotID));

            var all = await Invoke<ListAllowListByLotRequest, ListAllowListByLotRequestPayload, ListAllowListByLotResponse, ListAllowListByLotResponsePayload, ListAllowListByLotService>(
                new ListAllowListByLotRequestPayload { ID = 1001 });
            Assert.True(all.Result.Platelist.Single(p => p.License == "OLD3003").ExpiredFlag);

            var permits = await Invoke<ListActivePermitsByLotRequest, ListActivePermitsByLotRequestPayload, ListActivePermitsByLotResponse, ListActivePermitsByLotResponsePayload, ListActivePermitsByLotService>(
                new ListActivePermitsByLotRequestPayload { ID = 1001 });
            Assert.Equal("RES1001", permits.Result.Platelist.Single().License);

            var spaces = await Invoke<ListAssignedSpacesByLotRequest, ListAssignedSpacesByLotRequestPayload, ListAssignedSpacesByLotResponse, ListAssignedSpacesByLotResponsePayload, ListAssignedSpacesByLotService>(
                new ListAssignedSpacesByLotRequestPayload { ID = 1001 });
            Assert.True(spaces.Success, spaces.ErrorMessage);
            Assert.Equal(new[] { "12", "V3" }, spaces.Result.AssignedSpaces.Select(s => s.Space).OrderBy(s => s));
            Assert.True(spaces.Result.AssignedSpaces.Single(s => s.Space == "V3").GuestFlag);
        }

        [Fact]
        public async Task Plate_status_is_worked_out_from_the_lots_permits()
        {
            var permit = await PlateStatus(2001, "res 1001");
            Assert.True(permit.Success);
            Assert.Equal("RES1001", permit.Result.Context.License);
            Assert.True(permit.Result.Results.ValidPermit);

            var guest = await PlateStatus(2001, "GST2002");
            Assert.False(guest.Result.Results.ValidPermit);
            Assert.True(guest.Result.Results.ValidGuestPermit);

            var expired = await PlateStatus(2001, "OLD3003");
            Assert.False(expired.Result.Results.ValidPermit);
            Assert.Equal("No Permit", expired.Result.Results.StatusSummary);

            var warned = await PlateStatus(2001, "WRN5005");
            Assert.True(warned.Result.Results.WarningFlag);

            // The same permitted plate on another lot has no permit there.
            Assert.False((await PlateStatus(2003, "RES1001")).Result.Results.ValidPermit);

            // No lot selected (-1): the host's message comes back.
            var noLot = await PlateStatus(-1, "RES1001");
            Assert.False(noLot.Success);
            Assert.Equal("Lot not found.", noLot.ErrorMessage);
        }

        [Fact]
        public async Task Patrols_are_auto_assigned_near_the_driver_then_requested_updated_and_cancelled()
        {
            long session = await Login();
            GPSDataObject.CurrentPosition = () => new FixedPosition(36.8509, -76.2858);
            try
            {
                var auto = await Invoke<AutoAssignRequest, AutoAssignRequestPayload, AutoAssignResponse, AutoAssignResponsePayload, AutoAssignService>(
                    new AutoAssignRequestPayload { SessionID = session });
                Assert.True(auto.Success, auto.ErrorMessage);
            }
            finally
            {
                GPSDataObject.CurrentPosition = null;
            }

            var mine = await Invoke<ListPatrolJobsBySessionRequest, ListPatrolJobsBySessionRequestPayload, ListPatrolJobsBySessionResponse, ListPatrolJobsBySessionResponsePayload, ListPatrolJobsBySessionService>(
                new ListPatrolJobsBySessionRequestPayload { SessionID = session });
            var nightly = mine.Result.PatrolJobs.Single(p => p.PatrolJobID == 300001);
            Assert.Equal("Bayview North Lot", nightly.LotName);
            Assert.DoesNotContain(mine.Result.PatrolJobs, p => p.PatrolJobID == 300002); // Market Square is 25 km away

            // The garage lot has no patrol job yet: requesting it makes one.
            var request = await Invoke<RequestAssignmentRequest, RequestAssignmentRequestPayload, RequestAssignmentResponse, RequestAssignmentResponsePayload, RequestAssignmentService>(
                new RequestAssignmentRequestPayload { SessionID = session, companyLotID = 2002 });
            long garageJob = request.Result.PatrolJobs.Single().PatrolJobID;
            Assert.Equal("driver1", request.Result.PatrolJobs.Single().AssignedUsername);

            var status = await Invoke<Patrol.SaveStatusRequest, Patrol.SaveStatusRequestPayload, Patrol.SaveStatusResponse, Patrol.SaveStatusResponsePayload, Patrol.SaveStatusService>(
                new Patrol.SaveStatusRequestPayload { SessionID = session, patrolJobID = garageJob, status = "ENROUTE", statusTime = DateTime.Now });
            Assert.True(status.Success, status.ErrorMessage);

            // Another driver cannot take or change it.
            long other = await Login("spotter1", "spotter123");
            var taken = await Invoke<RequestAssignmentRequest, RequestAssignmentRequestPayload, RequestAssignmentResponse, RequestAssignmentResponsePayload, RequestAssignmentService>(
                new RequestAssignmentRequestPayload { SessionID = other, companyLotID = 2002 });
            Assert.Equal(32, taken.ErrorCode);

            var cancel = await Invoke<RequestCancellationRequest, RequestCancellationRequestPayload, RequestCancellationResponse, RequestCancellationResponsePayload, RequestCancellationService>(
                new RequestCancellationRequestPayload { SessionID = session, patrolJobID = garageJob });
            Assert.True(cancel.Success, cancel.ErrorMessage);

            var job = await Invoke<GetPatrolJobByIDRequest, GetPatrolJobByIDRequestPayload, GetPatrolJobByIDResponse, GetPatrolJobByIDResponsePayload, GetPatrolJobByIDService>(
                new GetPatrolJobByIDRequestPayload { ID = garageJob });
            Assert.Null(job.Result.PatrolJobs.Single().AssignedUsername);
            Assert.Equal("UNASSIGNED", job.Result.PatrolJobs.Single().Status);
        }

        [Fact]
        public async Task Auto_assign_without_a_position_is_refused()
        {
            long session = await Login();
            var auto = await Invoke<AutoAssignRequest, AutoAssignRequestPayload, AutoAssignResponse, AutoAssignResponsePayload, AutoAssignService>(
                new AutoAssignRequestPayload { SessionID = session });
            Assert.False(auto.Success);
            Assert.Equal(40, auto.ErrorCode);
        }

        [Fact]
        public async Task A_notification_is_transferred_to_the_device()
        {
            await Login();
            var result = await Invoke<TransferNotificationToDeviceRequest, TransferNotificationToDeviceRequestPayload, TransferNotificationToDeviceResponse, TransferNotificationToDeviceResponsePayload, TransferNotificationToDeviceService>(
                new TransferNotificationToDeviceRequestPayload { ID = 801 });
            Assert.True(result.Success, result.ErrorMessage);
            Assert.Equal("Dispatch", result.Result.Message.From);
            Assert.StartsWith("Tow requested", result.Result.Message.Message);
            Assert.Equal(0, result.Result.Count);
        }
    }
}
