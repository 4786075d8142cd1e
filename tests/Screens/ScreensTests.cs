/*
 * Drives the booted app through StartHost into the main menu's settings (row 2), recent alerts
 * (3), app event log (4) and LPR demo (5). Alerts come from RefusedRequest, which queues and sends
 * a patrol request outside the screens; the screen text is then counted with RefusedRows.
 * RecognitionAt sets OPENALPR_URL to the test server for a test's life, writes a camera picture
 * into the device folder, and restores the previous value when disposed.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Tests.Start;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.Screens
{
    /// <summary>
    /// Through the host, from the Application's start and the main menu: settings, recent
    /// alerts, the app event log (Advanced) and the LPR demo.
    /// </summary>
    [Collection("BackEnd")]
    public class ScreensTests
    {
        // A request for a lot the server does not know: refused, and the driver is told (High priority, logged).
        private static async Task RefusedRequest()
        {
            // The request is queued through the model directly. The pass returns true: the message
            // is delivered, and the server's refusal becomes the alert the tests look for.
            Assert.True(await new PatrolModel().RequestPatrolAssignment(999999));
            Assert.True(await TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>().SendPendingMessages());
        }

        [Fact]
        public async Task A_raised_alert_threshold_set_in_settings_silences_a_high_alert_but_it_is_still_recorded()
        {
            using var device = new StartHost();
            using var host = device.Boot();
            StartHost.LogIn(host, "driver1", "patrol123");

            var screen = host.Act("item list 2");
            Assert.Equal("SettingsActivity", StartHost.TopActivity);
            Assert.Contains("pref_nearby_distance_in_miles EditTextPreference \"Nearby distance (miles)\" = \"2.5\" (2.5)", screen);
            Assert.Contains("pref_alert_priority_threshold ListPreference \"Alert priority threshold\" = \"All alerts\"", screen);

            // Row 5 of the threshold list is Highest only, and the preference summary then shows
            // it.
            screen = host.Act("item pref_alert_priority_threshold 5");
            Assert.Contains("= \"Highest only\" (Highest only)", screen);
            host.Act("back");

            // The refusal is a High alert, below the raised threshold, so no toast appears.
            await RefusedRequest();
            screen = host.Act("wait 1");
            Assert.DoesNotContain("TRANSACTION REJECTED", screen);

            host.Act("item list 3");
            screen = host.Act("wait 1");
            // The alert is still recorded and listed once in recent alerts.
            Assert.Single(RefusedRows(screen));
        }

        [Fact]
        public async Task A_refused_transaction_is_shown_in_recent_alerts_and_refresh_adds_the_next_one()
        {
            using var device = new StartHost();
            using var host = device.Boot();
            StartHost.LogIn(host, "driver1", "patrol123");
            // The wait lets the app's start-up work run before the alert is raised.
            host.Act("wait 1");

            await RefusedRequest();
            var screen = host.Act("wait 1");
            // Under the default threshold, All alerts, the refusal is shown as a toast.
            Assert.Contains("toast: TRANSACTION REJECTED", screen);

            host.Act("item list 3");
            screen = host.Act("wait 1");
            Assert.Equal("RangerAppAlertsActivity", StartHost.TopActivity);
            Assert.Single(RefusedRows(screen));

            // The second refusal is not listed until the refresh action reloads the alerts, which
            // then gives two matching rows.
            await RefusedRequest();
            host.Act("menu action_refresh");
            screen = host.Act("wait 1");
            Assert.Equal(2, RefusedRows(screen).Count);
        }

        // Other alerts the app records meanwhile (e.g. a rejected auto-assignment) are listed too.
        private static MatchCollection RefusedRows(string screen) => Regex.Matches(screen, @"Reason: Lot not found\. \| ID #\d+ created ");

        [Fact]
        public async Task A_sent_outbox_message_is_listed_in_the_app_event_log()
        {
            using var device = new StartHost();
            using var host = device.Boot();
            StartHost.LogIn(host, "driver1", "patrol123");

            // The assignment request for lot 2001 is sent before the event log is opened, so its
            // entry is already there.
            Assert.True(await new PatrolModel().RequestPatrolAssignment(2001));
            Assert.True(await TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>().SendPendingMessages());

            host.Act("wait 1");
            var screen = host.Act("item list 4");
            Assert.Equal("RangerAppEventsActivity", StartHost.TopActivity);
            // The log names the message by its type's full name, the same key ModelsDatabase
            // registers the patrol senders under.
            Assert.Contains("] Outbox QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages.PatrolAssignmentRequestOutboxMessage | bSent=True", screen);
            Assert.Contains("Communication/Informative created ", screen);
        }

        [Fact]
        public void The_lpr_demo_asks_for_a_photo_then_shows_the_plate_the_recognition_service_read()
        {
            using var device = new StartHost();
            using var recognition = new RecognitionAt(device);
            using var host = device.Boot();
            StartHost.LogIn(host, "driver1", "patrol123");
            recognition.PutPictureInFrontOfTheCamera();

            host.Act("wait 1");
            host.Act("item list 5");
            // Recognize without a photo only shows the app's dialog.
            var screen = host.Act("tap btnRecognize");
            Assert.Contains("dialog: \"No Photo\" \"Please tap the image to take a photo.\"", screen);
            host.Act("dialog OK");

            // Tapping the image takes the picture RecognitionAt left in the camera folder, shown
            // at 640x480.
            screen = host.Act("tap imgTakePhoto");
            Assert.Contains("imgTakePhoto ImageView (bitmap 640x480)", screen);
            host.Act("tap btnRecognize");
            screen = host.Act("wait 1");

            // The demo shows the region as the service returned it ("us-va"), where the LPR
            // assistant shows "VA".
            Assert.Contains("tvPlate TextView \"ABC1234, us-va, 94.5%\"", screen);
            Assert.Contains("tvStatus TextView \"Completed in ", screen);
        }
    }

    /// <summary>
    /// Points plate recognition (OPENALPR_URL) at the test's server, and puts a small JPEG in front of
    /// the device's camera.
    /// </summary>
    public sealed class RecognitionAt : IDisposable
    {
        /// <summary>
        /// Kept so that Dispose can restore it; if it was unset it is null, and setting it back to
        /// null removes the variable.
        /// </summary>
        private readonly string previous = Environment.GetEnvironmentVariable("OPENALPR_URL");
        private readonly StartHost device;

        public RecognitionAt(StartHost device)
        {
            this.device = device;
            Environment.SetEnvironmentVariable("OPENALPR_URL", device.Url.Substring(0, device.Url.Length - "pp/".Length) + "v3");
        }

        /// <summary>A JPEG of 640x480 by its header: start, JFIF, the plate "ABC1234 us-va" as its comment, frame header, end.</summary>
        public void PutPictureInFrontOfTheCamera()
        {
            // The camera folder is created under the device's home if it is missing.
            var folder = Directory.CreateDirectory(Path.Combine(device.Home, "camera")).FullName;
            File.WriteAllBytes(Path.Combine(folder, "car.jpg"), Convert.FromBase64String("/9j/4AAQSkZJRgABAQAAAQABAAD//gAPQUJDMTIzNCB1cy12Yf/AABEIAeACgAMBEQACEQEDEQH/2Q=="));
        }

        /// <summary>
        /// Restores the address that was there before this object was made.
        /// </summary>
        public void Dispose() => Environment.SetEnvironmentVariable("OPENALPR_URL", previous);
    }
}
