/*
 * Shows a list of lot-detail categories and opens the one the user picks. UfPopulateForm asks
 * PatrolModel whether a patrol exists, then PopulateList fills the list adapter and
 * m_oDisplayedOptions in the same order, so a clicked row position indexes straight into
 * m_oDisplayedOptions. ListItemSelectedHandler turns that option into either a fragment placed in
 * the activity's ranger_category_fragment container, when the layout has one, or a separate
 * activity. GetActivityType and GetFragment are virtual, so a subclass can change which screen
 * each option opens.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail
{
    public class RangerCategoryFragment : BaseFragment
    {
        /// <summary>
        /// Menu entries; PopulateList adds only some of them, and in the base mappings only the
        /// ones with a case in GetActivityType or GetFragment open anything.
        /// </summary>
        protected enum ListOption
        {
            LotAssignment,
            LotSummary,
            Violations,
            ViolationTypes,
            Contacts,
            Location,
            AssignedSpaces,
            CheckPlate
        }

        /// <summary>
        /// Maps row position to option and is rebuilt by PopulateList; its order must match the
        /// adapter rows exactly, or a click opens the screen for a different row.
        /// </summary>
        protected List<ListOption> m_oDisplayedOptions = new List<ListOption>();

        /// <summary>
        /// Keys shared by CreateListItem and the adapter's from array, pairing each row value with
        /// a view id in ranger_category_item.
        /// </summary>
        protected const string LIST_ADAPTER_IMAGE       = "img1";
        protected const string LIST_ADAPTER_TEXT_LINE_1 = "txt1";
        protected const string LIST_ADAPTER_TEXT_LINE_2 = "txt2";

        /// <summary>
        /// Set false in UfInitializeForm and true at the end of UfPopulateForm, so the tablet
        /// auto-selection of the first row runs only on the first populate after initialization.
        /// </summary>
        protected bool ListInitialized { get; set; }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerCategoryFragment:UfPrepareForm]");
            // Inflated with attachToRoot false because the fragment host attaches the returned
            // view itself.
            var view = oInflater.Inflate(Resource.Layout.ranger_category, oContainer, false);
            return view;
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerCategoryFragment:UfInitializeForm]");
            ListInitialized = false;

            var oListView = View.FindViewById<ListView>(Resource.Id.rangerCategoryListView);
            if (oListView != null)
            {
                // Clicks that EventLimiter reports as too soon for this list view are ignored.
                oListView.ItemClick += (sender, e) =>
                {
                    if (!EventLimiter.IsEventTooSoon(oListView))
                    {
                        Logger.Trace("[RangerCategoryFragment:UfInitializeForm:ItemClick] Position=" + e.Position.ToString());
                        ListItemSelectedHandler(e.Position);
                    }
                };
            }
        }



        public override async System.Threading.Tasks.Task UfPopulateForm()
        {
            Logger.Trace("[RangerCategoryFragment:UfPopulateForm]");

            var oPatrolModel = new QuameFen.Shared.Core.Models.RalvoBex.Patrols.PatrolModel();
            // A non-null patrol switches on the patrol-only rows in PopulateList.
            var bHasPatrol = (await oPatrolModel.GetPatrol()) != null;
            Logger.Trace("[RangerCategoryFragment:UfPopulateForm] bHasPatrol=" + bHasPatrol.ToString());

            PopulateList(bHasPatrol);

            var bIsTablet = Resources.GetBoolean(Resource.Boolean.isTablet);
            Logger.Trace("[RangerCategoryFragment:UfInitializeForm:ItemClick] bIsTablet=" + bIsTablet.ToString());
            Logger.Trace("[RangerCategoryFragment:UfInitializeForm:ItemClick] ListInitialized=" + ListInitialized.ToString());

            // On a tablet the first row is opened once; with a patrol that row is Violations,
            // without one it is LotAssignment.
            if(bIsTablet && !ListInitialized) {
                Logger.Trace("[RangerCategoryFragment:UfInitializeForm:ItemClick] Select first");
                ListItemSelectedHandler(0);
            }

            ListInitialized = true;
        }

        protected void ListItemSelectedHandler(int iIndex)
        {
            Logger.Trace("[RangerCategoryFragment:ListItemSelectedHandler] iIndex=" + iIndex.ToString());

            // Positions outside the current list, including -1, are ignored.
            if (iIndex >= 0 && iIndex < m_oDisplayedOptions.Count)
            {
                var eSelectedListOption = m_oDisplayedOptions[iIndex];
                Logger.Trace("[RangerCategoryFragment:ListItemSelectedHandler] eSelectedListOption=" + eSelectedListOption.ToString());
                var bIsTablet = Resources.GetBoolean(Resource.Boolean.isTablet);
                Logger.Trace("[RangerCategoryFragment:ListItemSelectedHandler] bIsTablet=" + bIsTablet.ToString());
                // The container's presence in the activity layout, not bIsTablet, picks the mode:
                // if it is found, the option's fragment replaces the container's content; if it is
                // missing, a separate activity is started.
                var oFragmentContainer = Activity.FindViewById<FrameLayout>(Resource.Id.ranger_category_fragment);
                if (oFragmentContainer == null)
                {
                    Logger.Trace("[RangerCategoryFragment:ListItemSelectedHandler] >>> CONTAINER IS NULL");
                }
                else
                {
                    Logger.Trace("[RangerCategoryFragment:ListItemSelectedHandler] >>> CONTAINER IS FOUND!!!!!!!");
                }

                // At most one of oFragment and activityType gets set, and both stay null for an
                // option that the chosen mapping method does not handle, in which case nothing
                // opens.
                Fragment oFragment = null;

                Type activityType = null;
                
                if (oFragmentContainer == null)
                {
                    activityType = GetActivityType(eSelectedListOption);
                }
                else
                {
                    oFragment = GetFragment(eSelectedListOption);
                }

                if (oFragment != null)
                {
                    // Replace removes whatever fragment the container held, so picking rows swaps
                    // the detail pane instead of stacking fragments; no back stack entry is added.
                    FragmentTransaction ft = Activity.SupportFragmentManager.BeginTransaction();
                    ft.Replace(Resource.Id.ranger_category_fragment, oFragment);
                    ft.Commit();
                }

                if (activityType != null)
                {
                    Activity.StartActivity(activityType);
                }
            }
        }

        /// <summary>
        /// Used only when the layout has no fragment container; the returned type is started with
        /// StartActivity.
        /// </summary>
        protected virtual Type GetActivityType(ListOption eSelectedListOption)
        {
            Type activityType = null;

            switch (eSelectedListOption)
            {
                case ListOption.Violations:
                    activityType = typeof(QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations.RangerViolationListActivity);
                    break;
                case ListOption.LotAssignment:
                    activityType = typeof(QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotAssignment.RangerLotAssignmentActivity);
                    break;
                case ListOption.LotSummary:
                    activityType = typeof(QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotSummary.RangerLotSummaryActivity);
                    break;
                case ListOption.ViolationTypes:
                    activityType = typeof(QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.ViolationTypes.RangerViolationTypeListActivity);
                    break;
                case ListOption.AssignedSpaces:
                    activityType = typeof(QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.AssignedSpaces.RangerAssignedSpacesListActivity);
                    break;
                // Options without a case, which here include CheckPlate, Contacts and Location,
                // leave activityType null after the warning trace.
                default:
                    Logger.Trace("[RangerCategoryFragment:GetActivityType] WARNING - UNHANDLED LISTOPTION");
                    break;
            }

            return activityType;
        }

        protected virtual Fragment GetFragment(ListOption eSelectedListOption)
        {
            Logger.Trace("[RangerCategoryFragment:GetFragment] eSelectedListOption=" + eSelectedListOption.ToString());

            Fragment fragment = null;

            switch (eSelectedListOption)
            {
                case ListOption.Violations:
                    fragment = new QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations.RangerViolationListFragment();
                    break;
                case ListOption.LotAssignment:
                    fragment = new QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotAssignment.RangerLotAssignmentFragment();
                    break;
                case ListOption.LotSummary:
                    fragment = new QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotSummary.RangerLotSummaryFragment();
                    break;
                case ListOption.ViolationTypes:
                    fragment = new QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.ViolationTypes.RangerViolationTypeListFragment();
                    break;
                case ListOption.AssignedSpaces:
                    fragment = new QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.AssignedSpaces.RangerAssignedSpacesListFragment();
                    break;
                // As in GetActivityType, an unhandled option returns null and the container keeps
                // its current fragment.
                default:
                    Logger.Trace("[RangerCategoryFragment:GetFragment] WARNING - UNHANDLED LISTOPTION");
                    break;
            }

            return fragment;
        }

        protected IDictionary<string, object> CreateListItem(int iImageResource, string sLine1, string sLine2)
        {
            // A Java-backed dictionary, because SimpleAdapter reads each row as a Java map; the
            // image value is a drawable resource id.
            IDictionary<string, object> oDictionary = new JavaDictionary<string, object>();
            oDictionary.Add(LIST_ADAPTER_IMAGE, iImageResource);
            oDictionary.Add(LIST_ADAPTER_TEXT_LINE_1, sLine1);
            oDictionary.Add(LIST_ADAPTER_TEXT_LINE_2, sLine2);

            Logger.Trace("[RangerCategoryFragment:CreateTwoLineItem] oDictionary=" + oDictionary.ToString());
            return oDictionary;
        }

        protected void PopulateList(bool bShowPatrolItems)
        {
            Logger.Trace("[RangerCategoryFragment:PopulateList] bShowPatrolItems=" + bShowPatrolItems.ToString());
            using (var oData = new JavaList<IDictionary<string, object>>())
            {
                // Cleared first so a repeated populate replaces the old positions instead of
                // appending after them.
                m_oDisplayedOptions.Clear();
                
                // With a patrol the rows are Violations, AssignedSpaces, CheckPlate,
                // LotAssignment, LotSummary and ViolationTypes at positions 0 to 5; without one,
                // only LotAssignment at 0 and LotSummary at 1.
                if(bShowPatrolItems) {

                    oData.Add(CreateListItem(Resource.Drawable.icon_gear_security_white, GetString(Resource.String.category_violations), "Vehicles in violation"));
                    m_oDisplayedOptions.Add(ListOption.Violations);

                    oData.Add(CreateListItem(Resource.Drawable.icon_gear_security_white, "Assigned Spaces", "Assigned and reserved parking spaces"));
                    m_oDisplayedOptions.Add(ListOption.AssignedSpaces);

                    oData.Add(CreateListItem(Resource.Drawable.icon_gear_security_white, "Check a Plate", "Query permits and guest permits"));
                    m_oDisplayedOptions.Add(ListOption.CheckPlate);

                }

                oData.Add(CreateListItem(Resource.Drawable.icon_gear_security_white, GetString(Resource.String.category_lot_assignment), "Request lot for patrol"));
                m_oDisplayedOptions.Add(ListOption.LotAssignment);

                oData.Add(CreateListItem(Resource.Drawable.icon_gear_security_white, "Lot Summary", "Lot Information"));
                m_oDisplayedOptions.Add(ListOption.LotSummary);

                if(bShowPatrolItems) {

                    oData.Add(CreateListItem(Resource.Drawable.icon_gear_security_white, "Violation Types", "Rules for this Lot"));
                    m_oDisplayedOptions.Add(ListOption.ViolationTypes);

                }

                Logger.Trace("[RangerCategoryFragment:PopulateList] oData=" + oData.ToString());

                // The two arrays pair by position: img1, txt1 and txt2 fill the item layout's
                // image view and two text views.
                var oListAdapter = new SimpleAdapter(Activity, oData, Resource.Layout.ranger_category_item, 
                    new string[] { LIST_ADAPTER_IMAGE, LIST_ADAPTER_TEXT_LINE_1, LIST_ADAPTER_TEXT_LINE_2 },
                    new int[] { Resource.Id.rangerCategoryItemImage, Resource.Id.rangerCategoryItemLine1, Resource.Id.rangerCategoryItemLine2 });

                // Looked up through the activity; if the list view is not found, the new adapter
                // is never set and the list keeps whatever it showed before.
                var oListView = Activity.FindViewById<ListView>(Resource.Id.rangerCategoryListView);
                if (oListView != null)
                {
                    Logger.Trace("[RangerCategoryFragment:PopulateList] Set Adapater");
                    oListView.Adapter = oListAdapter;
                }
            }
        }
    }
}
