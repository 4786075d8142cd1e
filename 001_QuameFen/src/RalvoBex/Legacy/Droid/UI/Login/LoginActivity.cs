/*
 * Login screen that asks for location-always and storage read/write permissions through
 * Xamarin.Essentials. CheckPermissions first runs RequestLocationPermissions. On Android 11 or
 * later that asks for when-in-use location and only then for always; on older versions it asks for
 * always directly, with a rationale title and message. If location-always is refused on Android, a
 * dialog that can't be cancelled blocks until OK is tapped, and the storage permissions are still
 * requested afterwards. The result is true only when all three grants succeed.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.UI.Main;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Droid.UI.Login;
using Xamarin.Essentials;

namespace RalvoBex.Legacy.Droid.UI.Login
{
    /// <summary>LoginActivity</summary>
    [Android.App.Activity(
              Label = "@string/privprop_general_launcher_name",
              WindowSoftInputMode = SoftInput.AdjustPan,
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class LoginActivity : RangerLoginActivity
    {
        public LoginActivity()
            : base()
        {
            Logger.Trace($"[LoginActivity:LoginActivity]");
        }

        /// <summary>
        /// Adds nothing beyond the base OnResume.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Storage permissions are requested even when location was refused. The returned value
        /// ANDs all three results, so true, true, false gives false.
        /// </summary>
        protected override async Task<bool> CheckPermissions()
        {
            bool locationAlways=await RequestLocationPermissions();
            bool storageRead;
            bool storageWrite;
            Logger.Trace($"[LoginActivity:CheckPermissions] locationAlways={locationAlways}");
            // The explanation dialog appears only when location-always was refused and the
            // platform is Android.
            if (!locationAlways && Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.Android)
            {
                // Completed by the OK button, which lets this method await the user's dismissal of
                // the dialog.
                TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();

                // The message resource is formatted with the "location access always" string as
                // its argument.
                string sMessage = this.Resources.GetString(Resource.String.privprop_general_permission_location_access_fail, this.Resources.GetString(Resource.String.privprop_general_location_access_always));
                // Built on Platform.CurrentActivity rather than on this instance. It is made
                // non-cancelable so that OK is the only way to complete the awaited task.
                AlertDialog alert = new AlertDialog.Builder(Xamarin.Essentials.Platform.CurrentActivity)
                                    .SetTitle(this.Resources.GetString(Resource.String.privprop_general_permission_location_access_fail_title))
                                    .SetMessage(sMessage)
                                    .SetCancelable(false)
                                    .SetPositiveButton("OK", (senderAlert, args) => 
                                    {
                                        Logger.Trace($"[PermissionManagerService:CheckAndRequestPermission] OK Pressed");

                                        // TrySetResult does not throw if the task is already
                                        // completed.
                                        taskCompletionSource.TrySetResult(true);
                                    })
                                    .Show();

                // Storage requests wait here until the dialog has been dismissed.
                await taskCompletionSource.Task;
            }

            storageRead = await CheckAndRequestPermission<Xamarin.Essentials.Permissions.StorageRead>();

            storageWrite = await CheckAndRequestPermission<Xamarin.Essentials.Permissions.StorageWrite>();
            Logger.Trace($"[LoginActivity:CheckPermissions] locationAlways={locationAlways}, storageRead={storageRead}, storageWrite={storageWrite}");

            bool success = locationAlways && storageRead && storageWrite;
            Logger.Trace($"[LoginActivity:CheckPermissions] result={success}");
            return (success);
        }

        private async Task<bool> RequestLocationPermissions()
        {
            bool success = false;

            var devicePlatform = Xamarin.Essentials.DeviceInfo.Platform;
            var deviceVersion = Xamarin.Essentials.DeviceInfo.Version.Major;

            Logger.Trace($"[LoginActivity:RequestLocationPermissions] devicePlatform={devicePlatform}");
            Logger.Trace($"[LoginActivity:RequestLocationPermissions] deviceVersion={deviceVersion}");

            // Android with major version 11 or above takes the two-step path. Any other case,
            // including other platforms, uses the single request.
            if (devicePlatform == DevicePlatform.Android && deviceVersion >= 11)
            {
                success = await RequestLocationPermissionsAndroidModern();
            }
            else
            {
                success = await RequestLocationPermissionsAndroidLegacy();
            }

            Logger.Trace($"[LoginActivity:RequestLocationPermissions] success={success}");
            return (success);
        }

        /// <summary>
        /// Requests location-always in one step, with a tuple of rationale title and message. The
        /// modern path reuses it as its second step.
        /// </summary>
        private async Task<bool> RequestLocationPermissionsAndroidLegacy()
        {
            // ** Get the location permission - Enough to track it in the background**
            string sRationaleTitle = Resources.GetString(Resource.String.privprop_general_permission_location_access_title);
            string sRationaleMessage = Resources.GetString(Resource.String.privprop_general_permission_location_access_message);

            (string RationaleTitle, string RationaleMessage) rationaleLocationAlways = (sRationaleTitle, sRationaleMessage);
            Logger.Trace($"[LoginActivity:RequestLocationPermissionsAndroidLegacy] rationaleLocationAlways={rationaleLocationAlways}");

            var locationAlways = await CheckAndRequestPermission<Xamarin.Essentials.Permissions.LocationAlways>(rationaleLocationAlways);
            Logger.Trace($"[LoginActivity:RequestLocationPermissionsAndroidLegacy] locationAlways={locationAlways}");

            return (locationAlways);
        }

        /// <summary>
        /// When-in-use must be granted first; if it is refused, location-always is not requested
        /// and false is returned.
        /// </summary>
        private async Task<bool> RequestLocationPermissionsAndroidModern()
        {
            bool locationAlways = false;

            bool locationWhenInUse = await CheckAndRequestPermission<Xamarin.Essentials.Permissions.LocationWhenInUse>();
            Logger.Trace($"[LoginActivity:RequestLocationPermissionsAndroidModern] locationWhenInUse={locationWhenInUse}");

            if (locationWhenInUse)
            {
                locationAlways = await RequestLocationPermissionsAndroidLegacy();
                Logger.Trace($"[LoginActivity:RequestLocationPermissionsAndroidModern] locationAlways={locationAlways}");
            }

            return (locationAlways);
        }
    }
}
