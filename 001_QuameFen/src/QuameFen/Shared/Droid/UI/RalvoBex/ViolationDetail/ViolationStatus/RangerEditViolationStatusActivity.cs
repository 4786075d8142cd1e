/*
 * Hosts the screen for editing a violation's status; its content comes entirely from the layout
 * resource set in UfInitializeScreen. The populate, pause and cleanup overrides do nothing beyond
 * tracing, so any loading or saving happens in whatever views that layout holds.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.Common;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationStatus
{
	/// <summary>
	/// An <see cref="Activity"/> for editing the current violation status information for a <see cref="Violation"/>.
	/// </summary>
	[Activity(Label = "@string/ranger_pp_violation_violation_status_label", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize)]
	public class RangerEditViolationStatusActivity : BaseFragmentActivity
	{
		#region Main Builder

		/// <summary>
		/// Initialize UI elements.
		/// </summary>
		public override void UfInitializeScreen(Bundle oBundle)
		{
			Logger.Trace();
			// The layout must be set here, before anything looks up views in this activity.
			SetContentView(Resource.Layout.ranger_pp_edit_violation_status_activity);
		}

		public override async Task UfPopulateScreen()
		{
			Logger.Trace();
		}

		public override void UfPauseScreen()
		{
			Logger.Trace();
		}

		public override void UfCleanupScreen()
		{
			Logger.Trace();
		}

		#endregion
	}
}
