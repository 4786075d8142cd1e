/*
 * Drives the lot menu's screens end to end through a booted host against the seeded back end. Each
 * test logs in as driver1, selects a lot through PatrolModel, opens a screen by menu row or class
 * name, acts on it with text commands and asserts on the rendered screen text. Changes the app
 * queues leave through OutboxBackgroundModel.SendPendingMessages, after which PatrolJob reads the
 * server's record back with a JSON POST. The shared TinyIoC container and the static
 * StartHost.TopActivity are process-wide, and the xUnit "BackEnd" collection keeps these tests
 * from running in parallel with one another.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AndroidHost;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Tests.Start;
using RalvoBex.Legacy.Droid.Services.Cache;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.LotTools
{
    /// <summary>
    /// Through the host, from the Application's start: a logged-in driver, a lot
    /// selected through the app's own PatrolModel (as the lot lists do), then the screen from the
    /// lot menu or, where the code has no way in, by its class name.
    /// </summary>
    [Collection("BackEnd")]
    public class LotToolsTests
    {
        /// <summary>
        /// Boots the device, logs in and selects the lot. The returned session is not disposed
        /// here, so each caller owns it through using. A false selection result fails the test at
        /// once instead of surfacing later as a screen mismatch.
        /// </summary>
        private static async Task<HostSession> LogInOnLot(StartHost device, long companyLotID)
        {
            var host = device.Boot();
            StartHost.LogIn(host, "driver1", "patrol123");
            Assert.True(await new PatrolModel().SetSelectedPatrolAndLot(companyLotID));
            return host;
        }

        /// <summary>The lot menu offers a lot's spaces and violation types once the driver patrols it.</summary>
        private static async Task<HostSession> LogInOnPatrolledLot(StartHost device, long companyLotID)
        {
            // The assignment request is only queued on the device. Sending the outbox before the
            // lot menu opens lets the server assign the patrol first, and the menu is then started
            // by its full class name.
            var host = await LogInOnLot(device, companyLotID);
            Assert.True(await new PatrolModel().RequestPatrolAssignment(companyLotID));
            Assert.True(await SendOutbox());
            host.Act("start RalvoBex.Legacy.Droid.UI.LotDetail.CategoryActivity");
            return host;
        }

        /// <summary>
        /// Resolves the outbox from the shared container at each call; callers assert the bool it
        /// returns.
        /// </summary>
        private static Task<bool> SendOutbox() => TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>().SendPendingMessages();

        /// <summary>
        /// The list starts empty and fills only on refresh. Each tap advances the sort: space A-Z,
        /// then space Z-A, then plate A-Z. With spaces 12 and V3, A-Z puts 12 first and Z-A puts V3
        /// first.
        /// </summary>
        [Fact]
        public async Task Assigned_spaces_come_from_the_server_on_refresh_and_follow_the_sort_toggle()
        {
            using var device = new StartHost();
            using var host = await LogInOnPatrolledLot(device, 2001);

            // Row 1 of the patrolled lot's menu opens the assigned spaces list.
            var screen = host.Act("item rangerCategoryListView 1");
            Assert.Equal("AssignedSpacesListActivity", StartHost.TopActivity);
            Assert.Contains("ranger_pp_assigned_space_list_data_container ListView (0 rows)", screen);

            screen = host.Act("menu ranger_activity_pp_assigned_space_detail_refresh");
            Assert.Contains("ranger_pp_assigned_space_list_button_toggle Button \"SHOWING SPACE (A-Z)\"", screen);
            Assert.Contains("[0] Space: 12 | Plate: RES1001 (VA) | Name: Ruth Resident", screen);
            Assert.Contains("[1] Space: V3 | Plate: GST2002 (VA) | Name: Gus Guest | Guest Permit", screen);

            screen = host.Act("tap ranger_pp_assigned_space_list_button_toggle");
            Assert.Contains("\"SHOWING SPACE (Z-A)\"", screen);
            Assert.Contains("[0] Space: V3 | Plate: GST2002 (VA)", screen);

            // The toggle drops a second tap within its debounce window.
            host.Act("wait 1");
            // The third state switches the key to the plate, and each row's text reorders to put
            // the plate first.
            screen = host.Act("tap ranger_pp_assigned_space_list_button_toggle");
            Assert.Contains("\"SHOWING PLATE (A-Z)\"", screen);
            Assert.Contains("[0] Plate: GST2002 (VA) | Space: V3", screen);
        }

        /// <summary>
        /// Only the lot is selected here, with no patrol, and the list screen is started by its
        /// short class name.
        /// </summary>
        [Fact]
        public async Task A_failed_refresh_of_assigned_spaces_shows_the_apps_error_and_keeps_the_list()
        {
            using var device = new StartHost();
            using var host = await LogInOnLot(device, 2001);
            host.Act("start AssignedSpacesListActivity");

            // The variable is set after log in, so only the refresh uses this local address. The
            // refresh cannot reach it, so the error dialog appears and the list keeps its 0 rows
            // instead of being cleared or filled.
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, "http://127.0.0.1:9/pp/");
            var screen = host.Act("menu ranger_activity_pp_assigned_space_detail_refresh");

            Assert.Contains("dialog: \"Refresh Error\" \"Unable to refresh Assigned Spaces\"", screen);
            Assert.Contains("ranger_pp_assigned_space_list_data_container ListView (0 rows)", screen);
        }

        /// <summary>
        /// Violation types arrive through the violation list's refresh. Row 5 of the lot menu then
        /// lists the three seeded types with their category and blocking flag.
        /// </summary>
        [Fact]
        public async Task The_lots_violation_types_are_listed_with_category_and_blocking()
        {
            using var device = new StartHost();
            using var host = await LogInOnPatrolledLot(device, 2001);

            // The lot's violation types come with its violations, when the violation list is refreshed.
            host.Act("item rangerCategoryListView 0");
            host.Act("menu outr_shared_common_list_action_refresh");
            // The pause gives the refresh time to finish before the test leaves the list.
            host.Act("wait 1");
            host.Act("back");
            var screen = host.Act("item rangerCategoryListView 5");

            Assert.Equal("ViolationTypeListActivity", StartHost.TopActivity);
            Assert.Contains("ranger_pp_violation_type_list_listview ListView (3 rows)", screen);
            Assert.Contains("[0] No Permit | Category: Permit | Blocks: Yes", screen);
            Assert.Contains("[2] Expired Tags | Category: Vehicle | Blocks: No", screen);
        }

        /// <summary>
        /// Lot 2003 starts without a patrol, so the assignment screen shows No. The request is
        /// queued with the Only Lot option ticked, and the same screen stays open.
        /// </summary>
        [Fact]
        public async Task A_patrol_requested_for_a_lot_without_one_is_assigned_by_the_server_and_summarised()
        {
            using var device = new StartHost();
            using var host = await LogInOnLot(device, 2003);

            var screen = host.Act("start PatrolAssignmentActivity");
            Assert.Contains("ranger_pp_lotdetail_parked_assignment_edit TextView \"No\"", screen);

            screen = host.Act("tap ranger_pp_lotdetail_patrolassignment_assign_button");
            Assert.Contains("[x] \"Only Lot \"Market Square Lot A\"\"", screen);
            screen = host.Act("tap ranger_pp_lotdetail_patrolassignment_request_submit_button");
            Assert.Contains("ASSIGNMENT REQUESTED", screen);
            // Submitting leaves the assignment screen on top rather than closing it.
            Assert.Equal("PatrolAssignmentActivity", StartHost.TopActivity);

            Assert.True(await SendOutbox());
            // Job 300002 is the one this test sees assigned for lot 2003. The check reads the raw
            // JSON, so the key and its quoting must match exactly.
            Assert.Contains("\"AssignedUsername\":\"driver1\"", await PatrolJob(device, 300002));

            screen = host.Act("start PatrolSummaryActivity");
            Assert.Contains("ranger_pp_lotdetail_patrolsummary_account_edit TextView \"Market Square (MKT-01)\"", screen);
            Assert.Contains("ranger_pp_lotdetail_patrolsummary_assignment_edit TextView \"300002\"", screen);
            Assert.Contains("ranger_pp_lotdetail_patrolsummary_activityjob_edit TextView \"Weekend patrol\"", screen);
            Assert.Contains("ranger_pp_lotdetail_patrolsummary_lot_edit TextView \"Market Square Lot A\"", screen);
            Assert.Contains("ranger_pp_lotdetail_patrolsummary_parkinggarageflag_edit TextView \"No\"", screen);
        }

        /// <summary>
        /// Here the assignment is requested directly through PatrolModel and sent before the status
        /// screen opens, so the spinner starts at ASSIGNED.
        /// </summary>
        [Fact]
        public async Task A_patrol_status_chosen_on_the_edit_screen_reaches_the_server_through_the_outbox()
        {
            using var device = new StartHost();
            using var host = await LogInOnLot(device, 2001);
            Assert.True(await new PatrolModel().RequestPatrolAssignment(2001));
            Assert.True(await SendOutbox());

            host.Act("start PatrolStatusActivity");
            var screen = host.Act("tap ranger_pp_lotdetail_parked_activityfinal_edit");
            Assert.Contains("ranger_pp_lotdetail_patrolstatus_edit_status_spinner Spinner = \"ASSIGNED\"", screen);

            // Spinner item 2 is the choice later shown as Started on the device and sent to the
            // server as STARTED.
            host.Act("item ranger_pp_lotdetail_patrolstatus_edit_status_spinner 2");
            host.Act("tap ranger_pp_lotdetail_patrolstatus_edit_save_button");
            // The save runs off the main thread, then the edit screen closes.
            screen = host.Act("wait 1");
            // The edit screen has closed, leaving the status screen with its new title.
            Assert.Equal("PatrolStatusActivity", StartHost.TopActivity);
            Assert.Contains("ranger_pp_lotdetail_parked_activityfinal_title TextView \"Started\"", screen);

            Assert.True(await SendOutbox());
            // Job 300001 is lot 2001's patrol.
            Assert.Contains("\"Status\":\"STARTED\"", await PatrolJob(device, 300001));
        }

        [Fact]
        public async Task Browsing_the_allow_list_sorts_and_searches_it_and_a_plate_shows_its_status_from_the_server()
        {
            using var device = new StartHost();
            using var host = await LogInOnLot(device, 2001);

            // The plate list starts sorted by plate A-Z, so GST2002 comes before RES1001.
            var screen = host.Act("start BrowsePlatesListActivity");
            Assert.Contains("Button_Toggle Button \"SHOWING PLATE (A-Z)\"", screen);
            // Carriage returns are dropped so that the multi-line match holds whatever line ending
            // the screen uses.
            Assert.Contains("ListView_Plates ListView (2 rows)\n    [0] GST2002 (VA) | Guest\n    [1] RES1001 (VA) | Paid", screen.Replace("\r", ""));

            // Matching ignores case and looks inside the plate: s10 finds RES1001 and not GST2002.
            screen = host.Act("type SearchView_Search s10");
            Assert.Contains("ListView_Plates ListView (1 rows)\n    [0] RES1001 (VA) | Paid", screen.Replace("\r", ""));
            // A search nothing matches leaves an empty list; clearing it shows every plate again.
            Assert.Contains("ListView_Plates ListView (0 rows)", host.Act("type SearchView_Search zzz"));
            Assert.Contains("ListView_Plates ListView (2 rows)", host.Act("type SearchView_Search "));

            // Row 0 is GST2002, which the server reports as holding a guest permit.
            screen = host.Act("item ListView_Plates 0");
            Assert.Equal("BrowsePlatesResultActivity", StartHost.TopActivity);
            Assert.Contains("PermitStatusTextView TextView \"GUEST PERMIT\"", screen);
            Assert.Contains("ralvoBex_lotDetail_browsePlates_result_plate_textview TextView \"GST2002 (VA)\"", screen);
            Assert.Contains("ralvoBex_lotDetail_browsePlates_result_validguestpermit_textview TextView \"Yes\"", screen);

            // Done leads to the lot menu, not back to the plate list this screen was opened from.
            host.Act("tap ralvoBex_lotDetail_browsePlates_result_done_button_button");
            Assert.Equal("CategoryActivity", StartHost.TopActivity);
        }

        [Fact]
        public async Task A_plate_without_a_valid_permit_shows_no_permit_with_the_servers_reason()
        {
            using var device = new StartHost();
            using var host = await LogInOnLot(device, 2001);

            // The plate is handed over as a row tap of the list does: in the check-plate cache.
            var cache = TinyIoCContainer.Current.Resolve<ICacheService>().CheckPlateCache;
            // OLD3003 in VA is the plate the server reports without a valid permit, along with the
            // reason text checked below.
            cache.OverrideLicenseNumber = "OLD3003";
            cache.OverrideLicenseState = "VA";
            var screen = host.Act("start BrowsePlatesResultActivity");

            Assert.Contains("PermitStatusTextView TextView \"NO PERMIT\"", screen);
            Assert.Contains("ralvoBex_lotDetail_browsePlates_result_validpermit_textview TextView \"No\"", screen);
            Assert.Contains("ralvoBex_lotDetail_browsePlates_result_summary_textview TextView \"No Permit\"", screen);
            Assert.Contains("expired or was cancelled", screen);
        }

        /// <summary>
        /// Each entry point records its own screen in the violation-add cache as ReturnActivity,
        /// and the asserts compare that screen's Name.
        /// </summary>
        [Fact]
        public async Task Add_violation_from_a_space_or_a_browsed_plate_hands_over_to_the_add_screens()
        {
            using var device = new StartHost();
            using var host = await LogInOnLot(device, 2001);
            var cache = TinyIoCContainer.Current.Resolve<ICacheService>();

            // Adding from the spaces list opens the plate-reading add screen.
            host.Act("start AssignedSpacesListActivity");
            host.Act("menu ranger_activity_pp_assigned_space_detail_add_violation");
            Assert.Equal("ViolationLprAddActivity", StartHost.TopActivity);
            Assert.Equal("AssignedSpacesListActivity", cache.ViolationAddCache.ReturnActivity?.Name);
            host.Act("back");

            // Adding from the plate list asks for precise location all the time (the host allows it).
            host.Act("start BrowsePlatesListActivity");
            host.Act("menu AddMenuItem");
            Assert.Equal("ViolationLprAddActivity", StartHost.TopActivity);
            Assert.Equal("BrowsePlatesListActivity", cache.ViolationAddCache.ReturnActivity?.Name);
            host.Act("back");

            // Row 1 is RES1001 under the plate A-Z sort. Issuing a citation from its result opens
            // the manual add screen with the plate filled in and the lot menu as the return
            // screen.
            host.Act("item ListView_Plates 1");
            var screen = host.Act("menu ralvobex_lotdetail_browseplates_result_menu_issuecitation");
            Assert.Equal("ViolationAddActivity", StartHost.TopActivity);
            Assert.Contains("ranger_pp_violation_add_license_edittext EditText \"RES1001\"", screen);
            Assert.Equal("CategoryActivity", cache.ViolationAddCache.ReturnActivity?.Name);
        }

        /// <summary>
        /// Builds the request body by concatenation: 300001 gives {"req":{"ID":300001}}.
        /// </summary>
        private static Task<string> PatrolJob(StartHost device, long patrolJobID) =>
            Post(device, "patrolJobService.asmx/getPatrolJobByID", "{\"req\":{\"ID\":" + patrolJobID + "}}");

        /// <summary>
        /// Returns the response body whatever its status code, so a server error shows up as a
        /// failed Contains check on its text. The client is disposed after each call.
        /// </summary>
        private static async Task<string> Post(StartHost device, string method, string body)
        {
            using var client = new HttpClient();
            var response = await client.PostAsync(device.Url + method, new StringContent(body, Encoding.UTF8, "application/json"));
            return await response.Content.ReadAsStringAsync();
        }
    }
}
