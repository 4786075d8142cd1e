/*
 * These tests call the device's models directly, with no screens, against the shared
 * ModelsDatabase and ViolationsDevice class fixtures. Each test logs in itself, through
 * ModelsDatabase.LogIn. They cover three things: the lot's allow list of plates, LPR assistant
 * data going to the host through the outbox, and the platform's position feeding the geolocation
 * model and the nearest-violation sort. The position test changes the static
 * GPSDataObject.CurrentPosition and puts it back in a finally block, because that value is shared
 * by everything in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinEssentials;
using QuameFen.Shared.Core.Models.Geolocation;
using QuameFen.Shared.Core.Models.RalvoBex.LicensePlates;
using QuameFen.Shared.Core.Models.RalvoBex.LprAssistant;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Tests.Models;
using Xunit;

namespace QuameFen.Tests.Violations
{
    [Collection("BackEnd")]
    public class PlatesAndPositionTests : IClassFixture<ModelsDatabase>, IClassFixture<ViolationsDevice>
    {
        private readonly ModelsDatabase database;
        private readonly ViolationsDevice device;

        public PlatesAndPositionTests(ModelsDatabase database, ViolationsDevice device)
        {
            this.database = database;
            this.device = device;
            // The getter is evaluated only for its effect and the value is discarded, so the
            // uploader exists before any test runs.
            _ = device.Uploader;
        }

        [Fact]
        public async Task The_allow_list_is_refreshed_into_the_device_looked_up_by_plate_and_dropped_at_logout()
        {
            await ModelsDatabase.LogIn();
            Assert.True(await new PatrolModel().SetSelectedPatrolAndLot(2001));
            var plates = new LicensePlateModel();

            Assert.True((await plates.ExecuteListActiveLicensePlatesByLot()).Success);

            // The active permits only, the expired OLD3003 left out, in plate order.
            Assert.Equal(new[] { "GST2002", "RES1001" }, (await plates.GetLicensePlates()).Select(p => p.License));
            await plates.ToggleLicensePlateListSortOrder();
            Assert.Equal(new[] { "RES1001", "GST2002" }, (await plates.GetLicensePlates()).Select(p => p.License));
            // The second toggle brings back the plate order, so the sort state is as it was before
            // this test.
            await plates.ToggleLicensePlateListSortOrder();

            // A lot ID that the server doesn't know returns ErrorCode -1 rather than success.
            Assert.Equal(-1, (await plates.ExecuteListActiveLicensePlatesByLot(999999)).ErrorCode);

            Assert.True(await new SessionModel().Logout());
            // After logout the lot's plates are gone from the device.
            Assert.Empty(await plates.GetLicensePlates(2001));
        }

        [Fact]
        public async Task LPR_assistant_data_goes_to_the_host_through_the_outbox_and_data_it_refuses_is_dropped_with_an_alert()
        {
            await ModelsDatabase.LogIn();
            var jpeg = Convert.ToBase64String(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            var assistant = new LprAssistantModel();

            Assert.True(await assistant.AddSupplementalData("ABC1234", "VA", "Row 3", true, "tagged", "ABC1234", 94.5, "us-va", 99, 0, new List<string> { jpeg }));
            Assert.True(await database.Outbox.SendPendingMessages());
            Assert.DoesNotContain("Transaction Rejected", device.Alerts);

            // No state chosen: the host answers with an error, and sending again would not help.
            Assert.True(await assistant.AddSupplementalData("ABC1234", "", "", false, "", "", 0, "", 0, -1, new List<string>()));
            Assert.True(await database.Outbox.SendPendingMessages());
            Assert.Equal(0, await database.Outbox.GetPendingMessageCount());
            Assert.Contains("Transaction Rejected", device.Alerts);
        }

        [Fact]
        public async Task The_position_the_platform_hands_over_sorts_violations_nearest_first_and_goes_with_requests()
        {
            // The static position is saved here so the finally block can restore it whatever
            // happens in the test.
            var previous = GPSDataObject.CurrentPosition;
            try
            {
                var geolocation = new GeolocationBackgroundModel();
                IGeolocationManager manager = geolocation;
                Assert.Null(manager.LastPosition);
                // A default GeolocationPosition is refused, and LastPosition stays null.
                Assert.False(geolocation.UpdatePosition(new GeolocationPosition()));

                // By the fire lane of the seeded violation 100001 on lot 2001.
                var here = new GeolocationPosition { Latitude = 36.85081, Longitude = -76.28587, Timestamp = DateTimeOffset.UtcNow };
                Assert.True(geolocation.UpdatePosition(here));
                // The latitude is formatted to six decimals: 36.85081 becomes "36.850810".
                Assert.Equal("36.850810", new GPSDataObject(true).Latitude);

                await ModelsDatabase.LogIn();
                Assert.True(await new PatrolModel().SetSelectedPatrolAndLot(2001));
                var violations = new ViolationModel();
                Assert.True((await violations.ExecuteListDeviceConfigBySessionAndLot(2001)).Success);
                // Single throws unless exactly one nearby entry has ID 100001.
                var seeded = (await violations.GetProximityViolations(manager.LastPosition)).Single(p => p.Violation.ViolationID == 100001);
                Assert.True(seeded.DistanceInMeters < 5);

                geolocation.StopListening();
                Assert.False(geolocation.UpdatePosition(new GeolocationPosition { Latitude = 37.27, Longitude = -79.94 }));
                // After StopListening, updates are refused and LastPosition keeps the same object
                // as before.
                Assert.Same(here, manager.LastPosition);
            }
            finally
            {
                GPSDataObject.CurrentPosition = previous;
            }
        }
    }
}
