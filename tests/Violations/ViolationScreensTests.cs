/*
 * These tests drive the app's screens for lot 2001 through a StartHost, in three steps. LotDevice
 * prepares the device: it points the plate-recognition URL variable at the host's own server,
 * assigns the lot's patrol to driver1 and puts a picture in the camera folder. OpenLotMenuRow
 * boots the app, sets a position on the lot, logs in, opens the lot and picks a row of its menu.
 * Each test then acts on screens and checks the returned screen text, StartHost.TopActivity and,
 * where a save matters, the back end's rows. Dispose puts the environment variable back, because
 * it is shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Tests.Start;
using RalvoBex.Legacy.Droid.WebServices.OpenAlpr;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.Violations
{
    /// <summary>
    /// Through the host, from the Application's start with the seeded server: the lot's
    /// violation list, adding a violation from a plate photo, checking a plate; then the refused
    /// inputs. The driver has the patrol of lot 2001 (Bayview North) and stands on it.
    /// </summary>
    [Collection("BackEnd")]
    public class ViolationScreensTests
    {
        private sealed class LotDevice : IDisposable
        {
            /// <summary>
            /// The old value is captured when the field is set up, so Dispose can restore it.
            /// </summary>
            private readonly string previousOpenAlpr = Environment.GetEnvironmentVariable(OpenAlprService.OPENALPR_URL_VARIABLE);

            public StartHost Device { get; } = new StartHost();

            public LotDevice()
            {
                // The "/pp/" segment of the host's URL is replaced by "/v3", so recognition
                // requests go to the same host.
                Environment.SetEnvironmentVariable(OpenAlprService.OPENALPR_URL_VARIABLE, Device.Url.Replace("/pp/", "/v3"));
                // Single throws unless exactly one patrol row has CompanyLotID 2001. The row is
                // changed in place, so the login that follows sees it assigned to driver1.
                var patrol = Device.BackEnd.Rows("patrols").Single(p => (long)p["CompanyLotID"] == 2001);
                patrol["AssignedUsername"] = "driver1";
                patrol["Status"] = "ASSIGNED";
                // The picture in front of the camera: a 32x16 JPEG header carrying the plate "ABC1234 us-va" as its comment
                // (the stand-in reads no pixels).
                Directory.CreateDirectory(Path.Combine(Device.Home, "camera"));
                File.WriteAllBytes(Path.Combine(Device.Home, "camera", "plate.jpg"), Convert.FromBase64String("/9j//gAPQUJDMTIzNCB1cy12Yf/AABEIABAAIAMBIgACEQEDEQH/2Q=="));
            }

            /// <summary>Logs in on the lot, opens it from My Lots and picks a row of its menu.</summary>
            public HostSession OpenLotMenuRow(int row)
            {
                var host = Device.Boot();
                host.Act("wait 1");
                // This position is near the seeded violation, which is where the "9 feet away" in
                // the list test comes from.
                host.Act("location 36.8508 -76.2859");
                StartHost.LogIn(host, "driver1", "patrol123");
                // The first item of the lots list, then the first item of listView, lead to the
                // lot's CategoryActivity.
                host.Act("item list 0");
                host.Act("item listView 0");
                Assert.Equal("CategoryActivity", StartHost.TopActivity);
                host.Act("wait 1");
                host.Act("item rangerCategoryListView " + row);
                return host;
            }

            public void Dispose()
            {
                Environment.SetEnvironmentVariable(OpenAlprService.OPENALPR_URL_VARIABLE, previousOpenAlpr);
                // The variable is restored before the device is disposed.
                Device.Dispose();
            }
        }

        /// <summary>
        /// These are row indices in the lot's menu: 0 opens the violation list and 2 opens plate
        /// checking.
        /// </summary>
        private const int VIOLATIONS = 0, CHECK_PLATE = 2;

        /// <summary>Acts, then gives the screen once the server's answer (recognition, refresh, plate status) is in.</summary>
        private static string Settled(HostSession host, string action)
        {
            // One "wait 1" after the action is the time allowed for the server's answer; the
            // returned screen is the one from the wait.
            host.Act(action);
            return host.Act("wait 1");
        }

        [Fact]
        public void The_lots_list_comes_from_the_server_on_refresh_sorts_and_opens_a_violation()
        {
            using var lot = new LotDevice();
            var seeded = lot.Device.BackEnd.Rows("violations").Single(v => (long)v["violationID"] == 100001);
            // DeepClone leaves the seeded row untouched. Adding the clone to the same JArray makes
            // the server return two violations on refresh.
            var newer = (JObject)seeded.DeepClone();
            newer["violationID"] = 100050;
            newer["license"] = "LST7007";
            newer["vehicleDescription"] = "2020 Blue Honda Civic";
            newer["createdDate"] = "2026-03-01T10:00:00Z";
            ((JArray)seeded.Parent).Add(newer);
            using var host = lot.OpenLotMenuRow(VIOLATIONS);
            Assert.Equal("ViolationListActivity", StartHost.TopActivity);

            var screen = Settled(host, "menu outr_shared_common_list_action_refresh");

            Assert.Contains("ranger_pp_lotdetail_violations_list_list ListView (2 rows)", screen);
            Assert.Contains("ranger_pp_lotdetail_violations_list_toggle Button \"SHOWING NEWEST\"", screen);
            // With "SHOWING NEWEST", the clone is listed first because its createdDate is the
            // newer one.
            Assert.Contains("[0] 2020 Blue Honda Civic\nPlate: LST7007 (VA)", screen);
            Assert.Contains("[1] 2015 Red Ford F-150\nPlate: WRN5005 (VA) | Fire Lane | 9 feet away at ", screen);
            Assert.Contains("| Violation Status: Warning  (", screen);
            Assert.Contains("| ID # 100001 created ", screen);

            host.Act("wait 1");
            // Toggling to oldest-first puts the seeded violation at index 0, so the tap that
            // follows opens it.
            screen = host.Act("tap ranger_pp_lotdetail_violations_list_toggle");
            Assert.Contains("\"SHOWING OLDEST\"", screen);
            Assert.Contains("[0] 2015 Red Ford F-150", screen);

            screen = host.Act("item ranger_pp_lotdetail_violations_list_list 0");
            Assert.Equal("CategoryActivity", StartHost.TopActivity);
            Assert.Contains("== Violation Detail - 2015 Red Ford F-150 (CategoryActivity) ==", screen);
        }

        [Fact]
        public async Task A_plate_photo_is_read_the_form_saved_and_the_violation_reaches_the_server()
        {
            using var lot = new LotDevice();
            // A new device: choosing the lot brought its violation types, no refresh needed.
            using var host = lot.OpenLotMenuRow(VIOLATIONS);

            var screen = host.Act("menu ranger_tows_list_action_add");
            Assert.Equal("ViolationLprAddActivity", StartHost.TopActivity);
            Assert.Contains("lpr_status TextView \"Take Picture for LPR\"", screen);

            // A read of 94.5% goes on to the form by itself.
            screen = Settled(host, "tap picture");
            Assert.Equal("ViolationAddActivity", StartHost.TopActivity);
            Assert.Contains("ranger_pp_violation_add_license_edittext EditText \"ABC1234\"", screen);
            Assert.Contains("ranger_pp_violation_add_state_spinner Spinner = \"VA\"", screen);
            // The type list is the placeholder plus three types. Item 2, "Fire Lane", is stored on
            // the server as violationTypeID 72.
            Assert.Contains("(0 of 4:  <Violation Type>  | No Permit | Fire Lane | Expired Tags)", screen);
            Assert.Contains("ranger_pp_violation_add_make_spinner Spinner = \" <Make> \" (0 of 20:  <Make>  | BMW | Chevrolet |", screen);
            // Make item 5 and model item 3 are the make and model that the server row is later
            // expected to hold.
            host.Act("item ranger_pp_violation_add_make_spinner 5");
            Assert.Contains("(3 of 7:  <Model>  | Escape | Explorer | F-150 |", host.Act("item ranger_pp_violation_add_model_spinner 3"));

            host.Act("item ranger_pp_violation_add_type_spinner 2");
            host.Act("type ranger_pp_violation_add_space_edittext A12");
            host.Act("check ranger_pp_violation_add_townow_switch on");
            host.Act("type ranger_pp_violation_add_notes_edittext Blocking the gate");
            host.Act("wait 1");
            host.Act("tap ranger_pp_violation_add_save_button");
            host.Act("wait 1");
            Assert.Equal("ViolationListActivity", StartHost.TopActivity);
            // Saving only queues the violation; sending the outbox here is what puts it in the
            // back end.
            Assert.True(await TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>().SendPendingMessages());

            var saved = lot.Device.BackEnd.Rows("violations").Single(v => (string)v["license"] == "ABC1234");
            var violationID = (long)saved["violationID"];
            // The new ID must be above 100000, the range of the seeded IDs.
            Assert.True(violationID > 100000);
            Assert.Equal(72L, (long)saved["violationTypeID"]);
            Assert.Equal("A12", (string)saved["space"]);
            Assert.True((bool)saved["isTowNow"]);
            Assert.Equal("Blocking the gate", (string)saved["driverNotes"]);
            Assert.Equal(("Ford", "F-150"), ((string)saved["vehicleMake"], (string)saved["vehicleModel"]));
            // The refresh brings the saved violation back into the list with its type, its ID and
            // "Tow Now".
            screen = Settled(host, "menu outr_shared_common_list_action_refresh");
            Assert.Contains("Plate: ABC1234 (VA) | Fire Lane | ", screen);
            Assert.Contains($"| ID # {violationID} created ", screen);
            Assert.Contains("| Tow Now", screen);
        }

        [Fact]
        public void A_plate_with_a_permit_and_one_without_show_the_servers_status_and_add_carries_the_plate()
        {
            using var lot = new LotDevice();
            using var host = lot.OpenLotMenuRow(CHECK_PLATE);
            Assert.Equal("CheckPlateLprActivity", StartHost.TopActivity);

            // The camera picture is read and the entry screen opens with the recognised plate
            // already filled in.
            var screen = Settled(host, "tap picture");
            Assert.Equal("CheckPlateEntryActivity", StartHost.TopActivity);
            Assert.Contains("rangerCheckPlateEntryLicensePlateEditText EditText \"ABC1234\"", screen);

            // RES1001 has an active permit on the lot in the seeded data, so the server answers
            // "PERMIT".
            host.Act("type rangerCheckPlateEntryLicensePlateEditText RES1001");
            screen = Settled(host, "tap rangerCheckPlateEntryCheckPlateButton");
            Assert.Equal("CheckPlateResultActivity", StartHost.TopActivity);
            Assert.Contains("rangerLicensePlateStatus TextView \"PERMIT\"", screen);
            Assert.Contains("rangerCheckPlateResultLicensePlateTextView TextView \"RES1001 (VA)\"", screen);
            Assert.Contains("rangerCheckPlateResultPermitTextView TextView \"Yes\"", screen);
            Assert.DoesNotContain("Please Wait...", screen);

            // Back returns to the entry screen, where a plate with no permit is typed next.
            host.Act("back");
            host.Act("type rangerCheckPlateEntryLicensePlateEditText ZZZ4321");
            host.Act("wait 1");
            screen = Settled(host, "tap rangerCheckPlateEntryCheckPlateButton");
            Assert.Contains("rangerLicensePlateStatus TextView \"NO PERMIT\"", screen);
            Assert.Contains("rangerCheckPlateResultPermitTextView TextView \"No\"", screen);
            Assert.Contains("rangerCheckPlateResultDescriptionTextView TextView \"No permit on file for this plate at this lot.\"", screen);

            // Add opens the violation form with the checked plate and its state filled in.
            screen = host.Act("menu action_add");
            Assert.Equal("ViolationAddActivity", StartHost.TopActivity);
            Assert.Contains("ranger_pp_violation_add_license_edittext EditText \"ZZZ4321\"", screen);
            Assert.Contains("ranger_pp_violation_add_state_spinner Spinner = \"VA\"", screen);
        }

        [Fact]
        public void An_empty_plate_is_refused_with_the_apps_message()
        {
            using var lot = new LotDevice();
            using var host = lot.OpenLotMenuRow(CHECK_PLATE);
            // The result is ignored; this only moves on to the entry screen.
            Settled(host, "tap picture");

            host.Act("type rangerCheckPlateEntryLicensePlateEditText ");
            var screen = host.Act("tap rangerCheckPlateEntryCheckPlateButton");

            Assert.Contains("dialog: \"Validation Error\" \"License Number and License State are required.\"", screen);
            host.Act("dialog OK");
            Assert.Equal("CheckPlateEntryActivity", StartHost.TopActivity);
        }

        [Fact]
        public void The_form_refuses_a_violation_without_a_type_or_without_plate_make_model_and_VIN()
        {
            using var lot = new LotDevice();
            using var host = lot.OpenLotMenuRow(VIOLATIONS);
            Settled(host, "menu outr_shared_common_list_action_refresh");
            host.Act("menu ranger_tows_list_action_add");
            Settled(host, "tap picture");
            // The server's violation count is taken first, so the end of the test can show that
            // neither refused save added a row.
            var stored = lot.Device.BackEnd.Rows("violations").Count();

            // The type check comes first: with no type chosen, this message appears before the
            // plate is looked at.
            var screen = host.Act("tap ranger_pp_violation_add_save_button");
            Assert.Contains("dialog: \"Validation Error\" \"Please select a Violation Type.\"", screen);
            host.Act("dialog OK");

            host.Act("item ranger_pp_violation_add_type_spinner 1");
            host.Act("type ranger_pp_violation_add_license_edittext ");
            host.Act("wait 1");
            screen = host.Act("tap ranger_pp_violation_add_save_button");
            Assert.Contains("dialog: \"Validation Error\" \"Please enter a Make/Model, a License Number, or a VIN.\"", screen);
            host.Act("dialog OK");
            Assert.Equal("ViolationAddActivity", StartHost.TopActivity);
            Assert.Equal(stored, lot.Device.BackEnd.Rows("violations").Count());
        }

        [Fact]
        public void A_picture_the_recognition_cannot_read_stays_on_the_camera_and_Next_opens_an_empty_form()
        {
            using var lot = new LotDevice();
            // Text in place of an image gives "No response from server", and the app stays on the
            // camera screen.
            File.WriteAllText(Path.Combine(lot.Device.Home, "camera", "plate.jpg"), "not an image");
            using var host = lot.OpenLotMenuRow(VIOLATIONS);
            host.Act("menu ranger_tows_list_action_add");

            var screen = Settled(host, "tap picture");

            Assert.Equal("ViolationLprAddActivity", StartHost.TopActivity);
            Assert.Contains("lpr_status TextView \"No response from server\"", screen);
            // Next still opens the form, with the licence field left empty.
            screen = host.Act("tap oBtnNext");
            Assert.Equal("ViolationAddActivity", StartHost.TopActivity);
            Assert.Contains("ranger_pp_violation_add_license_edittext EditText \"\"", screen);
        }

        [Fact]
        public void A_picture_without_a_plate_in_it_reads_as_no_plate_found()
        {
            using var lot = new LotDevice();
            // The test expects this other picture to be read as having no plate at all.
            File.WriteAllBytes(Path.Combine(lot.Device.Home, "camera", "plate.jpg"), Convert.FromBase64String("/9j/wAARCAAQACADASIAAhEBAxEB/9k="));
            using var host = lot.OpenLotMenuRow(CHECK_PLATE);

            var screen = Settled(host, "tap picture");

            Assert.Equal("CheckPlateLprActivity", StartHost.TopActivity);
            Assert.Contains("lpr_status TextView \"No plate found\"", screen);
        }
    }
}
