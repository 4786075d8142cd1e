/*
 * Presents an app alert in one of two forms chosen by its RangerAlertType: a non-cancelable dialog
 * with an OK button (None, Ping, NewPatrol, UpdatedPatrol, Home) or a short toast plus a screen
 * refresh (Timed, TimedAndLogged). The user's priority threshold, checked once at the start,
 * decides whether the dialog or toast is shown, whether sound starts and whether the app is
 * brought forward. Below the threshold, the dialog's OK handler is run directly, so its follow-up
 * work still happens. The Home handler calls Navigate, which uses the stored application to start
 * MainActivity, and TimedAndLogged alerts are also written to the database through LogAlert.
 */
namespace RalvoBex.Legacy.Droid.UI.Alert
{
    using System;
    using System.Threading.Tasks;

    using Android.App;
    using Android.Content;
    using Android.Text;
    using Android.Text.Method;
    using Android.Widget;
    using Newtonsoft.Json;

    using QuameFen.Shared.Core.Models.AppAlerts;
    using QuameFen.Shared.Core.UI.Alert;

    using BririDex.Shared.Core.Diagnostics;
    using BririDex.Shared.Droid.App;
    using BririDex.Shared.Droid.UI;
    using BririDex.Shared.Droid.UI.Alert;

    using RalvoBex.Legacy.Droid.UI.Main;

    public class RalvoBexAlertManager : AndroidAlertManager<RangerAlertType>
    {
        #region | Construction |
        // ---------------------------------------------------------------------
        // CONSTRUCTION
        // ---------------------------------------------------------------------

        protected RalvoBexApplication MainApplication { get; set; }

        /// <summary>
        /// Keeps the application so that Navigate can build its intent against it and start
        /// activities through its CurrentActivity.
        /// </summary>
        public RalvoBexAlertManager(RalvoBexApplication oApplication)
            : base()
        {
            this.MainApplication = oApplication;
        }
        #endregion

        #region | AndroidAlertManager |
        // ---------------------------------------------------------------------
        // AndroidAlertManager
        // ---------------------------------------------------------------------

        #region | Show Alert |
        // ---------------------------------------------------------------------
        // Show Alert
        // ---------------------------------------------------------------------

        public async override Task<bool> ShowAlert(BaseApplication oApplication, Activity oActivity, string sTitle, string sMessage,
            RangerAlertType eNavigation, BririDex.Shared.Core.UI.Alert.AlertPriority ePriority, bool bAudible)
        {
            Logger.Trace("[RalvoBexAlertManager:ShowAlert]");

            // Trace Flags
            bool bMeetsUserThreshold = this.AlertPriorityMeetsUserThreshold(ePriority);

            // Dialog Builder
            AlertDialog.Builder oBuilder = new AlertDialog.Builder(oActivity)
                .SetTitle(sTitle)
                .SetMessage(sMessage)
                .SetCancelable(false);

            // Pop-Up vs. Timed
            EventHandler<DialogClickEventArgs> oHandler = null;

            // Dialog cases store their OK handler in oHandler so it can be invoked below when the
            // threshold hides the dialog; the Timed cases null the builder, which skips the whole
            // dialog block.
            switch (eNavigation)
            {
                case RangerAlertType.None:
                case RangerAlertType.Ping:
                    // Pop-Up
                    oHandler = async (object senderAlert, DialogClickEventArgs args) =>
                    {
                        Logger.Trace($"[RalvoBexAlertManager:ShowAlert] None/Ping OK Pressed");
                        this.StopAudible();
                        // The handler is an async lambda assigned to an event handler, so the
                        // click returns without waiting for the refresh to finish.
                        await this.RefreshScreen(oActivity);
                    };
                    oBuilder = oBuilder.SetPositiveButton("OK", oHandler);
                    break;

                case RangerAlertType.NewPatrol:
                case RangerAlertType.UpdatedPatrol:
                    // Pop-Up
                    oHandler = async (object senderAlert, DialogClickEventArgs args) =>
                    {
                        Logger.Trace($"[RalvoBexAlertManager:ShowAlert] NewPatrol/UpdatedPatrol OK Pressed");
                        this.StopAudible();
                        await this.RefreshScreen(oActivity);
                    };
                    oBuilder = oBuilder.SetPositiveButton("OK", oHandler);
                    break;

                case RangerAlertType.Home:
                    // Pop-Up
                    oHandler = async (object senderAlert, DialogClickEventArgs args) =>
                    {
                        Logger.Trace($"[RalvoBexAlertManager:ShowAlert] Home OK Pressed");
                        this.StopAudible();
                        // Home goes to the main screen instead of refreshing; the handler ignores
                        // Navigate's bool result.
                        this.Navigate(eNavigation);
                    };
                    oBuilder = oBuilder.SetPositiveButton("OK", oHandler);
                    break;

                case RangerAlertType.Timed:
                case RangerAlertType.TimedAndLogged:
                    // Refresh the parent Activity
                    oBuilder = null;
                    // Forcing this off here keeps timed alerts away from StartAudible below,
                    // whatever the caller passed.
                    bAudible = false; // Turn off audible for lightweight alerts

                    // Only the toast depends on the threshold; the refresh below runs for every
                    // timed alert.
                    if (bMeetsUserThreshold)
                    {
                        Toast.MakeText(oActivity, sTitle.ToUpper() + "\n\n" + sMessage, ToastLength.Short).Show();
                    }

                    if (oActivity is BaseFragmentActivity oBaseFragmentActivity)
                    {
                        // Only activities derived from BaseFragmentActivity get refreshed; other
                        // activities are left as they are.
                        await oBaseFragmentActivity.UfRefreshScreen();
                    }
                    break;

                default:
                    Logger.Trace("[RalvoBexAlertManager:ShowAlert] UNKNOWN NAVIGATION TYPE");
                    break;
            }

            // Pop-Up - SHOW
            if (oBuilder != null)
            {
                // The threshold was computed once before the switch, so the dialog, the sound and
                // the foreground request all use the same decision.
                if (bMeetsUserThreshold)
                {
                    oBuilder.Show();
                }
                else
                {
                    // No handler body reads its sender or args, so invoking it with this and null
                    // is enough to run StopAudible and the refresh or navigation as if OK were
                    // pressed.
                    Logger.Trace($"[RalvoBexAlertManager:ShowAlert] ALERT SKIPPED. Below notification threshold in Settings.");
                    // Call OnClick Event HANDLER directly
                    oHandler?.Invoke(this, null);
                }
            }

            Logger.Trace("[RalvoBexAlertManager:ShowAlert] bAudible=" + bAudible);
            // Sound needs both the flag and the threshold; for example, a Home alert with bAudible
            // true but below threshold has already run its handler and starts no sound.
            if (bAudible && bMeetsUserThreshold)
            {
                const int nSecondsToShow = 15;
                this.StartAudible(nSecondsToShow);
            }

            // Attempt to Bring App to Foreground if not already
            Logger.Trace("[RalvoBexAlertManager:ShowAlert] Request foreground");
            // The foreground request is gated by the same threshold, so alerts the user filtered
            // out don't pull the app forward.
            if (bMeetsUserThreshold)
            {
                this.BringAppToForegroundIfNotAlready(oApplication);
            }

            // Log the Alert - Not all alerts get logged in the database. Logging the alert is dependent on the alert's purpose.
            // For example, an offline patrol alert may be logged, but an offline SPOT alert may not.
            if (eNavigation == RangerAlertType.TimedAndLogged)
            {
                Logger.Trace("[RalvoBexAlertManager:ShowAlert] Log the alert");
                // This is awaited, so ShowAlert does not complete until the database add returns;
                // LogAlert's bool result is discarded here.
                await this.LogAlert(sTitle, sMessage);
            }

            Logger.Trace("[RalvoBexAlertManager:ShowAlert] Complete");
            // Every path that finishes returns true; a failed log or navigation does not change
            // the result.
            return true;
        }
        #endregion

        #region | Helpers |
        // ---------------------------------------------------------------------
        // Navigate
        // ---------------------------------------------------------------------

        protected bool Navigate(RangerAlertType eNavigation)
        {
            // Only RangerAlertType.Home produces an intent; for any other type nothing is started
            // and the method still returns true. Any exception thrown while starting the activity
            // is caught and turns the result into false.
            bool bSuccess = false;
            Logger.Trace("[RalvoBexAlertManager:Navigate] eNavigation=" + eNavigation);
            try
            {
                Intent oIntent = null;

                if (eNavigation == RangerAlertType.Home)
                {
                    oIntent = new Intent(this.MainApplication, typeof(MainActivity));
                    // ClearTop makes Android close activities above an existing MainActivity in
                    // the task and bring it to the top instead of stacking a new copy.
                    oIntent.AddFlags(ActivityFlags.ClearTop);
                }

                if (oIntent != null)
                {
                    Logger.Trace("[RalvoBexAlertManager:Navigate] First Intent");
                    this.MainApplication.CurrentActivity.StartActivity(oIntent);
                }

                // Timed Alert a bit more to do
                Intent oIntentTimed = null;

                if (oIntentTimed != null)
                {
                    Logger.Trace("[RalvoBexAlertManager:Navigate] Second Intent");
                    this.MainApplication.CurrentActivity.StartActivity(oIntentTimed);
                }

                bSuccess = true;
            }
            catch (Exception e)
            {
                Logger.Trace("[RalvoBexAlertManager:Navigate] EXCEPTION E=" + e);
            }

            Logger.Trace("[RalvoBexAlertManager:Navigate] bSuccess=" + bSuccess);
            return bSuccess;
        }
        #endregion

        #region | LogAlert |
        // ---------------------------------------------------------------------
        // LogAlert
        // ---------------------------------------------------------------------

        public async Task<bool> LogAlert(string sTitle, string sMessage)
        {
            // Each call builds a fresh AppAlertModel and reports whatever its Add returns.
            bool bSuccess = false;

            // Model
            AppAlertModel model = new AppAlertModel();

            // Try to Save to Database
            bSuccess = await model.Add(sTitle, sMessage);
            Logger.Trace("[RalvoBexAlertManager:LogAlert] bSuccess=" + bSuccess);

            return bSuccess;
        }
        #endregion
        #endregion
    }
}
