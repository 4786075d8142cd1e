/*
 * Maps each lot detail ListOption to this program's screen for it. GetActivityType gives the
 * activity type and GetFragment gives a new fragment instance. The two switches cover the same
 * seven options, so a new option needs a case in both, or one path will get null. For any option
 * not listed, each method logs a warning and returns null. For example, ListOption.AssignedSpaces
 * yields AssignedSpacesListActivity from one method and a new AssignedSpacesListFragment from the
 * other.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using RalvoBex.Legacy.Droid.Services.ViolationEdit;
using TinyIoC;


namespace QuameFen.RalvoBex.Droid.UI.LotDetail
{
    public class CategoryFragment : RangerCategoryFragment
    {
        public CategoryFragment()
        {
            Logger.Trace("[CategoryFragment(LotDetail):CategoryFragment(LotDetail)]");
        }

        /// <summary>
        /// Returns the activity type for the selected option, or null when the option has no case
        /// below.
        /// </summary>
        protected override Type GetActivityType(ListOption eSelectedListOption)
        {
            // Starts as null so that the default branch falls through to returning null.
            Type tActivity = null;

            Logger.Trace("[CategoryFragment(LotDetail):GetActivityType]");
            switch(eSelectedListOption)
            {
                case ListOption.Violations:
                    tActivity = typeof(QuameFen.RalvoBex.Droid.UI.LotDetail.Violations.ViolationListActivity);
                    break;
                case ListOption.PatrolAssignment:
                    tActivity = typeof(QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolAssignment.PatrolAssignmentActivity);
                    break;
                case ListOption.LotSummary:
                    tActivity = typeof(QuameFen.RalvoBex.Droid.UI.LotDetail.LotSummary.LotSummaryActivity);
                    break;
                case ListOption.PatrolSummary:
                    tActivity = typeof(QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolSummary.PatrolSummaryActivity);
                    break;
                case ListOption.PatrolStatus:
                    tActivity = typeof(QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolStatus.PatrolStatusActivity);
                    break;
                case ListOption.ViolationTypes:
                    tActivity = typeof(QuameFen.RalvoBex.Droid.UI.LotDetail.ViolationTypes.ViolationTypeListActivity);
                    break;
                // The assigned-spaces entry points at this program's activity subclass, which uses
                // the shared assigned-spaces screen.
                case ListOption.AssignedSpaces:
                    tActivity = typeof(QuameFen.RalvoBex.Droid.UI.LotDetail.AssignedSpaces.AssignedSpacesListActivity);
                    break;
                // An unmapped option is only logged; the caller receives null and must cope with
                // it.
                default:
                    Logger.Trace("[CategoryFragment:GetActivityType] WARNING - UNHANDLED LISTOPTION");
                    break;
            }

            return tActivity;
        }

        /// <summary>
        /// Builds a new fragment on every call; nothing is cached or reused between selections.
        /// </summary>
        protected override Fragment GetFragment(ListOption eSelectedListOption)
        {
            // Stays null for options without a case, and that null is what gets returned.
            Fragment tFragment = null;

            Logger.Trace("[CategoryFragment(LotDetail):GetFragment]");
            switch(eSelectedListOption)
            {
                case ListOption.Violations:
                    tFragment = new QuameFen.RalvoBex.Droid.UI.LotDetail.Violations.ViolationListFragment();
                    break;
                case ListOption.PatrolAssignment:
                    tFragment = new QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolAssignment.PatrolAssignmentFragment();
                    break;
                case ListOption.LotSummary:
                    tFragment = new QuameFen.RalvoBex.Droid.UI.LotDetail.LotSummary.LotSummaryFragment();
                    break;
                case ListOption.PatrolSummary:
                    tFragment = new QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolSummary.PatrolSummaryFragment();
                    break;
                case ListOption.PatrolStatus:
                    tFragment = new QuameFen.RalvoBex.Droid.UI.LotDetail.PatrolStatus.PatrolStatusFragment();
                    break;
                case ListOption.ViolationTypes:
                    tFragment = new QuameFen.RalvoBex.Droid.UI.LotDetail.ViolationTypes.ViolationTypeListFragment();
                    break;
                case ListOption.AssignedSpaces:
                    // Creates this program's fragment subclass, so its tap handler and
                    // add-activity choice apply.
                    tFragment = new QuameFen.RalvoBex.Droid.UI.LotDetail.AssignedSpaces.AssignedSpacesListFragment();
                    break;
                // Same fallback as GetActivityType: a warning is logged and null is returned.
                default:
                    Logger.Trace("[CategoryFragment:GetFragment] WARNING - UNHANDLED LISTOPTION");
                    break;
            }

            return tFragment;
        }
    }
}
