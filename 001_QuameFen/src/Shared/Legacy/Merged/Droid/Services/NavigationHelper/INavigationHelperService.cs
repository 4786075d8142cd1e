using System.Threading.Tasks;
using Shared.Legacy.Merged.Droid.Services.UITypes;
using Android.Content;

namespace Shared.Legacy.Merged.Droid.Services.NavigationHelper
{
    /*
     * force logout commands are not navigation, but force logout goes hand-in-hand with restarting app..
     */

    public interface INavigationHelperService
    {
        /// <summary>
        /// Returns whether the forced-logout navigation was carried out.
        /// </summary>
        Task<bool> NavigateForcedLogout();
    }
}
