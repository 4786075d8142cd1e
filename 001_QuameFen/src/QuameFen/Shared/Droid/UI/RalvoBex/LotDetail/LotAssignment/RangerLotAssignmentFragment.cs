/*
 * Shows whether the current lot has a patrol and lets the user request an assignment or cancel the
 * existing one. UfPrepareForm inflates the layout, UfInitializeForm wires the two buttons, and
 * UfPopulateForm asks PatrolModel.GetPatrol for a patrol and sets the "Yes"/"No" text and which
 * button is visible. Assign starts RangerLotAssignmentRequestActivity. Unassign fetches the patrol
 * again, waits on a confirmation dialog through a TaskCompletionSource, and on OK calls
 * RequestPatrolCancellation with the patrol's PatrolJobID. The handlers and the populate step
 * share no fields; each creates its own model instances.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Plugin.Media.Abstractions;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using TinyIoC;
using QuameFen.Shared.Core.UI.Alert;


namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotAssignment
{
  public class RangerLotAssignmentFragment : BaseFragment
  {
    public RangerLotAssignmentFragment()
    {
      Logger.Trace("[RangerLotAssignmentFragment:RangerLotAssignmentFragment]");
    }

    #region public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)

    public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
    {
      Logger.Trace("[RangerLotAssignmentFragment:UfPrepareForm]");
      
      // Passing the container with attachToRoot false lets the layout parameters resolve against
      // the parent while leaving the attaching to the fragment host, which receives the returned
      // view.
      View view = oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_lotassignment_fragment, oContainer, false);
      return view;
    }

    #endregion

    #region public override void UfInitializeForm(View view, Bundle savedInstanceState)

    public override void UfInitializeForm(View view, Bundle savedInstanceState)
    {
      Logger.Trace("[RangerLotAssignmentFragment:UfInitializeForm]");

      Button oButtonAssign = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_lotassignment_button_assign);
      // If the layout has no assign button, no handler is attached and the screen simply offers
      // nothing to tap.
      if (oButtonAssign != null)
      {
        oButtonAssign.Click += (object sender, System.EventArgs e) =>
        {
          // Clicks that EventLimiter reports as too soon are dropped, so a rapid double tap does
          // not start the request screen twice.
          if (!EventLimiter.IsEventTooSoon(oButtonAssign))
          {
            Logger.Trace("[RangerLotAssignmentFragment:UfInitializeForm] Assign Clicked!");

            // No extras are put on the intent; the request screen looks up the lot itself through
            // PropertyModel.GetLot.
            Intent intent = new Intent(Activity, typeof(RangerLotAssignmentRequestActivity));
            StartActivity(intent);
          }
        };
      }

      Button oButtonUnassign = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_lotassignment_button_unassign);
      if (oButtonUnassign != null)
      {
        oButtonUnassign.Click += async (object sender, System.EventArgs e) =>
        {
          if (!EventLimiter.IsEventTooSoon(oButtonAssign))
          {
            Logger.Trace("[RangerLotAssignmentFragment:UfInitializeForm] Unassign Clicked!");

            PatrolModel oPatrolModel = new PatrolModel();
            // The patrol is read again at click time rather than taken from UfPopulateForm, so the
            // job ID is current; if there is no patrol, no dialog is shown and nothing is
            // cancelled.
            QuameFen.Shared.Core.Database.RalvoBex.Patrols.Patrol oPatrol = await oPatrolModel.GetPatrol();
            if (oPatrol != null)
            {
              // The dialog reports its answer through button callbacks, and this source turns
              // those callbacks into a result the handler can await.
              TaskCompletionSource<bool> tcsUnassignmentConfirmed = new TaskCompletionSource<bool>();

              // SetCancelable(false) blocks dismissal by back or by an outside tap, so the only
              // ways to close the dialog are OK and Cancel, each of which completes the task;
              // without it, the await below could wait forever.
              new Android.App.AlertDialog.Builder(Activity)
                .SetTitle("Lot Assignment")
                .SetMessage("Unassign this Lot?")
                .SetCancelable(false)
                .SetPositiveButton("OK", new System.EventHandler<DialogClickEventArgs>((senderAlert, args) =>
                {
                  Logger.Trace("[RangerLotAssignmentFragment:UfInitializeForm] OK Pressed");
                  tcsUnassignmentConfirmed.TrySetResult(true);
                }))
                .SetNegativeButton("Cancel", new System.EventHandler<DialogClickEventArgs>((senderAlert, args) =>
                {
                  Logger.Trace("[RangerLotAssignmentFragment:UfInitializeForm] Cancel Pressed");
                  tcsUnassignmentConfirmed.TrySetResult(false);
                }))
                .Show();

              Logger.Trace("[RangerLotAssignmentFragment:UfInitializeForm] Waiting...");
              // The await frees the UI thread while the dialog is open and resumes with true for
              // OK or false for Cancel.
              bool bIsUnassignmentConfirmed = await tcsUnassignmentConfirmed.Task;
              Logger.Trace($"[RangerLotAssignmentFragment:UfInitializeForm] ...Done  isUnassignmentConfirmed={bIsUnassignmentConfirmed}");

              if (bIsUnassignmentConfirmed)
                await oPatrolModel.RequestPatrolCancellation(oPatrol.PatrolJobID);
            }
          }
        };
      }
    }

    #endregion

    #region public async override Task UfPopulateForm()

    /// <summary>
    /// Decides between the two buttons by whether a patrol exists: a non-null patrol gives "Yes",
    /// hides Assign and shows Unassign, and a null patrol gives the reverse.
    /// </summary>
    public async override Task UfPopulateForm()
    {
      Logger.Trace("[RangerLotAssignmentFragment:UfPopulateForm]");

      PropertyModel oPropertyModel = new PropertyModel();
      await oPropertyModel.GetLot();

      bool bPatrolExists = false;

      PatrolModel oPatrolModel = new PatrolModel();
      QuameFen.Shared.Core.Database.RalvoBex.Patrols.Patrol oPatrol = await oPatrolModel.GetPatrol();
      if (oPatrol != null)
        bPatrolExists = true;

      SetTextViewValue(Resource.Id.ranger_pp_lotdetail_lotassignment_hasassignment, (bPatrolExists ? "Yes" : "No"), false);

      Button oButtonAssign = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_lotassignment_button_assign);
      Button oButtonUnassign = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_lotassignment_button_unassign);
      // Visibility is changed only when both buttons are found; if either is missing, both keep
      // the visibility set in the layout.
      if (oButtonAssign != null && oButtonUnassign != null)
      {
        if (bPatrolExists)
        {
          oButtonAssign.Visibility = ViewStates.Gone;
          oButtonUnassign.Visibility = ViewStates.Visible;
        }
        else
        {
          oButtonAssign.Visibility = ViewStates.Visible;
          oButtonUnassign.Visibility = ViewStates.Gone;
        }
      }
    }

    #endregion
  }
}
