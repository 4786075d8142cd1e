/*
 * Screen that hosts the violation type list: UfInitializeScreen only sets its layout, and the
 * populate, pause and cleanup overrides do nothing but write a trace line, so the list itself is
 * filled by whatever that layout holds.
 */
using System.Threading.Tasks;

using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Graphics;
using Android.Views.InputMethods;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;

using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.Lists;

using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.Common;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.ViolationTypes
{
	public class RangerViolationTypeListActivity : BaseFragmentActivity
	{
		public override void UfInitializeScreen(Bundle oBundle)
		{
			Logger.Trace("[RangerViolationTypeListActivity:UfInitializeScreen]");

			// The layout has to be set here, during initialization, because no other override in
			// this class touches the views.
			SetContentView(Resource.Layout.ranger_pp_violation_type_list);
		}

		public async override System.Threading.Tasks.Task UfPopulateScreen()
		{
			Logger.Trace("[RangerViolationTypeListActivity:UfPopulateScreen]");
		}

		public override void UfPauseScreen()
		{
			Logger.Trace("[RangerViolationTypeListActivity:UfPauseScreen]");
		}

		public override void UfCleanupScreen()
		{
			Logger.Trace("[RangerViolationTypeListActivity:UfCleanupScreen]");
		}
	}
}
