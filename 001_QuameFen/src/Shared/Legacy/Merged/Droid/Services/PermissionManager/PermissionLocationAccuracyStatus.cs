/*
 * Location accuracy levels, each with a display label; Unknown is the zero value, so an unset
 * field reads as Unknown.
 */
using System.ComponentModel;

namespace Shared.Legacy.Merged.Droid.Services.PermissionManager
{
    public enum PermissionLocationAccuracyStatus
    {
        [Description("Unknown")]
        Unknown = 0,

        [Description("Approximate")]
        Approximate = 1,

        [Description("Precise")]
        Precise = 2
    }
}
