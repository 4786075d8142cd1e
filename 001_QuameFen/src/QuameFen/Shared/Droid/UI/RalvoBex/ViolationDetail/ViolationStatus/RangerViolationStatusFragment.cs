using System;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationStatus
{
	/// <summary>
	/// A <see cref="Fragment"/> for displaying the violation status on the <see cref="Violation"/> detail:
	/// the status, its time and the driver notes. Edit opens <see cref="RangerEditViolationStatusActivity"/>.
	/// </summary>
	public class RangerViolationStatusFragment : BaseFragment
	{
		#region Main Builder

		/// <summary>
		/// Prepare the form.
		/// </summary>
		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace();
			return oInflater.Inflate(Resource.Layout.ranger_pp_violation_status_fragment, oContainer, false);
		}

		/// <summary>
		/// Wire up the edit button.
		/// </summary>
		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace();

			Button oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_violation_status_fragment_button_edit);
			if (oButtonEdit != null)
			{
				oButtonEdit.Click += (a, c) =>
				{
					if (!EventLimiter.IsEventTooSoon(oButtonEdit))
					{
						Logger.Trace("[RangerViolationStatusFragment:UfInitializeForm:Click] Edit Clicked!");
						StartActivity(new Intent(Activity, typeof(RangerEditViolationStatusActivity)));
					}
				};
			}
		}

		/// <summary>
		/// Populate the form with the current violation; populated on every resume, so a saved edit shows on return.
		/// </summary>
		public override async Task UfPopulateForm()
		{
			Logger.Trace();

			Violation oViolation = await new ViolationModel().GetViolation();
			if (oViolation != null)
			{
				string sStatus = new PPViolationStatusCodeTable(oViolation.Status).MatchCodeGetDisplay(oViolation.Status);
				SetTextViewValue(Resource.Id.ranger_pp_violation_status_fragment_status, sStatus, false);
				SetTextViewValue(Resource.Id.ranger_pp_violation_status_fragment_status_time, oViolation.StatusTime.ToDateTimeOffset().ToDateAndTimeString(""), false);
				SetTextViewValue(Resource.Id.ranger_pp_violation_status_fragment_driver_notes, oViolation.DriverNotes, false);
			}
		}

		#endregion
	}
}
