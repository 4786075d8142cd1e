/*
 * Shows the violation types as a list whose rows are coloured by whether the type blocks.
 * UfInitializeForm registers the list as the Content group and the loading container as the
 * Activity group, then wires an item click that only logs. UfPopulateForm reads the types through
 * ViolationModel.GetViolationTypes and installs a new ViolationTypeListAdapter. Unlike the
 * assigned spaces list, populating never switches to the loading group.
 */
using System;
using System.Threading.Tasks;

using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Content;
using Android.Media;
using Android.App;
using Android.Views.InputMethods;
using Android.Runtime;
using Android.Views.Animations;
using Android.Content.Res;


using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Common;
using QuameFen.Shared.Common.Extensions;

using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;

using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.Common;
using Android.Media.Effect;
using Humanizer;
using AndroidX.ViewPager.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.App;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.ViolationTypes
{
	public class RangerViolationTypeListFragment : BaseFragment
	{
		protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }

		public RangerViolationTypeListFragment()
		{
			Logger.Trace("[RangerViolationTypeListFragment:ListFragment]");
			ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
		}


		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[RangerViolationTypeListFragment:UfPrepareForm]");
			var view = oInflater.Inflate(QuameFen.Shared.Droid.Resource.Layout.ranger_pp_violation_type_list_fragment, oContainer, false);
			return view;
		}

		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[RangerViolationTypeListFragment:UfInitializeForm]");

			// Activity Indicator
			var oActivityIndicatorBuilder = new RangerActivityIndicatorBuilder(this.View);
			oActivityIndicatorBuilder.SetTopLabel("Loading").SetBottomLabel("Please Wait...");


			ViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)this.Activity };

			// Only the list view belongs to Content here; there is no empty-state container.
			var oViewGroupContent = new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView() { View = this.View.FindViewById(Resource.Id.ranger_pp_violation_type_list_listview) }, true);
			ViewCoordinator.AddInferHidden(oViewGroupContent);

			var oViewGroupActivity = new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView() { View = this.View.FindViewById(Resource.Id.ranger_loading_progress_container) }, false); 
			ViewCoordinator.AddInferHidden(oViewGroupActivity);

			// Starts on Content so the loading indicator stays hidden.
			ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

			var oListView = View.FindViewById<ListView>(Resource.Id.ranger_pp_violation_type_list_listview);

			if (oListView != null)
			{
				oListView.ItemClick += async (object sender, AdapterView.ItemClickEventArgs e) =>
				{
					// Clicks the limiter reports as too soon are ignored; an accepted click only
					// logs its position and opens nothing.
					if (!EventLimiter.IsEventTooSoon(oListView))
					{
						Logger.Trace("[RangerViolationTypeListFragment:UfInitializeForm:ItemClick] Position=" + e.Position.ToString());
					}
				};
			}
		}

		public async override Task UfPopulateForm()
		{
			Logger.Trace("[RangerViolationTypeListFragment:UfPopulateForm]");

			var oViolationTypeModel = new ViolationModel();
			// Reads the types through the model each time the form is populated, replacing the
			// previous adapter.
			var oViolationTypes = await oViolationTypeModel.GetViolationTypes();

			var oListView = View.FindViewById<ListView>(Resource.Id.ranger_pp_violation_type_list_listview);
			if (oListView != null)
			{
				oListView.Adapter = new ViolationTypeListAdapter
				{
					AdapterData = oViolationTypes,
					AdapterContext = this.Activity
				};
			}
		}

		public class ViolationTypeListAdapter : BaseListCollectionAdapter<ViolationType>
		{
			/// <summary>
			/// Every row reports the item layout's resource id, so all rows share one view type.
			/// </summary>
			public override int GetItemViewType(int position)
			{
				return Resource.Layout.ranger_pp_violation_type_list_item;
			}

			public override View PopulateView(int iPosition, View oView, ViewGroup parent)
			{
				Logger.Trace("[RangerViolationTypeListFragment:ViolationTypeListAdapter:PopulateView] iPosition=" + iPosition.ToString());

				// A null item leaves the passed view as it is, including its previous background.
				var oItem = this[iPosition];

				if (oItem != null)
				{
					Logger.Trace("[RangerViolationTypeListFragment:ViolationTypeListAdapter:PopulateView] oItem=" + oItem?.ToString());

					// The background is set on both branches because row views may be handed back
					// for reuse and would otherwise keep another row's colour.
					if (!oItem.Blocks)
					{
						oView.SetBackgroundResource(Resource.Color.ranger_white);
					}
					else
					{
						oView.SetBackgroundResource(Resource.Color.ranger_pp_violation_blocked);
					}

					var oTextViewDescription = oView.FindViewById<TextView>(Resource.Id.ranger_pp_violation_type_list_item_description);
					if (oTextViewDescription != null)
					{
						// Description and category are passed through StringUtilities.ForceString
						// before display.
						oTextViewDescription.Text = StringUtilities.ForceString(oItem.Description);
					}

					var oTextViewCategory = oView.FindViewById<TextView>(Resource.Id.ranger_pp_violation_type_list_item_category);
					if (oTextViewCategory != null)
					{
						oTextViewCategory.Text = $"Category: {StringUtilities.ForceString(oItem.Category)}";
					}

					var oTextViewBlocks = oView.FindViewById<TextView>(Resource.Id.ranger_pp_violation_type_list_item_blocks);
					if (oTextViewBlocks != null)
					{
						// Blocks is shown as "Yes" or "No", matching the row background chosen
						// above.
						oTextViewBlocks.Text = $"Blocks: {(oItem.Blocks ? "Yes" : "No")}"; 
					}
				}

				Logger.Trace("[RangerViolationTypeListFragment:ViolationTypeListAdapter:PopulateView] Done");
				return oView;
			}
		}
	}
}
