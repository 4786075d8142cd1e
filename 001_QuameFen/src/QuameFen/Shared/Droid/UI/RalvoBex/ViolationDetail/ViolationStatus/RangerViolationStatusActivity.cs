/*
 * Hosts the read-only screen for a violation's status, with content coming entirely from the
 * layout resource set in UfInitializeScreen. The constructor and the populate, pause and cleanup
 * overrides only trace, so everything shown depends on the views that layout contains.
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

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationStatus
{
	/// <summary>
	/// An <see cref="Activity"/> for displaying the current violation status information for a <see cref="Violation"/>.
	/// </summary>
	[Activity(Label = "@string/ranger_pp_violation_violation_status_label", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize)]
	public class RangerViolationStatusActivity : BaseFragmentActivity
	{
		#region Main Builder

		/// <summary>
		/// Constructor.
		/// </summary>
		public RangerViolationStatusActivity()
		{
			Logger.Trace();
		}

		/// <summary>
		/// Initialize UI elements.
		/// </summary>
		public override void UfInitializeScreen(Bundle oBundle)
		{
			Logger.Trace();
			// The layout must be set here, before any view lookups run against this activity.
			SetContentView(Resource.Layout.ranger_pp_violation_status_activity);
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
