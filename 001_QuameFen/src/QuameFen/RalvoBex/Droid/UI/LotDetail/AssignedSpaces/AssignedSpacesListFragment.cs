/*
 * Adapts the shared assigned-spaces list fragment to this program. After the base class
 * initializes the form, it attaches a throttled tap handler to the list; for now the handler only
 * logs the tapped AssignedSpace. GetAddActivity prepares the violation add flow before returning
 * the LPR add screen. It resets the add service and stores the hosting activity's type in
 * ViolationAddCache.ReturnActivity.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Models.RalvoBex.AssignedSpaces;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.AssignedSpaces;
using QuameFen.RalvoBex.Droid.UI.LotDetail.AssignedSpaces;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using RalvoBex.Legacy.Droid.Services.ViolationEdit;
using TinyIoC;


namespace QuameFen.RalvoBex.Droid.UI.LotDetail.AssignedSpaces
{
    public class AssignedSpacesListFragment : RangerAssignedSpacesListFragment
    {
        public AssignedSpacesListFragment()
        {
            Logger.Trace("[AssignedSpacesListFragment:AssignedSpacesListFragment]");
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            // The base initialization runs first, and the click handler is attached only after it.
            base.UfInitializeForm(view, savedInstanceState);

            Logger.Trace("[AssignedSpacesListFragment:UfInitializeForm:ItemClick] Add list handler");

            ListView oListView = View.FindViewById<ListView>(Resource.Id.activity_ranger_pp_lotdetail_assignedspaces_list_ListView);
            // If the layout has no such list view, no handler is attached and taps on items do
            // nothing here.
            if(oListView != null)
            {
                oListView.ItemClick += (async (object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    // Taps that come too soon after the previous one on the same list view are
                    // dropped.
                    if(! EventLimiter.IsEventTooSoon(oListView))
                    {
                        Logger.Trace("[AssignedSpacesListFragment:UfInitializeForm:ItemClick] Position=" + e.Position.ToString());

                        // The tap position indexes straight into the adapter's data, and the cast
                        // requires the list's adapter to be an AssignedSpaceListAdapter.
                        AssignedSpace oAssignedSpace = ((AssignedSpaceListAdapter)oListView.Adapter).AdapterData[e.Position];

                        if(oAssignedSpace != null)
                        {
                            Logger.Trace($"[AssignedSpacesListFragment:UfInitializeForm:ItemClick] oAssignedSpace={oAssignedSpace}");
                        }
                    }
                });
            }
        }
        
        protected override System.Type GetAddActivity()
        {
            // The add service is cleared before the add screen opens. The null-conditional skips
            // this if no IViolationAddService is registered.
            TinyIoCContainer.Current.Resolve<IViolationAddService>()?.ResetEverything();
            ViolationAddCache oViolationAddCache = TinyIoCContainer.Current.Resolve<ICacheService>()?.ViolationAddCache;
            // Records the type of the activity hosting this fragment in the shared add cache.
            oViolationAddCache.ReturnActivity = Activity.GetType();

            Logger.Trace($"[AssignedSpacesListFragment:GetAddActivity] violationAddCache.ReturnActivity={oViolationAddCache?.ReturnActivity?.Name}");
            // Uses the LPR add activity from the Violations namespace, the same screen
            // ViolationListFragment returns.
            return typeof(QuameFen.RalvoBex.Droid.UI.LotDetail.Violations.ViolationLprAddActivity);
        }
    }  
}
