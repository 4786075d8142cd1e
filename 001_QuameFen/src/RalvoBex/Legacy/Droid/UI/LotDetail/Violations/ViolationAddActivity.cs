/*
 * Registers the violation add form as an Android activity with keyboard panning and self-handled
 * rotation. Both the check-plate result screen and the Next button on the LPR capture screen open
 * it.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.Violations
{
    using Android.App;
    using Android.Content.PM;
    using Android.Views;

    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;

    [ Activity(
          Label = "@string/ranger_pp_violation_violation_label_singular",
          WindowSoftInputMode = SoftInput.AdjustPan,
          ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ViolationAddActivity : RangerViolationAddActivity
    {
        public ViolationAddActivity()
        {
            Logger.Trace("[ViolationAddActivity:ViolationAddActivity]");
        }
    }
}
