/*
 * Shows the patrols as a list of violation summaries and opens the lot detail screen for the
 * tapped row. UfInitializeForm registers the list and a loading indicator with a ViewCoordinator
 * and hooks the item click. UfPopulateForm shows the indicator and loads the patrols and their
 * summaries through the models. It then sorts the summaries, binds them to PatrolListAdapter and
 * clears any earlier patrol and lot selection. ViolationSummaries is shared state: the adapter
 * shows that list, and the click handler maps a row position back to its patrol through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI.Lists;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI;
using QuameFen.Shared.Droid.UI.Common;

namespace RalvoBex.Legacy.Droid.UI.Patrols
{
    public class ListFragment : BaseFragment
    {
        /// <summary>
        /// Switches between the list (Content) and the loading indicator (Activity); it is created
        /// in the constructor, so it is set before UfInitializeForm registers the groups.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }
        /// <summary>
        /// The rows bound to the adapter, in display order; null until UfPopulateForm assigns it,
        /// and null afterwards too if the model returns null.
        /// </summary>
        protected List<ViolationSummary<Patrol>> ViolationSummaries { get; set; }

        public ListFragment() : base()
        {
            Logger.Trace("[Patrols.ListFragment:ListFragment]");

            this.ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
        }
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[Patrols.ListFragment:UfPrepareForm]");
            // attachToRoot is false, so the fragment host, not the inflater, adds the view to the
            // container.
            return oInflater.Inflate(Resource.Layout.ranger_pp_patrols_list_fragment, oContainer, false);
        }
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[Patrols.ListFragment:UfInitializeForm]");

            // Fills in the top and bottom labels of the loading indicator inside this fragment's
            // view.
            RangerActivityIndicatorBuilder oRangerActivityIndicatorBuilder = new RangerActivityIndicatorBuilder(this.View);
            oRangerActivityIndicatorBuilder.SetTopLabel("Loading");
            oRangerActivityIndicatorBuilder.SetBottomLabel("Please Wait...");

            this.ViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)this.Activity };
            // Both groups go to one coordinator, so each ShowGroup call can switch between the
            // list and the indicator.
            this.ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView() { View = this.View.FindViewById(Resource.Id.ncpp_patrols_list_fragment_listview) }, true));
            this.ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView() { View = this.View.FindViewById(Resource.Id.ranger_pp_patrols_list_fragment_include_activity) }, false));

            // Starts on the list; UfPopulateForm switches to the indicator while loading.
            this.ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            //Event coordination
            try
            {
                // The try covers only finding the list view and subscribing; because the handler
                // is async, an exception thrown after its await is not caught here.
                var oListView = this.View.FindViewById<ListView>(Resource.Id.ncpp_patrols_list_fragment_listview);
                oListView.ItemClick += async (sender, e) =>
                {
                    // Clicks that EventLimiter reports as too soon for this list view are dropped
                    // and have no other effect.
                    if (!EventLimiter.IsEventTooSoon(oListView))
                    {
                        Logger.Trace("[Patrols.ListFragment:UfInitializeForm:ItemClick] Position=" + e.Position.ToString());
                        Patrol oPatrol = null;
                        // Indexing throws if ViolationSummaries is still null or the position is
                        // out of range; the catch only logs and leaves oPatrol null, so the click
                        // does nothing.
                        try
                        {
                            oPatrol = this.ViolationSummaries[e.Position]?.Item;
                        }
                        catch
                        {
                            Logger.Trace("[Patrols.ListFragment:UfInitializeForm:ItemClick] EXCEPTION E=" + e.ToString());
                        }
                        if (oPatrol != null)
                        {
                            Logger.Trace("[Patrols.ListFragment:UfInitializeForm:ItemClick] oSelectedPatrol=" + oPatrol);

                            PatrolModel oPatrolModel = new PatrolModel();
                            // The lot detail screen opens only if the model reports that storing
                            // the selection succeeded; on false the click is ignored without
                            // notice.
                            bool bSuccess = await oPatrolModel.SetSelectedPatrolAndLot(oPatrol);
                            if (bSuccess)
                            {
                                Activity.StartActivity(typeof(LotDetail.CategoryActivity));
                            }
                        }
                    }

                };
            }
            catch (Exception E)
            {
                Logger.Trace("[ListCheckFragment:UfInitializeForm] EXCEPTION E=" + E.ToString());
            }

        }
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[Patrols.ListFragment:UfPopulateForm]");

            this.ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

            PatrolModel oPatrolModel = new PatrolModel();
            // The summaries are built from this patrol list, and each row reaches its patrol
            // through Item.
            List<Patrol> oPatrols = await oPatrolModel.GetPatrols();

            var oViolationModel = new ViolationModel();
            var oViolations = await oViolationModel.GetViolationSummary(oPatrols);
            // A null or empty result skips sorting; a null result is stored as it is and handed to
            // the adapter.
            if (oViolations != null && oViolations.Count > 0)
            {
                // Rows with HasTowNow true come first, and within each group the earlier
                // ReceivedDate comes first. For example, A (no tow-now, received 8:00), B
                // (tow-now, 10:00) and C (tow-now, 9:00) display as C, B, A. ToList builds a new
                // list.
                oViolations = (from v in oViolations
                               orderby v.HasTowNow descending, v.Item.ReceivedDate ascending
                               select v).ToList();
            }
            // Assigned before the adapter is set, so a click on any bound row looks up the same
            // list the adapter shows.
            this.ViolationSummaries = oViolations;

            // If the list view is missing, binding is skipped, but the selection is still cleared
            // and the list group is still shown.
            ListView lvList = this.View.FindViewById<ListView>(Resource.Id.ncpp_patrols_list_fragment_listview);
            if (lvList != null)
            {
                lvList.Adapter = new PatrolListAdapter()
                {
                    AdapterData = this.ViolationSummaries,
                    AdapterContext = this.Activity
                };
            }

            // Clears the patrol and lot selection that an item click stores through
            // SetSelectedPatrolAndLot.
            await oPatrolModel.ClearSelectedPatrolAndLot();

            this.ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
        }

        /// <summary>
        /// Binds one ViolationSummary&lt;Patrol&gt; per row; UfPopulateForm sets AdapterData and
        /// AdapterContext, and AdapterContext supplies the localized words.
        /// </summary>
        protected class PatrolListAdapter : BaseListCollectionAdapter<ViolationSummary<Patrol>>
        {
            public override int GetItemViewType(int position)
            {
                return Resource.Layout.ranger_pp_patrols_list_fragment_item;
            }

            /// <summary>
            /// Fills the row passed in as oView and returns it; a null summary at the position
            /// leaves the row as it came in.
            /// </summary>
            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                Logger.Trace("[Patrols.ListFragment:PatrolListAdapter:PopulateView] iPosition=" + iPosition.ToString());

                ViolationSummary<Patrol> oPatrolViolationSummary = this[iPosition];
                if (oPatrolViolationSummary != null)
                {
                    Logger.Trace("[Patrols.ListFragment:PatrolListAdapter:PopulateView] oItem=" + oPatrolViolationSummary);

                    RelativeLayout rlMain = oView.FindViewById<RelativeLayout>(Resource.Id.ranger_pp_patrols_list_fragment_item_main);
                    if (rlMain != null)
                    {
                        // Both branches set the background, so a view passed in again for another
                        // row does not keep the tow-now look. The check uses TowNowCount, not the
                        // HasTowNow flag the sort uses.
                        if (oPatrolViolationSummary.TowNowCount > 0)
                        {
                            rlMain.SetBackgroundResource(Resource.Drawable.ranger_pp_tow_now_row_selector);
                        }
                        else
                        {
                            rlMain.SetBackgroundColor(Color.Transparent);
                        }
                    }

                    TextView lblLotName = oView.FindViewById<TextView>(Resource.Id.ranger_pp_patrols_list_fragment_item_lotname);
                    if (lblLotName != null)
                        lblLotName.Text = oPatrolViolationSummary.Item.LotName.ForceString();
                    TextView lblPropertyName = oView.FindViewById<TextView>(Resource.Id.ranger_pp_patrols_list_fragment_item_propertyname);
                    if (lblPropertyName != null)
                        lblPropertyName.Text = oPatrolViolationSummary.Item.PropertyName.ForceString();
                    TextView lblJobDescription = oView.FindViewById<TextView>(Resource.Id.ranger_pp_patrols_list_fragment_item_jobdescription);
                    if (lblJobDescription != null)
                    {
                        // A null or empty description collapses the label with Gone, so it takes
                        // no space in the row, and clears its text.
                        string sJobDescription = oPatrolViolationSummary.Item.JobDescription;
                        if (!string.IsNullOrEmpty(sJobDescription))
                        {
                            lblJobDescription.Visibility = ViewStates.Visible;
                            lblJobDescription.Text = sJobDescription;
                        }
                        else
                        {
                            lblJobDescription.Visibility = ViewStates.Gone;
                            lblJobDescription.Text = "";
                        }
                    }

                    TextView lblOpportunityCount = oView.FindViewById<TextView>(Resource.Id.ranger_pp_patrols_list_fragment_item_opportunitycount);
                    if (lblOpportunityCount != null)
                    {
                        string violationWord;
                        // Only a count of exactly 1 takes the singular word; 0 and 2 or more take
                        // the plural.
                        if (oPatrolViolationSummary.ViolationCount == 1)
                        {
                            violationWord = AdapterContext.GetString(Resource.String.ranger_pp_violations_violation);
                        }
                        else
                        {
                            violationWord = AdapterContext.GetString(Resource.String.ranger_pp_violations_violations);
                        }

                        string towNowMessage = "";
                        // The bracketed tow-now part is added only when TowNowCount is above zero.
                        if (oPatrolViolationSummary.TowNowCount > 0)
                        {
                            towNowMessage = "(" + oPatrolViolationSummary.TowNowCount.ToString() + " " + AdapterContext.GetString(Resource.String.ranger_pp_opportunities_on_tow_now_list) + ")";
                        }

                        // For example, ViolationCount 3 and TowNowCount 2 give "3 " + plural word
                        // + " (2 " + tow-now text + ")". ViolationCount 1 and TowNowCount 0 give
                        // "1 " + singular word + " ", which ends in a space because towNowMessage
                        // is empty.
                        lblOpportunityCount.Text = oPatrolViolationSummary.ViolationCount.ToString() + " " + violationWord + " " + towNowMessage;
                    }

                }

                Logger.Trace("[Patrols.ListFragment:PatrolListAdapter:PopulateView] Done");
                return oView;
            }

        }

    }
}
