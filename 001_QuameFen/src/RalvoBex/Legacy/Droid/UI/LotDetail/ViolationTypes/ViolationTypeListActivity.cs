/*
 * Registers the violation type list as an Android activity with its title, keyboard panning and
 * self-handled rotation. RangerViolationTypeListActivity supplies its behaviour, and
 * CategoryFragment opens it for ListOption.ViolationTypes.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.ViolationTypes
{
    using Android.App;
    using Android.Content.PM;
    using Android.Views;

    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.ViolationTypes;

    [ Activity(
          Label = "@string/ranger_pp_lotdetail_violationtypes_activity_title",
          WindowSoftInputMode = SoftInput.AdjustPan,
          ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ViolationTypeListActivity : RangerViolationTypeListActivity
    {
        public ViolationTypeListActivity()
        {
            Logger.Trace("[ViolationTypeListActivity:ViolationTypeListActivity]");
        }
    }
}
