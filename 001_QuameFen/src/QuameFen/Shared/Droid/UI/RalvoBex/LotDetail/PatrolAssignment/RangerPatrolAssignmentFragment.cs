/*
 * Shows whether the current patrol has an assignment and offers a button to request one.
 * UfPrepareForm inflates the layout. UfInitializeForm wires the assign button to open
 * RangerPatrolAssignmentRequestActivity. UfPopulateForm loads the patrol through PatrolModel,
 * writes Yes or No, and hides the button when a patrol exists.
 */
using System;
using System.Threading.Tasks;

using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolAssignment
{
	public class RangerPatrolAssignmentFragment : BaseFragment
	{
		/// <summary>
		/// Starts true in the constructor and is set to false at the end of each UfPopulateForm
		/// run.
		/// </summary>
		protected bool PopulateFirstTime { get; set; }

		public RangerPatrolAssignmentFragment()
		{
			Logger.Trace("[RangerPatrolAssignmentFragment:RangerPatrolAssignmentFragment]");

			PopulateFirstTime = true;
		}

		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[RangerPatrolAssignmentFragment:UfPrepareForm]");

			return oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_patrolassignment_fragment, oContainer, false);            
		}

		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[RangerPatrolAssignmentFragment:UfInitializeForm]");

			Button oButtonAssign = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_patrolassignment_assign_button);
			if (oButtonAssign != null) {
				oButtonAssign.Click += (sender,e) => {
					// The request screen opens only when EventLimiter.IsEventTooSoon returns false
					// for this button.
					if (!EventLimiter.IsEventTooSoon (oButtonAssign)) {
						Logger.Trace ("[RangerPatrolAssignmentFragment:UfInitializeForm] Assign Clicked!");

						Intent oIntent = new Intent (Activity, typeof(RangerPatrolAssignmentRequestActivity));
						StartActivity (oIntent);
					}
				};
			}
		}

		public async override Task UfPopulateForm()
		{
			Logger.Trace("[RangerPatrolAssignmentFragment:UfPopulateForm]");

			var oPropertyModel = new PropertyModel();
			var oLot = await oPropertyModel.GetLot();

			var oPatrolModel = new PatrolModel();
			var oPatrol = await oPatrolModel.GetPatrol();
			// A null patrol counts as no assignment, giving No and a visible button; any patrol
			// gives Yes and hides the button.
			bool bAssignmentPersent = (oPatrol != null);

			SetTextViewValue(Resource.Id.ranger_pp_lotdetail_parked_assignment_edit, bAssignmentPersent ? "Yes" : "No", false);



			Button oButtonAssign = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_patrolassignment_assign_button);
			if (oButtonAssign != null) {
				if (bAssignmentPersent) {
					// Invisible rather than Gone keeps the button's space in the layout, so the
					// surrounding views do not shift.
					oButtonAssign.Visibility = ViewStates.Invisible;
				} else {
					oButtonAssign.Visibility = ViewStates.Visible;
				}
			}

			PopulateFirstTime = false;
		}
	}
}
