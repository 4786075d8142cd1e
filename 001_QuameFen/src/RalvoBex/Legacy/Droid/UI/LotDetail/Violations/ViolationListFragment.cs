/*
 * Adds this app's navigation to the shared lot violation list. Tapping a row passes that row's
 * violation to a ViolationModel and opens the violation detail screen. The add action resets the
 * violation add service and records the current activity as the return target in
 * ViolationAddCache. It then sends the user to the LPR capture step, ViolationLprAddActivity,
 * which comes before the add form.
 */
namespace RalvoBex.Legacy.Droid.UI.LotDetail.Violations
{
    using System;

    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using Nito.AsyncEx;

    using BririDex.Shared.Core.Diagnostics;

    using RalvoBex.Legacy.Droid.Services;
    using RalvoBex.Legacy.Droid.Services.Cache;
    using RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd;
    using RalvoBex.Legacy.Droid.Services.ViolationAdd;
    using RalvoBex.Legacy.Droid.UI.ViolationDetail;

    using QuameFen.Shared.Common.Extensions;
    using QuameFen.Shared.Core.Extensions;
    using QuameFen.Shared.Core.Models.RalvoBex.Violations;
    using QuameFen.Shared.Core.Models.RalvoBex.Violations.Transformation;
    using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;

    using TinyIoC;

    public class ViolationListFragment : RangerViolationListFragment
    {
        public ViolationListFragment()
        {
            Logger.Trace("[ViolationListFragment:ViolationListFragment]");
        }


        /// <summary>
        /// Runs the base setup before looking up the list view. If the layout has no such list, no
        /// click handler is attached.
        /// </summary>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            base.UfInitializeForm(view, savedInstanceState);

            Logger.Trace("[ViolationListFragment:UfInitializeForm:ItemClick] Add list handler");
            ListView oListView = this.View.FindViewById<ListView>(Resource.Id.ranger_pp_lotdetail_violations_list_list);

            if (oListView != null)
            {
                oListView.ItemClick += async (sender, e) =>
                {
                    // Ignores the tap when EventLimiter.IsEventTooSoon reports true for this list
                    // view.
                    if (this.EventLimiter.IsEventTooSoon(oListView))
                    {
                        return;
                    }

                    Logger.Trace($"[ViolationListFragment:UfInitializeForm:ItemClick] Position={e.Position}");
                    // Assumes the adapter is a ViolationListAdapter; e.Position indexes directly
                    // into its AdapterData.
                    ViolationListAdapter violationListAdapter = (ViolationListAdapter)oListView.Adapter;
                    ProximityViolation proximityViolation = violationListAdapter.AdapterData[e.Position];

                    // Rows whose violation is null are ignored.
                    if (proximityViolation?.Violation != null)
                    {
                        Logger.Trace(
                            "[ViolationListFragment:UfInitializeForm:ItemClick] proximityViolation?.Violation=" +
                            $"{proximityViolation?.Violation.ToDebugJson()}");
                        ViolationModel viewModel = new ViolationModel();
                        // The selection is awaited before StartActivity, so it has finished by the
                        // time the detail screen opens.
                        await viewModel.SetSelectedViolation(proximityViolation?.Violation);
                        this.Activity.StartActivity(typeof(RalvoBex.Legacy.Droid.UI.ViolationDetail.CategoryActivity));
                    }
                };
            }
        }

        /// <summary>
        /// Resets the add service, then sets ReturnActivity to this activity's runtime type, such
        /// as ViolationListActivity. ViolationAddFragment.OnReturnToStartingScreen uses that value
        /// to come back here after saving.
        /// </summary>
        protected override Type GetAddActivity()
        {
            // Clean up LPR (also clears the Add Violation form)
            IViolationAddService violationAddService = TinyIoCContainer.Current.Resolve<IViolationAddService>();
            violationAddService?.ResetEverything();

            ViolationAddCache violationAddCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache;
            violationAddCache.ReturnActivity = this.Activity.GetType();
            Logger.Trace("[ViolationListFragment:GetAddActivity] " +
                            $"violationAddCache.ReturnActivity={violationAddCache?.ReturnActivity?.Name}");

            return typeof(ViolationLprAddActivity);
        }
    }
}
