/*
 * Lets the user request a patrol assignment for the current lot alone or for every lot on its
 * property. UfInitializeForm sets up a view coordinator with a content group and an activity
 * group, and wires the submit button. UfPopulateForm labels the two radio buttons with the lot and
 * property names from PropertyModel.GetLot. On submit, the handler reads the property radio
 * button, sends the request through PatrolModel, posts a timed alert and closes the activity.
 */
using System;
using System.Threading.Tasks;

using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.UI.Alert;

using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.UI.Common;

using TinyIoC;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolAssignment
{
	public class RangerPatrolAssignmentRequestFragment : BaseFragment
	{
		/// <summary>
		/// Switches between the content layout and the progress layout that UfInitializeForm
		/// registers.
		/// </summary>
		protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType> ();

		/// <summary>
		/// Reset to false each time UfInitializeForm runs.
		/// </summary>
		protected bool IsPopulated { get; set; }

		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[RangerPatrolAssignmentRequestFragment:UfPrepareForm]");

			return oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_patrolassignment_request_fragment, oContainer, false);
		}

		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[RangerPatrolAssignmentRequestFragment:UfInitializeForm]");

			IsPopulated = false;

			// Sets the indicator labels through the builder; the builder object itself is not
			// kept.
			new RangerActivityIndicatorBuilder (View).SetTopLabel ("Updating").SetBottomLabel ("Please Wait...");

			m_oViewCoordinator.PlatformNavigation = new AndroidNavigation {
				Activity = (BaseFragmentActivity)Activity
			};
			// Both groups are added before ShowGroup picks Content, so the user sees the form
			// rather than the progress layout when the screen opens.
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = this.View.FindViewById(Resource.Id.ranger_pp_lotdetail_patrolstatus_edit_content_layout) }, true));
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = this.View.FindViewById(Resource.Id.ranger_pp_lotdetail_patrolstatus_edit_activity_process_layout) }, false));
			m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);

			Button oButtonSubmit = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_patrolassignment_request_submit_button);
			if (oButtonSubmit != null) {
				oButtonSubmit.Click += async (sender,e) => {
					if (!EventLimiter.IsEventTooSoon (oButtonSubmit)) {
						Logger.Trace ("[RangerPatrolAssignmentRequestFragment:UfInitializeForm:Click] Submit Clicked!");

						RadioButton oRadioButtonProperty = View.FindViewById<RadioButton>(Resource.Id.ranger_pp_lotdetail_patrolassignment_request_property_radiobutton);

						// Defaults to the single lot: a missing or unchecked property radio button
						// leaves this false.
						bool bAllLotsForProperty = false;
						if (oRadioButtonProperty != null && oRadioButtonProperty.Checked) {
							bAllLotsForProperty = true;
						}
						Logger.Trace ("[RangerPatrolAssignmentRequestFragment:UfInitializeForm:Click] bAllLotsForProperty=" + bAllLotsForProperty.ToString());

						var oPropertyModel = new PropertyModel();
						var oLot = await oPropertyModel.GetLot();
						// With no current lot the click does nothing, and the screen stays open.
						if (oLot != null) {
							Logger.Trace ("[RangerPatrolAssignmentFragment:UfInitializeForm] oLot=" + oLot);

							var oPatrolModel = new PatrolModel();
							// A request that could not be queued is not confirmed, and the screen
							// stays open.
							if (!await oPatrolModel.RequestPatrolAssignment (oLot.CompanyLotID, bAllLotsForProperty))
								return;

							// If the alert manager resolves to null, the notification is skipped
							// but the activity still finishes.
							var oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
							if(oAlertManager != null)
							{
								oAlertManager.Notify ("Assignment Requested", "Patrol assignment has been requested.", RangerAlertType.Timed, AlertPriority.Normal);
							}

							Activity.Finish ();

						}
					}
				};
			}
		}

		public async override Task UfPopulateForm()
		{
			Logger.Trace("[RangerPatrolAssignmentRequestFragment:UfPopulateForm]");

			var oPropertyModel = new PropertyModel();
			var oLot = await oPropertyModel.GetLot();
			// When GetLot returns null, both radio buttons keep the text from the layout.
			if (oLot != null)
			{
				RadioButton oRadioButtonLot = View.FindViewById<RadioButton>(Resource.Id.ranger_pp_lotdetail_patrolassignment_request_lot_radiobutton);
				RadioButton oRadioButtonProperty = View.FindViewById<RadioButton>(Resource.Id.ranger_pp_lotdetail_patrolassignment_request_property_radiobutton);

				if (oRadioButtonLot != null) {
					// For a lot named North 3 this reads Only Lot "North 3"; the inner quotes are
					// escaped in the literal.
					oRadioButtonLot.Text = "Only Lot \"" + oLot.Name + "\"";
				}

				if (oRadioButtonProperty != null) {
					oRadioButtonProperty.Text = "All Lots for Property \"" + oLot.PropertyName + "\"";
				}

			}
		}
	}
}
