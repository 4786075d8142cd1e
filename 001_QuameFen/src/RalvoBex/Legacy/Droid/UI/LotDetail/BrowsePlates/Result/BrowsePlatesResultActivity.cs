/*
 * Registers the shared plate-result screen in this app with its manifest attributes. The manifest
 * label and the action-bar title come from different string resources. Rotation and screen-size
 * changes are handled in place instead of recreating the activity.
 */
using Android.App;
using Android.Content.PM;
using TinyIoC;
using RalvoBex.Legacy.Droid.Services.Cache;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.BrowsePlates.Result;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.BrowsePlates.Result
{
    [Activity(
        Label = "@string/ranger_pp_lotdetail_browseplates_result_activity_title",
        WindowSoftInputMode = Android.Views.SoftInput.AdjustResize,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class BrowsePlatesResultActivity : RangerBrowsePlatesResultActivity
    {
        public override void UfInitializeScreen(Android.OS.Bundle oBundle)
        {
            // A null string resource falls back to an empty title. The title is set before the
            // layout is attached.
            this.ActionBar.Title = this.Resources.GetString(Resource.String.ranger_pp_lotdetail_browseplates_lpsearch_result_activity_title) ?? "";

            SetContentView(Resource.Layout.ranger_pp_lotdetail_browseplates_result_activity);
        }
    }
}
