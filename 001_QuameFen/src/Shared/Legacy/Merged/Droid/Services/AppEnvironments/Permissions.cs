/*
 * Holds one text per permission, and each starts as an empty string so none is null before
 * filling. ToString writes them as Name=value pairs joined by carets in a fixed order, for example
 * LocationAlways=Granted^LocationWhenInUse=Granted first; an unfilled field shows as Name= with
 * nothing after it.
 */
using Java.Lang;

namespace Shared.Legacy.Merged.Droid.Services.AppEnvironments
{
    public class Permissions
    {
        public override string ToString()
        {
            return $"LocationAlways={this.LocationAlways}^LocationWhenInUse={this.LocationWhenInUse}^LocationAccuracy={this.LocationAccuracy}^Push={this.Push}^Camera={this.Camera}^StorageRead={this.StorageRead}^StorageWrite={this.StorageWrite}";
        }

        public string LocationAlways { get; set; } = string.Empty;
        public string LocationWhenInUse { get; set; } = string.Empty;
        public string LocationAccuracy { get; set; } = string.Empty;
        public string Push { get; set; } = string.Empty;
        public string Camera { get; set; } = string.Empty;
        public string StorageRead { get; set; } = string.Empty;
        public string StorageWrite { get; set; } = string.Empty;
    }
}
