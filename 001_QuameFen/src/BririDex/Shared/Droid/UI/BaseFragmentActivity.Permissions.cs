using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using global::Shared.Legacy.Merged.Droid.Services.PermissionManager;
using TinyIoC;
using Xamarin.Essentials;

namespace BririDex.Shared.Droid.UI
{
    public partial class BaseFragmentActivity
    {
        /// <summary>
        /// Asks for location "all the time" (with the prompt as its disclosure and settings
        /// prompt) and then checks that location is precise; true only when both hold.
        /// </summary>
        public async Task<bool> VerifyLocationAlwaysPrecisePermission(PermissionPrompt oPrompt)
        {
            var oPermissionManager = TinyIoCContainer.Current.Resolve<IPermissionManagerService>() as PermissionManagerServiceBase;
            if (oPermissionManager == null)
            {
                Logger.Trace("[BaseFragmentActivity:VerifyLocationAlwaysPrecisePermission] No permission manager");
                return false;
            }

            var eStatus = await oPermissionManager.CheckAndRequestPermission<Permissions.LocationAlways>(oPrompt, oPrompt);
            Logger.Trace("[BaseFragmentActivity:VerifyLocationAlwaysPrecisePermission] LocationAlways=" + eStatus.ToString());
            if (eStatus != PermissionStatus.Granted)
            {
                return false;
            }

            return await oPermissionManager.HasPermissionLocationAccuracyPrecise(oPrompt);
        }
    }
}
