/*
 * Snapshot of permission states: Xamarin.Essentials statuses for location, camera and storage, and
 * plain strings for location accuracy and push. The constructor sets the location and camera
 * statuses to Unknown and both strings to empty; StorageRead and StorageWrite keep the enum's
 * default value.
 */
using NodaTime.TimeZones;
using Xamarin.Essentials;

namespace Shared.Legacy.Merged.Droid.Services.PermissionInfo
{
    public class PermissionSummary
    {
        public PermissionStatus LocationAlways { get; set; }
        public PermissionStatus LocationWhenInUse { get; set; }

        public string LocationAccuracy { get; set; }

        public string Push { get; set; }

        public PermissionStatus Camera { get; set; }
        public PermissionStatus StorageRead { get; set; }
        public PermissionStatus StorageWrite { get; set; }

        public PermissionSummary()
        {
            this.LocationAlways = PermissionStatus.Unknown;
            this.LocationWhenInUse = PermissionStatus.Unknown;
            this.LocationAccuracy = "";
            this.Push = "";
            this.Camera = PermissionStatus.Unknown;
        }
    }
}
