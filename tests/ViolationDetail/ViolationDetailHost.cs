using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.WebServices.RalvoBex.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID;
using QuameFen.Tests.Start;
using QuameFen.Tests.WebServices;
using TinyIoC;
using Xunit;

namespace QuameFen.Tests.ViolationDetail
{
    /// <summary>
    /// For the violation detail tests: logs in as the seeded driver, brings a lot's violations from the
    /// server and selects one as a tap in the violations list does, then opens the violation menu.
    /// </summary>
    public static class ViolationDetailHost
    {
        public const string Menu = "RalvoBex.Legacy.Droid.UI.ViolationDetail.CategoryActivity";

        public static async Task<Violation> OpenMenu(HostSession host, long lotID, string license)
        {
            StartHost.LogIn(host, "driver1", "patrol123");
            Assert.True(await new PatrolModel().SetSelectedPatrolAndLot(lotID));
            Assert.True((await new ViolationModel().ExecuteListDeviceConfigBySessionAndLot(lotID)).Success);
            var violation = await Stored(lotID, license);
            Assert.True(await new ViolationModel().SetSelectedViolation(violation));
            host.Act("start " + Menu);
            return violation;
        }

        public static async Task<Violation> Stored(long lotID, string license) =>
            (await TinyIoCContainer.Current.Resolve<ViolationDataModel>().QueryViolationsByLot(lotID)).Single(v => v.License == license);

        /// <summary>The server's record of the violation.</summary>
        public static async Task<ViolationDataObject> OnServer(long violationID)
        {
            var result = await BackEndFixture.Invoke<GetViolationByIDRequest, GetViolationByIDRequestPayload, GetViolationByIDResponse, GetViolationByIDResponsePayload, GetViolationByIDService>(
                new GetViolationByIDRequestPayload { ID = violationID });
            Assert.True(result.Success, result.ErrorMessage);
            return result.Result.Violations.Single();
        }
    }
}
