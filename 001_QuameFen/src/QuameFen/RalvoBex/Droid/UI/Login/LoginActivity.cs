/*
 * Runs the login screen's permission check. It first asks for background ("always") location,
 * choosing the path by the Android major version, and then asks for storage read and storage
 * write. When always-on location is refused on Android, a rationale dialog is shown and the check
 * waits for its OK button before moving on, but the refusal still counts. The check passes only
 * when all three permissions are granted.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Droid.UI.Login;

namespace QuameFen.RalvoBex.Droid.UI.Login;

[Activity(Label = "@string/privprop_general_launcher_name", WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
public class LoginActivity : RangerLoginActivity
{
    public LoginActivity()
    {
        Logger.Trace("[LoginActivity:LoginActivity]");
    }

    protected override void OnResume()
    {
        base.OnResume();
    }

    /// <summary>
    /// Returns true only if location-always, storage read and storage write are all granted. For
    /// example, false, true and true yield false, even after the rationale dialog has been
    /// acknowledged.
    /// </summary>
    protected override async Task<bool> CheckPermissions()
    {
        var locationAlways = await RequestLocationPermissions();
        Logger.Trace($"[LoginActivity:CheckPermissions] locationAlways={locationAlways}");
        if (!locationAlways && Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
        {
            // Only the OK button completes this, so the await below holds the flow until the user
            // acknowledges the dialog; pressing it does not change locationAlways.
            var tcs = new TaskCompletionSource<bool>();
            // The description string is formatted with the app label as its argument.
            var rationaleText = Resources?.GetString(Resource.String.location_background_permission_description, Resources?.GetString(Resource.String.app_label));
            new AlertDialog.Builder(Xamarin.Essentials.Platform.CurrentActivity)
                .SetTitle(Resources?.GetString(Resource.String.location_background_permission_title))
                .SetMessage(rationaleText)
                .SetPositiveButton("OK", (senderAlert, args) =>
                {
                    Logger.Trace($"[PermissionManagerService:CheckAndRequestPermission] OK Pressed");
                    tcs.TrySetResult(true);
                })
                .Show();

            await tcs.Task;
        }

        var storageRead = await CheckAndRequestPermission<Xamarin.Essentials.Permissions.StorageRead>();
        var storageWrite = await CheckAndRequestPermission<Xamarin.Essentials.Permissions.StorageWrite>();

        Logger.Trace($"[LoginActivity:CheckPermissions] locationAlways={locationAlways}, storageRead={storageRead}, storageWrite={storageWrite}");

        var result = locationAlways && storageRead && storageWrite;
        Logger.Trace($"[LoginActivity:CheckPermissions] result={result}");
        return result;
    }

    /// <summary>
    /// Android 11 or later takes the modern path, which asks for when-in-use first. A major version
    /// of 10, or a non-Android platform, goes straight to the legacy request for always.
    /// </summary>
    private async Task<bool> RequestLocationPermissions()
    {
        var success = false;

        var devicePlatform = Xamarin.Essentials.DeviceInfo.Platform;
        var deviceVersion = Xamarin.Essentials.DeviceInfo.Version.Major;
        Logger.Trace($"[LoginActivity:RequestLocationPermissions] devicePlatform={devicePlatform}");
        Logger.Trace($"[LoginActivity:RequestLocationPermissions] deviceVersion={deviceVersion}");
        if (devicePlatform == Xamarin.Essentials.DevicePlatform.Android &&
            deviceVersion >= 11)
        {
            success = await RequestLocationPermissionsAndroidModern();
        }
        else
        {
            success = await RequestLocationPermissionsAndroidLegacy();
        }

        Logger.Trace($"[LoginActivity:RequestLocationPermissions] success={success}");
        return success;
    }

    private async Task<bool> RequestLocationPermissionsAndroidLegacy()
    {
        var rationaleTitle = Resources?.GetString(Resource.String.location_permission_title);
        var rationaleText = Resources?.GetString(Resource.String.location_permission_description);
        (string rationaleTitle, string rationaleText) rationaleLocationAlways = (rationaleTitle, rationaleText);
        Logger.Trace($"[LoginActivity:RequestLocationPermissionsAndroidLegacy] rationaleLocationAlways={rationaleLocationAlways}");
        var locationAlways = await CheckAndRequestPermission<Xamarin.Essentials.Permissions.LocationAlways>(rationaleLocationAlways);
        Logger.Trace($"[LoginActivity:RequestLocationPermissionsAndroidLegacy] locationAlways={locationAlways}");
        return locationAlways;
    }

    /// <summary>
    /// Always is requested only after when-in-use is granted. If when-in-use is refused, the method
    /// returns false without asking for always.
    /// </summary>
    private async Task<bool> RequestLocationPermissionsAndroidModern()
    {
        var locationAlways = false;
        var locationWhenInUse = await CheckAndRequestPermission<Xamarin.Essentials.Permissions.LocationWhenInUse>();
        Logger.Trace($"[LoginActivity:RequestLocationPermissionsAndroidModern] locationWhenInUse={locationWhenInUse}");
        if (locationWhenInUse)
        {
            locationAlways = await RequestLocationPermissionsAndroidLegacy();
            Logger.Trace($"[LoginActivity:RequestLocationPermissionsAndroidModern] locationAlways={locationAlways}");
        }

        return locationAlways;
    }
}
