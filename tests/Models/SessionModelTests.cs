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
        public async Task Login_stores_the_session_and_brings_the_lots_properties_and_drop_lots()
        {
            var session = new SessionModel();
            var result = await session.Login("driver1", "patrol123", SessionClientType.RalvoBex);

            Assert.True(result.Success, result.ToString());
            Assert.True(await session.CheckLogin());
            Assert.Equal("D-101", await session.GetConfigurationValue<string>("DriverNumber"));
            var property = new PropertyModel();
            Assert.Equal(new long[] { 2001, 2002, 2003 }, (await property.GetLots()).Select(l => l.CompanyLotID).OrderBy(i => i));
            Assert.Equal(2, (await property.GetProperties()).Count);
            Assert.Equal(1001, (await property.GetLot(2001)).LotID);
            Assert.Equal(new long[] { 901, 902 }, (await session.GetLots()).Select(l => l.ID));
        }

        [Theory]
        [InlineData("driver1", "wrong")]
        [InlineData("driver1", "")]
        [InlineData("", "patrol123")]
        public async Task Login_with_a_wrong_or_empty_field_is_refused_and_stores_no_session(string username, string password)
        {
            var session = new SessionModel();
            await session.Logout();

            var result = await session.Login(username, password, SessionClientType.RalvoBex);

            Assert.False(result.Success);
            Assert.Equal(10, result.ErrorCode);
            Assert.False(await session.CheckLogin());
        }

        [Fact]
        public async Task Logout_is_refused_while_the_outbox_holds_messages_and_then_clears_the_session()
        {
            await ModelsDatabase.LogIn();
            var session = new SessionModel();

            await ModelsDatabase.Offline(async () =>
            {
                Assert.True(await new PatrolModel().RequestPatrolAssignment(2001));
                Assert.False(await database.Outbox.SendPendingMessages());
                Assert.False(await session.CheckLogout());
            });

            Assert.True(await database.Outbox.SendPendingMessages());
            Assert.True(await session.CheckLogout());

            Assert.True(await session.Logout());
            Assert.False(await session.CheckLogin());
            Assert.Empty(await new PatrolModel().GetPatrols());
            Assert.Empty(await new PropertyModel().GetLots());
        }
    }
}
