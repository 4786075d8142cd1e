/*
 * Hosts the patrol assignment request screen that RangerPatrolAssignmentFragment opens;
 * UfInitializeScreen sets its layout, and the remaining overrides only trace.
 */
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Views;

using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolAssignment
{
	/// <summary>
	/// ScreenSize and Orientation in ConfigurationChanges let the activity handle rotation itself
	/// instead of being recreated, and AdjustPan pans the window so the focused field stays above
	/// the soft keyboard.
	/// </summary>
	[Activity(Label = "@string/ranger_pp_lotdetail_patrolassignment_request_activity_title", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.AdjustPan)]
	public class RangerPatrolAssignmentRequestActivity : BaseFragmentActivity
	{
		public override void UfInitializeScreen (Bundle oBundle)
		{
			Logger.Trace ("[RangerPatrolAssignmentRequestActivity:UfInitializeScreen]");

			this.SetContentView (Resource.Layout.ranger_pp_lotdetail_patrolassignment_request_parent);
		}

		public async override Task UfPopulateScreen ()
		{
			Logger.Trace ("[RangerPatrolAssignmentRequestActivity:UfPopulateScreen]");
		}

		public override void UfPauseScreen ()
		{
			Logger.Trace ("[RangerPatrolAssignmentRequestActivity:UfPauseScreen]");
		}

		public override void UfCleanupScreen ()
		{
			Logger.Trace ("[RangerPatrolAssignmentRequestActivity:UfCleanupScreen]");
		}
	}
}
