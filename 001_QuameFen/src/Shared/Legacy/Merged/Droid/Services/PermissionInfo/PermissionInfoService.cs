/*
 * Extends the shared permission summary with Android's notification setting. GetSummary first
 * fills the base fields and then sets Push. Push is Authorized when NotificationManagerCompat
 * reports that notifications are enabled, and Denied otherwise; an exception while asking also
 * gives Denied.
 */
using AndroidX.Core.App;
using Shared.Legacy.Merged.Droid.Services.PermissionManager;
using System;
using System.Threading.Tasks;

namespace Shared.Legacy.Merged.Droid.Services.PermissionInfo
{
    public class PermissionInfoService : PermissionInfoServiceBase
    {
        public PermissionInfoService(IPermissionManagerService permissionManagerService)
            : base(permissionManagerService)
        {
        }

        public override async Task<PermissionSummary> GetSummary()
        {
            var summary = await base.GetSummary();

            summary.Push = await GetPushStatus();

            return summary;
        }

        private async Task<string> GetPushStatus()
        {
            bool result = false;

            try
            {
                result = NotificationManagerCompat.From(Android.App.Application.Context).AreNotificationsEnabled();
            }
            catch (Exception ex)
            {
            }

            return result ? AUTHORIZED : DENIED;

        }
    }
}
