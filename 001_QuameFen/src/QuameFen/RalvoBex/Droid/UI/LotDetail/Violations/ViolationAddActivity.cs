/*
 * Registers the add-violation screen as an Android activity. All of its behavior comes from the
 * shared RangerViolationAddActivity, and this subclass adds only a constructor trace.
 */
using Android.App;
using Android.Content;
using Android.OS;
using QuameFen.RalvoBex.Droid.UI.LotDetail.Chalk;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Android.Views;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using RalvoBex.Legacy.Droid.Services.Photos;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.ClampRequests;
using QuameFen.Shared.Core.Models.RalvoBex.Common;
using QuameFen.Shared.Core.Models.RalvoBex.LotDetail.Violations.ViolationTypes;
using QuameFen.Shared.Core.Utilities.RalvoBex.Clamp;
using QuameFen.Shared.Core.Utilities.RalvoBex.Common;
using QuameFen.Shared.Core.Utilities.RalvoBex.OfflineThreshold;
using QuameFen.Shared.Core.Utilities.Public.UserMessaging;
using QuameFen.Shared.Core.Utilities.Public.UserMessaging.Sync;
using TinyIoC;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.Violations
{
    /// <summary>
    /// The label is the singular violation string. The window resizes for the soft keyboard, and
    /// rotation or screen-size changes are handled without recreating the activity.
    /// ViolationLprAddFragment's Next button starts this activity.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_violation_label_singular", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ViolationAddActivity : QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations.RangerViolationAddActivity
    {
        /// <summary>
        /// The trace is written after the base constructor has run.
        /// </summary>
        public ViolationAddActivity() : base()
        {
            Logger.Trace("[ViolationAddActivity:ViolationAddActivity]");
        }
    }
}
