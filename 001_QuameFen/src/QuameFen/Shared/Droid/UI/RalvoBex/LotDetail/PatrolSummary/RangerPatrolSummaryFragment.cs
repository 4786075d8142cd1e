/*
 * Fills the patrol summary screen with the account, assignment, location and garage details of the
 * current patrol. UfInitializeForm only traces. UfPopulateForm loads the patrol through
 * PatrolModel and, when one exists, writes each field to its text view; when there is none, the
 * layout text stays in place.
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

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolSummary
{
	public class RangerPatrolSummaryFragment : BaseFragment
	{
		public RangerPatrolSummaryFragment()
		{
			Logger.Trace("[RangerPatrolSummaryFragment:RangerPatrolSummaryFragment]");
		}

		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[RangerPatrolSummaryFragment:UfPrepareForm]");

			return oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_patrolsummary_fragment, oContainer, false);
		}

		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[RangerPatrolSummaryFragment:UfInitializeForm]");
		}

		public async override Task UfPopulateForm()
		{
			Logger.Trace("[RangerPatrolSummaryFragment:UfPopulateForm]");

			var oPatrolModel = new PatrolModel();
			var oPatrol = await oPatrolModel.GetPatrol();
			if (oPatrol != null)
			{
				// Account
				string sAccountName = oPatrol.AccountName;
				// The code is appended in parentheses only when it is non-empty: account Main with
				// code M1 shows Main (M1), and with an empty code just Main.
				if (oPatrol.AccountCode.Length > 0)
					sAccountName += " (" + oPatrol.AccountCode + ")";

				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_account_edit, sAccountName, false);

				// Patrol Assignment
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_assignment_edit, oPatrol.PatrolJobID.ToString(), false);
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_activityjob_edit, oPatrol.JobDescription, false);
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_reason_edit, oPatrol.Reason, false);
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_notes_edit, oPatrol.Notes, false);
				// Status is shown as the raw code, not the Display text that
				// RangerPatrolStatusFragment looks up in LotPatrolStatusCodeTable.
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_status_edit, oPatrol.Status, false);

				// Location
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_property_edit, oPatrol.PropertyName, false);
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_lot_edit, oPatrol.LotName, false);
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_physicaladdress_edit, oPatrol.PhysicalAddress, false);
				SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_parkinggarageflag_edit, oPatrol.ParkingGarageFlag ? "Yes" : "No", false);

                // The height is shown only when the garage flag is set and both feet and inches
                // have values: 7 and 6 give "7 feet 6 inches", while 7 with no inches, or any
                // height with the flag off, gives an empty string.
                string sGarageHeight = "";
                if (oPatrol.ParkingGarageFlag)
                {
                    if (oPatrol.ParkingGarageHeightFeet != null)
                    {
                        if (oPatrol.ParkingGarageHeightInches != null)
                        {
                            sGarageHeight = oPatrol.ParkingGarageHeightFeet.Value.ToString() + " feet " + oPatrol.ParkingGarageHeightInches.Value.ToString() + " inches";
                        }
                    }
                }
                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolsummary_parkinggarageheight_edit, sGarageHeight, false);
            }
		}
	}
}
