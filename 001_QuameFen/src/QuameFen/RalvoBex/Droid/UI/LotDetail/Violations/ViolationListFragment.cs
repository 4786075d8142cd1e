/*
 * Adapts the shared violation list fragment to this program. After base form setup, it attaches a
 * throttled tap handler. The handler stores the tapped Violation as the selected one through
 * ViolationModel, then opens the violation detail category activity. GetAddActivity resets the add
 * service and saves the hosting activity's type in ViolationAddCache.ReturnActivity, then returns
 * the LPR add screen.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.Violations;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using Xamarin.Essentials;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using RalvoBex.Legacy.Droid.Services.ViolationEdit;
using TinyIoC;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.Violations
{
    public class ViolationListFragment : RangerViolationListFragment
    {
        public ViolationListFragment()
        {
            Logger.Trace("[ViolationListFragment:ViolationListFragment]");
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            // The base initialization runs before the list view is looked up and the handler is
            // attached.
            base.UfInitializeForm(view, savedInstanceState);

            Logger.Trace("[ViolationListFragment:UfInitializeForm:ItemClick] Add list handler");

            ListView oListView = View.FindViewById<ListView>(Resource.Id.activity_ranger_pp_lotdetail_violationlist_list_ListView);
            // Without this list view in the layout, no handler is attached and taps open nothing.
            if (oListView != null)
            {
                oListView.ItemClick += (async (object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    // Repeated taps arriving too soon after the previous one are ignored, so one
                    // quick double tap does not open the detail screen twice.
                    if(! EventLimiter.IsEventTooSoon(oListView))
                    {
                        Logger.Trace("[ViolationListFragment:UfInitializeForm:ItemClick] Position=" + e.Position.ToString());

                        // The position indexes the adapter's data directly, and the cast requires
                        // a ViolationListAdapter.
                        Violation oViolation = ((ViolationListAdapter)oListView.Adapter).AdapterData[e.Position];

                        if (oViolation != null)
                        {
                            Logger.Trace($"[ViolationListFragment:UfInitializeForm:ItemClick] oViolation={oViolation}");

                            ViolationModel oModel = new ViolationModel();

                            // The selection is awaited before the detail activity starts, so the
                            // selection step completes before that activity is launched.
                            await oModel.SetSelectedViolation(oViolation);

                            // This is the ViolationDetail CategoryActivity, not the lot detail one
                            // with the same class name.
                            Activity.StartActivity(typeof(QuameFen.RalvoBex.Droid.UI.ViolationDetail.CategoryActivity));
                        }
                    }
                });
            }
        }
        
        protected override System.Type GetAddActivity()
        {
            // Clears the add service if one is registered; the null-conditional skips the call
            // otherwise.
            TinyIoCContainer.Current.Resolve<IViolationAddService>()?.ResetEverything();
            ViolationAddCache oViolationAddCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache;
            // Records the hosting activity's type in the shared add cache before the add screen is
            // returned.
            oViolationAddCache.ReturnActivity = Activity.GetType();

            Logger.Trace($"[ViolationListFragment:GetAddActivity] violationAddCache.ReturnActivity={oViolationAddCache?.ReturnActivity?.Name}");
            // Resolves to ViolationLprAddActivity in this same namespace.
            return typeof(ViolationLprAddActivity);
        }
    }  
}
