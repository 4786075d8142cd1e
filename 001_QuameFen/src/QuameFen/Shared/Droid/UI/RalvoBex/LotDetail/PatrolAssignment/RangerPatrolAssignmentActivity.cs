/*
 * Hosts the patrol assignment screen: UfInitializeScreen sets the
 * ranger_pp_lotdetail_patrolassignment_parent layout as content, and the constructor and the other
 * lifecycle overrides only write trace entries.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;

using System.Threading.Tasks;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolAssignment
{
	public class RangerPatrolAssignmentActivity : BaseFragmentActivity
	{
		public RangerPatrolAssignmentActivity()
		{
			Logger.Trace("[RangerPatrolAssignmentActivity:RangerPatrolAssignmentActivity]");
		}
		public override void UfInitializeScreen(Bundle oBundle)
		{
			Logger.Trace("[RangerPatrolAssignmentActivity:UfInitializeScreen]");

			// Everything this activity itself shows comes from the layout set here, because the
			// populate, pause and cleanup overrides below add nothing to it.
			this.SetContentView(Resource.Layout.ranger_pp_lotdetail_patrolassignment_parent);
		}

		public async override Task UfPopulateScreen()
		{
			Logger.Trace("[RangerPatrolAssignmentActivity:UfPopulateScreen]");
		}

		public override void UfPauseScreen()
		{
			Logger.Trace("[RangerPatrolAssignmentActivity:UfPauseScreen]");

		}

		public override void UfCleanupScreen()
		{
			Logger.Trace("[RangerPatrolAssignmentActivity:UfCleanupScreen]");

		}
	}
}
