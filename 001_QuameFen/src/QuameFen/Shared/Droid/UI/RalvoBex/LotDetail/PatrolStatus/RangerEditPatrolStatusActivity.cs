/*
 * Hosts the patrol status editing screen that RangerPatrolStatusFragment opens; UfInitializeScreen
 * sets the action bar title and the layout, and the other overrides only trace.
 */
using System;

using System.Threading.Tasks;

using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;

using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Views;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolStatus
{
	/// <summary>
	/// Handles rotation and screen size changes without being recreated, and pans rather than
	/// resizes the window for the soft keyboard.
	/// </summary>
	[Activity(Label = "@string/ranger_pp_lotdetail_patrolstatus_edit_activity_title", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.AdjustPan)]
	public class RangerEditPatrolStatusActivity : BaseFragmentActivity
	{
		public override void UfInitializeScreen (Bundle oBundle)
		{
			Logger.Trace ("[RangerEditPatrolStatusActivity:UfInitializeScreen]");

			// The title comes from the same string resource that the attribute uses as Label.
			ActionBar.Title = Resources.GetString(Resource.String.ranger_pp_lotdetail_patrolstatus_edit_activity_title);

			this.SetContentView (Resource.Layout.ranger_pp_lotdetail_patrolstatus_edit_parent);
		}

		public async override Task UfPopulateScreen ()
		{
			Logger.Trace ("[RangerEditPatrolStatusActivity:UfPopulateScreen]");
		}

		public override void UfPauseScreen ()
		{
			Logger.Trace ("[RangerEditPatrolStatusActivity:UfPauseScreen]");
		}

		public override void UfCleanupScreen ()
		{
			Logger.Trace ("[RangerEditPatrolStatusActivity:UfCleanupScreen]");
		}
	}
}
