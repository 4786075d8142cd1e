using Shared.Legacy.Merged.Droid.Services.UserDialogs;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Shared.Legacy.Merged.Droid.Services.PermissionManager
{
    /// <summary>
    /// The app's permission manager: the base's checks and requests, with the rationale given as
    /// a (title, message) pair.
    /// </summary>
    public class PermissionManagerService : PermissionManagerServiceBase
    {
        private const string OK_TEXT = "OK";

        public PermissionManagerService(IUserDialogsService userDialogsService)
            : base(userDialogsService)
        {
        }

        /// <summary>
        /// The rationale becomes a one-button prompt, used both as the disclosure and, for
        /// "always" location, as the prompt before the settings request. Without a rationale the
        /// request is made without a prompt wherever the platform allows it.
        /// </summary>
        public override async Task<PermissionStatus> CheckAndRequestPermission<TPermission>((string, string) rationale = default)
        {
            PermissionPrompt permissionPrompt = null;
            if (!string.IsNullOrEmpty(rationale.Item1) || !string.IsNullOrEmpty(rationale.Item2))
            {
                permissionPrompt = new PermissionPrompt
                {
                    Title = rationale.Item1,
                    Message = rationale.Item2,
                    PositiveButton = OK_TEXT
                };
            }

            return await CheckAndRequestPermission<TPermission>(permissionPrompt, permissionPrompt);
        }

        /// <summary>
        /// Precise when fine location is granted, approximate when only coarse location is.
        /// </summary>
        public override Task<PermissionLocationAccuracyStatus> CheckPermissionLocationAccuracy()
        {
            var eStatus = PermissionLocationAccuracyStatus.Unknown;

            var oContext = Android.App.Application.Context;
            if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(oContext, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
            {
                eStatus = PermissionLocationAccuracyStatus.Precise;
            }
            else if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(oContext, Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted)
            {
                eStatus = PermissionLocationAccuracyStatus.Approximate;
            }

            return Task.FromResult(eStatus);
        }
    }
}
