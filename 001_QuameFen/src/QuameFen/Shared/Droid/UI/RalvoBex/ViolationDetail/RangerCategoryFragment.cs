using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using AndroidX.Fragment.App;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail
{
    /// <summary>
    ///   Category Fragment.
    /// </summary>
    public class RangerCategoryFragment : BaseFragment
    {
        #region Helper Enums
        /// <summary>
        ///   Possible list options.
        /// </summary>
        protected enum ListOption
        {
            /// <summary>
            /// The numeric order of these values is not the row order; rows map to options only
            /// through m_oDisplayedOptions.
            /// </summary>
            ConditionItems,
            Description,
            Notes,
            Pictures,
            Pin,
            Signature,
            TowStatus,
            Validation,
            ViolationLocation,
            ViolationStatus,
            ViolationSummary
        }
        #endregion

        #region Private Data Members

        /// <summary>
        ///   Helper Keys used for data to adapter.
        /// </summary>
        protected const string LIST_ADAPTER_IMAGE = "img1";
        /// <summary>
        /// These keys must match the "from" array given to the SimpleAdapter in PopulateList.
        /// </summary>
        protected const string LIST_ADAPTER_TEXT_LINE_1 = "txt1";
        protected const string LIST_ADAPTER_TEXT_LINE_2 = "txt2";

        /// <summary>
        ///   List of Options (see helper enum)
        /// </summary> 
        protected List<ListOption> m_oDisplayedOptions = new List<ListOption>();

        /// <summary>
        ///   Flag indicating whether list needs to be populated
        /// </summary>
        protected bool ListInitialized { get; set; }

        #endregion

        #region BaseFragment Member Functions

        /// <summary>
        ///   Prepare the Screen
        /// </summary>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfPrepareForm]");

            // Inflate View
            return oInflater.Inflate(Resource.Layout.content_ranger_pp_violation_detail, oContainer, false);
        }

        /// <summary>
        ///   Initialize the Screen
        /// </summary>
        /// <param name="savedInstanceState"></param>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfInitializeForm]");

            // FIRST TIME LOADING LIST
            ListInitialized = false;

            // HANDLE LIST SELS
            var oListView = View.FindViewById<ListView>(Resource.Id.viewList);
            // The click handler is attached once per view creation; the list contents are filled
            // later in UfPopulateForm.
            if (oListView != null)
            {
                oListView.ItemClick += (sender, e) =>
                {
                    // CHECK DOUBLE CLICK
                    if (!EventLimiter.IsEventTooSoon(oListView))
                    {
                        Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfInitializeForm:ItemClick] Position=" + e.Position.ToString());

                        // FIGURE OUT WHAT WE CLICKED
                        ListItemSelectedHandler(e.Position);
                    }
                };
            }
        }

        /// <summary>
        ///   FRAGMENT POPULATE
        /// </summary>
        public override async Task UfPopulateForm()
        {
            // Runs once per fragment instance; a violation deleted later does not shrink the list
            // until a new instance is created.
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfPopulateForm]");

            // PATROLS AND VIOLATIONS DO THIS ONLY THE FIRST TIME
            if (!ListInitialized)
            {
                // ACCESS MODEL
                var oPatrolModel = new PatrolModel();

                // SEE IF WE HAVE ONE
                var oPatrol = await oPatrolModel.GetPatrol();
                // This value becomes bShowPatrolItems, which PopulateList only traces; it does not
                // change which rows appear.
                bool bHasPatrol = (oPatrol != null);

                Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfPopulateForm] bHasPatrol=" + bHasPatrol.ToString());


                // ACCESS MODEL
                var oViolationModel = new ViolationModel();

                // SEE IF WE HAVE ONE
                bool bReadOnlyExceptPictures = false;
                var oViolation = await oViolationModel.GetViolation();
                // No current violation counts the same as a deleted one: the signature and tow
                // status rows are hidden.
                if ((oViolation == null) || oViolation.IsDeleted)
                {
                    bReadOnlyExceptPictures = true;
                }

                PopulateList(bHasPatrol, bReadOnlyExceptPictures);

                // SEE IF TABLET
                bool bIsTablet = Resources.GetBoolean(Resource.Boolean.isTablet);
                // Tablets open the first row at once so the detail pane is not empty; it is always
                // Pictures, because PopulateList puts it first.
                Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfInitializeForm:ItemClick] bIsTablet=" + bIsTablet.ToString());

                // IF TABLET DO THIS
                if (bIsTablet)
                {
                    // FIGURE OUT WHAT WE CLICKED
                    Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfInitializeForm:ItemClick] bIsTablet=" + bIsTablet.ToString());
                    ListItemSelectedHandler(0);
                }

                // FLAG THAT WE SHOULD NOT HAVE TO DO THIS AGAIN
                ListInitialized = true;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        ///   Handle Activity Selections
        /// </summary>
        /// <param name="iIndex"></param>
        protected void ListItemSelectedHandler(int iIndex)
        {
            // Indexes outside the displayed options, including a click on an empty list, are
            // ignored.
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):ListItemSelectedHandler] iIndex=" + iIndex.ToString());

            // MAKE SURE VALID
            if ((iIndex >= 0) && (iIndex < m_oDisplayedOptions.Count))
            {
                // GET OPTION
                var eSelectedListOption = m_oDisplayedOptions[iIndex];
                Logger.Trace("[RangerCategoryFragment(ViolationDetail):ListItemSelectedHandler] eSelectedListOption=" + eSelectedListOption.ToString());

                // TABLET FLAG FROM RESOURCES
                bool bIsTablet = Resources.GetBoolean(Resource.Boolean.isTablet);
                Logger.Trace("[RangerCategoryFragment(ViolationDetail):ListItemSelectedHandler] bIsTablet=" + bIsTablet.ToString());

                // GET THE CONTAINER - FOUND IN ACTIVITY
                var oContainer = Activity.FindViewById<FrameLayout>(Resource.Id.viewDetailContainer);
                // The presence of the detail container, not the IsTablet flag, decides between
                // fragment and activity; the flag is only traced here.
                if (oContainer == null)
                {
                    Logger.Trace("[RangerCategoryFragment(ViolationDetail):ListItemSelectedHandler] >>> CONTAINER IS NULL");
                }
                else
                {
                    Logger.Trace("[RangerCategoryFragment(ViolationDetail):ListItemSelectedHandler] >>> CONTAINER IS FOUND!!!!!!!");
                }

                // SHOW VIOLATION DETAIL CATEGORY
                AndroidX.Fragment.App.Fragment oNewFragment = null;
                // Only one of the two can be set, so a selection either replaces the panel or
                // starts an activity, never both.
                System.Type oDetailActivityType = null;

                // FLAGS CONTROL IF FRAGMENT OR ACTIVITY

                // USE FRAGMENT
                if (oContainer != null)
                {
                    // DECIDE WHICH FRAGMENT
                    oNewFragment = GetFragment(eSelectedListOption);
                }
                // USE ACTIVITY
                else
                {
                    // DECIDE WHICH ACTIVITY
                    oDetailActivityType = GetActivityType(eSelectedListOption);
                }

                // SETUP THE NEW FRAGMENT TO DISPLAY
                if (oNewFragment != null)
                {
                    // Replace swaps out whatever panel is showing; the transaction is not added to
                    // the back stack, so back leaves the screen instead of returning to the
                    // previous panel.
                    FragmentTransaction oTransaction = Activity.SupportFragmentManager.BeginTransaction();
                    oTransaction.Replace(Resource.Id.viewDetailContainer, oNewFragment);
                    oTransaction.Commit();
                }

                // SEE WHAT WE DID
                if (oDetailActivityType != null)
                {
                    Activity.StartActivity(oDetailActivityType);
                }
            }
        }

        /// <summary>
        ///   Get the Activity Based upon the selection - APPLICABLE ONLY TO PHONES
        /// </summary>
        /// <param name="eSelectedListOption"></param>
        /// <returns></returns>
        protected virtual System.Type GetActivityType(ListOption eSelectedListOption)
        {
            // Subclasses must override this; the base returns null, so a phone tap does nothing.
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):GetActivityType] WARNING - OVERRIDE IN DESCENDANT");

            // NONE
            return null;
        }

        /// <summary>
        ///   Get the Setup for the activity based upon the selection - APPLICABLE TO TABLETS
        /// </summary>
        /// <param name="eSelectedListOption"></param>
        /// <returns></returns>
        protected virtual AndroidX.Fragment.App.Fragment GetFragment(ListOption eSelectedListOption)
        {
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):GetFragment] eSelectedListOption=" + eSelectedListOption.ToString());

            Logger.Trace("[RangerCategoryFragment(ViolationDetail):GetFragment] WARNING - OVERRIDE IN DESCENDANT");
            // Subclasses must override this; the base returns null, so a tablet tap leaves the
            // panel unchanged.
            return null;
        }

        /// <summary>
        ///   Creates a Detail Row for the CategoryList
        /// </summary>
        /// <param name="iImageResource"></param>
        /// <param name="sLine1"></param>
        /// <param name="sLine2"></param>
        /// <returns></returns>
        protected IDictionary<string, object> CreateListItem(int iImageResource, string sLine1, string sLine2)
        {
            // CREATE
            IDictionary<string, object> oDictionary = new JavaDictionary<string, object>();

            // FILL
            oDictionary.Add(LIST_ADAPTER_IMAGE, iImageResource);
            // A Java dictionary is used so the Java SimpleAdapter can read the row values by key.
            oDictionary.Add(LIST_ADAPTER_TEXT_LINE_1, sLine1);
            oDictionary.Add(LIST_ADAPTER_TEXT_LINE_2, sLine2);

            Logger.Trace("[RangerCategoryFragment(ViolationDetail):CreateTwoLineItem] oDictionary=" + oDictionary.ToString());

            // RETURN
            return oDictionary;
        }

        /// <summary>
        ///   Populates List
        /// </summary>
        /// <param name="bShowPatrolItems"></param>
        /// <param name="bReadOnlyExceptPictures"></param>
        protected void PopulateList(bool bShowPatrolItems, bool bReadOnlyExceptPictures)
        {
            // Rows and m_oDisplayedOptions are added as pairs, so position N in the list maps to
            // m_oDisplayedOptions[N]; add or remove both together.
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):PopulateList] bShowPatrolItems=" + bShowPatrolItems.ToString());

            // CREATE PROPER DATASTRUCTURE FOR CUSTOM SIMPLE ADAPTER
            using (JavaList<IDictionary<string, object>> oData = new JavaList<IDictionary<string, object>>())
            {
                // RESIZE CONDITION LIST
                m_oDisplayedOptions.Clear();

                // JUST ADD THE CATEGORIES BUT KEEP INDEXING IN TACT USING ENUM
                oData.Add(CreateListItem(Resource.Drawable.ic_ranger_camera_32, "Pictures", "Photos of the violation"));
                // With the read-only flag set, the rows are Pictures, Pin, Validation, Location,
                // Summary, Status, so Validation sits at index 2 instead of 4.
                m_oDisplayedOptions.Add(ListOption.Pictures);

                oData.Add(CreateListItem(Resource.Drawable.ic_ranger_camera_32, "Pin", "Pin to top of violation list"));
                m_oDisplayedOptions.Add(ListOption.Pin);

                // Signature and tow status rows appear only for a violation that exists and is not
                // deleted.
                if (!bReadOnlyExceptPictures)
                {
                    oData.Add(CreateListItem(Resource.Drawable.ic_ranger_camera_32, GetString(Resource.String.ranger_pp_violation_signature_label), "Approval signature for the violation"));
                    m_oDisplayedOptions.Add(ListOption.Signature);

                    oData.Add(CreateListItem(Resource.Drawable.ic_ranger_camera_32, GetString(Resource.String.ranger_pp_violation_towstatus_label), "Towing status of the violation"));
                    m_oDisplayedOptions.Add(ListOption.TowStatus);
                }

                oData.Add(CreateListItem(Resource.Drawable.ic_ranger_camera_32, GetString(Resource.String.ranger_pp_violation_validation_label), "Confirm violation is active"));
                m_oDisplayedOptions.Add(ListOption.Validation);

                oData.Add(CreateListItem(Resource.Drawable.ic_ranger_camera_32, "Violation Location", "Location of the violation"));
                m_oDisplayedOptions.Add(ListOption.ViolationLocation);

                oData.Add(CreateListItem(Resource.Drawable.ic_ranger_camera_32, GetString(Resource.String.ranger_pp_violation_summary_label), "Details of the violation"));
                m_oDisplayedOptions.Add(ListOption.ViolationSummary);

                oData.Add(CreateListItem(Resource.Drawable.ic_ranger_camera_32, GetString(Resource.String.ranger_pp_violation_status_label), "Status of the violation"));
                m_oDisplayedOptions.Add(ListOption.ViolationStatus);

                Logger.Trace("[RangerCategoryFragment(ViolationDetail):PopulateList] oData=" + oData.ToString());

                // CREATE ADAPTER
                SimpleAdapter oAdapter = new SimpleAdapter(Activity,
                                                            oData,
                                                            Resource.Layout.content_home_row,
                                                            new string[] { LIST_ADAPTER_IMAGE, LIST_ADAPTER_TEXT_LINE_1, LIST_ADAPTER_TEXT_LINE_2 },
                                                            new int[] { Resource.Id.rowImage, Resource.Id.textViewMainLabel, Resource.Id.textViewSubLabel });

                // GET OUR LIST VIEW WORK, RECALL THAT LISTVIEW IN NECESSARY HERE AS NOW THERE ARE TWO PHONE/TABLET
                var oListView = Activity.FindViewById<ListView>(Resource.Id.viewList);
                // The list is looked up through the Activity because the phone and tablet layouts
                // both place viewList there.
                if (oListView != null)
                {
                    Logger.Trace("[RangerCategoryFragment(ViolationDetail):PopulateList] Set Adapater");
                    // The adapter keeps using oData after the using block disposes its managed
                    // wrapper; only the wrapper is released.
                    oListView.Adapter = oAdapter;
                }
            }
        }
        #endregion
    }
}
