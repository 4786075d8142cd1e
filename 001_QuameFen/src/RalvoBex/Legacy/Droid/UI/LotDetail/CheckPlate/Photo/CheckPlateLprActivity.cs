/*
 * Activity that hosts the check-plate photo step. On initialization it sets the action bar title
 * from resources and inflates the photo layout; its populate, pause and cleanup hooks only trace.
 * Pressing back resets the shared violation-add service before finishing, so state from this flow
 * is not carried into the next one.
 */
using System;

using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using System.Threading.Tasks;
using TinyIoC;

using QuameFen.Shared.Core.Models.Types;
using RalvoBex.Legacy.Droid.Services.Cache.CheckPlate;
using RalvoBex.Legacy.Droid.UI.Common.CameraLpr.LprResults;
using RalvoBex.Legacy.Droid.Services.Cache;
using Android.Graphics;
using Android.Runtime;
using RalvoBex.Legacy.Droid.UI.Common.CameraLpr;
using AndroidX.RecyclerView.Widget;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using RalvoBex.Legacy.Droid.UI.LotDetail.CheckPlate.Result;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.CheckPlate.Photo
{
    /// <summary>CheckPlateLprActivity</summary>
    [Android.App.Activity(
              Label = "@string/ranger_pp_lotdetail_checkplate_photo_activity_title",
              WindowSoftInputMode = SoftInput.AdjustResize)]
    public class CheckPlateLprActivity : BaseFragmentActivity
    {
        public CheckPlateLprActivity()
            : base()
        {
            Logger.Trace("[CheckPlateLprActivity:CheckPlateLprActivity]");
        }



        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[CheckPlateLprActivity:UfInitializeScreen]");

            // A null title resource falls back to an empty string.
            this.ActionBar.Title = (this.Resources.GetString(Resource.String.ranger_pp_lotdetail_checkplate_photo_activity_title) ?? "");
            this.SetContentView(Resource.Layout.ranger_pp_activity_lotdetail_checkplate_photo);
        }

        /// <summary>
        /// Returns right away; the work on this screen is done by the hosted fragment's own hooks.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[CheckPlateLprActivity:UfPopulateScreen]");

            return;
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[CheckPlateLprActivity:UfPauseScreen]");

            return;
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[CheckPlateLprActivity:UfCleanupScreen]");

            return;
        }

        /// <summary>
        /// Replaces the default back behaviour: the base OnBackPressed is not called, and the
        /// activity finishes itself after the reset.
        /// </summary>
        public override void OnBackPressed()
        {
            // ViolationAdd Service Cleanup - Reset
            IViolationAddService violationAddService = TinyIoCContainer.Current.Resolve<IViolationAddService>();
            // The reset is skipped when resolution yields null.
            violationAddService?.ResetEverything();

            this.Finish();
        }
    }
}
