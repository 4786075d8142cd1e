/*
 * Hosts the screen for editing a violation's tow status, and is the target that
 * RangerViolationTowStatusFragment starts with an intent carrying no extras. Its content comes
 * entirely from the layout set in UfInitializeScreen; the populate, pause and cleanup overrides
 * only trace, so any data loading belongs to the views in that layout.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.TowStatus;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationStatus
{
	/// <summary>
	/// An <see cref="Activity"/> for editing the current tow status information for a <see cref="Violation"/>.
	/// </summary>
	[Activity(Label = "@string/ranger_pp_violation_tow_status_label", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize)]
	public class RangerEditViolationTowStatusActivity : BaseFragmentActivity
	{
		#region Main Builder

		/// <summary>
		/// Initialize UI elements.
		/// </summary>
		public override void UfInitializeScreen(Bundle oBundle)
		{
			Logger.Trace();
			// This screen's own layout is set here; the other overrides add nothing beyond
			// tracing.
			SetContentView(Resource.Layout.ranger_pp_violation_tow_status_activity);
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
