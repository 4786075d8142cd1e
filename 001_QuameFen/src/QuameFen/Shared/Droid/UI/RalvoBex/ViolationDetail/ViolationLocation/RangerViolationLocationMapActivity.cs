/*
 * Sets up the screen for a violation's location: UfInitializeScreen sets the action bar title and
 * content layout, and the populate, pause and cleanup overrides only write trace lines. The
 * attribute's ConfigurationChanges flags make Android keep the activity alive on rotation or
 * screen size changes rather than recreate it.
 */
using Android.OS;
using Android.App;
using Android.Widget;
using Android.Content.PM;
using System;
using System.Threading.Tasks;
using Android.Views;

using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using Android.Content;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationLocation
{
    /// <summary>
    /// RangerViolationLocationMapActivity
    /// 
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_location_label"
       , ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class RangerViolationLocationMapActivity : BaseFragmentActivity
    {
        /// <summary>
        /// UfInitializeScreen
        /// 
        /// </summary>
        /// <param name="oBundle"></param>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerViolationLocationMapActivity:UfInitializeScreen]");

            // Sets the same string resource the Activity attribute uses as its label, this time at
            // runtime on the action bar.
            ActionBar.Title = Resources.GetString(Resource.String.ranger_pp_violation_location_label);

            // Inflates the layout as the activity's content, so any view lookups must come after
            // this call.
            SetContentView(Resource.Layout.ranger_pp_violation_location_map_activity);
        }

        /// <summary>
        /// UfPopulateScreen
        /// 
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            // Does no work beyond the trace, so the returned task completes at once.
            Logger.Trace("[RangerViolationLocationMapActivity:UfPopulateScreen]");
        }

        /// <summary>
        /// UfPauseScreen
        /// 
        /// </summary>
        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerViolationLocationMapActivity:UfPauseScreen]");
        }

        /// <summary>
        /// UfCleanupScreen
        /// 
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerViolationLocationMapActivity:UfCleanupScreen]");
        }
    }
}
