/*
 * Lists assigned spaces for a lot and routes the add action to the LPR violation entry screen.
 * After the base form is initialized, the fragment attaches a click handler to the list. The
 * handler is throttled by EventLimiter and reads the clicked AssignedSpace from the adapter's
 * data, but only logs it. GetAddActivity clears any violation entry in progress through
 * IViolationAddService and records the current activity type in the shared ViolationAddCache. It
 * then names ViolationLprAddActivity as the screen to open.
 */
using System;

using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using RalvoBex.Legacy.Droid.Services.Cache.ViolationAdd;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.AssignedSpaces;
using TinyIoC;

using QuameFen.Shared.Core.Models.Types;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.AssignedSpaces
{
    /// <summary>AssignedSpacesListActivity</summary>
    [Android.App.Activity(
              Label = "@string/ranger_pp_lotdetail_assignedspaces_activity_title",
              WindowSoftInputMode = SoftInput.AdjustResize,
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation )]
    public class AssignedSpacesListActivity : RangerAssignedSpacesListActivity
    {
        public AssignedSpacesListActivity()
        {
            Logger.Trace("[AssignedSpacesListActivity:AssignedSpacesListActivity]");
        }
    }

    /// <summary>AssignedSpacesListFragment</summary>
    public class AssignedSpacesListFragment : RangerAssignedSpacesListFragment
    {
        public AssignedSpacesListFragment()
        {
            Logger.Trace("[AssignedSpacesListFragment:AssignedSpacesListFragment]");
        }

        /// <summary>UfInitializeForm</summary>
        /// <param name="view"></param>
        /// <param name="savedInstanceState"></param>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            // Base initialization runs first, so the view and the list container exist before the
            // handler is attached.
            base.UfInitializeForm(view, savedInstanceState);

            Logger.Trace($"[AssignedSpacesListFragment:UfInitializeForm:ItemClick] Add list handler");
            // ** Tell the list what to do when an item is selected!!! **
            ListView oListView = View.FindViewById<ListView>(Resource.Id.ranger_pp_assigned_space_list_data_container);
            // No handler is attached if the layout has no list.
            if (oListView != null)
            {
                oListView.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(async (sender, e) => {
                    // ** Check that we are still allowed to responding to events **
                    if (!EventLimiter.IsEventTooSoon(oListView))
                    {
                        Logger.Trace($"[AssignedSpacesListFragment:UfInitializeForm:ItemClick] Position={e.Position.ToString()}");

                        // Assumes the list adapter is an AssignedSpaceListAdapter; e.Position
                        // indexes straight into its data.
                        QuameFen.Shared.Core.Database.RalvoBex.AssignedSpaces.AssignedSpace oAssignment = (oListView.Adapter as AssignedSpaceListAdapter).AdapterData[e.Position];
                        if (oAssignment != null)
                        {
                            Logger.Trace($"[AssignedSpacesListFragment:UfInitializeForm:ItemClick] oAssignedSpace={{oAssignedSpace}}");
                        }
                    }
                });
            }
        }

        /// <summary>GetAddActivity</summary>
        protected override Type GetAddActivity()
        {
            IViolationAddService violationAddService = TinyIoCContainer.Current.Resolve<IViolationAddService>();
            // Clears state left by an earlier violation entry before a new one starts.
            violationAddService?.ResetEverything();

            // ** ViolationAddCache **
            ViolationAddCache violationAddCache = TinyIoCContainer.Current.Resolve<Services.Cache.ICacheService>()?.ViolationAddCache;
            // ** Save Return Activity **
            violationAddCache.ReturnActivity = Activity.GetType();
            // Stores the launching activity's type in the shared cache, where the add flow can
            // read it.
            Logger.Trace($"[AssignedSpacesListFragment:GetAddActivity] violationAddCache.ReturnActivity={violationAddCache?.ReturnActivity?.Name}");

            return (typeof(RalvoBex.Legacy.Droid.UI.LotDetail.Violations.ViolationLprAddActivity));
        }
    }
}
