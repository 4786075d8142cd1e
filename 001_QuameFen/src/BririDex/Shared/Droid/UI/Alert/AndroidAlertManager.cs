using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Settings;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Droid.App;
using QuameFen.Shared.Core.Models.AppAlerts;
using TinyIoC;
using Resource = QuameFen.Shared.Droid.Resource;

namespace BririDex.Shared.Droid.UI.Alert
{
    /// <summary>
    /// Delivers alerts raised anywhere in the app (models, services, background threads) to the
    /// user. An alert is shown by the subclass's ShowAlert on the screen in front, on its UI
    /// thread. While the app has no screen, the alert is posted as a notification that opens the
    /// app, sounded if asked, and recorded among the app alerts.
    /// </summary>
    public abstract class AndroidAlertManager<T> : IAlertManager<T>
    {
        /// <summary>
        /// The preference holding the lowest alert priority the user wants to see (an
        /// AlertPriority name or number). Without it every alert is shown.
        /// </summary>
        public const string ALERT_PRIORITY_THRESHOLD_KEY = "pref_alert_priority_threshold";

        public const string ALERT_NOTIFICATION_CHANNEL_ID = "alerts";

        protected static int s_iNextNotificationID = 20000;

        protected AndroidAlertManager()
        {
        }

        protected IAudibleAlertTask AudibleAlertTask { get; set; }

        /// <summary>
        /// Shows the alert on oActivity (called on its UI thread).
        /// </summary>
        public abstract Task<bool> ShowAlert(BaseApplication oApplication, Activity oActivity, string sTitle, string sMessage, T eNavigation, AlertPriority ePriority, bool bAudible);

        #region IAlertManager
        /// <summary>
        /// Refreshes the screen in front.
        /// </summary>
        public bool Refresh()
        {
            var oActivity = (Application.Context as BaseApplication)?.CurrentActivity;
            if (oActivity == null)
            {
                return false;
            }

            oActivity.RunOnUiThread(async () =>
            {
                try
                {
                    await RefreshScreen(oActivity);
                }
                catch (Exception oException)
                {
                    Logger.Trace("[AndroidAlertManager:Refresh] EXCEPTION E=" + oException.ToString());
                }
            });
            return true;
        }

        /// <summary>
        /// Notifies without sound.
        /// </summary>
        public bool Notify(string sTitle, string sMessage, T eNavigation, AlertPriority ePriority)
        {
            return Notify(sTitle, sMessage, eNavigation, ePriority, false);
        }

        public bool Notify(string sTitle, string sMessage, T eNavigation, AlertPriority ePriority, bool bAudible)
        {
            Logger.Trace("[AndroidAlertManager:Notify] sTitle=" + sTitle + ", eNavigation=" + eNavigation + ", ePriority=" + ePriority + ", bAudible=" + bAudible);

            var oApplication = Application.Context as BaseApplication;
            var oActivity = oApplication?.CurrentActivity;

            if (oActivity == null || oActivity.IsFinishing || oActivity.IsDestroyed)
            {
                return NotifyWithoutScreen(sTitle, sMessage, ePriority, bAudible);
            }

            oActivity.RunOnUiThread(async () =>
            {
                try
                {
                    await ShowAlert(oApplication, oActivity, sTitle, sMessage, eNavigation, ePriority, bAudible);
                }
                catch (Exception oException)
                {
                    Logger.Trace("[AndroidAlertManager:Notify] ShowAlert EXCEPTION E=" + oException.ToString());
                }
            });
            return true;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// True when the priority is at or above the user's threshold in Settings.
        /// </summary>
        protected bool AlertPriorityMeetsUserThreshold(AlertPriority ePriority)
        {
            var sThreshold = new SettingsManager().GetString(ALERT_PRIORITY_THRESHOLD_KEY);
            if (string.IsNullOrWhiteSpace(sThreshold) || !Enum.TryParse(sThreshold.Trim(), true, out AlertPriority eThreshold))
            {
                return true;
            }
            return ePriority >= eThreshold;
        }

        /// <summary>
        /// Starts the alert sound; it stops by itself after iSeconds unless stopped earlier.
        /// </summary>
        protected void StartAudible(int iSeconds)
        {
            StopAudible();

            if (!TinyIoCContainer.Current.TryResolve<IAudibleAlertTask>(out var oTask) || oTask == null)
            {
                Logger.Trace("[AndroidAlertManager:StartAudible] No audible alert task registered");
                return;
            }

            if (oTask.Start())
            {
                AudibleAlertTask = oTask;
                _ = Task.Delay(TimeSpan.FromSeconds(iSeconds)).ContinueWith(t => oTask.PleaseStop());
            }
        }

        protected void StopAudible()
        {
            var oTask = AudibleAlertTask;
            AudibleAlertTask = null;
            oTask?.PleaseStop();
        }

        /// <summary>
        /// Repopulates a framework screen and its forms.
        /// </summary>
        protected async Task RefreshScreen(Activity oActivity)
        {
            if (oActivity is BaseFragmentActivity oScreen)
            {
                await oScreen.UfRefreshScreen();
            }
        }

        /// <summary>
        /// Brings the app's task to the front when none of its screens is visible.
        /// </summary>
        protected void BringAppToForegroundIfNotAlready(BaseApplication oApplication)
        {
            if (oApplication == null || oApplication.IsInForeground)
            {
                return;
            }

            Logger.Trace("[AndroidAlertManager:BringAppToForegroundIfNotAlready] Bringing the app to the front");

            var oIntent = GetOpenAppIntent(oApplication);
            if (oIntent != null)
            {
                oApplication.StartActivity(oIntent);
            }
        }

        /// <summary>
        /// Opens the screen last in front, or the app's start screen when it has none.
        /// </summary>
        protected static Intent GetOpenAppIntent(BaseApplication oApplication)
        {
            Intent oIntent;
            var oActivity = oApplication.CurrentActivity;
            if (oActivity != null)
            {
                oIntent = new Intent(oApplication, oActivity.GetType());
                oIntent.AddFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
            }
            else
            {
                oIntent = oApplication.PackageManager.GetLaunchIntentForPackage(oApplication.PackageName);
                oIntent?.AddFlags(ActivityFlags.NewTask);
            }
            return oIntent;
        }

        /// <summary>
        /// Posts the alert as a notification, sounds it if asked, and records it among the app
        /// alerts, so it can be read later.
        /// </summary>
        protected bool NotifyWithoutScreen(string sTitle, string sMessage, AlertPriority ePriority, bool bAudible)
        {
            if (!AlertPriorityMeetsUserThreshold(ePriority))
            {
                Logger.Trace("[AndroidAlertManager:NotifyWithoutScreen] ALERT SKIPPED. Below notification threshold in Settings.");
                _ = RecordAlert(sTitle, sMessage);
                return true;
            }

            var oContext = Application.Context;
            var oApplication = oContext as BaseApplication;
            try
            {
                var oManager = (NotificationManager)oContext.GetSystemService(Context.NotificationService);
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O && oManager.GetNotificationChannel(ALERT_NOTIFICATION_CHANNEL_ID) == null)
                {
                    oManager.CreateNotificationChannel(new NotificationChannel(ALERT_NOTIFICATION_CHANNEL_ID, "Alerts", NotificationImportance.High));
                }

                var oBuilder = new NotificationCompat.Builder(oContext, ALERT_NOTIFICATION_CHANNEL_ID)
                    .SetContentTitle(sTitle)
                    .SetContentText(sMessage)
                    .SetSmallIcon(Resource.Drawable.icon)
                    .SetPriority(ePriority >= AlertPriority.High ? NotificationCompat.PriorityHigh : NotificationCompat.PriorityDefault)
                    .SetAutoCancel(true);

                var oIntent = oApplication == null ? null : GetOpenAppIntent(oApplication);
                if (oIntent != null)
                {
                    oBuilder.SetContentIntent(PendingIntent.GetActivity(oContext, 0, oIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable));
                }

                oManager.Notify(Interlocked.Increment(ref s_iNextNotificationID), oBuilder.Build());
            }
            catch (Exception oException)
            {
                Logger.Trace("[AndroidAlertManager:NotifyWithoutScreen] EXCEPTION E=" + oException.ToString());
            }

            if (bAudible)
            {
                StartAudible(15);
            }

            _ = RecordAlert(sTitle, sMessage);
            return true;
        }

        protected async Task RecordAlert(string sTitle, string sMessage)
        {
            try
            {
                var bRecorded = await new AppAlertModel().Add(sTitle, sMessage);
                Logger.Trace("[AndroidAlertManager:RecordAlert] bRecorded=" + bRecorded);
            }
            catch (Exception oException)
            {
                Logger.Trace("[AndroidAlertManager:RecordAlert] EXCEPTION E=" + oException.ToString());
            }
        }
        #endregion
    }
}
