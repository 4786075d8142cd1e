/*
 * Shows the current patrol's status text and status time, with an edit button that opens
 * RangerEditPatrolStatusActivity. UfPopulateForm loads the patrol through PatrolModel; when there
 * is none, it leaves both text views untouched.
 */
using System;
using System.Threading.Tasks;

using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.CodeTables;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolStatus
{
	public class RangerPatrolStatusFragment : BaseFragment
	{
		public RangerPatrolStatusFragment()
		{
			Logger.Trace("[RangerPatrolStatusFragment:RangerPatrolStatusFragment]");
		}

		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[RangerPatrolStatusFragment:UfPrepareForm]");

			return oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_patrolstatus_fragment, oContainer, false);
		}

		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[RangerPatrolStatusFragment:UfInitializeForm]");

			Button oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_parked_activityfinal_edit);
			if (oButtonEdit != null) {
				oButtonEdit.Click += (a, c) => {
					// The edit screen opens only when EventLimiter.IsEventTooSoon returns false
					// for this button.
					if (!EventLimiter.IsEventTooSoon (oButtonEdit)) {
						Logger.Trace ("[RangerPatrolStatusFragment:UfInitializeForm] Edit Clicked!");

						Intent oIntent = new Intent (Activity, typeof(RangerEditPatrolStatusActivity));
						StartActivity (oIntent);
					}
				};
			}
		}

		public async override Task UfPopulateForm()
		{
			Logger.Trace("[RangerPatrolStatusFragment:UfPopulateForm]");

			var oPatrolModel = new PatrolModel();
			var oPatrol = await oPatrolModel.GetPatrol();
			if (oPatrol != null)
			{
				// The raw Status code is looked up in LotPatrolStatusCodeTable and its Display
				// text is shown; a code with no match shows an empty string.
				var oLotPatrolStatusCodeTable = new LotPatrolStatusCodeTable(null);
				var oElement = oLotPatrolStatusCodeTable.Match (oPatrol.Status);
				string sStatus = oElement != null ? oElement.Display : "";
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_parked_activityfinal_title, sStatus, false);

				string sStatusTime = "";
				// A null StatusTime shows an empty time; otherwise the short time and the short
				// date, both formatted with the current culture, are joined with " on ".
				if (oPatrol.StatusTime != null)
				{
					sStatusTime = oPatrol.StatusTime.Value.ToShortTimeString() + " on " + oPatrol.StatusTime.Value.ToShortDateString();
				}
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_parked_activityfinal_time, sStatusTime, false);
			}
		}
	}
}
