/*
 * Contract for asynchronously producing a PermissionSummary describing the app's permission state.
 */
using System.Threading.Tasks;
using Shared.Legacy.Merged.Droid.Services.PermissionManager;

namespace Shared.Legacy.Merged.Droid.Services.PermissionInfo
{
    public interface IPermissionInfoService
    {
        Task<PermissionSummary> GetSummary();
    }
}
