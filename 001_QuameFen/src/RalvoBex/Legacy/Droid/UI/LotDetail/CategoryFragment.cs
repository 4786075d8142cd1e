/*
 * Maps each list option on the lot-detail category screen to the screen that shows it.
 * GetActivityType gives the activity type to launch, and GetFragment builds a new fragment
 * instance; both override hooks of RangerCategoryFragment. The two switches cover the same six
 * options and have to be changed together, or an option would open an activity in one path and
 * nothing in the other. Any option not listed in a switch goes to its default branch, which logs a
 * warning and returns null.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail
{
    using AndroidX.Fragment.App;

    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail;

    /// <summary>
    /// Gives the shared base class this app's concrete screen types through the two overrides
    /// below.
    /// </summary>
    public class CategoryFragment : RangerCategoryFragment
    {
        public CategoryFragment()
        {
            Logger.Trace("[CategoryFragment(LotDetail):CategoryFragment(LotDetail)]");
        }


        /// <summary>
        /// Returns the activity type for the chosen option. For example, ListOption.CheckPlate
        /// gives CheckPlateLprActivity. Any option without a case returns null.
        /// </summary>
        protected override System.Type GetActivityType(ListOption eSelectedListOption)
        {
            Logger.Trace("[CategoryFragment(LotDetail):GetActivityType]");

            // Stays null unless one of the cases below assigns it.
            System.Type type = null;

            switch (eSelectedListOption)
            {
                case ListOption.Violations:
                {
                    type = typeof(Violations.ViolationListActivity);
                    break;
                }
                case ListOption.LotAssignment:
                {
                    type = typeof(LotAssignment.LotAssignmentActivity);
                    break;
                }
                case ListOption.LotSummary:
                {
                    type = typeof(LotSummary.LotSummaryActivity);
                    break;
                }
                case ListOption.ViolationTypes:
                {
                    type = typeof(ViolationTypes.ViolationTypeListActivity);
                    break;
                }
                case ListOption.AssignedSpaces:
                {
                    type = typeof(AssignedSpaces.AssignedSpacesListActivity);
                    break;
                }
                // Check Plate starts at the photo/LPR activity, not at the result screen in
                // CheckPlate.Result.
                case ListOption.CheckPlate:
                {
                    type = typeof(CheckPlate.Photo.CheckPlateLprActivity);
                    break;
                }
                // Reached by any ListOption value without a case; the method then returns null.
                default:
                {
                    Logger.Trace("[CategoryFragment:GetActivityType] WARNING - UNHANDLED LISTOPTION");
                    break;
                }
            }

            return type;
        }


        /// <summary>
        /// Creates a new fragment on every call and keeps no instance. Each case matches the one in
        /// GetActivityType; for example, ListOption.Violations gives a new ViolationListFragment.
        /// </summary>
        protected override Fragment GetFragment(ListOption eSelectedListOption)
        {
            Logger.Trace("[CategoryFragment(LotDetail):GetFragment]");

            Fragment qFragment = null;

            switch (eSelectedListOption)
            {
                case ListOption.Violations:
                {
                    qFragment = new Violations.ViolationListFragment();
                    break;
                }
                case ListOption.LotAssignment:
                {
                    qFragment = new LotAssignment.LotAssignmentFragment();
                    break;
                }
                case ListOption.LotSummary:
                {
                    qFragment = new LotSummary.LotSummaryFragment();
                    break;
                }
                case ListOption.ViolationTypes:
                {
                    qFragment = new ViolationTypes.ViolationTypeListFragment();
                    break;
                }
                case ListOption.AssignedSpaces:
                {
                    qFragment = new AssignedSpaces.AssignedSpacesListFragment();
                    break;
                }
                case ListOption.CheckPlate:
                {
                    qFragment = new CheckPlate.Photo.CheckPlateLprFragment();
                    break;
                }
                // Unhandled options leave qFragment null, and that null is what the caller gets
                // back.
                default:
                {
                    Logger.Trace("[CategoryFragment:GetFragment] WARNING - UNHANDLED LISTOPTION");
                    break;
                }
            }

            return qFragment;
        }
    }
}
