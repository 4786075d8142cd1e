/*
 * Exercises the lot lists, the lot maps and lot assignment end to end against the seeded back end,
 * booting the host and logging in as driver1 in each test. Server state is set before log in by
 * editing rows of the back end's patrols table. After the outbox is flushed, the same rows are
 * read back to see what the app sent. A location command sets the device's position, which fixes
 * the distances and order the lists show and which lots count as nearby. Map screens fill in off
 * the main thread, so tests poll with Until before asserting, and OpenLotFromMap reaches a lot's
 * menu through its map marker.
 */
using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Tests.Start;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.Lots
{
    /// <summary>
    /// Through the host, from the Application's start with the seeded server: My Lots, nearby
    /// assignment, the all-lots map, the properties and patrols lists, the lot menu, summary,
    /// location and assignment; then the paths with no position yet and a refused request.
    /// </summary>
    [Collection("BackEnd")]
    public class LotsTests
    {
        // Seeded lots: 2001 Bayview North Lot and 2002 Bayview Garage (Norfolk, about 85 m apart),
        // 2003 Market Square Lot A (Virginia Beach, about 27 km east).
        private const string AT_BAYVIEW_NORTH = "location 36.8508 -76.2859";
        /// <summary>
        /// Exactly lot 2003's position: that lot shows 0 feet away, and lot 2001 shows 17.02 miles
        /// away.
        /// </summary>
        private const string AT_MARKET_SQUARE = "location 36.8529 -75.978";
        // About 2.2 km west of the Bayview lots: within the nearby distance (2.5 miles), beyond the
        // server's auto-assign radius (1609 m). Each log in asks for an auto-assignment 10 s later,
        // so one from an earlier test may come in the middle of a test: from here it assigns nothing.
        private const string WEST_OF_BAYVIEW = "location 36.8508 -76.31";

        /// <summary>
        /// Resolved from the container at each use.
        /// </summary>
        private static OutboxBackgroundModel Outbox => TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();

        /// <summary>
        /// Single throws when the lot has no patrol row or more than one. The seeded rows cover
        /// lots 2001 and 2003, so lot 2002 can be looked up only after a request has created its
        /// job.
        /// </summary>
        private static JObject Patrol(StartHost device, long lCompanyLotID) =>
            device.BackEnd.Rows("patrols").Single(p => (long)p["CompanyLotID"] == lCompanyLotID);

        /// <summary>The dispatcher gives driver1 the seeded patrols of these lots before the log in.</summary>
        private static void AssignOnServer(StartHost device, params long[] lCompanyLotIDs)
        {
            foreach (var lCompanyLotID in lCompanyLotIDs)
            {
                // Each line looks the row up again. Both the driver and the ASSIGNED status are
                // set on it.
                Patrol(device, lCompanyLotID)["AssignedUsername"] = "driver1";
                Patrol(device, lCompanyLotID)["Status"] = "ASSIGNED";
            }
        }

        /// <summary>
        /// Passing null sends no location, so the app has no position; only the no-position test
        /// does this.
        /// </summary>
        private static HostSession LogInAt(StartHost device, string sLocation)
        {
            var host = device.Boot();
            StartHost.LogIn(host, "driver1", "patrol123");
            // The foreground service, which hands fixes to the app, has started by now.
            if (sLocation != null) host.Act(sLocation);
            return host;
        }

        /// <summary>The screen once it shows sText: a map fills in off the main thread when it is ready.</summary>
        private static string Until(HostSession host, string sText)
        {
            var screen = host.Screen();
            for (int i = 0; i < 50 && !screen.Contains(sText); i++)
            {
                screen = host.Act("wait 0.1");
            }
            return screen;
        }

        /// <summary>All Lots, then marker N's info window, then a tap on it.</summary>
        private static string OpenLotFromMap(HostSession host, int iMarker)
        {
            host.Act("item list 1");
            Until(host, "[2] marker");
            host.Act("item FragmentPropertyMap_Map " + iMarker);
            return host.Act("tap FragmentPropertyMap_Map");
        }

        [Fact]
        public void My_Lots_lists_my_lots_nearest_first_and_the_toggle_changes_the_order()
        {
            using var device = new StartHost();
            AssignOnServer(device, 2001, 2003);
            using var host = LogInAt(device, AT_MARKET_SQUARE);

            // Row 0 of the home list is My Lots. From lot 2003's position, 2003 is 0 feet away and
            // 2001 is 17.02 miles away, so nearest puts 2003 first and farthest reverses that.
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
            // Moving to lot 2001 swaps the distances, so under the kept farthest order lot 2003
            // now leads at 17.02 miles.
            host.Act(AT_BAYVIEW_NORTH);
            screen = host.Act("item list 0");
            Assert.Contains("SHOWING FARTHEST", screen);
            Assert.Contains("[0] Market Square Lot A | Market Square | 17.02 miles away", screen);
        }

        /// <summary>
        /// A lot with a tow-now violation leads whatever the sort. Nearest would put lot 2003 first
        /// at 0 feet, and name Z-A would put Market Square before Bayview, yet lot 2001 leads in
        /// both.
        /// </summary>
        [Fact]
        public async Task A_lot_with_a_tow_now_violation_comes_first_in_every_order_with_its_counts()
        {
            using var device = new StartHost();
            AssignOnServer(device, 2001, 2003);
            using var host = LogInAt(device, AT_MARKET_SQUARE);
            // As the violation form stores one made on the device with Tow Now on.
            Assert.True(await TinyIoCContainer.Current.Resolve<ViolationDataModel>().InsertOfflineViolation(
                new Violation { OfflineID = "TOW1", CompanyLotID = 2001, Status = "NEW", IsTowNow = true }));

            var screen = host.Act("item list 0");
            Assert.Contains("[0] Bayview North Lot | Bayview Apartments | 17.02 miles away at ", screen);
            Assert.Contains("| 1 violation (1 tow now)", screen);
            Assert.Contains("[1] Market Square Lot A | Market Square | 0 feet away at ", screen);

            // Three taps, each spaced past the toggle's debounce, advance the order three steps to
            // name Z-A.
            host.Act("tap buttonToggle");
            host.Act("wait 1");
            host.Act("tap buttonToggle");
            host.Act("wait 1");
            screen = host.Act("tap buttonToggle");
            Assert.Contains("SHOWING NAME (Z-A)", screen);
            Assert.Contains("[0] Bayview North Lot", screen);
        }

        /// <summary>
        /// From west of the Bayview lots, 2001 and 2002 are 1.33 and 1.38 miles away, inside the
        /// nearby distance. Lot 2003, currently assigned, is not nearby, so accepting assigns two
        /// lots and gives up one.
        /// </summary>
        [Fact]
        public async Task Assigning_nearby_lots_gives_up_my_current_lot_and_requests_the_nearby_ones_from_the_server()
        {
            using var device = new StartHost();
            AssignOnServer(device, 2003);
            using var host = LogInAt(device, WEST_OF_BAYVIEW);
            host.Act("item list 0");

            var screen = host.Act("menu actionAssignNearbyLots");

            Assert.Equal("LotAddNearbyListActivity", StartHost.TopActivity);
            Assert.Contains("list ListView (2 rows)", screen);
            Assert.Contains("[0] [x]  | Bayview North Lot | Bayview Apartments | 1.33 miles away at ", screen);
            Assert.Contains("[1] [x]  | Bayview Garage | Bayview Apartments | 1.38 miles away at ", screen);
            Assert.Contains("0 pendings waiting for scan,  0 violations not verified", screen);

            // The switch turns on the server request, and the dialog then counts 2 lots to assign
            // and 1 to give up.
            host.Act("check request_assignment_switch on");
            screen = host.Act("tap button_toggle_select");
            Assert.Contains("dialog: \"Lot Assignment\" \"2 lots will be assigned.\\n\\n1 lot will be unassigned.\"", screen);
            screen = host.Act("dialog OK");
            Assert.Contains("Lot assignment has been requested for 2 lots.", screen);
            Assert.Equal("ListActivity", StartHost.TopActivity);

            // Once sent, lot 2003 is released and both nearby lots belong to driver1, including
            // 2002, whose job the request created.
            Assert.True(await Outbox.SendPendingMessages());
            Assert.Null((string)Patrol(device, 2003)["AssignedUsername"]);
            Assert.Equal("driver1", (string)Patrol(device, 2001)["AssignedUsername"]);
            Assert.Equal("driver1", (string)Patrol(device, 2002)["AssignedUsername"]);

            host.Act("back");
            // My Lots now holds only the two nearby lots, nearest first.
            screen = host.Act("item list 0");
            Assert.Contains("listView ListView (2 rows)", screen);
            Assert.Contains("[0] Bayview North Lot", screen);
            Assert.Contains("[1] Bayview Garage", screen);
        }

        [Fact]
        public async Task A_lot_unticked_in_its_row_on_Assign_Nearby_Lots_is_not_requested()
        {
            using var device = new StartHost();
            using var host = LogInAt(device, WEST_OF_BAYVIEW);
            host.Act("item list 0");
            host.Act("menu actionAssignNearbyLots");

            // Nearby rows start ticked, and unticking row 1 leaves only lot 2001 in the request.
            Assert.Contains("[1] [ ]  | Bayview Garage", host.Act("check list 1 switch_selected off"));
            // With one lot ticked, the dialog counts a single assignment.
            Assert.Contains("\"1 lot will be assigned.", host.Act("tap button_toggle_select"));
            host.Act("dialog OK");

            Assert.True(await Outbox.SendPendingMessages());
            Assert.Equal("driver1", (string)Patrol(device, 2001)["AssignedUsername"]);
            // No job was made for lot 2002.
            Assert.Equal(2, device.BackEnd.Rows("patrols").Count());
        }

        /// <summary>
        /// With no location, no lot has a distance, so none counts as nearby. The nearby list is
        /// empty and accepting queues nothing.
        /// </summary>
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
            // OK on an empty selection shows no confirmation, and sending creates no new job.
            screen = host.Act("dialog OK");

            Assert.DoesNotContain("Lot assignment has been requested", screen);
            Assert.True(await Outbox.SendPendingMessages());
            // No job was made for the unpatrolled lot 2002.
            Assert.Equal(2, device.BackEnd.Rows("patrols").Count());
        }
    

        /// <summary>
        /// Three markers appear, one per seeded lot, and no fourth. Tapping marker 2's info window
        /// opens the lot menu, which for a lot not on my patrols has only two rows.
        /// </summary>
        [Fact]
        public void The_map_shows_the_seeded_lots_and_a_markers_info_window_opens_the_lot_menu()
        {
            using var device = new StartHost();
            using var host = LogInAt(device, WEST_OF_BAYVIEW);

            host.Act("item list 1");
            var screen = Until(host, "[2] marker");

            Assert.Equal("PropertyMapActivity", StartHost.TopActivity);
            Assert.Contains("marker  at 36.8508,-76.2859", screen);
            Assert.Contains("marker  at 36.8512,-76.2851", screen);
            Assert.Contains("[2] marker  at 36.8529,-75.978", screen);
            Assert.DoesNotContain("[3]", screen);

            screen = host.Act("item FragmentPropertyMap_Map 2");
            // The info window gives the waiting violation and opportunity counts, then the lot's
            // address.
            Assert.Contains("info window on : Market Square Lot A | 0 waiting violations,  0 opportunities | 400 Market Ave", screen);

            screen = host.Act("tap FragmentPropertyMap_Map");
            Assert.Equal("CategoryActivity", StartHost.TopActivity);
            // Not on my patrols: only the lot's assignment and summary.
            Assert.Contains("rangerCategoryListView ListView (2 rows)", screen);
            Assert.Contains("[0] Lot Assignment | Request lot for patrol", screen);
            Assert.Contains("[1] Lot Summary | Lot Information", screen);
        }

        [Fact]
        public void The_properties_list_shows_the_companys_properties()
        {
            using var device = new StartHost();
            using var host = LogInAt(device, WEST_OF_BAYVIEW);

            // Started by its full name, since Properties and Patrols each have a ListActivity.
            host.Act("start RalvoBex.Legacy.Droid.UI.Properties.ListActivity");
            // The list shows after the screen's two-second busy view.
            var screen = host.Act("wait 2.5");

            Assert.Contains("ncpp_properties_list_fragment_listview ListView (2 rows)", screen);
            Assert.Contains("[0] Bayview Apartments | Bayview Holdings", screen);
            Assert.Contains("[1] Market Square | Square Retail LLC", screen);
        }

        /// <summary>
        /// A patrol assigned before log in is listed. Opening it gives the six-row menu of a
        /// patrolled lot, against two rows for an unpatrolled one.
        /// </summary>
        [Fact]
        public void A_patrol_from_the_patrols_list_opens_the_lot_menu_with_all_its_tasks()
        {
            using var device = new StartHost();
            AssignOnServer(device, 2001);
            using var host = LogInAt(device, WEST_OF_BAYVIEW);

            var screen = host.Act("start RalvoBex.Legacy.Droid.UI.Patrols.ListActivity");
            Assert.Contains("[0] Bayview North Lot | Bayview Apartments | Nightly patrol | 0 violations", screen);

            screen = host.Act("item ncpp_patrols_list_fragment_listview 0");

            Assert.Equal("CategoryActivity", StartHost.TopActivity);
            Assert.Contains("rangerCategoryListView ListView (6 rows)", screen);
            Assert.Contains("[0] Violations | Vehicles in violation", screen);
            Assert.Contains("[2] Check a Plate | Query permits and guest permits", screen);
            Assert.Contains("[5] Violation Types | Rules for this Lot", screen);
        }

        [Fact]
        public void The_lot_summary_shows_the_lots_fields_and_hands_directions_to_the_map_app()
        {
            using var device = new StartHost();
            using var host = LogInAt(device, WEST_OF_BAYVIEW);
            OpenLotFromMap(host, 0);

            // Marker 0 is lot 2002, and row 1 of its two-row menu is Lot Summary.
            var screen = host.Act("item rangerCategoryListView 1");

            Assert.Equal("LotSummaryActivity", StartHost.TopActivity);
            Assert.Contains("lotID_tv TextView \"2002\"", screen);
            Assert.Contains("company_tv TextView \"Bayview Holdings\"", screen);
            Assert.Contains("lotName_tv TextView \"Bayview Garage\"", screen);
            Assert.Contains("address_tv TextView \"110 Bay St, Norfolk, VA 23510\"", screen);
            Assert.Contains("parkingGarage_tv TextView \"YES  (Height: 6 feet 8 inches)\"", screen);
            Assert.Contains("permitsRequired_tv TextView \"YES\"", screen);

            // Directions leave the app as a VIEW intent carrying the lot's coordinates.
            screen = host.Act("tap drivingDirection_b");
            Assert.Contains("external intent: Intent { act=android.intent.action.VIEW dat=google.navigation:q=36.8512,-76.2851", screen);
        }

        [Fact]
        public void The_lot_location_map_shows_the_selected_lot_and_hands_directions_to_the_map_app()
        {
            using var device = new StartHost();
            using var host = LogInAt(device, WEST_OF_BAYVIEW);
            OpenLotFromMap(host, 2);

            // With lot 2003 selected from marker 2, the location map centres on it at zoom 17 and
            // draws only its marker.
            host.Act("start RalvoBex.Legacy.Droid.UI.LotDetail.LotLocation.LotLocationMapActivity");
            var screen = Until(host, "[0] marker");

            Assert.Contains("camera: 36.8529,-75.978 zoom 17", screen);
            Assert.Contains("[0] marker  at 36.8529,-75.978", screen);
            Assert.DoesNotContain("[1] marker", screen);
            Assert.Contains("info window on : Market Square Lot A | 400 Market Ave", host.Act("item map 0"));
            screen = host.Act("tap ralvobex_violation_lotlocation_buttondrivingdirection");
            Assert.Contains("dat=google.navigation:q=36.8529,-75.978", screen);
        }

        /// <summary>
        /// The request covers every lot of the property rather than the single lot, and the server
        /// then gives lot 2003 to driver1. Unassigning it afterwards clears the driver and sets
        /// UNASSIGNED.
        /// </summary>
        [Fact]
        public async Task A_lot_assignment_request_for_the_property_and_then_its_cancellation_reach_the_server()
        {
            using var device = new StartHost();
            using var host = LogInAt(device, WEST_OF_BAYVIEW);
            OpenLotFromMap(host, 2);

            // Row 0 of the unpatrolled lot's menu is Lot Assignment, which shows No before any
            // request.
            var screen = host.Act("item rangerCategoryListView 0");
            Assert.Contains("ranger_pp_lotdetail_lotassignment_hasassignment TextView \"No\"", screen);
            screen = host.Act("tap ranger_pp_lotdetail_lotassignment_button_assign");
            Assert.Contains("RadioButton [x] \"Only Lot \"Market Square Lot A\"\"", screen);
            Assert.Contains("RadioButton [ ] \"All Lots for Property \"Market Square\"\"", screen);
            // The property-wide radio starts unticked, and checking it takes the choice from the
            // Only Lot option.
            host.Act("check ranger_pp_lotdetail_lotassignment_request_radio_alllotsforproperty on");
            screen = host.Act("tap ranger_pp_lotdetail_lotassignment_request_button_submit");
            Assert.Contains("Lot assignment has been requested.", screen);
            Assert.Equal("LotAssignmentActivity", StartHost.TopActivity);

            Assert.True(await Outbox.SendPendingMessages());
            Assert.Equal("driver1", (string)Patrol(device, 2003)["AssignedUsername"]);

            // Back on the lot menu, the lot is now on my patrols: all six tasks.
            screen = host.Act("back");
            // With the lot patrolled, the menu grows to six rows and Lot Assignment moves to index
            // 3.
            Assert.Contains("[3] Lot Assignment", screen);
            host.Act("wait 1");
            screen = host.Act("item rangerCategoryListView 3");
            Assert.Contains("ranger_pp_lotdetail_lotassignment_hasassignment TextView \"Yes\"", screen);
            // Unassign asks for confirmation first; only OK queues the release.
            screen = host.Act("tap ranger_pp_lotdetail_lotassignment_button_unassign");
            Assert.Contains("dialog: \"Lot Assignment\" \"Unassign this Lot?\"", screen);
            host.Act("dialog OK");

            Assert.True(await Outbox.SendPendingMessages());
            Assert.Null((string)Patrol(device, 2003)["AssignedUsername"]);
            Assert.Equal("UNASSIGNED", (string)Patrol(device, 2003)["Status"]);
        }

        [Fact]
        public async Task A_request_for_a_lot_another_driver_patrols_is_refused_and_the_driver_is_told_why()
        {
            using var device = new StartHost();
            // Another driver holds lot 2003 before log in, so the server refuses driver1's
            // request.
            Patrol(device, 2003)["AssignedUsername"] = "spotter1";
            using var host = LogInAt(device, WEST_OF_BAYVIEW);
            OpenLotFromMap(host, 2);
            host.Act("item rangerCategoryListView 0");
            host.Act("tap ranger_pp_lotdetail_lotassignment_button_assign");
            // The outbox sends at once; the refusal shows in a toast on whichever screen comes next.
            var screen = host.Act("tap ranger_pp_lotdetail_lotassignment_request_button_submit");

            // The refusal is reported and the request dropped: sending it again would be refused again.
            Assert.True(await Outbox.SendPendingMessages());
            // Appending the next screen keeps any toast from either moment in the checked text.
            screen += host.Act("wait 0.5");

            Assert.Contains("The server rejected a transaction.", screen);
            Assert.Contains("Reason: The lot is patrolled by another driver.", screen);
            // The refused message has left the outbox, and the server row keeps its original
            // driver.
            Assert.Equal(0, await Outbox.GetPendingMessageCount());
            Assert.Equal("spotter1", (string)Patrol(device, 2003)["AssignedUsername"]);
        }
    }
}
