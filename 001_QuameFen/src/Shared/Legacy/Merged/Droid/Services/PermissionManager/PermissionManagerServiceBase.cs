/*
 * Checks and requests runtime permissions through Xamarin.Essentials and can show an app dialog
 * first through the injected IUserDialogsService. CheckAndRequestPermission sends LocationAlways
 * down a platform-specific path and every other permission to CheckAndRequestPermissionInternal.
 * That method checks the status, decides whether a prompt is needed, shows it and only then calls
 * RequestAsync. Requests happen only on the main thread. Location accuracy reads Unknown unless a
 * subclass overrides it.
 */
using QuameFen.Shared.Common;
using Shared.Legacy.Merged.Droid.Services.UserDialogs;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Shared.Legacy.Merged.Droid.Services.PermissionManager
{
    public abstract class PermissionManagerServiceBase : ObjectBase, IPermissionManagerService
    {
        protected IUserDialogsService UserDialogsService { get; }

        public PermissionManagerServiceBase(IUserDialogsService userDialogsService)
            : base()
        {
            UserDialogsService = userDialogsService;
        }

        public async Task<PermissionStatus> CheckPermission<TPermission>() where TPermission : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            return await Xamarin.Essentials.Permissions.CheckStatusAsync<TPermission>();
        }

        /// <summary>
        /// Only Granted counts; Denied, Unknown and every other status give false.
        /// </summary>
        public async Task<bool> HasPermission<TPermission>() where TPermission : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            var status = await CheckPermission<TPermission>();
            return status == PermissionStatus.Granted;
        }

        public async Task<PermissionStatus> CheckAndRequestPermission<TPermission>(PermissionPrompt disclosurePermissionPrompt, PermissionPrompt settingsPermissionPrompt) where TPermission : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            PermissionStatus result = PermissionStatus.Unknown;

            // Compares the exact type, so a subclass of LocationAlways takes the general path.
            if (typeof(TPermission) == typeof(Xamarin.Essentials.Permissions.LocationAlways))
            {
                result = await CheckAndRequestLocationAlwaysPermission(disclosurePermissionPrompt, settingsPermissionPrompt);
            }
            else
            {
                // forcePrompt is false here, so the disclosure prompt appears only when the
                // platform says a rationale should be shown.
                result = await CheckAndRequestPermissionInternal<TPermission>(disclosurePermissionPrompt, false);
            }

            return result;
        }

        public abstract Task<PermissionStatus> CheckAndRequestPermission<TPermission>((string, string) rationale = default) where TPermission : Xamarin.Essentials.Permissions.BasePermission, new();

        public virtual Task<PermissionLocationAccuracyStatus> CheckPermissionLocationAccuracy()
        {
            return Task.FromResult(PermissionLocationAccuracyStatus.Unknown);
        }

        /// <summary>
        /// Returns whether accuracy is Precise. When it is not, the error prompt is shown first,
        /// and the result comes back after it closes, whatever the user taps.
        /// </summary>
        public virtual async Task<bool> HasPermissionLocationAccuracyPrecise(PermissionPrompt errorPermissionPrompt)
        {
            PermissionLocationAccuracyStatus status = await CheckPermissionLocationAccuracy();
            bool isPrecise = status == PermissionLocationAccuracyStatus.Precise;
            if (!isPrecise)
            {
                if (errorPermissionPrompt != null)
                {
                    // Clearing the negative button makes the prompt a single-button alert, because
                    // IsConfirmation becomes false; this changes the caller's object.
                    errorPermissionPrompt.NegativeButton = null;
                }
                // Show Confirmation
                await ConfirmWithPermissionPrompt(errorPermissionPrompt);
            }
            return isPrecise;
        }

        /// <summary>
        /// Android 11 and later secures when-in-use before asking for always; older Android asks
        /// for always with the disclosure prompt; iOS asks with no app prompt. Any other platform
        /// returns Unknown without a request.
        /// </summary>
        private async Task<PermissionStatus> CheckAndRequestLocationAlwaysPermission(PermissionPrompt disclosurePermissionPrompt, PermissionPrompt settingsPermissionPrompt)
        {
            PermissionStatus result = PermissionStatus.Unknown;

            DevicePlatform platform = DeviceInfo.Platform;
            int version = DeviceInfo.Version.Major;


            if (platform == DevicePlatform.Android)
            {
                if (version >= 11)
                {
                    result = await RequestWhenInUseThenAlways(disclosurePermissionPrompt, settingsPermissionPrompt);
                }
                else
                {
                    result = await RequestAlways(disclosurePermissionPrompt);
                }
            }
            else if (platform == DevicePlatform.iOS)
            {
                // With a null prompt, a request that calls for a rationale is skipped and the
                // checked status is returned.
                result = await RequestAlways(null);
            }

            return result;
        }

        private async Task<PermissionStatus> RequestAlways(PermissionPrompt permissionPrompt)
        {
            return await CheckAndRequestPermissionInternal<Xamarin.Essentials.Permissions.LocationAlways>(permissionPrompt, false);
        }

        /// <summary>
        /// Returns Unknown without asking for always when when-in-use ends up not granted.
        /// </summary>
        private async Task<PermissionStatus> RequestWhenInUseThenAlways(PermissionPrompt disclosurePermissionPrompt, PermissionPrompt settingsPermissionPrompt)
        {
            PermissionStatus result = PermissionStatus.Unknown;

            // forcePrompt true shows the disclosure prompt whenever it is valid, even if no
            // rationale is required; a missing or invalid prompt blocks the request.
            PermissionStatus whenInUseStatus = await CheckAndRequestPermissionInternal<Xamarin.Essentials.Permissions.LocationWhenInUse>(disclosurePermissionPrompt, true);
            if (whenInUseStatus == PermissionStatus.Granted)
            {
                result = await RequestAlways(settingsPermissionPrompt);
            }

            return result;
        }

        /// <summary>
        /// At most one system request is made; a declined or invalid prompt leaves the checked
        /// status as the result.
        /// </summary>
        private async Task<PermissionStatus> CheckAndRequestPermissionInternal<TPermission>(PermissionPrompt permissionPrompt, bool forcePrompt) where TPermission : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            PermissionStatus status = await CheckPermission<TPermission>();
            // If the permission is already granted, or the call is not on the main thread, the
            // checked status is returned without any dialog.
            if (status != PermissionStatus.Granted && MainThread.IsMainThread)
            {
                // On iOS a Denied status is returned as is; on other platforms a denied permission
                // is still requested.
                if (status != PermissionStatus.Denied || DeviceInfo.Platform != DevicePlatform.iOS)
                {
                    bool promptConfirmed = false;
                    // When a rationale is due or forced, the app prompt must be valid and
                    // confirmed; otherwise promptConfirmed stays false and no request is made.
                    if (Xamarin.Essentials.Permissions.ShouldShowRationale<TPermission>() || forcePrompt)
                    {
                        if (permissionPrompt?.IsValid() ?? false)
                        {
                            promptConfirmed = await ConfirmWithPermissionPrompt(permissionPrompt);
                        }
                    }
                    else
                    {
                        promptConfirmed = true;
                    }
                    if (promptConfirmed)
                    {
                        try
                        {
                            // If the request throws, status keeps the value checked before.
                            status = await Xamarin.Essentials.Permissions.RequestAsync<TPermission>();
                        }
                        catch (Exception ex)
                        {
                            //Permission not declared in Info.plist
                        }
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// A null or invalid prompt returns false without showing anything. A prompt with a
        /// negative button returns the user's choice, and any other prompt shows an alert and
        /// returns true once it is dismissed.
        /// </summary>
        private async Task<bool> ConfirmWithPermissionPrompt(PermissionPrompt permissionPrompt)
        {
            bool result = false;
            if (permissionPrompt?.IsValid() ?? false)
            {
                if (permissionPrompt.IsConfirmation())
                {
                    // Show Confirmation
                    result = await UserDialogsService.ConfirmAsync(permissionPrompt.Message, permissionPrompt.Title, permissionPrompt.PositiveButton, permissionPrompt.NegativeButton);
                }
                else
                {
                    // Show Alert
                    await UserDialogsService.AlertAsync(permissionPrompt.Message, permissionPrompt.Title);
                    result = true;
                }
            }
            return result;
        }

    }
}
