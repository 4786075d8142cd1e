/*
 * Hosts the patrol summary screen: UfInitializeScreen sets the
 * ranger_pp_lotdetail_patrolsummary_parent layout as content, and the constructor and the other
 * lifecycle overrides only write trace entries.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;

using System.Threading.Tasks;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolSummary
{
	public class RangerPatrolSummaryActivity : BaseFragmentActivity
	{
		public RangerPatrolSummaryActivity()
		{
			Logger.Trace("[RangerPatrolSummaryActivity:RangerPatrolSummaryActivity]");
		}
		public override void UfInitializeScreen(Bundle oBundle)
		{
			Logger.Trace("[RangerPatrolSummaryActivity:UfInitializeScreen]");

			// This layout is the only thing the activity contributes, since UfPopulateScreen loads
			// no data.
			this.SetContentView(Resource.Layout.ranger_pp_lotdetail_patrolsummary_parent);
		}

		public async override Task UfPopulateScreen()
		{
			Logger.Trace("[RangerPatrolSummaryActivity:UfPopulateScreen]");
		}

		public override void UfPauseScreen()
		{
			Logger.Trace("[RangerPatrolSummaryActivity:UfPauseScreen]");

		}

		public override void UfCleanupScreen()
		{
			Logger.Trace("[RangerPatrolSummaryActivity:UfCleanupScreen]");

		}
	}
}
