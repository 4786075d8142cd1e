/*
 * Registers the violation type list screen as an Android activity; RangerViolationTypeListActivity
 * supplies all behavior and this subclass only traces construction.
 */
using BririDex.Shared.Core.Diagnostics;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Views;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.LotDetail.Violations.ViolationTypes;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.ViolationTypes;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.ViolationTypes
{
    /// <summary>
    /// The title comes from a string resource. Orientation and screen-size changes are handled in
    /// place without recreating the activity, and the window resizes for the soft keyboard.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_lotdetail_violationtypes_activity_title", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ViolationTypeListActivity : RangerViolationTypeListActivity
    {
        public ViolationTypeListActivity() : base()
        {
            Logger.Trace("[ViolationTypeListActivity:ViolationTypeListActivity]");
        }
    }
}
