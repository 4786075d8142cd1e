/*
 * Plays an alert sound until it is stopped. Start finds the default notification sound, or the
 * alarm sound if there is none, sets it to loop and plays it. PleaseStop stops it and clears the
 * Ringtone property, which is the state the two calls share.
 */
using Android.App;
using Android.Media;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;

namespace BririDex.Shared.Droid.UI.Alert
{
    /// <summary>
    /// Sounds an alert: loops the device's notification sound (the alarm sound when there is
    /// none) until asked to stop. One task per alert.
    /// </summary>
    public class AndroidAudibleAlertTask : IAudibleAlertTask
    {
        protected Ringtone Ringtone { get; set; }

        public bool Start()
        {
            var oUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification) ?? RingtoneManager.GetDefaultUri(RingtoneType.Alarm);
            // Returns false below when either no URI or no ringtone is found.
            Ringtone = oUri == null ? null : RingtoneManager.GetRingtone(Application.Context, oUri);
            if (Ringtone == null)
            {
                Logger.Trace("[AndroidAudibleAlertTask:Start] No sound to play");
                return false;
            }

            Ringtone.AudioAttributes = new AudioAttributes.Builder()
                .SetUsage(AudioUsageKind.Notification)
                .SetContentType(AudioContentType.Sonification)
                .Build();
            // Looping keeps the sound playing until PleaseStop is called.
            Ringtone.Looping = true;
            Ringtone.Play();

            Logger.Trace("[AndroidAudibleAlertTask:Start] Playing");
            return true;
        }

        public bool PleaseStop()
        {
            // Copying to a local means the null check and Stop act on the same instance.
            var oRingtone = Ringtone;
            if (oRingtone == null)
            {
                return false;
            }

            oRingtone.Stop();
            // Clearing the property makes a repeated PleaseStop return false instead of stopping
            // again.
            Ringtone = null;

            Logger.Trace("[AndroidAudibleAlertTask:PleaseStop] Stopped");
            return true;
        }
    }
}
