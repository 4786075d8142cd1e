/*
 * Contract for asynchronously filling in an IAppEnvironment holder's AppEnvironment value.
 */
using System.Threading.Tasks;

namespace Shared.Legacy.Merged.Droid.Services.AppEnvironments
{
    public interface IAppEnvironmentService
    {
        Task PopulateAppEnvironment(IAppEnvironment appEnvironment);
    }
}
