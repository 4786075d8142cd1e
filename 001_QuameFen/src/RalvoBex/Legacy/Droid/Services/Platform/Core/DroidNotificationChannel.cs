/*
 * Settings holder describing the channel that DroidForegroundService.PrepareChannel creates: id,
 * name, description, importance, badge, an optional group, and the sound choice. SoundDisabled
 * overrides a non-zero SoundResourceId.
 */
using Android.App;
using QuameFen.Shared.Common;

namespace RalvoBex.Legacy.Droid.Services.Platform.Core
{
    public class DroidNotificationChannel : ObjectBase
    {
        public NotificationChannelGroup Group { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool SoundDisabled { get; set; }
        public int SoundResourceId { get; set; }
        public NotificationImportance Importance { get; set; }
        public bool ShowBadge { get; set; }

        public DroidNotificationChannel()
        {
        }
    }
}
