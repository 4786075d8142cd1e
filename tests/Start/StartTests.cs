/*
 * Boots the app through StartHost as a new process would and checks its first screens. It covers
 * the login form and the running notice, a login to the eight-row main menu, the login error and
 * validation dialogs, and a second boot of the same device that skips login. It also checks that
 * logout is held back while the outbox has a message. Each test makes its own StartHost, so server
 * data and device folder start fresh.
 */
using System;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.WebServices.Common;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.Start
{
    /// <summary>
    /// Through the host, from the Application's start: boot, log in, the main menu, log out.
    /// </summary>
    // In the back end's collection: these tests share the service address and the container, one at a time.
    [Collection("BackEnd")]
    public class StartTests
    {
        [Fact]
        public void Boot_lands_on_the_login_form()
        {
            using var device = new StartHost();
            using var host = device.Boot();

            // Checked straight after the boot, before any wait: the app starts on the login form.
            Assert.Equal("LoginActivity", StartHost.TopActivity);
            // The foreground service is started half a second after the Application's OnCreate.
            var screen = host.Act("wait 1");
            Assert.Contains("ranger_login_username", screen);
            Assert.Contains("ranger_login_button Button \"Login\"", screen);
            // The running notice appears only once the wait has let the foreground service start.
            Assert.Contains("RalvoBex is running", screen);
        }

        [Fact]
        public void Logging_in_with_the_seeded_user_lands_on_the_main_menu_with_its_rows()
        {
            using var device = new StartHost();
            using var host = device.Boot();

            var screen = StartHost.LogIn(host, "driver1", "patrol123");

            Assert.Equal("MainActivity", StartHost.TopActivity);
            // The menu has 8 rows; the first and the last are checked, and rows 2 to 7 are opened
            // by other tests.
            Assert.Contains("list ListView (8 rows)", screen);
            Assert.Contains("[0] My Lots | Identify towing opportunities", screen);
            Assert.Contains("[7] Logout | Disconnect from RalvoBex", screen);
        }

        [Fact]
        public void A_wrong_password_or_an_empty_field_shows_the_apps_message_and_stays_on_login()
        {
            using var device = new StartHost();
            using var host = device.Boot();

            // A wrong password brings back the app's dialog and leaves the login form open.
            var screen = StartHost.LogIn(host, "driver1", "wrong");
            Assert.Contains("dialog: \"Login Failed\" \"The username or password is not correct. Please try again.\"", screen);
            host.Act("dialog OK");
            Assert.Equal("LoginActivity", StartHost.TopActivity);

            // This types an empty password while the username is kept, so the next tap hits the
            // required-field check.
            host.Act("type ranger_login_password ");
            // A second tap within the button's debounce window is dropped, as a double tap is.
            host.Act("wait 1");
            screen = host.Act("tap ranger_login_button");
            Assert.Contains("dialog: \"Validation Error\" \"Username and Password are required.\"", screen);
            host.Act("dialog OK");
            Assert.Equal("LoginActivity", StartHost.TopActivity);
        }

        [Fact]
        public void A_second_start_while_logged_in_goes_straight_to_the_main_menu()
        {
            using var device = new StartHost();
            // The first session is disposed before the second boot, and both use the same Home
            // folder. The login stored there is why the second start skips the form.
            using (var first = device.Boot())
            {
                StartHost.LogIn(first, "driver1", "patrol123");
                Assert.Equal("MainActivity", StartHost.TopActivity);
            }

            using var second = device.Boot();

            Assert.Equal("MainActivity", StartHost.TopActivity);
            Assert.Contains("[7] Logout", second.Screen());
        }

        [Fact]
        public async Task Logout_is_refused_while_the_outbox_holds_a_message_and_then_returns_to_login()
        {
            using var device = new StartHost();
            using var host = device.Boot();
            StartHost.LogIn(host, "driver1", "patrol123");

            // A patrol request made while the server cannot be reached stays in the outbox.
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, "http://127.0.0.1:9/pp/");
            // With the address unreachable, the request still returns true, because it only queues
            // the message.
            Assert.True(await new PatrolModel().RequestPatrolAssignment(2001));
            // Row 7 is Logout; with a message pending it shows the app's dialog and stays on the
            // main menu.
            var screen = host.Act("item list 7");
            Assert.Contains("dialog: \"Logout\" \"Messages are pending in the Outbox.  Please try again later.\"", screen);
            host.Act("dialog OK");
            Assert.Equal("MainActivity", StartHost.TopActivity);

            // The address is set back to this device's server before the pass, so the message is
            // delivered and the outbox empties.
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, device.Url);
            Assert.True(await TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>().SendPendingMessages());
            host.Act("wait 1");
            screen = host.Act("item list 7");

            Assert.Equal("LoginActivity", StartHost.TopActivity);
            Assert.Contains("ranger_login_button", screen);
            // After logout the screen no longer reports a held wake lock.
            Assert.DoesNotContain("wake lock held", screen);
        }
    }
}
