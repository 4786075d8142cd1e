/*
 * Shows the user's lots as a tappable list and reloads it on demand. UfInitializeForm registers
 * two view groups (the list and a loading layout) with the ViewCoordinator and wires the
 * sort-toggle button and row taps. UfPopulateForm shows the loading group and builds a new
 * MyLotsLotTransformation. It fills that transformation, feeds it the last known position, sorts
 * it by the stored sort order, and binds the result to the list. A row tap looks up that row's lot
 * in the same transformation, resolves its patrol and stores it as the selection before opening
 * CategoryActivity.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Utilities;
using QuameFen.Shared.Droid.UI.Common;
using RalvoBex.Legacy.Droid.UI.LotDetail;
using RalvoBex.Legacy.Droid.UI.Lots.Transformations;

namespace RalvoBex.Legacy.Droid.UI.Lots
{

	public class ListFragment : BaseFragment
	{
        /// <summary>
        /// Created in the constructor so it already exists when UfInitializeForm registers the view
        /// groups and sets the navigation.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }
        /// <summary>
        /// Replaced on every UfPopulateForm; the row-click handler reads whichever instance is
        /// current, which is also the one the adapter was bound to, so row positions line up with
        /// its summaries.
        /// </summary>
        protected MyLotsLotTransformation MyLotsLotTransformation { get; set; }

        public ListFragment()
		{
			Logger.Trace("[Lots.ListFragment:ListFragment]");

            this.ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();

		}

		/// <summary>
		/// Passing false returns the inflated layout without attaching it to the container;
		/// attaching is left to the caller.
		/// </summary>
		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[Lots.ListFragment:UfPrepareForm]");

			return oInflater.Inflate(Resource.Layout.Lots_ListFragment, oContainer, false);
		}

		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[Lots.ListFragment:UfInitializeForm]");

            RangerActivityIndicatorBuilder oIndicatorBuilder = new RangerActivityIndicatorBuilder(this.View);
            oIndicatorBuilder.SetTopLabel("Loading").SetBottomLabel("Please Wait...");

            ViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = (BaseFragmentActivity)Activity };
            // The list view and the loading layout each become a coordinated group, so ShowGroup
            // can switch between them by type.
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = this.View.FindViewById(Resource.Id.listView) }, true));
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = this.View.FindViewById(Resource.Id.layoutActivity) }, false));
            
            // Starts on the list group; UfPopulateForm swaps to the loading group while it works
            // and back when done.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
   
            // Setup the toggle button
            Button oButtonToggle = this.View.FindViewById<Button>(Resource.Id.buttonToggle);
            if (oButtonToggle != null)
            {
                oButtonToggle.Click += async (object sender, EventArgs e) =>
                {
                    // EventLimiter drops taps that arrive too soon after the last one on this
                    // button, so a double tap does not toggle twice.
                    if (!EventLimiter.IsEventTooSoon(oButtonToggle))
                    {
                        Logger.Trace("[Lots.ListFragment:UfInitializeForm:UfInitializeForm:Click] Toggle Clicked!");

                        PatrolModel oPatrolModel = new PatrolModel();
                        // The new order is stored through PatrolModel and then the whole form is
                        // rebuilt, so both the list order and the button label reflect it.
                        await oPatrolModel.TogglePatrolListSortOrder();

                        await this.UfPopulateForm();
                    }
                };
            }

            // Setup the list item selection
            try
            {
                ListView oListView = this.View.FindViewById<ListView>(Resource.Id.listView);
                oListView.ItemClick += async (object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    if (!EventLimiter.IsEventTooSoon(oListView))
                    {
                        Logger.Trace("[Lots.ListFragment:UfInitializeForm:ItemClick] Position=" + e.Position.ToString());

                        Patrol oSelectedPatrol = null;
                        try
                        {
                            // The tap position indexes the same summary list the adapter shows. A
                            // null summary makes oLot null and the next line throws; the catch
                            // logs it and oSelectedPatrol stays null. An out-of-range position
                            // ends the same way.
                            Lot oLot = MyLotsLotTransformation.ProximityViolationSummaries[e.Position]?.Item;
                            oSelectedPatrol = MyLotsLotTransformation.GetPatrol(oLot.CompanyLotID);
                        }
                        catch
                        {
                            Logger.Trace("[Lots.ListFragment:UfInitializeForm:ItemClick] EXCEPTION E=" + e.ToString());
                        }

                        if (oSelectedPatrol != null)
                        {
                            Logger.Trace("[Lots.ListFragment:UfInitializeForm:ItemClick] oSelectedPatrol=" + oSelectedPatrol.ToString());

                            PatrolModel oPatrolModel = new PatrolModel();
                            // CategoryActivity opens only when storing the selection reports
                            // success; otherwise the tap has no further effect.
                            if (await oPatrolModel.SetSelectedPatrolAndLot(oSelectedPatrol))
                            {
                                this.Activity.StartActivity(typeof(CategoryActivity));
                            }
                        }
                    }
                };
            }
            catch (Exception oException)
            {
                Logger.Trace("[ListCheckFragment:UfInitializeForm] EXCEPTION E=" + oException.ToString());
            }

        }

        /// <summary>
        /// Each call builds a new transformation from scratch rather than updating the old one. The
        /// position is passed in before Sort, so an ordering that depends on location sees the
        /// current one.
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[Lots.ListFragment:UfPopulateForm]");
            ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

            PatrolModel oPatrolModel = new PatrolModel();
            var oPatrolListSortOrder = await oPatrolModel.GetPatrolListSortOrder();

            MyLotsLotTransformation = new MyLotsLotTransformation();
            await MyLotsLotTransformation.Populate();

            var oGeolocationPosition = GetCurrentPosition();
            await MyLotsLotTransformation.UpdateCurrentLocation(oGeolocationPosition);
            await MyLotsLotTransformation.Sort(oPatrolListSortOrder);

            ListView oListView = this.View.FindViewById<ListView>(Resource.Id.listView);
            if (oListView != null)
            {
                // The adapter gets the transformation and the summary list; the click handler
                // reads from that same list.
                oListView.Adapter = new ListFragment.PatrolListAdapter(MyLotsLotTransformation) { AdapterData = MyLotsLotTransformation.ProximityViolationSummaries, AdapterContext = Activity };
            }
            
            Button oToggleButton = this.View.FindViewById<Button>(Resource.Id.buttonToggle);
            if (oToggleButton != null)
            {
                string sSortOrderLabel = null;
                // The label is the sort order's Description attribute when it has a non-empty one,
                // otherwise the value's name. For example, a description of "Nearest" gives
                // "SHOWING NEAREST".
                var oSortOrderAttribute = oPatrolListSortOrder.GetAttribute<DescriptionAttribute>();
                if (oSortOrderAttribute != null && !string.IsNullOrEmpty(oSortOrderAttribute.Description))
                {
                    sSortOrderLabel = oSortOrderAttribute.Description;
                }
                else
                {
                    sSortOrderLabel = oPatrolListSortOrder.ToString();
                }
                oToggleButton.Text = $"SHOWING {sSortOrderLabel?.ToUpper()}";
            }

            // The stored selection is cleared each time the list is shown, so only a fresh row tap
            // sets one again.
            await oPatrolModel.ClearSelectedPatrolAndLot(); // Clear selections

            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
        }
  
        /// <summary>
        /// Resolves the geolocation manager from the TinyIoC container and returns its last known
        /// position. It returns null when no manager comes back, and that null is passed on to
        /// UpdateCurrentLocation.
        /// </summary>
        private IGeolocationPosition GetCurrentPosition()
        {
            IGeolocationPosition oGeolocationPosition = null;
            IGeolocationManager oGeolocationManager = TinyIoC.TinyIoCContainer.Current.Resolve<IGeolocationManager>();
            if (oGeolocationManager != null)
            {
                oGeolocationPosition = oGeolocationManager.LastPosition;
            }
            Logger.Trace("[Lots.ListFragment:PatrolListAdapter:PopulateView] geolocationPosition=" + oGeolocationPosition.ToDebugJson());
            return oGeolocationPosition;
        }

		protected override bool HasActionBarMenu() => true;

          protected override int GetActionBarMenu() => Resource.Menu.lotfinder_action_menu;

          /// <summary>
          /// Only the assign-nearby item is handled, by opening LotAddNearbyListActivity; any other
          /// item returns false.
          /// </summary>
          protected override bool HandleActionBarMenu(IMenuItem oItem)
          {
               bool bHandled = false;

               Logger.Trace($"[Lots.ListFragment:HandleActionBarMenu] ItemId={oItem?.ItemId} New={Resource.Id.actionNewLot}");

               if (oItem.ItemId == Resource.Id.actionAssignNearbyLots)
               {
                    Logger.Trace($"[Lots.ListFragment:HandleActionBarMenu] Assign Nearby Lots");
                    this.Activity.StartActivity(typeof(LotAddNearbyListActivity));
                    bHandled = true;
               }

               return bHandled;
          }

        /// <summary>
        /// Binds each ProximityViolationSummary to one row, using the Lots_ListFragmentItem layout
        /// for every position.
        /// </summary>
        protected class PatrolListAdapter : BaseListCollectionAdapter<ProximityViolationSummary>
        {
            private LotTransformation AdapterLotTransformation { get; set; }

            public PatrolListAdapter(LotTransformation oLotTransformation)
            {
                AdapterLotTransformation = oLotTransformation;
            }

            /// <summary>
            /// Every row reports the same layout id, so all rows are one view type.
            /// </summary>
            public override int GetItemViewType(int position) => Resource.Layout.Lots_ListFragmentItem;

            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                Logger.Trace($"[Lots.ListFragment:PatrolListAdapter:PopulateView] iPosition={iPosition}");

                // A null summary leaves the row view untouched and returns it as is.
                ProximityViolationSummary oItem = this[iPosition];
                if (oItem != null)
                {
                    Logger.Trace($"[Lots.ListFragment:PatrolListAdapter:PopulateView] oItem={oItem}");

                    RelativeLayout oLayoutRow = oView.FindViewById<RelativeLayout>(Resource.Id.layoutLotRow);
                    if (oLayoutRow != null)
                    {
                        // Rows with at least one tow-now violation get the highlight background.
                        // All others are set transparent explicitly so a row view that was
                        // highlighted before does not keep it.
                        if (oItem.TowNowCount > 0)
                        {
                            oLayoutRow.SetBackgroundResource(Resource.Color.tow_now_background);
                        }
                        else
                        {
                            oLayoutRow.SetBackgroundColor(Color.Transparent);
                        }
                    }

                    TextView oTextView = oView.FindViewById<TextView>(Resource.Id.textViewLotName);
                    if (oTextView != null)
                    {
                        oTextView.Text = StringUtilities.ForceString(oItem.Item.Name);
                    }

                    oTextView = oView.FindViewById<TextView>(Resource.Id.textViewPropertyName);
                    if (oTextView != null)
                    {
                        oTextView.Text = StringUtilities.ForceString(oItem.Item.PropertyName);
                    }

                    oTextView = oView.FindViewById<TextView>(Resource.Id.textViewDistance);
                    if (oTextView != null)
                    {
                        // Falls back to the text "Distance Unknown" when the helper cannot produce
                        // a distance.
                        oTextView.Text = ProximityUtilities.DistanceHumanized(oItem.DistanceInMeters, oItem.Timestamp, "Distance Unknown");
                    }

                    oTextView = oView.FindViewById<TextView>(Resource.Id.textViewViolations);
                    if (oTextView != null)
                    {
                        string sViolationLabel;
                        // Only a count of exactly 1 uses the singular label; 0 uses the plural.
                        if (oItem.ViolationCount == 1)
                        {
                            sViolationLabel = AdapterContext.GetString(Resource.String.label_violation_singular);
                        }
                        else
                        {
                            sViolationLabel = AdapterContext.GetString(Resource.String.label_violation_plural);
                        }

                        string sTowNowLabel = "";
                        if (oItem.TowNowCount > 0)
                        {
                            sTowNowLabel = "(" + oItem.TowNowCount.ToString() + " " + AdapterContext.GetString(Resource.String.label_tow_now) + ")";
                        }

                        // With ViolationCount 3 and TowNowCount 2 this gives "3 <plural label> (2
                        // <tow-now label>)". With no tow-now violations the text ends in a
                        // trailing space.
                        oTextView.Text = oItem.ViolationCount.ToString() + " " + sViolationLabel + " " + sTowNowLabel;
                    }
                }

                Logger.Trace("[Lots.ListFragment:PatrolListAdapter:PopulateView] Done");
                return oView;
            }
        }
     }
}
