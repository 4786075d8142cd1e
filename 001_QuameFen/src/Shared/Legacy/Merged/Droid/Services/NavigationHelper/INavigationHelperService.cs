using System.Threading.Tasks;
using QuameFen.Shared.Common.Interfaces;
using QuameFen.Shared.Common.Utilities;
using QuameFen.Shared.Core.Database.Chalk;
using QuameFen.Shared.Core.Database.QuameFen;
using QuameFen.Shared.Core.Database.QuameFen.AppActivityLogs;
using QuameFen.Shared.Core.Encryption;
using QuameFen.Shared.Core.Providers;
using QuameFen.Shared.Core.Providers.ChalkCitationDomain;
using QuameFen.Shared.Core.Providers.ChalkSSI;
using QuameFen.Shared.Core.Providers.QuameFen;
using QuameFen.Shared.Droid.Events;
using Shared.Legacy.Merged.Droid.Cache;
using Shared.Legacy.Merged.Droid.Core.Constants;
using Shared.Legacy.Merged.Droid.Helpers;
using Shared.Legacy.Merged.Droid.Services.Authentication;
using Shared.Legacy.Merged.Droid.Services.Cache;
using Shared.Legacy.Merged.Droid.Services.Logging;
using Shared.Legacy.Merged.Droid.Services.UITypes;
using Shared.Legacy.Merged.Droid.Services.Web;
using Shared.Legacy.Merged.Droid.Tasks;
using Shared.Legacy.Merged.Droid.Tasks.Login.LoginUser;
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
