/*
 * Hosts the patrol status screen: UfInitializeScreen sets the
 * ranger_pp_lotdetail_patrolstatus_parent layout as content, and the constructor and the other
 * lifecycle overrides only write trace entries.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;

using System.Threading.Tasks;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolStatus
{
	public class RangerPatrolStatusActivity : BaseFragmentActivity
	{
		public RangerPatrolStatusActivity()
		{
			Logger.Trace("[RangerPatrolStatusActivity:RangerPatrolStatusActivity]");
		}
		public override void UfInitializeScreen(Bundle oBundle)
		{
			Logger.Trace("[RangerPatrolStatusActivity:UfInitializeScreen]");

			// The populate, pause and cleanup overrides add nothing, so this layout is all the
			// activity itself supplies.
			this.SetContentView(Resource.Layout.ranger_pp_lotdetail_patrolstatus_parent);
		}

		public async override Task UfPopulateScreen()
		{
			Logger.Trace("[RangerPatrolStatusActivity:UfPopulateScreen]");
		}

		public override void UfPauseScreen()
		{
			Logger.Trace("[RangerPatrolStatusActivity:UfPauseScreen]");

		}

		public override void UfCleanupScreen()
		{
			Logger.Trace("[RangerPatrolStatusActivity:UfCleanupScreen]");

		}
	}
}
