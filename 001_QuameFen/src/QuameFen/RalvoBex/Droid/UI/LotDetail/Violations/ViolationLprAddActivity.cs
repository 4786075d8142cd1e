/*
 * Provides a standalone screen for adding a violation. It sets an "Add" title and inflates its
 * layout. The populate, pause and cleanup hooks only write trace lines. Pressing back resets the
 * violation add service and finishes the activity without calling the base back handling. Unlike
 * the other activities here, it does not declare rotation or screen-size handling, so those
 * changes recreate it.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using System.Threading.Tasks;
using Android.Content;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using TinyIoC;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.Violations
{
    [Activity(Label = "@string/ranger_pp_violation_violation_label_singular"
              , WindowSoftInputMode = SoftInput.AdjustResize )]
    public class ViolationLprAddActivity : BaseFragmentActivity
    {
        public ViolationLprAddActivity()
        {
            Logger.Trace("[ViolationLprAddActivity:ViolationLprAddActivity]");
        }

        /// <summary>
        /// The title is built and assigned before the content view is set.
        /// </summary>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[ViolationLprAddActivity:UfInitializeScreen]");

            // Sets the activitys title by getting the appropriate label from a violation
            this.ActionBar.Title = "Add " + this.Resources.GetString(Resource.String.ranger_pp_violation_violation_label_singular);

            // All visible controls come from this layout resource; nothing is populated in code
            // afterwards.
            this.SetContentView(Resource.Layout.activity_ranger_pp_violation_lpr_add);
        }

        /// <summary>
        /// Contains no await, so the returned task is already complete when the method returns.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[ViolationLprAddActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[ViolationLprAddActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[ViolationLprAddActivity:UfCleanupScreen]");
        }

        /// <summary>
        /// Replaces the default back handling. The base OnBackPressed is never called.
        /// </summary>
        public override void OnBackPressed()
        {
            // Resets the add service, if one is registered, before the activity closes.
            TinyIoCContainer.Current.Resolve<IViolationAddService>()?.ResetEverything();
            this.Finish();
        }
    }
}
