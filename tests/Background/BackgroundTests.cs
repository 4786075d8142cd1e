/*
 * Exercises the app's background behaviour end to end on a booted host device: the foreground
 * service's work queue, resending after the server was unreachable, delayed patrol
 * auto-assignment, photo upload, alerts and their priority threshold, the wake lock, and lot
 * ordering by position. Most tests start with LogIn, which registers a fresh messenger hub, waits
 * for the service and shortens the outbox retry. The other helpers then resolve models from the
 * same TinyIoCContainer.Current. Until polls a probe, so a wait on background work ends as soon as
 * the result is in. Tests change process-wide environment variables (the server base URL, the
 * cloud folder) and restore them in finally blocks, and the xUnit collection keeps them from
 * running in parallel with the other tests in it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using QuameFen.Shared.Core.Database.Common.AppAlerts;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID;
using QuameFen.Tests.Start;
using QuameFen.Tests.WebServices;
using RalvoBex.Legacy.Droid.Services.Platform.Core;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.Background
{
    /// <summary>
    /// Through the host, from the Application's start: the foreground service and the
    /// background models it keeps running. Violations are saved as the add form saves them.
    /// </summary>
    [Collection("BackEnd")]
    public class BackgroundTests
    {
        private const string NEAR_LOT_2001 = "location 36.8509 -76.2858";

        /// <summary>Boots, waits for the foreground service, sets the position and logs in.</summary>
        private static HostSession LogIn(StartHost device)
        {
            // A new process: the models of earlier boots in this one no longer hear the messages.
            TinyIoCContainer.Current.Register<TinyMessenger.ITinyMessengerHub>(new TinyMessenger.TinyMessengerHub());
            var host = device.Boot();
            // The one-second wait must show the service's running notification, so the service is
            // up before the login below relies on it.
            Assert.Contains("RalvoBex is running", host.Act("wait 1"));
            host.Act(NEAR_LOT_2001);
            StartHost.LogIn(host, "driver1", "patrol123");
            Assert.Equal("MainActivity", StartHost.TopActivity);
            // The outbox retries a failed send after 30 s; the tests' server comes back sooner.
            TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>().RetryInterval = TimeSpan.FromMilliseconds(300);
            return host;
        }

        private static async Task<Violation> SaveViolation(string license)
        {
            Assert.True(await new PatrolModel().SetSelectedPatrolAndLot(2001));
            Assert.True((await new ViolationModel().CreateViolation("2019", "Blue", "Honda", "Civic", license, "VA", "", 71, "No Permit", "A4", false, false, "")).Success);
            // The outbox sends it at once: a save the server refuses may already be gone.
            return (await TinyIoCContainer.Current.Resolve<ViolationDataModel>().QueryViolationsByLot(2001)).SingleOrDefault(v => v.License == license);
        }

        /// <summary>Runs body while the server cannot be reached (nothing listens on port 9).</summary>
        private static async Task ServerDown(Func<Task> body)
        {
            // Keeps the old base URL to restore in finally, even when body throws. If the variable
            // was unset, url is null and restoring it removes the variable again.
            string url = Environment.GetEnvironmentVariable(RangerService.BASE_URL_VARIABLE);
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, "http://127.0.0.1:9/pp/");
            try { await body(); }
            finally { Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, url); }
        }

        /// <summary>
        /// Calls probe once, then again every 100 ms until done holds or the deadline passes, and
        /// returns the last value either way. A timeout therefore shows up as the caller's failing
        /// assertion rather than as an exception. With the default 10 s this is at most about 100
        /// probes, plus the time each probe takes.
        /// </summary>
        private static async Task<T> Until<T>(Func<Task<T>> probe, Func<T, bool> done, int seconds = 10)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            T value = await probe();
            while (!done(value) && DateTime.UtcNow < end)
            {
                await Task.Delay(100);
                value = await probe();
            }
            return value;
        }

        /// <summary>Once the outbox is empty, the lot's violations as the violations list refreshes them.</summary>
        private static async Task<Violation> SentAndRefreshed(string license)
        {
            // Fails if the outbox still holds messages after the default 10 s, and reports how
            // many are left.
            Assert.Equal(0, await Until(() => TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>().GetPendingMessageCount(), n => n == 0));
            // Refreshing brings the server's fields, such as ViolationID and HistoricalOfflineID,
            // into the local row read below, which is what callers check.
            Assert.True((await new ViolationModel().ExecuteListDeviceConfigBySessionAndLot(2001)).Success);
            // The outbox sends it at once: a save the server refuses may already be gone.
            return (await TinyIoCContainer.Current.Resolve<ViolationDataModel>().QueryViolationsByLot(2001)).SingleOrDefault(v => v.License == license);
        }

        private static async Task<ViolationDataObject> OnServer(long violationID)
        {
            // Asks the back end directly through the test fixture rather than through the app, so
            // the result is what the server stored. Single throws unless exactly one violation
            // comes back.
            var result = await BackEndFixture.Invoke<GetViolationByIDRequest, GetViolationByIDRequestPayload, GetViolationByIDResponse, GetViolationByIDResponsePayload, GetViolationByIDService>(
                new GetViolationByIDRequestPayload { ID = violationID });
            return result.Result.Violations.Single();
        }

        [Fact]
        public async Task The_foreground_service_runs_from_the_start_and_its_queue_runs_work_handed_to_it()
        {
            using var device = new StartHost();
            using var host = device.Boot();

            Assert.Contains("notification: #1234 [FenriTia.ForegroundService] (ongoing) RalvoBex is running", host.Act("wait 1"));
            // Boot also starts App Center crash reporting.
            Assert.Contains(typeof(Microsoft.AppCenter.Crashes.Crashes), Microsoft.AppCenter.AppCenter.StartedServices);
            var ran = new TaskCompletionSource<bool>();
            var service = TinyIoCContainer.Current.Resolve<IDroidForegroundService>();
            // Enqueue reports whether the item was accepted, and the item completes ran when the
            // queue executes it.
            Assert.True(service.Enqueue(new DroidServiceWorkItem { Name = "probe", FuncAsync = () => { ran.SetResult(true); return Task.CompletedTask; } }));
            // WhenAny returns whichever task finishes first. If the queue does not run the item
            // within 5 s, the delay wins and Assert.Same fails instead of the test hanging.
            Assert.Same(ran.Task, await Task.WhenAny(ran.Task, Task.Delay(5000)));
        }

        [Fact]
        public async Task A_violation_saved_while_the_server_is_down_is_sent_once_it_is_back()
        {
            using var device = new StartHost();
            using var host = LogIn(device);
            var outbox = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();

            Violation saved = null;
            await ServerDown(async () =>
            {
                saved = await SaveViolation("BGO7001");
                // Gives the outbox time to attempt the send and fail against the unreachable URL,
                // so the count below is of a message kept for retry.
                Thread.Sleep(500);
                Assert.Equal(1, await outbox.GetPendingMessageCount());
            });

            // Outside ServerDown the real URL is back, and the 300 ms retry set in LogIn resends
            // well within SentAndRefreshed's wait.
            var sent = await SentAndRefreshed("BGO7001");
            // The server's copy records the OfflineID the violation was saved under as
            // HistoricalOfflineID, which links the local save to the sent one.
            Assert.Equal(saved.OfflineID, sent.HistoricalOfflineID);
            Assert.Equal("NEW", (await OnServer(sent.ViolationID)).status);
        }

        [Fact]
        public async Task A_new_login_asks_the_server_for_patrols_near_the_position_ten_seconds_later()
        {
            // Auto-assignments that logins of earlier tests started are sent by now.
            Thread.Sleep(10500);
            using var device = new StartHost();
            using var host = LogIn(device);
            var patrols = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            // Right after login the patrol is not stored yet, so the one found below comes from
            // the request made after the delay.
            Assert.Null(await patrols.QueryPatrolByPatrolJobID(300001));

            // Waits up to 15 s, longer than the ten-second delay in the test name.
            var patrol = await Until(() => patrols.QueryPatrolByPatrolJobID(300001), p => p != null, 15);

            // The server assigned lot 2001's patrol, 100 m from the position, to this driver.
            Assert.Equal(2001, patrol.CompanyLotID);
        }

        [Fact]
        public async Task A_picture_of_an_offline_violation_goes_to_the_cloud_and_its_reference_to_the_server()
        {
            using var device = new StartHost();
            // Points cloud uploads at a folder under the device's home so the test can list what
            // arrived. The finally below clears it for later tests.
            Environment.SetEnvironmentVariable("DROPBOX_STANDIN_ROOT", Path.Combine(device.Home, "dropbox"));
            try
            {
                using var host = LogIn(device);
                Violation saved = null;
                await ServerDown(async () =>
                {
                    saved = await SaveViolation("BGP7003");
                    // As the picture screens leave a photo of a violation the server has not numbered yet.
                    var folder = Path.Combine(TinyIoCContainer.Current.Resolve<ILocalFileSystem>().UploadFolderName, saved.OfflineID);
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(Path.Combine(folder, "PhotoViolation_1.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
                });

                var sent = await SentAndRefreshed("BGP7003");
                // Polls the server until it reports documents for the violation, since the upload
                // follows the send in the background.
                var onServer = await Until(() => OnServer(sent.ViolationID), v => v.documentsAvailableFlag);

                Assert.True(onServer.documentsAvailableFlag);
                // The photo is filed under the server's ViolationID, not the OfflineID folder it
                // was written to, so finding it here shows the upload used the number the send
                // obtained.
                var cloud = Path.Combine(device.Home, "dropbox", "harbor-refresh-token", "10", "Violations", sent.ViolationID.ToString());
                // Single requires exactly one file, so a second upload of the same photo would
                // fail the test too.
                Assert.StartsWith("PhotoViolation_", Path.GetFileName(Directory.GetFiles(cloud).Single()));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DROPBOX_STANDIN_ROOT", null);
            }
        }

        [Fact]
        public async Task An_alert_while_no_screen_is_open_is_posted_sounded_and_recorded_and_Home_returns_to_the_main_menu()
        {
            using var device = new StartHost();
            using var host = LogIn(device);
            // Backs out until the host shows no activity, so the alert below arrives with no
            // screen open.
            host.Act("back");
            Assert.Contains("(no activity)", host.Act("back"));

            // The server refuses a violation of a permitted plate; the driver is told.
            await SaveViolation("RES1001");
            // Waits for the refusal's alert to appear in the local alert table, since the server
            // answers in the background after the save.
            var alerts = await Until(() => TinyIoCContainer.Current.Resolve<AppAlertDataModel>().QueryAppAlerts(), a => a.Any(x => x.Title == "Violation not Created"));

            Assert.Contains("RES1001", alerts.Single(a => a.Title == "Violation not Created").Message);
            // The device state printed by show includes both the posted notification and the
            // playing sound.
            var screen = host.Act("show");
            Assert.Contains("Violation not Created - Violation could not be created.", screen);
            Assert.Contains("sound: playing", screen);

            // With a screen open, the alert is a dialog whose OK goes home.
            host.Act("start RangerAppAlertsActivity");
            await SaveViolation("GST2002");
            // Polls the host's output, advancing it 0.2 s each time, until a dialog appears.
            screen = await Until(() => Task.FromResult(host.Act("wait 0.2")), s => s.Contains("dialog:"));
            Assert.Contains("dialog: \"Violation not Created\"", screen);
            host.Act("dialog OK");
            Assert.Equal("MainActivity", StartHost.TopActivity);
        }

        [Fact]
        public async Task An_alert_under_the_priority_threshold_with_no_screen_open_is_recorded_but_not_posted()
        {
            using var device = new StartHost();
            using var host = LogIn(device);
            // Main menu item 2 leads to the preference set to 5 here. Three backs then return to
            // no activity.
            host.Act("item list 2");
            host.Act("item pref_alert_priority_threshold 5");
            host.Act("back");
            host.Act("back");
            Assert.Contains("(no activity)", host.Act("back"));

            // "Violation not Created" is of Normal priority, under "Highest only".
            await SaveViolation("RES1001");
            var alerts = await Until(() => TinyIoCContainer.Current.Resolve<AppAlertDataModel>().QueryAppAlerts(), a => a.Any(x => x.Title == "Violation not Created"));

            Assert.Contains(alerts, a => a.Title == "Violation not Created");
            // No [alerts] section in the device state means no notification was posted, even
            // though the alert was recorded above.
            Assert.DoesNotContain("[alerts]", host.Act("show"));
        }

        [Fact]
        public void The_wake_lock_is_held_while_logged_in_and_released_at_logout()
        {
            using var device = new StartHost();
            using var host = LogIn(device);
            // After login the device state lists a partial wake lock.
            Assert.Contains("wake lock held: Partial", host.Act("show"));

            // Main menu item 7 logs out and lands on LoginActivity, and the state it returns no
            // longer lists the wake lock.
            var screen = host.Act("item list 7");

            Assert.Equal("LoginActivity", StartHost.TopActivity);
            Assert.DoesNotContain("wake lock held", screen);
        }

        [Fact]
        public async Task A_position_change_reorders_My_Lots()
        {
            using var device = new StartHost();
            using var host = LogIn(device);
            // Opens My Lots, assigns the nearby Bayview North Lot, and waits until the assignment
            // has left the outbox, so that lot is stored when My Lots reopens.
            host.Act("item list 0");
            Assert.Contains("Bayview North Lot", host.Act("menu actionAssignNearbyLots"));
            host.Act("tap button_toggle_select");
            host.Act("dialog OK");
            Assert.Equal(0, await Until(() => TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>().GetPendingMessageCount(), n => n == 0));
            // My Lots reads the patrols and the position each time it opens (the menu takes one tap a second).
            string MyLots() { host.Act("back"); host.Act("wait 1"); return host.Act("item list 0"); }

            Assert.Contains("[0] Bayview North Lot", MyLots());
            // Moves the position so Bayview Garage, 47 feet away, comes ahead of Bayview North
            // Lot.
            host.Act("location 36.8513 -76.2850");
            var screen = MyLots();

            Assert.Contains("[0] Bayview Garage | Bayview Apartments | 47 feet away", screen);
            Assert.Contains("[1] Bayview North Lot", screen);
        }
    }
}
