/*
 * Drives the booted app through StartHost into the LPR assistant, row 6 of the main menu. Each
 * test makes its own device and server and logs in as the seeded driver. Where recognition is
 * needed, RecognitionAt points it at the test server and puts a picture in the camera folder.
 * Submissions are checked by running an outbox pass by hand and reading the supplementalData rows
 * the back end stored.
 */
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Tests.Start;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.Screens
{
    /// <summary>
    /// Through the host: the LPR assistant from the main menu, a photo read by recognition, the
    /// entry form, and the submission through the outbox to the back end; then the empty-plate path.
    /// </summary>
    [Collection("BackEnd")]
    public class LprAssistantTests
    {
        /// <summary>
        /// Resolved on each use rather than kept, so it is whatever the container holds for the
        /// current device; StartHost.Dispose puts back the one it found.
        /// </summary>
        private static OutboxBackgroundModel Outbox => TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();

        [Fact]
        public async Task A_photographed_vehicle_is_confirmed_submitted_and_stored_by_the_server()
        {
            // The using declarations are disposed in reverse order: the host session first, then
            // the recognition address, then the device's server and folder.
            using var device = new StartHost();
            using var recognition = new RecognitionAt(device);
            using var host = device.Boot();
            StartHost.LogIn(host, "driver1", "patrol123");
            recognition.PutPictureInFrontOfTheCamera();

            // The wait lets the app's pending work run before row 6 is opened.
            host.Act("wait 1");
            var screen = host.Act("item list 6");
            Assert.Contains("lpr_status TextView \"Take Picture for LPR\"", screen);
            host.Act("tap picture");
            // Recognition answers later, so the read status only shows after a wait: the plate,
            // the state and the percentage the service returned.
            screen = host.Act("wait 1");
            Assert.Contains("lpr_status TextView \"ABC1234, VA, 94.5%\"", screen);
            Assert.Contains("pictures_view RecyclerView (1 rows)", screen);

            // Next carries the read plate and state into the entry form's fields.
            screen = host.Act("tap btnNext");
            Assert.Contains("lpr_license EditText \"ABC1234\"", screen);
            Assert.Contains("lpr_state Spinner = \"VA\"", screen);
            host.Act("type collection_location Row 4 by the gate");
            host.Act("check flag_tag on");
            host.Act("type driver_notes Blue sedan, no permit");
            host.Act("tap btnDone");
            // Done returns to the main menu and only queues the submission; the pass below sends
            // it.
            Assert.Equal("MainActivity", StartHost.TopActivity);

            Assert.True(await Outbox.SendPendingMessages());
            Assert.Equal(0, await Outbox.GetPendingMessageCount());
            // Exactly one row is stored. lprImageIndex 0 is the picture that was read, and
            // imageCount 1 is the number of pictures taken.
            var stored = Assert.Single(device.BackEnd.Rows("supplementalData"));
            Assert.Equal("driver1", (string)stored["username"]);
            Assert.Equal("ABC1234", (string)stored["license"]);
            Assert.Equal("VA", (string)stored["licenseState"]);
            Assert.Equal("Row 4 by the gate", (string)stored["location"]);
            Assert.True((bool)stored["isTagged"]);
            Assert.Equal("Blue sedan, no permit", (string)stored["driverNotes"]);
            Assert.Equal("ABC1234", (string)stored["lprLicense"]);
            Assert.Equal(0, (int)stored["lprImageIndex"]);
            Assert.Equal(1, (int)stored["imageCount"]);
        }

        [Fact]
        public async Task Removing_a_picture_before_the_read_one_moves_its_index_down()
        {
            using var device = new StartHost();
            using var recognition = new RecognitionAt(device);
            using var host = device.Boot();
            StartHost.LogIn(host, "driver1", "patrol123");
            recognition.PutPictureInFrontOfTheCamera();
            host.Act("wait 1");
            host.Act("item list 6");
            host.Act("tap picture");
            host.Act("wait 1");
            // A second picture is taken and recognition is run on row 1, so the read picture's
            // index is 1 out of 2.
            host.Act("tap picture");
            host.Act("item pictures_view 1");
            host.Act("menu lpr_image_process_lpr");
            host.Act("wait 1");
            host.Act("item pictures_view 0");
            // Removing row 0, which lies before the read picture, moves that picture down: the
            // stored pair becomes (0, 1), not (1, 1).
            host.Act("menu lpr_image_remove");

            host.Act("tap btnNext");
            host.Act("tap btnDone");

            Assert.True(await Outbox.SendPendingMessages());
            var stored = Assert.Single(device.BackEnd.Rows("supplementalData"));
            Assert.Equal((0, 1), ((int)stored["lprImageIndex"], (int)stored["imageCount"]));
        }

        [Fact]
        public async Task A_missing_plate_or_state_is_refused_with_the_apps_message_and_nothing_is_queued()
        {
            using var device = new StartHost();
            using var host = device.Boot();
            StartHost.LogIn(host, "driver1", "patrol123");

            host.Act("wait 1");
            host.Act("item list 6");
            // No RecognitionAt here, so nothing has been read and the form opens with an empty
            // plate.
            var screen = host.Act("tap btnNext");
            Assert.Contains("lpr_license EditText \"\"", screen);

            screen = host.Act("tap btnDone");
            Assert.Contains("dialog: \"Validation Error\" \"Please enter License Number and License State.\"", screen);
            host.Act("dialog OK");

            // A plate without its state is refused the same way.
            host.Act("type lpr_license XYZ789");
            // The wait comes before tapping Done again, since a tap soon after the last one is
            // dropped.
            host.Act("wait 1");
            screen = host.Act("tap btnDone");
            Assert.Contains("dialog: \"Validation Error\" \"Please enter License Number and License State.\"", screen);
            host.Act("dialog OK");

            // Both refusals keep the entry form open, and nothing reaches the outbox or the
            // server.
            Assert.Equal("LprAssistantEntryActivity", StartHost.TopActivity);
            Assert.Equal(0, await Outbox.GetPendingMessageCount());
            Assert.Empty(device.BackEnd.Rows("supplementalData"));
        }
    }
}
