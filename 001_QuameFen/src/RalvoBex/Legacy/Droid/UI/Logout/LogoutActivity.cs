/*
 * Logout screen for this client. LogoutActivity only adds tracing to its base. After a successful
 * logout, LogoutFragment resolves the power management service from the TinyIoC container and
 * releases its CPU lock, then logs the lock state so the release can be checked.
 */
using Android.Content.PM;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Droid.UI.Logout;
using TinyIoC;

using BririDex.Shared.Core.Diagnostics;

namespace RalvoBex.Legacy.Droid.UI.Logout
{
    /// <summary>LogoutActivity</summary>
    [Android.App.Activity(
              Label = "@string/logout_activity_title",
              WindowSoftInputMode = SoftInput.AdjustResize,
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation )]
    public class LogoutActivity : RangerLogoutActivity
    {
        public LogoutActivity()
            : base()
        {
            Logger.Trace("[LogoutActivity:LogoutActivity]");
        }
    }

    /// <summary>LogoutFragment</summary>
    public class LogoutFragment : RangerLogoutFragment
    {
        public LogoutFragment() : base()
        {
            Logger.Trace("[LogoutFragment:LogoutFragment]");
        }

        /// <summary>HandleLogoutSuccess</summary>
        protected override void HandleLogoutSuccess()
        {
            Logger.Trace("[LogoutFragment:LogoutSuccess]");

            Logger.Trace($"[LogoutFragment:LogoutSuccess] Power Management - Release Lock");

            // ** Power Management - Release CPU Lock **
            RalvoBex.Legacy.Droid.Services.PowerManagementService.IPowerManagementService powerManagementService = TinyIoCContainer.Current.Resolve<RalvoBex.Legacy.Droid.Services.PowerManagementService.IPowerManagementService>();
            // The release is skipped when resolution yields null; the trace below then prints an
            // empty lock state through the null-conditional call.
            if (powerManagementService != null)
            {
                powerManagementService.ReleaseCpuLock();
            }

            // Logged after the release, so a true value here shows the lock is still held.
            Logger.Trace($"[LogoutFragment:LogoutSuccess] Power Management - hasCpuLock={powerManagementService?.HasCpuLock()}");
        }
    }
}
