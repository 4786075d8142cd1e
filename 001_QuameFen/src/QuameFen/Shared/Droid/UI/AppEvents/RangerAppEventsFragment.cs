/*
 * Shows the stored app events in a list, with a loading overlay while they load and a refresh
 * button to reload them. The constructor makes a view coordinator, and UfInitializeForm gives it
 * two groups, the list and the progress overlay, so each ShowGroup call shows one of them.
 * UfPopulateForm loads the events only the first time, tracked by InitiallyPopulated. After that,
 * only the refresh menu item reloads them, by running Refresh on the UI thread. Refresh shows the
 * overlay, queries AppEventModel, binds a new adapter over the results and shows the list again.
 * The adapter reuses the patrol list's row layout and writes each event's title, message and a
 * summary line into its labels.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Models.AppEvents;

namespace QuameFen.Shared.Droid.UI.AppEvents
{
    /// <summary>
    ///  Fragment: App Events Screen
    ///    This fragment represents the application event log (Advanced) in the main navigation.
    /// </summary>
    public class RangerAppEventsFragment : BaseFragment
    {
        #region Construction
        /// <summary>
        ///   CONSTRUCTOR.
        /// </summary>
        public RangerAppEventsFragment()
        {
            Logger.Trace("[RangerAppEventsFragment:RangerAppEventsFragment]");

            // Setup Coordination Code
            ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
        }
        #endregion

        #region Properties

        /// <summary>
        ///   Gets/Sets the View Coordinator
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }

        /// <summary>
        ///   DATA ADAPTER
        /// </summary>
        protected List<AppEvent> AppEventList { get; set; }

        /// <summary>
        ///   Flag used to track if fragment has been populated intially
        /// </summary>
        protected bool InitiallyPopulated { get; set; }
        #endregion

        #region BaseFragment Member Functions

        /// <summary>
        ///   PREPARE Fragment.
        /// </summary>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerAppEventsFragment:UfPrepareForm]");

            // Inflate View
            return oInflater.Inflate(Resource.Layout.content_patrols_list, oContainer, false);
        }

        /// <summary>
        ///   INITIALIZE the Fragment
        /// </summary>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerAppEventsFragment:UfInitializeForm]");

            // *** CONFIGURE ACTIVITY INDICATOR ***
            new RangerActivityIndicatorBuilder(View).SetTopLabel("Loading").SetBottomLabel("Please Wait...");

            // *** CONFIGURE VIEW COORDINATOR ***
            ViewCoordinator.PlatformNavigation = new AndroidNavigation
            {
                Activity = (BaseFragmentActivity)Activity
            };

            // The list and the overlay are looked up by their ids in the patrol list layout
            // inflated in UfPrepareForm, so this screen depends on that layout keeping these ids.
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = View.FindViewById<ListView>(Resource.Id.ListVwPatrols) }, true));
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = View.FindViewById<LinearLayout>(Resource.Id.progress_overlay) }));

            // Show the content
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
        }

        /// <summary>
        /// InitiallyPopulated is set only after the awaited Refresh returns, so if Refresh throws,
        /// the flag stays false and the next populate tries the load again.
        /// </summary>
        public async override Task UfPopulateForm()
        {
            Logger.Trace("[RangerAppEventsFragment:UfPopulateForm]");

            // Events load on the first populate; the refresh menu reloads them.
            if (!InitiallyPopulated)
            {
                await Refresh();
                InitiallyPopulated = true;
            }
        }

        #region Private Functions

        /// <summary>
        ///   Populates App Events, newest first.
        /// </summary>
        /// <returns>TRUE if completed with no errors; else FALSE on error</returns>
        protected async Task<bool> Refresh()
        {
            Logger.Trace("[RangerAppEventsFragment:Refresh]");

            // SHOW THE LOADING
            ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

            // Each refresh replaces AppEventList with the new result and binds a new adapter to
            // it, so rows never hold events from an earlier load.
            AppEventList = await new AppEventModel().GetAppEvents();

            // HOOKUP ADAPTER
            ListView oListView = View.FindViewById<ListView>(Resource.Id.ListVwPatrols);
            // If the list view is not found, no adapter is set, but the content group is still
            // shown and true is returned.
            oListView?.SetAdapter(new AppEventListAdapter
            {
                AdapterData = AppEventList,
                AdapterContext = Activity
            });

            // SHOW CONTENT
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            // Refresh returns true on every path that reaches this line; an exception from the
            // query leaves the method before this point.
            return true;
        }

        /// <summary>
        ///   INFLATE MENU
        /// </summary>
        protected override bool HasActionBarMenu()
        {
            return true;
        }

        /// <summary>
        ///   MENU: Returns RESOURCE.
        /// </summary>
        protected override int GetActionBarMenu()
        {
            // The menu has the refresh action that HandleActionBarMenu looks for.
            return Resource.Menu.menu_refreshbutton;
        }

        /// <summary>
        ///   HANDLE MENU SELECTION
        /// </summary>
        protected override bool HandleActionBarMenu(IMenuItem oItem)
        {
            bool bHandled = false;

            Logger.Trace("[RangerAppEventsFragment:HandleActionBarMenu]");

            // ACTION: REFRESH BUTTON
            if (oItem.ItemId == Resource.Id.action_refresh)
            {
                // The async lambda is posted without being awaited, so the item is reported as
                // handled before the reload finishes.
                Activity.RunOnUiThread(async () =>
                {
                    await Refresh();
                });
                bHandled = true;
            }
            return bHandled;
        }
        #endregion

        #endregion
        #region Adapter
        /// <summary>
        ///    Android ListView Adapter
        /// </summary>
        protected class AppEventListAdapter : BririDex.Shared.Droid.UI.Lists.BaseListCollectionAdapter<AppEvent>
        {
            /// <summary>
            /// Every row returns the same layout resource as its view type, so all rows share one
            /// layout.
            /// </summary>
            public override int GetItemViewType(int position)
            {
                return Resource.Layout.content_patrols_item_row;
            }

            /// <summary>
            /// Row labels missing from the layout are skipped. Title and message go through
            /// ForceString before they are shown.
            /// </summary>
            public override Android.Views.View PopulateView(int iPosition, Android.Views.View oView, Android.Views.ViewGroup parent)
            {
                AppEvent oItem = this[iPosition];

                if (oItem != null)
                {
                    // TITLE
                    var textViewMainLabel = oView.FindViewById<TextView>(Resource.Id.txtPatrolStartTime);
                    if (textViewMainLabel != null)
                    {
                        textViewMainLabel.Text = oItem.Title.ForceString();
                    }

                    // MESSAGE
                    var textViewSubLabel = oView.FindViewById<TextView>(Resource.Id.txtPatrolTowedToTime);
                    if (textViewSubLabel != null)
                    {
                        textViewSubLabel.Text = oItem.Message.ForceString();
                    }

                    // TRAILING TEXT: "ID #7 General/Informative created Tue, Mar 3 @ 2:05:09 PM"
                    var textViewTailLabel = oView.FindViewById<TextView>(Resource.Id.textViewTailLabel);
                    if (textViewTailLabel != null)
                    {
                        // The day and month names in this format come from the current culture, so
                        // the text changes with the device's language.
                        textViewTailLabel.Text = "ID #" + oItem.AppEventInternalID.ToString() + " " + oItem.Category.ToString() + "/" + oItem.Priority.ToString() + " created " + oItem.CreatedDate.ToString("ddd, MMM d @ h:mm:ss tt");
                    }
                }

                return oView;
            }
        }
        #endregion
    }
}
