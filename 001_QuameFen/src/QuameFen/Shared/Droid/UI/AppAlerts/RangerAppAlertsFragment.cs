/*
 * Shows the app alerts as a list, with a progress overlay while loading and an action bar refresh
 * button. UfPrepareForm inflates the layout, and UfInitializeForm registers the list and the
 * overlay with the view coordinator and attaches a tap handler. UfPopulateForm loads the data the
 * first time only; later loads come from the refresh menu item. Refresh shows the overlay, reads
 * the alerts from AppAlertModel, binds a new adapter and shows the list again. The nested adapter
 * fills each row's title, message and trailing text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.Shared.Core;
using QuameFen.Shared.Core.Database.Common.AppAlerts;
using QuameFen.Shared.Core.Models.AppAlerts;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.Common;

namespace QuameFen.Shared.Droid.UI.AppAlerts
{
    /// <summary>
    ///  Fragment: App Alerts Screen
    ///    This fragment represents the App Alert List in the main navigation.
    /// </summary>
    public class RangerAppAlertsFragment : BaseFragment
    {
        #region Construction
        /// <summary>
        ///   CONSTRUCTOR.
        /// </summary>
        public RangerAppAlertsFragment()
        {
            Logger.Trace("[RangerAppAlertsFragment:RangerAppAlertsFragment]");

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
        /// 
        protected List<AppAlert> AppAlertList { get; set; }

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
            Logger.Trace("[RangerAppAlertsFragment:UfPrepareForm]");

            // Inflate View
            return oInflater.Inflate(Resource.Layout.content_patrols_list, oContainer, false);
        }

        /// <summary>
        ///   INITIALIZE the Fragment
        /// </summary>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerAppAlertsFragment:UfInitializeForm]");

            // List view to hook
            ListView oListView;

            // *** CONFIGURE ACTIVITY INDICATOR ***
            var activityIndicatorBuilder = new RangerActivityIndicatorBuilder(View);
            // The chained setters set the overlay labels on the view found under this fragment;
            // the builder they return is discarded.
            _ = activityIndicatorBuilder.SetTopLabel("Loading").SetBottomLabel("Please Wait...");

            // *** CONFIGURE VIEW COORDINATOR ***

            // Set navigation view (actvity as needed)
            ViewCoordinator.PlatformNavigation = new AndroidNavigation
            {
                Activity = (BaseFragmentActivity)Activity
            };

            // Add to coordination
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = View.FindViewById<ListView>(Resource.Id.ListVwPatrols) }, true));
            // The list and the progress overlay become the Content and Activity groups, and
            // ShowGroup switches between these two for the rest of the fragment's life.
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = View.FindViewById<LinearLayout>(Resource.Id.progress_overlay) }));

            // Show the content
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            // *** HANDLE LIST VIEW SELECTION ***
            try
            {
                // Retreive list view to hook
                oListView = View.FindViewById<ListView>(Resource.Id.ListVwPatrols);

                // HANDLE CLICK
                oListView.ItemClick += async (sender, e) =>
                {
                    // A tap that comes too soon after an earlier one on the same list is ignored;
                    // an accepted tap only logs its position.
                    if (!EventLimiter.IsEventTooSoon(oListView))
                    {
                        Logger.Trace("[Patrols.ListFragment:UfInitializeForm:ItemClick] Position=" + e.Position.ToString());
                    }
                };
            }
            catch (Exception oException)
            {
                // A failure while finding the list or attaching the handler is logged and
                // swallowed, so initialization still completes, only without tap handling.
                Logger.Trace("[RangerAppAlertsFragment:UfInitializeForm] EXCEPTION E=" + oException.ToString());
            }
        }

        public async override Task UfPopulateForm()
        {
            Logger.Trace("[RangerAppAlertsFragment:UfPopulateForm]");

            // The flag is set only after Refresh finishes. If the load throws, it stays false and
            // the next populate call tries again, while later successful calls skip the reload.
            if(!InitiallyPopulated)
            {
                await Refresh();

                InitiallyPopulated = true;
            }
            return;
        }

        #region Private Functions

        /// <summary>
        ///   Populates App Alerts. 
        /// </summary>
        /// <returns>TRUE if completed with no errors; else FALSE on error</returns>
        protected async Task<bool> Refresh()
        {
            Logger.Trace("[RangerAppAlertsFragment:Refresh]");

            // SHOW THE LOADING
            ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

            // DELAY TO HIT THE DB A LITTLE
            await Task.Delay(500);

            // The whole list is replaced on every refresh, and the adapter below is rebuilt around
            // the new instance rather than updated in place.
            AppAlertList = await new AppAlertModel().GetAppAlerts();

            // HOOKUP ADAPTER
            ListView oListView = View.FindViewById<ListView>(Resource.Id.ListVwPatrols);

            // JUST TO BE SAFE
            oListView?.SetAdapter(new AppAlertListAdapter
            {
                AdapterData = AppAlertList,
                AdapterContext = Activity
            });

            // *** UI FLOW 3: SHOW CONTENT ***
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            // Every run that completes returns true; a failing load reaches the awaiting caller as
            // an exception. Both callers here ignore the value.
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
            // The refresh item that HandleActionBarMenu checks for comes from this menu resource.
            return Resource.Menu.menu_refreshbutton;
        }

        /// <summary>
        ///   HANDLE MENU SELECTION
        /// </summary>
        protected override bool HandleActionBarMenu(IMenuItem oItem)
        {
            bool bHandled = false;

            Logger.Trace("[RangerAppAlertsFragment:HandleActionBarMenu]");

            // ACTION: REFRESH BUTTON
            if (oItem.ItemId == Resource.Id.action_refresh)
            {
                // REFRESHS DATA
                Activity.RunOnUiThread(async () =>
                {
                    // The async lambda lets this handler return before the reload finishes, and
                    // the view updates inside Refresh run on the UI thread.
                    await Refresh();
                });
                bHandled = true;
            }
            // Any item other than refresh is reported as unhandled.
            return bHandled;
        }
        #endregion

        #endregion
        #region Adapter
        /// <summary>
        ///    Android ListView Adapter
        /// </summary>
        protected class AppAlertListAdapter : BririDex.Shared.Droid.UI.Lists.BaseListCollectionAdapter<AppAlert>
        {
            public override int GetItemViewType(int position)
            {
                // The row layout id doubles as the view type, so every row reports the same single
                // type.
                return Resource.Layout.content_patrols_item_row;
            }

            /// <summary>
            /// Fills the row view it is passed from the item at iPosition and returns that same
            /// view.
            /// </summary>
            public override Android.Views.View PopulateView(int iPosition, Android.Views.View oView, Android.Views.ViewGroup parent)
            {

                Logger.Trace("[RangerAppAlertsFragment:AppEventListAdapter:PopulateView] iPosition=" + iPosition.ToString());

                AppAlert oItem = this[iPosition];

                // For a null item, the row is returned with its text views left unchanged.
                if (oItem != null)
                {
                    Logger.Trace("[RangerAppAlertsFragment:AppEventListAdapter:PopulateView] oItem=" + oItem);

                    // TITLE
                    var textViewMainLabel = oView.FindViewById<TextView>(Resource.Id.txtPatrolStartTime);
                    // Each label is set only if the row layout has that id. The row layout is
                    // shared with the patrol list, so the ids carry patrol names.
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

                    // TRAILING TEXT
                    var textViewTailLabel = oView.FindViewById<TextView>(Resource.Id.textViewTailLabel);
                    if (textViewTailLabel != null)
                    {
                        // The date part prints an abbreviated weekday, an abbreviated month, an
                        // unpadded day, a literal @, and 12-hour time with seconds and an AM/PM
                        // designator, using the current culture.
                        textViewTailLabel.Text = "ID #" + oItem.AppAlertInternalID.ToString() + " created " + oItem.CreatedDate.ToString("ddd, MMM d @ h:mm:ss tt");
                    }
                }

                Logger.Trace("[RangerAppAlertsFragment:AppEventListAdapter:PopulateView] Done");

                return oView;
            }
        }
        #endregion
    }
}
