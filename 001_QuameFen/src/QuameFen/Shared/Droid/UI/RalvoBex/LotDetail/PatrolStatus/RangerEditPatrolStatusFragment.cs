/*
 * Edits the status of the current patrol through a spinner of status codes. UfInitializeForm
 * registers a content group and an activity group with the view coordinator and routes the save
 * button into KeyboardGo. UfPopulateForm builds the spinner manager once from
 * PatrolModel.GetPatrol. PerformSave shows the activity group and updates the status on a
 * thread-pool thread. It then either finishes the activity or, through SaveFailure on the UI
 * thread, shows an alert and returns to the content group.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.Lists;

using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Droid.UI.Common;

using TinyIoC;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.PatrolStatus
{
	public class RangerEditPatrolStatusFragment : BaseFragment
	{
		protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType> ();
		/// <summary>
		/// Null until UfPopulateForm finds a patrol; PerformSave treats null as a failed save.
		/// </summary>
		protected CodeTableSpinnerManager<string, string> m_oStatusListManager;



		/// <summary>
		/// Guards UfPopulateForm so the spinner manager is built only once per form initialization,
		/// which keeps the user's selection when the form is populated again.
		/// </summary>
		protected bool IsPopulated { get; set; }

		public RangerEditPatrolStatusFragment()
		{
		}

		public override View UfPrepareForm (LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace ("[RangerEditPatrolStatusFragment:UfPrepareForm]");

			return oInflater.Inflate (Resource.Layout.ranger_pp_lotdetail_patrolstatus_edit_fragment, oContainer, false);
		}

		public override void UfInitializeForm (View view, Bundle savedInstanceState)
		{
			Logger.Trace ("[RangerEditPatrolStatusFragment:UfInitializeForm]");
			IsPopulated = false;

			new RangerActivityIndicatorBuilder (View).SetTopLabel ("Updating").SetBottomLabel ("Please Wait...");

			m_oViewCoordinator.PlatformNavigation = new AndroidNavigation {
				Activity = (BaseFragmentActivity)Activity
			};
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = this.View.FindViewById(Resource.Id.ranger_pp_lotdetail_patrolstatus_edit_content_layout) }, true));
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = this.View.FindViewById(Resource.Id.ranger_pp_lotdetail_patrolstatus_edit_activity_process_layout) }, false));
			m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);


			Button oButtonSave = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_patrolstatus_edit_save_button);
			if (oButtonSave != null)
			{
				oButtonSave.Click += (a, c) => {
					if (!EventLimiter.IsEventTooSoon(oButtonSave))
					{
						Logger.Trace("[RangerEditPatrolStatusFragment:UfInitializeForm:Click] Save Clicked!");

						// The button reuses KeyboardGo, so a save from the button and any other
						// KeyboardGo call take the same route to PerformSave.
						KeyboardGo(null);
					}
				};
			}
		}

		public async override Task UfPopulateForm()
		{
			Logger.Trace("[RangerEditPatrolStatusFragment:UfPopulateForm]");

			if (!IsPopulated)
			{
				var oPatrolModel = new PatrolModel();
				var oPatrol = await oPatrolModel.GetPatrol();
				// Without a patrol, IsPopulated stays false, so a later UfPopulateForm call tries
				// again.
				if (oPatrol != null)
				{
					Logger.Trace("[RangerEditPatrolStatusFragment:UfPopulateForm] Init spionner manager");
					m_oStatusListManager = new CodeTableSpinnerManager<string, string>(Activity, View.FindViewById<Spinner>(Resource.Id.ranger_pp_lotdetail_patrolstatus_edit_status_spinner), new LotPatrolStatusCodeTable (oPatrol.Status), Resource.Layout.ranger_listview_highlightrowlayout, Resource.Id.ListView_Row);

					Logger.Trace("[RangerEditPatrolStatusFragment:UfPopulateForm] Populate Lists");
					// Populate receives an element carrying the patrol's current Status, the same
					// value the code table was built with.
					await m_oStatusListManager.Populate(new CodeTableElement<string, string>("", oPatrol.Status));
					IsPopulated = true;
				}
			}

			Logger.Trace("[RangerEditPatrolStatusFragment:UfPopulateForm] Complete");

		}

		protected override void KeyboardGo(View oView)
		{
			// The base handling runs before the save starts.
			base.KeyboardGo(oView);
			Logger.Trace("[RangerEditPatrolStatusFragment:KeyboardGo]");
			PerformSave();
		}

		protected void PerformSave()
		{
			Logger.Trace("[RangerEditPatrolStatusFragment:PerformSave]");

			// The progress group is shown on the UI thread before the work is queued, so it is
			// visible while the update runs.
			m_oViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
			ThreadPool.QueueUserWorkItem(async (cb) => {
				var oPatrolModel = new PatrolModel();
				var oPatrol = await oPatrolModel.GetPatrol();

				// Because of the && short-circuit, UpdatePatrolStatus is never called when the
				// spinner manager is null; that case and a false result both go to SaveFailure.
				if (m_oStatusListManager != null && await oPatrolModel.UpdatePatrolStatus(oPatrol, m_oStatusListManager.GetSelected().Code))
				{
					SaveSuccess();
				}
				else
				{
					SaveFailure(-1, "Failed to save status");
				}
			});

		}

		protected void SaveSuccess()
		{
			Logger.Trace("[RangerEditPatrolStatusFragment:SaveSuccess]");

			Activity.Finish();
		}

		protected void SaveFailure(int iErrorCode, string sErrorMessage )
		{
			Logger.Trace("[RangerEditPatrolStatusFragment:SaveFailure]");

			// SaveFailure is reached from the thread-pool callback, so the dialog and the group
			// switch are posted to the UI thread.
			Activity.RunOnUiThread ( ()=>{
				new AlertDialog.Builder(Activity)
				.SetTitle("Save Failure")
				.SetMessage(sErrorMessage)
				.SetPositiveButton("OK", (senderAlert, args) => {
					Logger.Trace("[EditSummaryFragment:SaveFailure] OK Pressed");
				})
				.Show();

				m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);
			});
		}
	}
}
