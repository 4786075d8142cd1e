/*
 * Opens the app's logout screen after a forced logout. It takes the activity type from the
 * IUITypeService registered in TinyIoC and the current activity from BaseApplication. It then
 * starts that activity on the UI thread with the ForcedLogout extra set to true.
 */
using Android.App;
using Android.Content;
using BririDex.Shared.Droid.App;
using Shared.Legacy.Merged.Droid.Services.UITypes;
using System;
using System.Threading.Tasks;
using TinyIoC;

namespace Shared.Legacy.Merged.Droid.Services.NavigationHelper
{
    public class NavigationHelperService : INavigationHelperService
    {
        public NavigationHelperService()
            : base()
        {
        }

        public Task<bool> NavigateForcedLogout()
        {
            bool result = false;

            Type logoutActivity = null;
            IUITypeService uiTypeService;
            // Without a registered IUITypeService the logout type stays null, and nothing is
            // started.
            if (TinyIoCContainer.Current.TryResolve<IUITypeService>(out uiTypeService))
            {
                logoutActivity = uiTypeService?.GetAppLogoutActivity();
            }

            Activity activity = null;
            if (Android.App.Application.Context is BaseApplication app)
            {
                activity = app.CurrentActivity;
            }

            // Both are required; if either is missing the method returns false without navigating.
            if ((activity != null) && (logoutActivity != null))
            {
                activity.RunOnUiThread(() =>
                {
                    Intent intent = new(activity, logoutActivity);
                    intent.PutExtra("ForcedLogout", true);
                    activity.StartActivity(intent);
                });

                // True means the start was posted to the UI thread, not that the activity has
                // opened.
                result = true;
            }

            return Task.FromResult(result);
        }
    }
}
