/*
 * Fills an IAppEnvironment's snapshot with the device's current state. The constructor resolves
 * the permission-info service from TinyIoC once. PopulateAppEnvironment then creates the
 * AppEnvironment if it is absent and fills its non-null parts in order: location flags from the
 * Android LocationManager, permission texts from the service's summary, then a fresh execution
 * record. Any exception stops the fill and is swallowed, leaving the later parts unchanged.
 */
using AndroidX.Core.Location;
using QuameFen.Shared.Common;
using Shared.Legacy.Merged.Droid.Services.PermissionInfo;
using System;
using System.Threading.Tasks;
using TinyIoC;

namespace Shared.Legacy.Merged.Droid.Services.AppEnvironments
{
    public class AppEnvironmentService : ObjectBase, IAppEnvironmentService
    {
        protected IPermissionInfoService PermissionInfoService { get; set; }

        public AppEnvironmentService()
            : base()
        {
            Initialize();
        }

        /// <summary>
        /// Resolves the permission-info service; when TinyIoC has no registration it returns false
        /// and leaves PermissionInfoService null. The constructor ignores the return value.
        /// </summary>
        protected bool Initialize()
        {
            bool result = false;

            IPermissionInfoService permissionInfoService;
            if (TinyIoCContainer.Current.TryResolve<IPermissionInfoService>(out permissionInfoService))
            {
                this.PermissionInfoService = permissionInfoService;

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Asks the system LocationManager whether location is switched on; any exception during
        /// the lookup or the cast leaves the answer false.
        /// </summary>
        private bool IsLocationServicesEnabled()
        {
            bool result = false;

            try
            {
                var locationManager = (Android.Locations.LocationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.LocationService);
                result = LocationManagerCompat.IsLocationEnabled(locationManager);
            }
            catch (Exception ex)
            {
            }

            return result;
        }

        public async Task PopulateAppEnvironment(IAppEnvironment appEnvironment)
        {
            try
            {
                if (appEnvironment.AppEnvironment == null)
                {
                    appEnvironment.AppEnvironment = new AppEnvironment();
                }

                if (appEnvironment.AppEnvironment.LocationServices != null)
                {
                    appEnvironment.AppEnvironment.LocationServices.Available = true;
                    appEnvironment.AppEnvironment.LocationServices.Enabled = IsLocationServicesEnabled();
                }

                if (appEnvironment.AppEnvironment.Permissions != null)
                {
                    // Needs the service resolved by Initialize; if it is null this call throws,
                    // and the outer catch ends the fill here, so Execution is not updated.
                    PermissionSummary permissionSummary = await this.PermissionInfoService.GetSummary();
                    // Each status falls back to Unknown when the summary is null; for example, a
                    // null summary gives the text Unknown, while a Granted status gives Granted.
                    appEnvironment.AppEnvironment.Permissions.LocationAlways = (permissionSummary?.LocationAlways ?? Xamarin.Essentials.PermissionStatus.Unknown).ToString();
                    appEnvironment.AppEnvironment.Permissions.LocationWhenInUse = (permissionSummary?.LocationWhenInUse ?? Xamarin.Essentials.PermissionStatus.Unknown).ToString();
                    // The string fields fall back only on null, so the empty string of a fresh
                    // PermissionSummary stays empty rather than becoming Unknown.
                    appEnvironment.AppEnvironment.Permissions.LocationAccuracy = (permissionSummary?.LocationAccuracy ?? "Unknown").ToString();
                    appEnvironment.AppEnvironment.Permissions.Push = (permissionSummary?.Push ?? "Unknown").ToString();
                    appEnvironment.AppEnvironment.Permissions.Camera = (permissionSummary?.Camera ?? Xamarin.Essentials.PermissionStatus.Unknown).ToString();
                    appEnvironment.AppEnvironment.Permissions.StorageRead = (permissionSummary?.StorageRead ?? Xamarin.Essentials.PermissionStatus.Unknown).ToString();
                    appEnvironment.AppEnvironment.Permissions.StorageWrite = (permissionSummary?.StorageWrite ?? Xamarin.Essentials.PermissionStatus.Unknown).ToString();
                }

                if (appEnvironment.AppEnvironment.Execution != null)
                {
                    // Marks the run OK and replaces Events with an empty list, so ToString ends in
                    // Events= with nothing after it.
                    appEnvironment.AppEnvironment.Execution.Status = "OK";
                    appEnvironment.AppEnvironment.Execution.Events = new();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
