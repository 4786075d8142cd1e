/*
 * Declares the Android activity for the lot detail lot-summary screen. All behaviour comes from
 * RangerLotSummaryActivity, and the activity handles rotation and screen-size changes itself
 * rather than being recreated.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotSummary;


namespace QuameFen.RalvoBex.Droid.UI.LotDetail.LotSummary
{
    [Activity(Label = "@string/ranger_pp_lotdetail_lotsummary_activity_title"
              , WindowSoftInputMode = SoftInput.AdjustResize
              , ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class LotSummaryActivity : RangerLotSummaryActivity
    {
        public LotSummaryActivity()
        {
            Logger.Trace("[LotSummaryActivity:LotSummaryActivity]");
        }
    }
}
