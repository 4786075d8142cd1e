/*
 * Checks that Logout ends the session and empties the lots and patrols stored locally. Beforehand,
 * the seeded driver sends an assignment through the class's shared outbox.
 */
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.Session;
using Xunit;

namespace QuameFen.Tests.Models
{
    // In the back end's collection: the tests share the service address setting, one at a time.
    [Collection("BackEnd")]
    public class SessionModelTests : IClassFixture<ModelsDatabase>
    {
        private readonly ModelsDatabase database;

        public SessionModelTests(ModelsDatabase database) { this.database = database; }

        [Fact]
        public async Task Logout_clears_the_session_and_the_stored_lots_and_patrols()
        {
            await ModelsDatabase.LogIn();
            var session = new SessionModel();
            Assert.True(await new PatrolModel().RequestPatrolAssignment(2001));
            // The outbox is emptied before logging out; StartTests shows that logout is refused
            // while a message is pending.
            Assert.True(await database.Outbox.SendPendingMessages());

            Assert.True(await session.Logout());
            Assert.False(await session.CheckLogin());
            Assert.Empty(await new PatrolModel().GetPatrols());
            Assert.Empty(await new PropertyModel().GetLots());
        }
    }
}
