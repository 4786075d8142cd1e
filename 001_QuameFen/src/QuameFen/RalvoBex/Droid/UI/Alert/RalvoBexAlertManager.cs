/*
 * Shows an alert for a RangerAlertType. None, Ping, NewPatrol and UpdatedPatrol build a
 * non-cancelable dialog whose OK handler stops the audible and refreshes the screen, and Home's OK
 * handler stops the audible and calls Navigate. Timed types show a toast instead of a dialog. When
 * the priority is below the user's threshold, no dialog is shown and the OK handler is run at
 * once, no audible is started and the app is not brought forward. TimedAndLogged alerts are then
 * stored through LogAlert.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Utilities;
using RalvoBex.Legacy.Droid.UI.Main;
using BririDex.Shared.Droid.App;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Alert;
using QuameFen.Shared.Core.Models.AppAlerts;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.RalvoBex.Droid.App;

namespace QuameFen.RalvoBex.Droid.UI.Alert
{
    /// <summary>
    /// RalvoBex specific class for handling alerts
    /// </summary>
    public class RalvoBexAlertManager : AndroidAlertManager<RangerAlertType>
    {
        /// <summary>
        /// Navigate uses this application for two things: as the Context of the intent it builds,
        /// and for its CurrentActivity, which starts that intent.
        /// </summary>
        protected RalvoBexApplication MainApplication { get; set; }

        public RalvoBexAlertManager(RalvoBexApplication oApplication) : base()
        {
            MainApplication = oApplication;
        }

        /// <summary>
        /// Always returns true. The dialog's Show returns without waiting for the user, so the OK
        /// handler can run after this method has completed. Example: a Home alert below the user's
        /// threshold shows no dialog but still navigates home.
        /// </summary>
        public override async Task<bool> ShowAlert(BaseApplication oApplication, Activity oActivity, string sTitle, string sMessage, RangerAlertType eNavigation, AlertPriority ePriority, bool bAudible)
        {
            Logger.Trace("[RalvoBexAlertManager:ShowAlert]");

            // Determine if the priority meets the alert defaults
            var bMeetsUserThreshold = AlertPriorityMeetsUserThreshold(ePriority);
            
            // Create Initial Alert Box Object
            var oBuilder = new AlertDialog.Builder(oActivity).SetTitle(sTitle).SetMessage(sMessage).SetCancelable(false);

            
            // Determine the type of alert and its corresponding action
            EventHandler<DialogClickEventArgs> oHandler = null;
            // Each case sets oHandler and adds an OK button. The exceptions are the Timed cases,
            // which clear oBuilder, and the default case, which adds neither.
            switch (eNavigation)
            {
                case RangerAlertType.None:
                case RangerAlertType.Ping:

                    // The handler ignores its sender and args, so it can also be invoked directly
                    // with null args when the dialog is skipped.
                    oHandler = async (senderAlert, args) =>
                    {
                        Logger.Trace("[RalvoBexAlertManager:ShowAlert] None/Ping OK Pressed");

                        // Stop playing the audible
                        this.StopAudible();

                        // Update user interface
                        await RefreshScreen(oActivity);
                    };
                    oBuilder = oBuilder.SetPositiveButton("OK", oHandler);

                    break;

                    
                case RangerAlertType.NewPatrol:
                case RangerAlertType.UpdatedPatrol:
                    
                    oHandler = async (senderAlert, args) =>
                    {
                        Logger.Trace("[RalvoBexAlertManager:ShowAlert] NewPatrol/UpdatedPatrol OK Pressed");

                        // Stop playing the audible
                        this.StopAudible();

                        // Update user interface
                        await RefreshScreen(oActivity);
                    };
                    oBuilder = oBuilder.SetPositiveButton("OK", oHandler);
                    
                    break;

                    
                case RangerAlertType.Home:
                    
                    // Home navigates instead of refreshing. Navigate's bool result is discarded
                    // here.
                    oHandler = async (senderAlert, args) =>
                    {
                        Logger.Trace("[RalvoBexAlertManager:ShowAlert] Home OK Pressed");

                        // Stop playing the audible
                        this.StopAudible();

                        // Handle navigation
                        Navigate(eNavigation);
                    };
                    oBuilder = oBuilder.SetPositiveButton("OK", oHandler);
                    

                    break;


                // Timed alerts, etc.
                case RangerAlertType.Timed:
                // Clearing oBuilder skips both the dialog and the handler invocation below.
                // Forcing bAudible to false means these alerts never play a sound, even when the
                // caller asked for one.
                case RangerAlertType.TimedAndLogged:

                    // Null out the dialog so it doesn't trigger
                    oBuilder = null;
                    bAudible = false;

                    // The toast depends on the threshold, but the screen refresh below runs
                    // whatever the priority, provided the activity is a BaseFragmentActivity.
                    if (bMeetsUserThreshold)
                    {
                        // Show a toast message for an alternate notification
                        Toast.MakeText(oActivity, $"{sTitle.ToUpper()}\n\n{sMessage}", ToastLength.Short).Show();
                    }

                    if (oActivity is BaseFragmentActivity oActivityBase)
                    {
                        // Update user interface
                        await oActivityBase.UfRefreshScreen();
                    }

                    break;

                // Unknown
                default:
                    // Unknown types leave oHandler null. A below-threshold alert of this kind
                    // therefore invokes nothing.
                    Logger.Trace("[RalvoBexAlertManager:ShowAlert] UNKNOWN NAVIGATION TYPE");
                    break;
            }

            // Show the alert.  NOTE: If the priority doesn't meet the user setting, then auto-press OK for the user
            if (oBuilder != null)
            {
                if (bMeetsUserThreshold)
                {
                    oBuilder.Show();
                } else {
                
                    Logger.Trace("[RalvoBexAlertManager:ShowAlert] ALERT SKIPPED. Below notification threshold in Settings.");
                    // The dialog is never built or shown in this branch. Passing null args is fine
                    // because every handler above ignores them.
                    oHandler?.Invoke(this, null);
                }
            }
            
            
            
            // Play the audible
            Logger.Trace("[RalvoBexAlertManager:ShowAlert] bAudible=" + bAudible);
            // Both conditions are needed, so timed alerts (bAudible forced false) and
            // below-threshold alerts stay silent. The 15 is passed to StartAudible.
            if (bAudible && bMeetsUserThreshold)
            {
                this.StartAudible(15); // stop after 15 seconds
            }


            // Bring the app to the foreground
            Logger.Trace("[RalvoBexAlertManager:ShowAlert] Request foreground");
            if (bMeetsUserThreshold)
            {
                // Only alerts that meet the threshold bring the app forward.
                BringAppToForegroundIfNotAlready(oApplication);
            }

            
            // Log the alert
            if (eNavigation == RangerAlertType.TimedAndLogged)
            {
                Logger.Trace("[RalvoBexAlertManager:ShowAlert] Log the alert");
                // Logging happens after the dialog or toast. Its result is not passed on, so
                // ShowAlert still returns true if the store fails.
                await LogAlert(sTitle, sMessage);
            }


            Logger.Trace("[RalvoBexAlertManager:ShowAlert] Complete");

            // Success
            return true;
        }

        /// <summary>
        /// Returns true when no exception is thrown. A type other than Home builds no intent and
        /// still returns true.
        /// </summary>
        protected bool Navigate(RangerAlertType eNavigation)
        {
            var bSuccess = false;

            Logger.Trace("[RalvoBexAlertManager:Navigate] eNavigation=" + eNavigation.ToString());



            try
            {
                // Create the intent based on the navigation type
                Intent oIntent = null;
                switch (eNavigation)
                {
                    case RangerAlertType.Home:
                        oIntent = new Intent(MainApplication, typeof(MainActivity));
                        // ClearTop makes an existing MainActivity come to the top and removes the
                        // activities above it.
                        oIntent.AddFlags(ActivityFlags.ClearTop);
                        break;

                    default:
                        break;
                }

                // Use the intent if one was created.
                if (oIntent != null)
                {
                    // The intent is started from the current activity, not the application. If
                    // CurrentActivity is null, the call throws and the catch below turns that into
                    // a false result.
                    Logger.Trace("[RalvoBexAlertManager:Navigate] First Intent");
                    ((Context)this.MainApplication.CurrentActivity).StartActivity(oIntent);
                }

                bSuccess = true;
            }
            catch (Exception e)
            {
                Logger.Trace("[RalvoBexAlertManager:Navigate] EXCEPTION E=" + e.ToString());
            }

            Logger.Trace("[RalvoBexAlertManager:Navigate] bSuccess=" + bSuccess.ToString());

            // Success
            return bSuccess;
        }
        
        /// <summary>
        /// Creates a new AppAlertModel for each call and returns the result of its Add.
        /// </summary>
        public async Task<bool> LogAlert(string sTitle, string sMessage)
        {
            var bSuccess = false;


            var oModel = new AppAlertModel();
            bSuccess = await oModel.Add(sTitle, sMessage);

            
            Logger.Trace("[RalvoBexAlertManager:LogAlert] bSuccess=" + bSuccess.ToString());
            
            
            // Success
            return bSuccess;
        }
    }
}
