/*
 * Maps each violation detail ListOption to a shared screen from the Ranger ViolationDetail
 * namespaces. GetActivityType returns the activity type and GetFragment returns a new fragment
 * instance for the same option. The two switches list the same seven options, so an option added
 * to one must be added to the other. Any other option logs a warning and yields null. For example,
 * ListOption.Pin gives RangerViolationPinActivity from one method and a new
 * RangerViolationPinFragment from the other.
 */
using System;
using System.Diagnostics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail;

namespace QuameFen.RalvoBex.Droid.UI.ViolationDetail
{
	public class CategoryFragment : RangerCategoryFragment
	{
		public CategoryFragment()
		{
			Logger.Trace("[CategoryFragment(ViolationDetail):CategoryFragment]");
		}

		/// <summary>
		/// Returns the activity type for the selected option, or null when it has no case here.
		/// </summary>
		protected override Type GetActivityType(ListOption eSelectedListOption)
		{
			Type tActivity = null;

			Logger.Trace("[CategoryFragment(ViolationDetail):GetActivityType]");
			switch(eSelectedListOption)
			{
				// Every target is a shared Ranger class used directly; no program-specific
				// subclasses are involved.
				case ListOption.Pictures:
					tActivity = typeof(QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pictures.RangerViolationPictureGridActivity);
					break;
				case ListOption.Pin:
					tActivity = typeof(QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pin.RangerViolationPinActivity);
					break;
				case ListOption.Signature:
					tActivity = typeof(QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Signature.RangerViolationSignatureActivity);
					break;
				case ListOption.TowStatus:
					tActivity = typeof(QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.TowStatus.RangerViolationTowStatusActivity);
					break;
				case ListOption.ViolationLocation:
					tActivity = typeof(QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationLocation.RangerViolationLocationMapActivity);
					break;
				case ListOption.ViolationStatus:
					tActivity = typeof(QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationStatus.RangerViolationStatusActivity);
					break;
				case ListOption.ViolationSummary:
					tActivity = typeof(QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationSummary.RangerViolationSummaryActivity);
					break;
				// For an unlisted option, the warning is logged and the null initial value is
				// returned.
				default:
					Logger.Trace("[CategoryFragment:GetActivityType] WARNING - UNHANDLED LISTOPTION");
					break;
			}

			return tActivity;
		}

		/// <summary>
		/// Fully qualified to use the AndroidX fragment type; a new instance is built on every
		/// call.
		/// </summary>
		protected override AndroidX.Fragment.App.Fragment GetFragment(ListOption eSelectedListOption)
		{
			AndroidX.Fragment.App.Fragment tFragment = null;

			Logger.Trace("[CategoryFragment(ViolationDetail):GetFragment]");
			switch(eSelectedListOption)
			{
				case ListOption.Pictures:
					tFragment = new QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pictures.RangerViolationPictureGridFragment();
					break;
				case ListOption.Pin:
					tFragment = new QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Pin.RangerViolationPinFragment();
					break;
				case ListOption.Signature:
					tFragment = new QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.Signature.RangerViolationSignatureFragment();
					break;
				case ListOption.TowStatus:
					tFragment = new QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.TowStatus.RangerViolationTowStatusFragment();
					break;
				case ListOption.ViolationLocation:
					tFragment =new QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationLocation.RangerViolationLocationMapFragment();
					break;
				case ListOption.ViolationStatus:
					tFragment = new QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationStatus.RangerViolationStatusFragment();
					break;
				case ListOption.ViolationSummary:
					tFragment = new QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationSummary.RangerViolationSummaryFragment();
					break;
				// Same fallback as GetActivityType: a warning is logged and the caller receives
				// null.
				default:
					Logger.Trace("[CategoryFragment:GetFragment] WARNING - UNHANDLED LISTOPTION");
					break;
			}

			return tFragment;
		}
	}
}
