/*
 * Checks and requests Xamarin.Essentials permissions chosen by type; the new() constraint lets the
 * implementation create the permission object, and the optional rationale tuple defaults to a pair
 * of nulls. It also reports location accuracy status.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Shared.Legacy.Merged.Droid.Services.PermissionManager
{
    public interface IPermissionManagerService
    {
        Task<PermissionStatus> CheckPermission<TPermission>() where TPermission : Permissions.BasePermission, new();
        Task<bool> HasPermission<TPermission>() where TPermission : Permissions.BasePermission, new();
        Task<PermissionStatus> CheckAndRequestPermission<TPermission>((string, string) rationale = default) where TPermission : Permissions.BasePermission, new();
        Task<PermissionLocationAccuracyStatus> CheckPermissionLocationAccuracy();
    }
}
