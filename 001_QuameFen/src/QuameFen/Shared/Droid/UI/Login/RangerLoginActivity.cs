using System.Threading.Tasks;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Shared.Legacy.Merged.Droid.Services.PermissionManager;
using TinyIoC;
using Xamarin.Essentials;

namespace QuameFen.Shared.Droid.UI.Login
{
    /// <summary>
    /// Hosts the login form (the app's login fragment, named in the layout) and asks for the
    /// permissions the app needs each time the screen is populated.
    /// </summary>
    public class RangerLoginActivity : BaseFragmentActivity
    {
        #region Pure Virtual Methods
        /// <summary>
        /// Asks for the permissions the app needs; true when all of them are granted.
        /// </summary>
        protected virtual Task<bool> CheckPermissions()
        {
            return Task.FromResult(true);
        }
        #endregion

        #region Implemented Abstract Methods
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerLoginActivity:UfInitializeScreen]");

            SetContentView(Resource.Layout.ranger_login_activity);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerLoginActivity:UfPopulateScreen]");

            bool bGranted = await CheckPermissions();
            Logger.Trace("[RangerLoginActivity:UfPopulateScreen] bGranted=" + bGranted);
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerLoginActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerLoginActivity:UfCleanupScreen]");
        }
        #endregion

        /// <summary>
        /// Checks one permission and asks for it when it is not granted yet, showing the rationale
        /// (title, message) first where the platform wants one. True when it is granted.
        /// </summary>
        protected async Task<bool> CheckAndRequestPermission<TPermission>((string, string) rationale = default) where TPermission : Permissions.BasePermission, new()
        {
            IPermissionManagerService oPermissionManagerService = TinyIoCContainer.Current.Resolve<IPermissionManagerService>();
            PermissionStatus eStatus = await oPermissionManagerService.CheckAndRequestPermission<TPermission>(rationale);

            Logger.Trace("[RangerLoginActivity:CheckAndRequestPermission] " + typeof(TPermission).Name + "=" + eStatus);

            return eStatus == PermissionStatus.Granted;
        }
    }
}
