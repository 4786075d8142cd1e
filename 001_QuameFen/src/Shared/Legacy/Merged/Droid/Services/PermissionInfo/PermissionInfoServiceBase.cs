/*
 * Builds a PermissionSummary from Xamarin.Essentials permission checks plus the location-accuracy
 * status of the injected permission manager. The checks run one after another and only read
 * status; nothing here asks the user. Push keeps the summary's empty default for a subclass to
 * fill.
 */
using QuameFen.Shared.Common;
using QuameFen.Shared.Core.Extensions;
using Shared.Legacy.Merged.Droid.Services.PermissionManager;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Shared.Legacy.Merged.Droid.Services.PermissionInfo
{
    public abstract class PermissionInfoServiceBase : ObjectBase, IPermissionInfoService
    {
        protected const string AUTHORIZED = "Authorized";
        protected const string GRANTED = "Granted";
        protected const string DENIED = "Denied";

        protected IPermissionManagerService PermissionManagerService { get; }

        public PermissionInfoServiceBase(IPermissionManagerService permissionManagerService)
        {
            PermissionManagerService = permissionManagerService;
        }

        /// <summary>
        /// Virtual so a subclass can await this base result and then add fields, as the Android
        /// subclass does for Push.
        /// </summary>
        public virtual async Task<PermissionSummary> GetSummary()
        {
            var summary = new PermissionSummary();

            summary.LocationAlways = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
            summary.LocationWhenInUse = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            summary.StorageRead = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            summary.StorageWrite = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            summary.LocationAccuracy = await GetLocationAccuracyStatus();

            summary.Camera = await Permissions.CheckStatusAsync<Permissions.Camera>();

            return summary;
        }

        /// <summary>
        /// Turns the manager's accuracy enum into text with GetDescription; the base manager
        /// reports Unknown unless a subclass overrides it.
        /// </summary>
        private async Task<string> GetLocationAccuracyStatus()
        {
            return (await this.PermissionManagerService.CheckPermissionLocationAccuracy()).GetDescription();
        }
    }
}
