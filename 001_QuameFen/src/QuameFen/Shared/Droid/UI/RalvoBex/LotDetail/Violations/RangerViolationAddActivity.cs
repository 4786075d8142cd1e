/*
 * Screen for adding a violation, opened from the assigned spaces menu; it titles the action bar
 * "Add" plus the singular violation label and sets its layout, while its other lifecycle overrides
 * only write trace lines.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Droid.UI.Common;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations
{
	/// <summary>
	/// Listing Orientation and ScreenSize tells Android to pass rotation to the activity instead of
	/// recreating it, and AdjustResize shrinks the window when the soft keyboard opens.
	/// </summary>
	[Activity(Label = "@string/ranger_pp_violation_violation_label_singular", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize)]
	public class RangerViolationAddActivity : BaseFragmentActivity
	{
		public override void UfInitializeScreen(Bundle oBundle)
		{
			Logger.Trace("[RangerViolationAddActivity:UfInitializeScreen]");

			// The title is built at run time because it prefixes the string resource that also
			// serves as the activity label.
			ActionBar.Title = "Add " + Resources.GetString(QuameFen.Shared.Droid.Resource.String.ranger_pp_violation_violation_label_singular);
			SetContentView(Resource.Layout.ranger_pp_violation_add_activity);
		}

		public async override System.Threading.Tasks.Task UfPopulateScreen()
		{
			Logger.Trace("[RangerViolationAddActivity:UfPopulateScreen]");
		}

		public override void UfPauseScreen()
		{
			Logger.Trace("[RangerViolationAddActivity:UfPauseScreen]");
		}

		public override void UfCleanupScreen()
		{
			Logger.Trace("[RangerViolationAddActivity:UfCleanupScreen]");
		}
	}
}
