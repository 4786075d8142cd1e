/*
 * Exercises PatrolModel against the class's ModelsDatabase fixture after logging in as the seeded
 * driver. One test queues a status update and a cancellation while the service address points
 * where nothing listens. It checks that both stay pending, then go out in queue order once the
 * address is restored. The other test checks that selecting an unknown lot fails and that clearing
 * the selection leaves no patrol.
 */
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using Xunit;

namespace QuameFen.Tests.Models
{
    // In the back end's collection: the tests share the service address setting, one at a time.
    [Collection("BackEnd")]
    public class PatrolModelTests : IClassFixture<ModelsDatabase>
    {
        private readonly ModelsDatabase database;

        public PatrolModelTests(ModelsDatabase database) { this.database = database; }

        [Fact]
        public async Task A_failed_send_stays_queued_in_order_and_is_sent_on_the_next_pass()
        {
            await ModelsDatabase.LogIn();
            var patrols = new PatrolModel();
            // The request is queued and then sent, so that GetPatrols below finds lot 2002's
            // patrol.
            Assert.True(await patrols.RequestPatrolAssignment(2002));
            Assert.True(await database.Outbox.SendPendingMessages());
            var patrol = (await patrols.GetPatrols()).Single(p => p.CompanyLotID == 2002);

            await ModelsDatabase.Offline(async () =>
            {
                Assert.True(await patrols.UpdatePatrolStatus(patrol, "STARTED"));
                Assert.True(await patrols.RequestPatrolCancellation(patrol.PatrolJobID));
                // The send pass reports false while the server cannot be reached, and both queued
                // messages stay pending.
                Assert.False(await database.Outbox.SendPendingMessages());
                Assert.Equal(2, await database.Outbox.GetPendingMessageCount());
            });

            // The status goes first, while the patrol is still this driver's; then it is given back.
            Assert.True(await database.Outbox.SendPendingMessages());
            Assert.Equal(0, await database.Outbox.GetPendingMessageCount());
            // Once the cancellation has gone through, the patrol is no longer assigned to this
            // driver.
            Assert.False(await patrols.IsPatrolAssigned(patrol.PatrolJobID));
            Assert.True(await patrols.IsPatrolUnassignedOrRequestedUnassigned(patrol.PatrolJobID));
        }

        [Fact]
        public async Task Selecting_an_unknown_lot_fails_and_clearing_leaves_no_patrol()
        {
            await ModelsDatabase.LogIn();
            var patrols = new PatrolModel();

            // 999999 is a lot ID the seed data does not hold, so selecting it fails.
            Assert.False(await patrols.SetSelectedPatrolAndLot(999999));
            await patrols.ClearSelectedPatrolAndLot();
            Assert.Null(await patrols.GetPatrol());
        }

    }
}
