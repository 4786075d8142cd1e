/*
 * Display settings for the foreground notification: title, text, small icon resource id and the
 * colour value for that icon.
 */
namespace RalvoBex.Legacy.Droid.Services.Platform.Core
{
    public class DroidNotificationProperties
    {
        public string ContentTitle { get; set; }
        public string ContentText { get; set; }
        public int SmallIcon { get; set; }
        public int SmallIconColor { get; set; }

        public DroidNotificationProperties()
        {
        }
    }
}
