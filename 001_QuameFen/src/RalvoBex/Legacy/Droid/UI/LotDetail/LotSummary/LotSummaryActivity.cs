/*
 * Registers the lot summary screen as an Android activity with its title, keyboard panning and
 * self-handled rotation. RangerLotSummaryActivity supplies its behaviour, and CategoryFragment
 * opens it for ListOption.LotSummary.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.LotSummary
{
    using Android.App;
    using Android.Content.PM;
    using Android.Views;

    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotSummary;

    [ Activity(
          Label = "@string/ranger_pp_lotdetail_lotsummary_activity_title",
          WindowSoftInputMode = SoftInput.AdjustPan,
          ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class LotSummaryActivity : RangerLotSummaryActivity
    {
        public LotSummaryActivity()
        {
            Logger.Trace("[LotSummaryActivity:LotSummaryActivity]");
        }
    }
}
