/*
 * Hosts the plate-check result screen. The shared base activity supplies the behaviour, and this
 * subclass sets the action bar title from a string resource and inflates the CheckPlateResult
 * layout.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.CheckPlate.Result
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;

    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.CheckPlate.Result;

    /// <summary>
    /// Because the activity handles orientation and screen-size changes itself, Android does not
    /// recreate it on rotation. AdjustPan pans the window instead of resizing it when the keyboard
    /// shows.
    /// </summary>
    [ Activity(
          Label = "@string/ranger_pp_lotdetail_checkplate_result_activity_title",
          WindowSoftInputMode = SoftInput.AdjustPan,
          ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CheckPlateResultActivity : RangerCheckPlateResultActivity
    {
        public CheckPlateResultActivity()
        {
            Logger.Trace("[CheckPlateResultActivity:CheckPlateResultActivity]");
        }


        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[CheckPlateResultActivity:UfInitializeScreen]");

            // Falls back to an empty title if GetString returns null.
            this.ActionBar.Title = this.Resources.GetString(Resource.String.RangerLpLotDetailCheckPlateLabelTitle) ?? "";
            this.SetContentView(Resource.Layout.CheckPlateResult);
        }
    }
}
