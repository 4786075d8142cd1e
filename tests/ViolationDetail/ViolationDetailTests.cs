/*
 * Each test builds its own ViolationDetailHost, boots the app through it and opens the violation
 * menu with OpenMenu. It then drives one screen with text commands through host.Act and checks two
 * things: the screen text that comes back, and the server's record that OnServer returns. Row is
 * used in two ways: to read a menu row's screen, and, with its result ignored, to move onto that
 * row before acting on its controls. The pin test boots twice from one host object, so state kept
 * on the device outlives the first boot. All these tests share the "BackEnd" xUnit collection, so
 * they run one after another, not alongside other back-end tests.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using Xunit;
using static QuameFen.Tests.ViolationDetail.ViolationDetailHost;

namespace QuameFen.Tests.ViolationDetail
{
    /// <summary>
    /// Through the host, from the Application's start: the violation menu and its screens,
    /// each ending in the server's record of the violation.
    /// </summary>
    [Collection("BackEnd")]
    public class ViolationDetailTests
    {
        /// <summary>
        /// The menu's eight rows are indexed 0 to 7; the later tests open rows 0, 2, 3, 4, 5, 6 and
        /// 7 by those indices.
        /// </summary>
        [Fact]
        public async Task The_violation_menu_shows_the_violation_and_its_tasks_and_opens_them()
        {
            // `using var` disposes in reverse order at the end of the method, so the booted host
            // goes before the ViolationDetailHost that made it.
            using var vd = new ViolationDetailHost();
            using var host = vd.Boot();
            await OpenMenu(host);

            var screen = host.Screen();
            Assert.Contains("viewList ListView (8 rows)", screen);
            Assert.Contains("[2] Signature | Approval signature for the violation", screen);
            Assert.Contains("[3] Tow Status | Towing status of the violation", screen);
            Assert.Contains("[7] Violation Status | Status of the violation", screen);
            // The summary row shows the plate with its state in parentheses.
            Assert.Contains("ranger_pp_violation_summary_license_plate TextView \"TOW6006 (VA)\"", Row(host, 6));
            host.Act("back");
            // The title is built from the server record's vehicleDescription, so the detail screen
            // and the server must agree on it.
            Assert.Contains("== Violation Detail - " + (await OnServer()).vehicleDescription + " (CategoryActivity) ==", host.Screen());
        }

        [Fact]
        public async Task A_pinned_violation_is_still_pinned_after_a_restart()
        {
            using var vd = new ViolationDetailHost();
            // The block disposes this first host before the second Boot, which stands for closing
            // the app and starting it again.
            using (var host = vd.Boot())
            {
                await OpenMenu(host);
                // The switch starts off, so the checked state seen after the restart can only come
                // from this test's tap.
                Assert.Contains("ranger_violation_pin_switch Switch [ ]", Row(host, 1));
                host.Act("check ranger_violation_pin_switch on");
            }

            // The second boot comes from the same vd, so it finds what the first boot stored on
            // the device.
            using var second = vd.Boot();
            await OpenFromList(second);

            Assert.Contains("ranger_violation_pin_switch Switch [x]", Row(second, 1));
            // Pinning is the device's own: the server's record is as seeded.
            Assert.Equal("TOWING", (await OnServer()).status);
        }

        [Fact]
        public async Task A_vehicle_detail_changed_in_the_summary_reaches_the_server()
        {
            using var vd = new ViolationDetailHost();
            using var host = vd.Boot();
            await OpenMenu(host);
            Row(host, 6);
            host.Act("tap ranger_pp_violation_summary_edit");
            host.Act("type ranger_edit_vehicle_summary_year_entry_edittext 2019");
            host.Act("type ranger_edit_vehicle_summary_vin_entry_edittext 4T1BF1FK5JU000001");
            // Another make starts at no model; the violation's own (Toyota) again brings its model back.
            var other = host.Act("item ranger_edit_vehicle_summary_make_entry_spinner 7");
            Assert.Contains("ranger_edit_vehicle_summary_model_entry_spinner Spinner = \" <Model> \" (0 of 6:", other);
            host.Act("item ranger_edit_vehicle_summary_make_entry_spinner 18");

            var screen = host.Act("tap ranger_edit_vehicle_summary_field_save_button");

            // The typed year 2019 replaces the 2018 shown in the map test's info window, while
            // colour, make and model stay as seeded.
            Assert.Contains("ranger_pp_violation_summary_vehicle_description TextView \"2019 Black Toyota Camry\"", screen);
            var record = await OnServer();
            Assert.Equal("2019", record.vehicleYear);
            Assert.Equal("4T1BF1FK5JU000001", record.vin);
            Assert.Equal("Toyota", record.vehicleMake);
        }

        [Fact]
        public async Task A_status_with_driver_notes_reaches_the_server()
        {
            using var vd = new ViolationDetailHost();
            using var host = vd.Boot();
            await OpenMenu(host);
            Assert.Contains("ranger_pp_violation_status_fragment_status TextView \"TOWING\"", Row(host, 7));
            host.Act("tap ranger_pp_violation_status_fragment_button_edit");
            // Item 1 is shown on screen as "Ready" but reaches the server as "READY", so the
            // displayed label and the stored value differ.
            host.Act("item ranger_pp_edit_violation_status_fragment_spinner_status 1");
            host.Act("type ranger_pp_edit_violation_status_fragment_driver_notes Ready to tow, owner notified");
            // Another screen over the form and back again keeps what was typed.
            host.Act("start RangerAppAlertsActivity");
            host.Act("back");

            var screen = host.Act("tap ranger_pp_edit_violation_status_fragment_button_save");

            Assert.Contains("ranger_pp_violation_status_fragment_status TextView \"Ready\"", screen);
            var record = await OnServer();
            Assert.Equal("READY", record.status);
            Assert.Equal("Ready to tow, owner notified", record.driverNotes);
        }

        [Fact]
        public async Task A_tow_job_is_hooked_and_then_dropped_at_a_drop_lot()
        {
            using var vd = new ViolationDetailHost();
            using var host = vd.Boot();
            await OpenMenu(host);
            Row(host, 3);
            host.Act("tap ranger_pp_violation_tow_status_fragment_button_edit");
            // The wait lets the tow-status form settle before its spinners are set, as Settled
            // does in the screens tests.
            host.Act("wait 1");
            // Item 2 is Hooked, and the server records it as towJobStatusID 1005.
            host.Act("item frm_tow_status_spinner_status 2");
            Assert.Contains("ranger_pp_violation_tow_status_fragment_tow_status TextView \"Hooked\"", host.Act("tap frm_tow_status_button_save"));
            Assert.Equal(1005, (await OnServer()).towJobStatusID);

            host.Act("tap ranger_pp_violation_tow_status_fragment_button_edit");
            host.Act("wait 1");
            // Once the job is saved as Hooked, item 1 of the status spinner gives Dropped (server
            // ID 1018), and item 1 of the lot spinner gives the lot shown as "Northside Storage".
            host.Act("item frm_tow_status_spinner_status 1");
            host.Act("item frm_tow_status_spinner_lot 1");
            host.Act("type frm_tow_status_text_ticket T-55");
            var screen = host.Act("tap frm_tow_status_button_save");

            Assert.Contains("ranger_pp_violation_tow_status_fragment_tow_status TextView \"Dropped\"", screen);
            Assert.Contains("ranger_pp_violation_tow_status_fragment_lot TextView \"Northside Storage\"", screen);
            // A dropped job is done: no more edits.
            Assert.DoesNotContain("ranger_pp_violation_tow_status_fragment_button_edit", screen);
            var record = await OnServer();
            Assert.Equal(1018, record.towJobStatusID);
            Assert.Equal("DROPPED", record.jobStatus);
            // No driver number is typed in this test, yet it is expected on the record.
            Assert.Equal("D-101", record.towJobAssignedDriverNumber);
            // The lot ID and the ticket are read straight from the server row, not from the record
            // OnServer returns.
            Assert.Equal(902, (long)vd.ServerRow()["towJobLotID"]);
            Assert.Equal("T-55", (string)vd.ServerRow()["towJobTicketNumber"]);
        }

        [Fact]
        public async Task A_validation_reaches_the_server()
        {
            using var vd = new ViolationDetailHost();
            using var host = vd.Boot();
            await OpenMenu(host);
            Assert.Contains("textViewValidationActive TextView \"NO\"", Row(host, 4));
            // Tapping btnBad and then saving turns the active flag from "NO" to "YES", and the
            // server gets both the flag and a time.
            host.Act("tap btnBad");

            var screen = host.Act("tap ranger_edit_validitation_field_save_button");

            Assert.Contains("textViewValidationActive TextView \"YES\"", screen);
            var record = await OnServer();
            Assert.True(record.validatedFlag);
            Assert.NotNull(record.lastValidatedTime);
        }

        [Fact]
        public async Task The_location_map_marks_where_the_violation_was_recorded()
        {
            using var vd = new ViolationDetailHost();
            using var host = vd.Boot();
            await OpenMenu(host);

            var screen = Row(host, 5);
            // The map's camera opens on the violation's own coordinates, at zoom 17.
            Assert.Contains("camera: 36.8521,-76.2874 zoom 17", screen);
            screen = host.Act("item ranger_pp_violation_location_map_map 0");
            Assert.Contains("info window on : 2018 Black Toyota Camry | License Plate: TOW6006 (VA) | VIN: ", screen);
            var record = await OnServer();
            // The server keeps the coordinates as strings with six decimals: 36.8521 is stored as
            // "36.852100".
            Assert.Equal(("36.852100", "-76.287400"), (record.GPS.Latitude, record.GPS.Longitude));
        }

        [Fact]
        public async Task A_picture_and_a_signature_go_to_the_cloud_with_their_document_references_on_the_server()
        {
            using var vd = new ViolationDetailHost();
            using var host = vd.Boot();
            await OpenMenu(host);
            Row(host, 0);
            // The first photo gets the suffix _1 and waits in the upload queue before anything is
            // sent.
            Assert.Contains("Waiting to upload: PhotoViolation_1.jpg", host.Act("tap ranger_violation_picture_take_button"));
            host.Act("back");
            host.Act("wait 1");
            Assert.Contains("ranger_violation_signature_last_approved TextView \"Not signed\"", Row(host, 2));
            // The signature screen uses the same take-button id as the picture screen.
            var screen = host.Act("tap ranger_violation_picture_take_button");
            Assert.Contains("Waiting to upload: SignatureViolationApproved_1.jpg", screen);
            Assert.DoesNotContain("\"Not signed\"", screen);

            Assert.True((await OnServer()).documentsAvailableFlag);

            var files = vd.CloudFiles("/10/Violations/100002/");
            // The message argument lists the cloud files, so a failure shows what was actually
            // found.
            Assert.True(files.Length == 2 && files.Any(f => f.StartsWith("PhotoViolation_")) && files.Any(f => f.StartsWith("SignatureViolationApproved_")), string.Join(", ", files));
            // Each document row for TowViolation is joined as "path description" and sorted. The
            // expected array takes files[0] as the photo and files[1] as the signature, which
            // matches the order of their "PhotoViolation_" and "SignatureViolationApproved_"
            // prefixes.
            var documents = vd.Device.BackEnd.Rows("documents").Where(d => (long)d["violationID"] == TowViolation)
                .Select(d => (string)d["path"] + " " + (string)d["description"]).OrderBy(d => d);
            Assert.Equal(new[] { "/10/Violations/100002/" + files[0] + " Violation photo", "/10/Violations/100002/" + files[1] + " Violation signature" }, documents);
            host.Act("back");
            host.Act("wait 1");
            // After going back and waiting, row 0 reports the first file as uploaded.
            Assert.Contains("Uploaded: " + files[0], Row(host, 0));
        }

        [Fact]
        public async Task The_summary_wants_a_make_and_model_a_plate_or_a_VIN()
        {
            using var vd = new ViolationDetailHost();
            using var host = vd.Boot();
            await OpenMenu(host);
            Row(host, 6);
            host.Act("tap ranger_pp_violation_summary_edit");
            // Model item 0 is the placeholder, and the licence is typed empty, so neither a make
            // and model nor a plate is left.
            host.Act("item ranger_edit_vehicle_summary_model_entry_spinner 0");
            host.Act("type ranger_edit_vehicle_summary_license_entry_edittext ");

            var screen = host.Act("tap ranger_edit_vehicle_summary_field_save_button");

            Assert.Contains("dialog: \"Validation Error\" \"Please enter a Make/Model, a License Number, or a VIN.\"", screen);
            host.Act("dialog OK");
            // After OK the editor stays open, and the server keeps the seeded plate.
            Assert.Equal("RangerEditViolationSummaryActivity", Start.StartHost.TopActivity);
            Assert.Equal("TOW6006", (await OnServer()).license);
        }

        [Fact]
        public async Task A_dropped_fee_asks_for_a_quick_clear_on_hooked_and_is_not_sent_with_a_status_that_takes_none()
        {
            using var vd = new ViolationDetailHost();
            using var host = vd.Boot();
            await OpenMenu(host);
            Row(host, 3);
            host.Act("tap ranger_pp_violation_tow_status_fragment_button_edit");
            host.Act("wait 1");
            host.Act("item frm_tow_status_spinner_status 2");
            // A dropped fee typed while Hooked is chosen brings up the quick-clear dialog on save;
            // Cancel leaves the form open.
            host.Act("type frm_tow_status_text_dropped 75.00");
            var screen = host.Act("tap frm_tow_status_button_save");
            Assert.Contains("dialog: \"Hooked with Dropped Fee\" \"This Tow Job will be automatically Quick Cleared because a Dropped Fee has been collected.\"", screen);
            host.Act("dialog Cancel");

            // Dropped takes no fee: its field is hidden, and the fee typed above is not sent with it.
            host.Act("wait 1");
            // Here Dropped is item 3 and hides the fee field. It reaches the same status ID 1018
            // as item 1 did in the hook-then-drop test, where the job had already been saved as
            // Hooked.
            Assert.DoesNotContain("frm_tow_status_text_dropped", host.Act("item frm_tow_status_spinner_status 3"));
            Assert.DoesNotContain("dialog:", host.Act("tap frm_tow_status_button_save"));

            Assert.Equal(1018, (await OnServer()).towJobStatusID);
            // No lot is chosen here, and the row holds 901 rather than the 902 picked in the
            // hook-then-drop test.
            Assert.Equal(901, (long)vd.ServerRow()["towJobLotID"]);
            Assert.Null((string)vd.ServerRow()["towJobDroppedFee"]);
            // The device keeps what was sent.
            Assert.Null((await new ViolationModel().GetViolation()).TowJobDroppedFee);
        }
    }
}
