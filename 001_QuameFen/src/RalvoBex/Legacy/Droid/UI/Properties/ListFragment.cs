/*
 * Shows the properties as a list. UfInitializeForm sets the loading indicator labels and registers
 * the Content and Activity view groups with a ViewCoordinator. UfPopulateForm shows the Activity
 * group for a fixed two seconds and switches back to Content. Only then does it load the
 * properties through PropertyModel and bind them to PropertyListAdapter, which writes each
 * property's name and corporation name into its row.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI.Lists;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Droid.UI.Common;
using RalvoBex.Legacy.Droid.UI.LotDetail;

namespace RalvoBex.Legacy.Droid.UI.Properties
{
    public class ListFragment : BaseFragment
    {
        /// <summary>
        /// Toggles between the groups registered in UfInitializeForm; it is created in the
        /// constructor, so it is set before that call.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }

        public ListFragment() : base()
        {
            Logger.Trace("[Properties.ListFragment:ListFragment]");
            this.ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
        }
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[Properties.ListFragment:UfPrepareForm]");
            return oInflater.Inflate(Resource.Layout.ranger_pp_properties_list_fragment, oContainer, false);
        }
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[Properties.ListFragment:UfInitializeForm]");

            RangerActivityIndicatorBuilder oRangerActivityIndicatorBuilder = new RangerActivityIndicatorBuilder(this.View);
            oRangerActivityIndicatorBuilder.SetTopLabel("Loading");
            oRangerActivityIndicatorBuilder.SetBottomLabel("Please Wait...");

            this.ViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)this.Activity };
            this.ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView() { View = this.View.FindViewById(Resource.Id.ncpp_patrols_list_fragment_listview) }, true));
            this.ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView() { View = this.View.FindViewById(Resource.Id.ranger_pp_patrols_list_fragment_include_activity) }, false));

            // Content is the group shown at start; Activity is shown only during the delay in
            // UfPopulateForm.
            this.ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
        }
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[Properties.ListFragment:UfPopulateForm]");

            this.ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
            // The delay runs before loading starts, so the indicator shows for two seconds
            // regardless of load time, and the properties load while Content is already visible.
            await Task.Delay(2000);
            this.ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            PropertyModel oPropertyModel = new PropertyModel();
            // The model's list is bound unsorted; a null list is handed to the adapter unchanged.
            List<Property> oPropertys = await oPropertyModel.GetProperties();
            ListView lvList = this.View.FindViewById<ListView>(Resource.Id.ncpp_properties_list_fragment_listview);
            // Without the list view, nothing is bound.
            if (lvList != null)
            {
                lvList.Adapter = new PropertyListAdapter()
                {
                    AdapterData = oPropertys,
                    AdapterContext = this.Activity
                };
            }
        }

        /// <summary>
        /// Binds one Property per row; AdapterContext is the hosting activity.
        /// </summary>
        public class PropertyListAdapter : BaseListCollectionAdapter<Property>
        {
            public override int GetItemViewType(int position)
            {
                return Resource.Layout.ranger_pp_properties_list_fragment_item;
            }

            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {

                Logger.Trace("[Patrols.ListFragment:PatrolListAdapter:PopulateView] iPosition=" + iPosition.ToString());

                Property oProperty = this[iPosition];

                // A null entry leaves the row view as it was passed in.
                if (oProperty != null)
                {
                    Logger.Trace("[Patrols.ListFragment:PatrolListAdapter:PopulateView] oItem=" + oProperty);

                    TextView lblPropertyName = oView.FindViewById<TextView>(Resource.Id.ranger_pp_properties_list_fragment_item_name);
                    if (lblPropertyName != null)
                        lblPropertyName.Text = oProperty.Name.ForceString();
                    TextView lblCorporationName = oView.FindViewById<TextView>(Resource.Id.ranger_pp_properties_list_fragment_item_corporationname);
                    if (lblCorporationName != null)
                        lblCorporationName.Text = oProperty.CorporationName.ForceString();

                }

                Logger.Trace("[Patrols.ListFragment:PatrolListAdapter:PopulateView] Done");
                return oView;
            }

        }

    }
}
