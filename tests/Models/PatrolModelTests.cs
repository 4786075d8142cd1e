using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Models.RalvoBex.AssignedSpaces;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.Session;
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
        public async Task An_assignment_request_goes_through_the_outbox_and_the_patrol_lands_in_the_database()
        {
            await ModelsDatabase.LogIn();
            var patrols = new PatrolModel();

            Assert.True(await patrols.RequestPatrolAssignment(2003));
            Assert.True(await database.Outbox.SendPendingMessages());

            Assert.True(await patrols.IsLotAssigned(2003));
            Assert.True(await patrols.SetSelectedPatrolAndLot(2003));
            var patrol = await patrols.GetPatrol();
            Assert.Equal(2003, patrol.CompanyLotID);
            Assert.Contains(patrol.PatrolJobID, (await patrols.GetPatrols()).Select(p => p.PatrolJobID));
        }

        [Fact]
        public async Task A_failed_send_stays_queued_in_order_and_is_sent_on_the_next_pass()
        {
            await ModelsDatabase.LogIn();
            var patrols = new PatrolModel();
            Assert.True(await patrols.RequestPatrolAssignment(2002));
            Assert.True(await database.Outbox.SendPendingMessages());
            var patrol = (await patrols.GetPatrols()).Single(p => p.CompanyLotID == 2002);

            await ModelsDatabase.Offline(async () =>
            {
                Assert.True(await patrols.UpdatePatrolStatus(patrol, "STARTED"));
                Assert.True(await patrols.RequestPatrolCancellation(patrol.PatrolJobID));
                Assert.False(await database.Outbox.SendPendingMessages());
                Assert.Equal(2, await database.Outbox.GetPendingMessageCount());
            });

            // The status goes first, while the patrol is still this driver's; then it is given back.
            Assert.True(await database.Outbox.SendPendingMessages());
            Assert.Equal(0, await database.Outbox.GetPendingMessageCount());
            Assert.False(await patrols.IsPatrolAssigned(patrol.PatrolJobID));
            Assert.True(await patrols.IsPatrolUnassignedOrRequestedUnassigned(patrol.PatrolJobID));
        }

        [Fact]
        public async Task A_request_the_host_answers_with_an_error_leaves_the_outbox()
        {
            await ModelsDatabase.LogIn();
            Assert.True(await new PatrolModel().RequestPatrolAssignment(2001));
            Assert.True(await database.Outbox.SendPendingMessages());

            // Another driver of the company asks for the same lot: the host refuses it for good.
            Assert.True((await new SessionModel().Login("spotter1", "spotter123", SessionClientType.RalvoBex)).Success);
            Assert.True(await new PatrolModel().RequestPatrolAssignment(2001));

            Assert.True(await database.Outbox.SendPendingMessages());
            Assert.Equal(0, await database.Outbox.GetPendingMessageCount());
            Assert.False(await new PatrolModel().IsLotAssigned(2001));
        }

        [Fact]
        public async Task Selecting_an_unknown_lot_fails_and_clearing_leaves_no_patrol()
        {
            await ModelsDatabase.LogIn();
            var patrols = new PatrolModel();

            Assert.False(await patrols.SetSelectedPatrolAndLot(999999));
            await patrols.ClearSelectedPatrolAndLot();
            Assert.Null(await patrols.GetPatrol());
        }

        [Fact]
        public async Task Assigned_spaces_of_the_selected_lot_are_refreshed_and_listed_in_the_toggled_order()
        {
            await ModelsDatabase.LogIn();
            Assert.True(await new PatrolModel().SetSelectedPatrolAndLot(2001));
            var spaces = new AssignedSpaceModel();

            Assert.True((await spaces.ExecuteListAssignedSpacesByLot()).Success);
            Assert.Equal(AssignedSpaceSortOrder.Default, await spaces.GetAssignedSpaceListSortOrder());
            Assert.Equal(new[] { "12", "V3" }, (await spaces.GetAssignedSpaces(false)).Select(s => s.Space));

            await spaces.ToggleAssignedSpaceListSortOrder();
            Assert.Equal(AssignedSpaceSortOrder.SpaceDescending, await spaces.GetAssignedSpaceListSortOrder());
            Assert.Equal(new[] { "V3", "12" }, (await spaces.GetAssignedSpaces(false)).Select(s => s.Space));
        }
    }
}
