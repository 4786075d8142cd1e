/*
 * Hosts the validation screen in its own activity. The only real work is setting its layout during
 * initialization; the other lifecycle hooks just trace. The attribute takes the title from a
 * string resource and declares that orientation and screen-size changes are handled by the running
 * activity instead of recreating it. It also resizes the window when the soft keyboard opens.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.IO;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Validation
{
    /// <summary>
    ///    Hosts the Validation screen.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_validation_label", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerValidationActivity : BaseFragmentActivity
    {
        /// <summary>
        ///   Constructor
        /// </summary>
        public RangerValidationActivity()
        {
            Logger.Trace("[RangerValidationActivity:RangerValidationActivity]");
        }

        #region BaseFragmentActivity Member Functions

        /// <summary>
        ///   Initializes the Screen.
        /// </summary>
        /// <param name="oBundle"></param>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerValidationActivity:UfInitializeScreen]");

            // *** CONFIGURE ACTION BAR ***
            SetContentView(Resource.Layout.activity_ranger_pp_violation_validate);
        }

        /// <summary>
        ///   Populates the screen from Device Data
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            // Only traces; nothing is loaded or awaited at this level.
            Logger.Trace("[RangerValidationActivity:UfPopulateScreen]");
        }


        /// <summary>
        ///   Pauses the screen before tear-down
        /// </summary>
        public override void UfPauseScreen()
        {
            // There is no state to save or release here, so pausing and cleanup only trace.
            Logger.Trace("[RangerValidationActivity:UfPauseScreen]");
        }

        /// <summary>
        ///   Deconstructor
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerValidationActivity:UfCleanupScreen]");
        }

        #endregion
    }
}
