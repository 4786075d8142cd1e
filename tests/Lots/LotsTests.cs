using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Tests.Start;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.Lots
{
    /// <summary>
    /// J5-J13 through the host, from the Application's start with the seeded server: My Lots, nearby
    /// assignment, the all-lots map, the properties and patrols lists, the lot menu, summary,
    /// location and assignment; then the paths with no position yet and a refused request.
    /// </summary>
    [Collection("BackEnd")]
    public class LotsTests
    {
        // Seeded lots: 2001 Bayview North Lot and 2002 Bayview Garage (Norfolk, about 85 m apart),
        // 2003 Market Square Lot A (Virginia Beach, about 27 km east).
        private const string AT_BAYVIEW_NORTH = "location 36.8508 -76.2859";
        private const string AT_MARKET_SQUARE = "location 36.8529 -75.978";

        private static OutboxBackgroundModel Outbox => TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();

        private static JObject Patrol(StartHost device, long lCompanyLotID) =>
            device.BackEnd.Rows("patrols").Single(p => (long)p["CompanyLotID"] == lCompanyLotID);

        /// <summary>The dispatcher gives driver1 the seeded patrols of these lots before the log in.</summary>
        private static void AssignOnServer(StartHost device, params long[] lCompanyLotIDs)
        {
            foreach (var lCompanyLotID in lCompanyLotIDs)
            {
                Patrol(device, lCompanyLotID)["AssignedUsername"] = "driver1";
                Patrol(device, lCompanyLotID)["Status"] = "ASSIGNED";
            }
        }

        private static HostSession LogInAt(StartHost device, string sLocation)
        {
            var host = device.Boot();
            host.Act("wait 1");
            if (sLocation != null) host.Act(sLocation);
            StartHost.LogIn(host, "driver1", "patrol123");
            return host;
        }

        /// <summary>All Lots, then marker N's info window, then a tap on it.</summary>
        private static string OpenLotFromMap(HostSession host, int iMarker)
        {
            host.Act("item list 1");
            host.Act("item FragmentPropertyMap_Map " + iMarker);
            return host.Act("tap FragmentPropertyMap_Map");
        }

        [Fact]
        public void My_Lots_lists_my_lots_nearest_first_and_the_toggle_changes_the_order()
        {
            using var device = new StartHost();
            AssignOnServer(device, 2001, 2003);
            using var host = LogInAt(device, AT_MARKET_SQUARE);

            var screen = host.Act("item list 0");

            Assert.Equal("ListActivity", StartHost.TopActivity);
            Assert.Contains("buttonToggle Button \"SHOWING NEAREST\"", screen);
            Assert.Contains("[0] Market Square Lot A | Market Square | 0 feet away at ", screen);
            Assert.Contains("[1] Bayview North Lot | Bayview Apartments | 17.02 miles away at ", screen);
            Assert.Contains("| 0 violations ", screen);

            screen = host.Act("tap buttonToggle");
            Assert.Contains("buttonToggle Button \"SHOWING FARTHEST\"", screen);
            Assert.Contains("[0] Bayview North Lot", screen);
            Assert.Contains("[1] Market Square Lot A", screen);

            // The order is kept: a new position and a new visit show the farthest first still.
            host.Act("back");
            host.Act(AT_BAYVIEW_NORTH);
            screen = host.Act("item list 0");
            Assert.Contains("SHOWING FARTHEST", screen);
            Assert.Contains("[0] Market Square Lot A | Market Square | 17.02 miles away", screen);
        }

        [Fact]
        public async Task Assigning_nearby_lots_gives_up_my_current_lot_and_requests_the_nearby_ones_from_the_server()
        {
            using var device = new StartHost();
            AssignOnServer(device, 2003);
            using var host = LogInAt(device, AT_BAYVIEW_NORTH);
            host.Act("item list 0");

            var screen = host.Act("menu actionAssignNearbyLots");

            Assert.Equal("LotAddNearbyListActivity", StartHost.TopActivity);
            Assert.Contains("list ListView (2 rows)", screen);
            Assert.Contains("[0] [x]  | Bayview North Lot | Bayview Apartments | 0 feet away at ", screen);
            Assert.Contains("[1] [x]  | Bayview Garage | Bayview Apartments | 275 feet away at ", screen);
            Assert.Contains("0 pendings waiting for scan,  0 violations not verified", screen);

            host.Act("check request_assignment_switch on");
            screen = host.Act("tap button_toggle_select");
            Assert.Contains("dialog: \"Lot Assignment\" \"2 lots will be assigned.\\n\\n1 lot will be unassigned.\"", screen);
            screen = host.Act("dialog OK");
            Assert.Contains("Lot assignment has been requested for 2 lots.", screen);
            Assert.Equal("ListActivity", StartHost.TopActivity);

            Assert.True(await Outbox.SendPendingMessages());
            Assert.Null((string)Patrol(device, 2003)["AssignedUsername"]);
            Assert.Equal("driver1", (string)Patrol(device, 2001)["AssignedUsername"]);
            Assert.Equal("driver1", (string)Patrol(device, 2002)["AssignedUsername"]);

            host.Act("back");
            screen = host.Act("item list 0");
            Assert.Contains("listView ListView (2 rows)", screen);
            Assert.Contains("[0] Bayview North Lot", screen);
            Assert.Contains("[1] Bayview Garage", screen);
        }

        [Fact]
        public async Task Without_a_position_distances_are_unknown_and_no_lot_is_nearby_to_assign()
        {
            using var device = new StartHost();
            AssignOnServer(device, 2003, 2001);
            using var host = LogInAt(device, null);

            var screen = host.Act("item list 0");
            // With no distance, the nearest-first order falls back to the name.
            Assert.Contains("[0] Bayview North Lot | Bayview Apartments | Distance Unknown |", screen);
            Assert.Contains("[1] Market Square Lot A | Market Square | Distance Unknown |", screen);

            screen = host.Act("menu actionAssignNearbyLots");
            Assert.Contains("list ListView (0 rows)", screen);
            screen = host.Act("tap button_toggle_select");
            Assert.Contains("\"No lots will be assigned.\\n\\nNo lots will be unassigned.\"", screen);
            host.Act("dialog OK");

            Assert.Equal(0, await Outbox.GetPendingMessageCount());
            // No job was made for the unpatrolled lot 2002.
            Assert.Equal(2, device.BackEnd.Rows("patrols").Count());
        }
    }
}
