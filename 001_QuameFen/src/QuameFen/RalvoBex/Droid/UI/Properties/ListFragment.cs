/*
 * Shows the list of properties. The fragment inflates its layout and registers a content view
 * group and an activity-indicator view group with a ViewCoordinator. When populated, it shows the
 * indicator for two seconds, switches back to content, loads properties from PropertyModel and
 * binds them to a ListView through PropertyListAdapter, which fills each row's name and
 * corporation text. UfInitializeForm has to run before UfPopulateForm, because populate switches
 * between the groups that initialize registers.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Messaging;
using BririDex.Shared.Core.Messaging.Model;
using BririDex.Shared.Core.UI.ViewCoordination;
using Android.Text;
using Android.Telephony;
using Android.Views.InputMethods;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.Integration;
using BririDex.Shared.Droid.UI.Common.Anim;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.RalvoBex.Droid.UI.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Account;
using QuameFen.Shared.Core.Models.RalvoBex.Common;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Properties;
using QuameFen.Shared.Droid.UI.Common;

namespace QuameFen.RalvoBex.Droid.UI.Properties
{
    public class ListFragment : BaseFragment
    {
        // Lists, etc.
        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }

        public ListFragment() : base()
        {
            Logger.Trace("[Properties.ListFragment:ListFragment]");
            // Created in the constructor so that it exists before UfInitializeForm registers
            // groups on it.
            this.ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
        }
        
        public class PropertyListAdapter : BaseListCollectionAdapter<Property>
        {
            /// <summary>
            /// Returns the row layout's resource id as the view type, so every row reports the same
            /// type.
            /// </summary>
            public override int GetItemViewType(int position)
            {
                return Resource.Layout.app_screen_properties_list_item;
            }

            /// <summary>
            /// Fills the passed-in row view and returns that same view. For a null item the view is
            /// returned unchanged, with whatever text it already had.
            /// </summary>
            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                Logger.Trace("[Patrols.ListFragment:PatrolListAdapter:PopulateView] iPosition=" + iPosition.ToString());

                // Get the appropriate item from the list
                var oItem = this[iPosition];
                
                
                if (oItem != null)
                {
                    Logger.Trace("[Patrols.ListFragment:PatrolListAdapter:PopulateView] oItem=" + oItem);

                    // Each text view is set only if it is found in the row layout.
                    var oPropertyNameTextView = oView.FindViewById<TextView>(Resource.Id.Properties_ListItem_Name_TextView);
                    if (oPropertyNameTextView != null)
                    {
                        oPropertyNameTextView.Text = oItem.Name.ForceString();
                    }

                    var oCorpNameTextView = oView.FindViewById<TextView>(Resource.Id.Properties_ListItem_CorpName_TextView);
                    if (oCorpNameTextView != null)
                    {
                        oCorpNameTextView.Text = oItem.CorporationName.ForceString();
                    }
                }

                Logger.Trace("[Patrols.ListFragment:PatrolListAdapter:PopulateView] Done");

                // Send back
                return oView;
            }

        }
        
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[Properties.ListFragment:UfPrepareForm]");
            
            return oInflater.Inflate(Resource.Layout.app_screen_properties_list_fragment, oContainer, false);
        }


        /// <summary>
        /// Needs this.View, so it has to run after UfPrepareForm's inflated layout has become the
        /// fragment's view.
        /// </summary>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[Properties.ListFragment:UfInitializeForm]");

            // Initialize the activity indicator
            new RangerActivityIndicatorBuilder(this.View).SetTopLabel("Loading").SetBottomLabel("Please Wait...");
            
            // Set up the view coordinator
            this.ViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = (BaseFragmentActivity)this.Activity };
            // The content and activity groups are the two groups that ShowGroup later switches
            // between.
            this.ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = this.View.FindViewById(Resource.Id.Properties_ListContent_LinearLayout) }, true));
            this.ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = this.View.FindViewById(Resource.Id.Common_ScreenActivity_LinearLayout) }, false));
            
            // Show content
            this.ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[Properties.ListFragment:UfPopulateForm]");

            // Show activity
            this.ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
            // A fixed two-second wait before loading starts. Content is shown again before
            // GetProperties completes, so the old or empty list stays visible until the new
            // adapter is set.
            await Task.Delay(2000);
            
            
            // Show content
            this.ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            var oModel = new Shared.Core.Models.RalvoBex.Properties.PropertyModel();
            var properties = await oModel.GetProperties();


            // If the layout lacks this ListView, the properties are fetched but never shown.
            var oPropertyListView = View.FindViewById<ListView>(Resource.Id.Properties_List_ListView);
            if (oPropertyListView != null)
            {
                // A new adapter is created on each populate, replacing the previous one and its
                // data.
                oPropertyListView.Adapter = new PropertyListAdapter { AdapterData = properties, AdapterContext = this.Activity };
            }
        }
    }
}
