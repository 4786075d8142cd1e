/*
 * Builds the app's main menu and routes taps on it. PopulateList fills the list with eight
 * MainListItem rows whose Id is a ListOption value. The click handler wired in UfInitializeForm
 * casts that Id back to the enum and starts the matching activity, resetting the LPR assistant
 * service first or checking that logout is allowed. Each populate also rebuilds the list and
 * clears the selected patrol, lot and violation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using RalvoBex.Legacy.Droid.Services.LprAssistant;
using RalvoBex.Legacy.Droid.UI.LprAssistant.Photo;
using RalvoBex.Legacy.Droid.UI.LprDemo;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Droid.UI.AppAlerts;
using QuameFen.Shared.Droid.UI.AppEvents;
using TinyIoC;

namespace RalvoBex.Legacy.Droid.UI.Main
{
public class MainFragment : QuameFen.Shared.Droid.UI.Main.RangerMainFragment
{
    /// <summary>
    /// The values travel as MainListItem.Id and are cast back on click, so actions follow the Id,
    /// not the row position: a row with Id 6 opens the LPR assistant wherever it sits in the list.
    /// </summary>
    protected enum ListOption
    {
        MyLots = 0,
        AllLots = 1,
        Settings = 2,
        RecentAlerts = 3,
        Advanced = 4,
        LprDemo = 5,
        LprAssistant = 6,
        Logout = 7
    }

    /****************************************************************************/
    // Init
    /****************************************************************************/
    public MainFragment(
    ) : base()
    {
        Logger.Trace("[MainFragment:MainFragment]");
    }



    /****************************************************************************/
    // UfInitializeForm
    /****************************************************************************/
    public override void UfInitializeForm(
        View view,
        Bundle savedInstanceState
    )
    {
        Logger.Trace("[MainFragment:UfInitializeForm]");

        // The try covers only the wiring; the handler body runs later, on a click, so its
        // exceptions are not caught here.
        try
        {
            // If the layout has no list, oListView is null, the next line throws and the catch
            // below logs it, leaving the menu without click handling.
            var oListView = View.FindViewById<ListView>(Resource.Id.list);
            // The handler is async void, so the awaited logout check finishes after the event has
            // returned. EventLimiter drops taps that come too soon after the previous one.
            oListView.ItemClick += async (sender, e) =>
            {
                //////////////////////////////////////////////////
                // Handle rapid clicks
                //////////////////////////////////////////////////
                if (EventLimiter.IsEventTooSoon(oListView)) return;

                Logger.Trace("[MainFragment:UfInitializeForm:ItemClick] Position=" + e.Position);

                // The adapter is read at click time, so the one set by the latest PopulateList is
                // used. e.Position indexes its rows: for example, the seventh row gives position
                // 6.
                var selectedItem = ((MainListAdapter) oListView.Adapter!)[e.Position];

                Logger.Trace($"[MainFragment:UfInitializeForm:ItemClick] oListItem={selectedItem}");

                // Any int casts to the enum, so an Id that matches no option falls through every
                // branch and the tap does nothing.
                var listOption = (ListOption) selectedItem!.Id;

                if (listOption == ListOption.MyLots)
                {
                    // Activity! throws if the fragment has been detached by the time the click
                    // arrives.
                    Activity!.StartActivity(typeof(Lots.ListActivity));
                }
                else if (listOption == ListOption.AllLots)
                {
                    Activity!.StartActivity(typeof(Properties.PropertyMapActivity));
                }
                else if (listOption == ListOption.Settings)
                {
                    Activity!.StartActivity(typeof(Settings.SettingsActivity));
                }
                else if (listOption == ListOption.RecentAlerts)
                {
                    Activity!.StartActivity(typeof(RangerAppAlertsActivity));
                }
                else if (listOption == ListOption.Advanced)
                {
                    Activity!.StartActivity(typeof(RangerAppEventsActivity));
                }
                else if (listOption == ListOption.LprDemo)
                {
                    Activity!.StartActivity(typeof(LprDemoActivity));
                }
                else if (listOption == ListOption.LprAssistant)
                {
                    // The service is reset before the photo screen starts, so each visit to the
                    // assistant begins from its reset state.
                    TinyIoCContainer.Current.Resolve<ILprAssistantService>().ResetEverything();

                    Activity!.StartActivity(typeof(LprAssistantPhotoActivity));
                }
                else if (listOption == ListOption.Logout)
                {
                    var sessionModel = new SessionModel();

                    // Only a true result starts LogoutActivity. False keeps the session and shows
                    // a dialog whose OK button just traces and closes it.
                    if (await sessionModel.CheckLogout())
                    {
                        Activity!.StartActivity(
                            typeof(
                                Logout.LogoutActivity
                            )
                        );
                    }
                    else
                    {
                        new AlertDialog.Builder(Activity!)
                            .SetTitle("Logout")
                            .SetMessage("Messages are pending in the Outbox.  Please try again later.")
                            .SetPositiveButton("OK", (senderAlert, args) =>
                            {
                                Logger.Trace("[MainFragment:UfInitializeForm:ItemClick] OK Pressed");
                            })
                            .Show()
                        ;
                    }
                }
            };
        }
        catch (Exception e)
        {
            // Reached only by failures during wiring, such as the missing list above.
            Logger.Trace("[MainFragment:UfInitializeForm] EXCEPTION E=" + e);
        }
    }

    /****************************************************************************/
    // UfPopulateForm
    /****************************************************************************/
    public override async Task UfPopulateForm(
    )
    {
        Logger.Trace("[MainFragment:UfPopulateForm]");

        // PopulateList is synchronous and finishes before the first await, replacing the adapter
        // on every populate.
        PopulateList();

        //////////////////////////////////////////////////
        // Clear selected patrol (when returning from Patrol activities)
        //////////////////////////////////////////////////
        var patrolModel = new PatrolModel();
        // The patrol and lot are cleared before the violation, each awaited in turn.
        await patrolModel.ClearSelectedPatrolAndLot();

        //////////////////////////////////////////////////
        // Clear Selected Violation (when returning from Violation activities)
        //////////////////////////////////////////////////
        var violationModel = new ViolationModel();
        await violationModel.ClearSelectedViolation();
    }



    /****************************************************************************/
    // PopulateList
    /****************************************************************************/
    protected void PopulateList(
    )
    {
        Logger.Trace("[MainFragment:PopulateList]");

        // Unlike UfInitializeForm, this searches the activity's views and skips all work when the
        // list is absent instead of throwing.
        var oListView = Activity!.FindViewById<ListView>(Resource.Id.list);
        if (oListView is not null)
        {
            //////////////////////////////////////////////////
            // Prepare AdapterData
            //////////////////////////////////////////////////
            List<MainListItem> oListItems = [];

            // Rows appear in the order they are added here, which follows the enum values, and
            // each Id ties a row to its click branch.
            oListItems.Add(
                new MainListItem
                {
                    Id = (int) ListOption.MyLots,
                    ImageId1 = Resource.Drawable.lots,
                    Line1 = "My Lots",
                    Line2 = "Identify towing opportunities"
                }
            );

            oListItems.Add(
                new MainListItem
                {
                    Id = (int) ListOption.AllLots,
                    ImageId1 = Resource.Drawable.lots_map,
                    Line1 = "All Lots",
                    Line2 = "Map of all lots"
                }
            );

            oListItems.Add(
                new MainListItem
                {
                    Id = (int) ListOption.Settings,
                    ImageId1 = Resource.Drawable.settings,
                    Line1 = "Settings",
                    Line2 = "Options and configuration"
                }
            );

            oListItems.Add(
                new MainListItem
                {
                    Id = (int) ListOption.RecentAlerts,
                    ImageId1 = Resource.Drawable.message,
                    Line1 = "Recent Alerts",
                    Line2 = "View the list of recent alerts"
                }
            );

            oListItems.Add(
                new MainListItem
                {
                    Id = (int) ListOption.Advanced,
                    ImageId1 = Resource.Drawable.error,
                    Line1 = "Advanced",
                    Line2 = "View the application event log"
                }
            );

            oListItems.Add(
                new MainListItem
                {
                    Id = (int) ListOption.LprDemo,
                    ImageId1 = Resource.Drawable.camera,
                    Line1 = "LPR Demo",
                    Line2 = "License Plate Recognition demo"
                }
            );

            oListItems.Add(
                new MainListItem
                {
                    Id = (int) ListOption.LprAssistant,
                    ImageId1 = Resource.Drawable.camera,
                    Line1 = "LPR Assistant",
                    Line2 = "License Plate Recognition assistant"
                }
            );

            // The subtitle reads the app name from resources; Resources! throws if the fragment is
            // not attached.
            oListItems.Add(
                new MainListItem
                {
                    Id = (int) ListOption.Logout,
                    ImageId1 = Resource.Drawable.exit,
                    Line1 = "Logout",
                    Line2 = "Disconnect from " + Resources!.GetString(Resource.String.ranger_general_app_name)
                }
            );

            //////////////////////////////////////////////////
            // Set Adapter
            //////////////////////////////////////////////////
            Logger.Trace("[MainFragment:PopulateList] Set Adapter");
            // A new adapter replaces the old one on each call, and AdapterContext is the host
            // activity.
            oListView.Adapter = new MainListAdapter
            {
                AdapterData = oListItems,
                AdapterContext = Activity
            };
        }
    }
}
}
