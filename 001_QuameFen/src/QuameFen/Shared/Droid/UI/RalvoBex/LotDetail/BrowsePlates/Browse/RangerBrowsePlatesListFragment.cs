/*
 * Shows a lot's license plates in a list that can be searched and sorted. The first UfPopulateForm
 * pulls plates from the host; after that, data changes only through the refresh menu item or the
 * sort toggle. PopulateList switches the ViewCoordinator to the busy group, sorts AllLicensePlates
 * by the stored sort order, and fills or refills the adapter and filter with copies. It then
 * updates the toggle text, reapplies the current search, and shows the content again. SearchView
 * text changes go to LicensePlateFilter, which finds matches in PerformFiltering and copies them
 * into the adapter in PublishResults. PopulateView highlights the filter text it reads from
 * CurrentFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Text;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Core.Database.RalvoBex.LicensePlates;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.RalvoBex.LicensePlates;
using QuameFen.Shared.Droid.Extensions;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;
using Xamarin.Essentials;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.BrowsePlates.Browse
{
    public class RangerBrowsePlatesListFragment : BaseFragment
    {
        /// <summary>
        /// Created in the constructor, so it exists before UfInitializeForm registers the content
        /// and busy groups on it.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }
        /// <summary>
        /// The master list after de-duplication and sorting. The adapter and filter each hold their
        /// own list filled from it, so changing this list alone does not update the screen.
        /// </summary>
        protected List<LicensePlate> AllLicensePlates { get; set; }
        /// <summary>
        /// Set only after the first host refresh finishes. If PopulateList throws, it stays false
        /// and the next UfPopulateForm tries again.
        /// </summary>
        protected bool IsAutoRefreshComplete { get; set; }

        public RangerBrowsePlatesListFragment()
        {
            ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Android.OS.Bundle oBundle)
        {
            return oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_browseplates_browse_fragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Android.OS.Bundle savedInstanceState)
        {
            var busyIndicator = new RangerActivityIndicatorBuilder(View)
                                .SetTopLabel("Loading")
                                .SetBottomLabel("Please Wait...");

            ViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)Activity };
            var oViewContent = new AndroidView() { View = View.FindViewById(Resource.Id.ListView_Plates) };
            var oViewContentExtra = new AndroidView() { View = View.FindViewById(Resource.Id.LinearLayout_ContentExtra) };
            // The Content group covers both the plate list and the extra layout, so they are shown
            // and hidden together.
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content,
                                                                                            new List<IPlatformView> { oViewContent,
                                                                                                    oViewContentExtra
                                                                                            },
                                                                                            true));

            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity,
                                                                                            new AndroidView() { View = View.FindViewById(Resource.Id.RelativeLayout_Activity)},
                                                                                            false));

            // Content is visible until PopulateList switches to the busy group.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            #region Sort Toggle

            var oButtonToggle = View.FindViewById<Button>(Resource.Id.Button_Toggle);
            if (oButtonToggle != null)
            {
                // The stored sort order is flipped first, then the list is rebuilt from the cached
                // plates without a host call.
                oButtonToggle.Click += async (object sender, EventArgs e) =>
                {
                    // Returns early when EventLimiter reports the tap as too soon for this button.
                    if (EventLimiter.IsEventTooSoon(oButtonToggle)) return;

                    var licensePlateModel = new LicensePlateModel();
                    await licensePlateModel.ToggleLicensePlateListSortOrder();
                    await PopulateList(refreshFromHost: false);
                };
            }

            #endregion Sort Toggle

            #region Search

            var searchView = View.FindViewById<SearchView>(Resource.Id.SearchView_Search);
            // Every text change filters the list again. No submit callback is set, so submitting
            // does nothing extra.
            searchView.SetOnQueryTextListener(new SearchQueryTextListener()
            {
                QueryTextChangeCallback = (newText) =>
                {
                    ApplySearchFilter(newText);
                }
            });

            #endregion Search
        }

        public override async Task UfPopulateForm()
        {
            // Only the first call reaches the host; later calls do nothing.
            if (IsAutoRefreshComplete == false)
            {
                await PopulateList(refreshFromHost: true);
                IsAutoRefreshComplete = true;
            }
        }

        /// <summary>
        /// Success reflects only the host pull. Local plates are still read after a failed pull, so
        /// Result can hold older local data while Success is false.
        /// </summary>
        protected async Task<ExecuteResult<List<LicensePlate>>> LoadPlateList(bool refreshFromHost)
        {
            var retVal = new ExecuteResult<List<LicensePlate>>()
            {
                Success = true,
                ErrorCode = 0,
                ErrorMessage = null
            };

            var licensePlateModel = new LicensePlateModel();

            if (refreshFromHost)
            {
                var pullResult = await licensePlateModel.ExecuteListActiveLicensePlatesByLot();
                if ((pullResult == null) || (pullResult.Success == false))
                {
                    retVal.Success = false;
                    retVal.ErrorCode = -1;
                    retVal.ErrorMessage = "Unable to refresh the License Plate list.";
                }
            }

            List<LicensePlate> licensePlates = await licensePlateModel.GetLicensePlates();
            var licensePlatesCount = licensePlates?.Count;
            // Duplicates are removed by License alone, keeping the first row of each group. For
            // example, [ABC1 (CA), ABC1 (NV), XYZ9] becomes [ABC1 (CA), XYZ9]. A null list stays
            // null.
            licensePlates = licensePlates?.GroupBy(p => p.License)?.Select(g => g.First())?.ToList();
            var distinctCount = licensePlates?.Count();
            retVal.Result = licensePlates;
            return retVal;
        }

        protected async Task PopulateList(bool refreshFromHost)
        {
            //Show the busy thing
            ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
            // Gives the busy view a moment on screen before the work starts.
            await Task.Delay(TimeSpan.FromMilliseconds(250));

            #region Populate the List

            var licensePlateModel = new LicensePlateModel();

            if (refreshFromHost)
            {
                // When the pull fails, AllLicensePlates keeps its previous contents.
                var response = await LoadPlateList(refreshFromHost: true);
                if (response.Success)
                {
                    AllLicensePlates = response.Result;
                }
            }

            if (AllLicensePlates == null)
            {
                // A non-null list is needed because the adapter and filter copy it below.
                AllLicensePlates = new List<LicensePlate>();
            }

            if (AllLicensePlates != null)
            {
                var currentSortOrder = await licensePlateModel.GetLicensePlateListSortOrder();
                // Sort orders other than these two leave the list in the order it was loaded.
                switch (currentSortOrder)
                {
                    case LicensePlateSortOrder.LicensePlateAscending:
                        AllLicensePlates = AllLicensePlates?.OrderBy(o => o.License)?.ToList();
                        break;

                    case LicensePlateSortOrder.LicensePlateDescending:
                        AllLicensePlates = AllLicensePlates?.OrderByDescending(o => o.License)?.ToList();
                        break;
                }
            }

            #region Check Plate List

            var oListView = View.FindViewById<ListView>(Resource.Id.ListView_Plates);
            if (oListView != null)
            {
                // On the first pass the adapter and filter are created, each with a separate copy
                // of the plates. Later passes clear and refill those same lists, so the existing
                // adapter and filter objects are kept.
                if (oListView.Adapter == null)
                {
                    var oAdapter = new BrowsePlatesListAdapter()
                    {
                        AdapterData = new List<LicensePlate>(AllLicensePlates),
                        AdapterContext = Activity
                    };

                    // The filter keeps a reference to the adapter so PublishResults can push
                    // matches into it.
                    oAdapter.Filter = new LicensePlateFilter()
                    {
                        BrowsePlatesListAdapter = oAdapter,
                        UnfilteredLicensePlates = new List<LicensePlate>(AllLicensePlates)
                    };

                    oListView.SetAdapter(oAdapter);
                }
                else
                {
                    if (oListView.Adapter is BrowsePlatesListAdapter browsePlatesListAdapter)
                    {
                        browsePlatesListAdapter.AdapterData.Clear();
                        browsePlatesListAdapter.AdapterData.AddRange(AllLicensePlates);
                        browsePlatesListAdapter.NotifyDataSetChanged();

                        if (browsePlatesListAdapter.Filter is LicensePlateFilter licensePlateFilter)
                        {
                            licensePlateFilter.UnfilteredLicensePlates.Clear();
                            licensePlateFilter.UnfilteredLicensePlates.AddRange(AllLicensePlates);
                        }
                    }
                }
            }

            #region Update Sort UI

            // The toggle shows the Description attribute when it is set, otherwise the enum name.
            // For example, an undescribed LicensePlateAscending reads "SHOWING
            // LICENSEPLATEASCENDING".
            var displayedSortOrder = await licensePlateModel.GetLicensePlateListSortOrder();
            var oButtonToggle = View.FindViewById<Button>(Resource.Id.Button_Toggle);
            if (oButtonToggle != null)
            {
                var sortOrderAsString = default(string);

                var descriptionAttribue = displayedSortOrder.GetAttribute<System.ComponentModel.DescriptionAttribute>();
                if ((descriptionAttribue != null) && (!string.IsNullOrEmpty(descriptionAttribue.Description)))
                {
                    sortOrderAsString = descriptionAttribue.Description;
                }
                else
                {
                    sortOrderAsString = displayedSortOrder.ToString();
                }

                oButtonToggle.Text = "SHOWING " + sortOrderAsString?.ToUpper();
            }

            #endregion Update Sort UI

            // The adapter now holds every plate, so the search text already in the SearchView is
            // applied again. Without this, a search typed earlier would show the full list.
            ApplySearchFilter();

            #endregion Check Plate List

            //Wait just a tad so the user feels like something is really happening
            await Task.Delay(TimeSpan.FromMilliseconds(150));

            #endregion Populate the List

            // Restores the list and extra content after the busy view.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
        }

        /// <summary>
        /// Returns null when the SearchView is not in the layout.
        /// </summary>
        protected string GetSearchQuery()
        {
            string retVal = null;

            var searchView = View.FindViewById<SearchView>(Resource.Id.SearchView_Search);
            if (searchView != null)
            {
                retVal = searchView.Query;
            }

            return retVal;
        }

        /// <summary>
        /// A null query resubmits the text already in the view. Returns false only when the
        /// SearchView is missing.
        /// </summary>
        protected bool SetSearchQuery(string query = null, bool submit = true)
        {
            var retVal = false;

            var searchView = View.FindViewById<SearchView>(Resource.Id.SearchView_Search);
            if (searchView != null)
            {
                if (query == null)
                {
                    query = searchView.Query;
                }

                searchView.SetQuery(query, submit);

                retVal = true;
            }

            return retVal;
        }

        protected void ApplySearchFilter()
        {
            ApplySearchFilter(GetSearchQuery());
        }

        /// <summary>
        /// Null or blank text shows every plate, because PerformFiltering treats a blank constraint
        /// as no filter. Android runs the filtering off the UI thread and publishes the results
        /// back on it.
        /// </summary>
        protected void ApplySearchFilter(string filterText)
        {
            var oListView = View.FindViewById<ListView>(Resource.Id.ListView_Plates);
            if (oListView != null)
            {
                if (oListView.Adapter is BrowsePlatesListAdapter browsePlatesListAdapter)
                {
                    browsePlatesListAdapter?.Filter?.InvokeFilter(filterText);
                }
            }
        }

        /// <summary>
        /// Always reloads from the host and always returns true.
        /// </summary>
        protected async Task<bool> Refresh()
        {
            await PopulateList(refreshFromHost: true);

            return true;
        }

        protected override bool HasActionBarMenu()
        {
            return true;
        }

        protected override int GetActionBarMenu()
        {
            return Resource.Menu.ranger_pp_lotdetail_browseplates_browse_fragment_menu;
        }

        /// <summary>
        /// The Add item asks for always-on precise location permission and opens the add activity
        /// only if it is granted. Refresh reloads from the host. Any other item returns false so
        /// other handlers can process it.
        /// </summary>
        protected override bool HandleActionBarMenu(IMenuItem oItem)
        {
            var handled = false;

            if (oItem.ItemId == Resource.Id.AddMenuItem)
            {
                MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    if (Activity is BaseFragmentActivity oFragActivity)
                    {
                        var oPrompt = new global::Shared.Legacy.Merged.Droid.Services.PermissionManager.PermissionPrompt();
                        oPrompt.Title = Resources.GetString(Resource.String.ranger_pp_permissions_background_locationaccess_prompt_title);
                        oPrompt.Message = Resources.GetString(Resource.String.ranger_pp_permissions_background_locationaccess_prompt_msg, Resources.GetString(Resource.String.app_name));
                        oPrompt.PositiveButton = Resources.GetString(Resource.String.ranger_pp_permissions_background_locationaccess_prompt_positivebutton);

                        if (await oFragActivity.VerifyLocationAlwaysPrecisePermission(oPrompt))
                        {
                            this.Activity.StartActivity(GetAddActivity());
                        }
                    }
                });

                handled = true;
            }
            else if (oItem.ItemId == Resource.Id.RefreshMenuItem)
            {
                Activity.RunOnUiThread(async () =>
                {
                    await Refresh();
                });

                handled = true;
            }

            return handled;
        }

        /// <summary>
        /// Virtual so subclasses can open a different add screen.
        /// </summary>
        protected virtual Type GetAddActivity()
        {
            return typeof(RangerViolationAddActivity);
        }

        public class BrowsePlatesListAdapter : BaseListCollectionAdapter<LicensePlate>, IFilterable
        {
            public Filter Filter { get; set; }
            /// <summary>
            /// Null when Filter is not a LicensePlateFilter.
            /// </summary>
            public LicensePlateFilter FilterAsSearchFilter
            {
                get
                {
                    return Filter as LicensePlateFilter;
                }
            }

            public BrowsePlatesListAdapter() : base()
            {

            }

            /// <summary>
            /// Every row uses the same layout, so its resource ID serves as the one view type.
            /// </summary>
            public override int GetItemViewType(int position)
            {
                return Resource.Layout.ranger_pp_lotdetail_browseplates_browse_fragment_platelistitem;
            }

            #region Populate View

            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                //You could use the oView to reference newly inflated layout items, or to set things what you need 

                //An item from the DB
                var itemObj = this[iPosition];
                if (itemObj != null)
                {
                    var textViewPlateNumber = oView.FindViewById<TextView>(Resource.Id.ProgressTextView_ListTitle);
                    if (textViewPlateNumber != null)
                    {
                        // The license is highlighted with the current search text, and the state
                        // is added in parentheses, for example "ABC123 (CA)".
                        var filterText = FilterAsSearchFilter.CurrentFilter;
                        var highlightedLicense = itemObj.License.BuildHighlightString(filterText);
                        var licenseState = new SpannableString($" ({itemObj.LicenseState})");
                        var result = highlightedLicense?.AppendSpans(licenseState);
                        textViewPlateNumber.TextFormatted = result;
                    }

                    textViewPlateNumber = oView.FindViewById<TextView>(Resource.Id.ProgressTextView_ListSupportText);
                    if (textViewPlateNumber != null)
                    {
                        // Lists the flags that are set. Both set gives "Guest, Paid"; neither
                        // gives an empty line.
                        List<string> infoStrings = new List<string> { };
                        if (itemObj.GuestFlag)
                        {
                            infoStrings.Add("Guest");
                        }

                        if (itemObj.PaidFlag)
                        {
                            infoStrings.Add("Paid");
                        }

                        textViewPlateNumber.Text = infoStrings.JoinSafe(", ") ?? "";
                    }
                }

                return oView;
            }

            #endregion Populate View
        }

        public class LicensePlateFilter : Filter
        {
            public BrowsePlatesListAdapter BrowsePlatesListAdapter { get; set; }

            public List<LicensePlate> UnfilteredLicensePlates { get; set; }
            protected List<LicensePlate> FilteredLicensePlates { get; set; }

            /// <summary>
            /// Starts empty so rows can be drawn before any filtering has run.
            /// </summary>
            public string CurrentFilter { get; set; } = "";

            /// <summary>
            /// The match is a case-insensitive substring test on License, so "bc" matches "ABC123".
            /// The results travel to PublishResults through FilteredLicensePlates rather than the
            /// returned FilterResults, which is always empty. Nothing is filtered when no adapter
            /// is attached.
            /// </summary>
            protected override Filter.FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var constraintAsString = constraint?.ToString() ?? "";

                if (this.BrowsePlatesListAdapter != null)
                {
                    if (string.IsNullOrWhiteSpace(constraintAsString))
                    {
                        this.FilteredLicensePlates = UnfilteredLicensePlates.ToList();
                    }
                    else
                    {
                        this.FilteredLicensePlates = UnfilteredLicensePlates.Where(o => o.License.ToLower().Contains(constraintAsString.ToLower())).ToList();
                    }

                    CurrentFilter = constraintAsString;

                    var unfilteredcount = UnfilteredLicensePlates.Count;
                    var filteredcount = FilteredLicensePlates.Count;
                }

                return new Filter.FilterResults();
            }

            /// <summary>
            /// Replaces the adapter's rows with the latest matches and redraws the list.
            /// </summary>
            protected override void PublishResults(Java.Lang.ICharSequence constraint, Filter.FilterResults results)
            {
                this.BrowsePlatesListAdapter.AdapterData.Clear();
                this.BrowsePlatesListAdapter.AdapterData.AddRange(this.FilteredLicensePlates);
                this.BrowsePlatesListAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Used to implement query text change listener for the SearchView control
        /// </summary>
        protected class SearchQueryTextListener : Java.Lang.Object, SearchView.IOnQueryTextListener
        {
            /// <summary>
            /// Called with the new text on every change. Only the change callback is wired up in
            /// this fragment.
            /// </summary>
            public Action<string> QueryTextChangeCallback { get; set; }
            public Action<string> QueryTextSubmitCallback { get; set; }

            public SearchQueryTextListener() : base()
            {
                //Do nothing
            }

            public SearchQueryTextListener(Action<string> queryTextChangeCallback = null, Action<string> queryTextSubmitCallback = null) : this()
            {
                QueryTextChangeCallback = queryTextChangeCallback;
                QueryTextSubmitCallback = queryTextSubmitCallback;
            }

            /// <summary>
            /// Returning false lets the SearchView carry on with its own handling.
            /// </summary>
            public bool OnQueryTextChange(string newText)
            {
                QueryTextChangeCallback?.Invoke(newText);

                return false;//Return true to figure out if it is 100% handled
            }

            public bool OnQueryTextSubmit(string query)
            {
                QueryTextSubmitCallback?.Invoke(query);

                return false;//Return true to figure out if it is 100% handled
            }
        }
    }
}
