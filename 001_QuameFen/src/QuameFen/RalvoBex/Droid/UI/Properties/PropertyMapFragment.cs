/*
 * Shows every lot as a clustered Google Maps marker, red when it has vehicles waiting and blue
 * otherwise, and opens a lot's detail screen when its info window is tapped. The map arrives
 * asynchronously from a child map fragment, and OnMapReady stores it and reruns UfPopulateForm on
 * a worker thread. UfPopulateForm loads the lots and their violation summaries, then hands them to
 * UpdateMap, which moves onto the UI thread and rebuilds the map from scratch. A static click
 * listener is shared with LotInfoWindowAdapter, which reads that listener's selected item to fill
 * the info window. CustomClusterRenderer picks each marker's colour from the same waiting counts.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ZXing.Mobile;
using TinyIoC;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Extensions;
using BririDex.Shared.Core.Framework;
using BririDex.Shared.Core.UI;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI.Facebook;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core;
using QuameFen.Shared.Core.CloudStorage;
using QuameFen.Shared.Core.Database.RalvoBex.Incidents;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Framework;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Support;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.ReportTools.ViolationReport;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.UI.Picker;
using QuameFen.Shared.Droid.UI.Common.Map;


using Geocoder = Android.Locations.Geocoder;
using IOnCameraChangeListener = Android.Gms.Maps.GoogleMap.IOnCameraChangeListener;


namespace QuameFen.RalvoBex.Droid.UI.Properties
{
    public class PropertyMapFragment : BaseFragment, 
            IOnMapReadyCallback
    {
        /// <summary>
        /// Stays null until OnMapReady runs; UfPopulateForm and UpdateMap skip all map work while
        /// it is null.
        /// </summary>
        protected GoogleMap GoogleMap { get; set; }
        /// <summary>
        /// Starts true so that only the first populated draw moves the camera; later refreshes
        /// leave the user's pan and zoom alone.
        /// </summary>
        protected bool InitializeMapCamera { get; set; } = true;
        /// <summary>
        /// Replaced by a new instance on every UpdateMap, together with its listeners and renderer.
        /// </summary>
        protected Com.Google.Maps.Android.Clustering.ClusterManager ClusterManager { get; set; }

        public PropertyMapFragment()
        {
            Logger.Trace("[PropertyMapFragment:PropertyMapFragment]");
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[PropertyMapFragment:UfPrepareForm]");
            // attachToRoot is false because the fragment framework attaches the returned view
            // itself; attaching it here as well would add it to the container twice.
            return oInflater.Inflate(Resource.Layout.fragment_property_map, oContainer, attachToRoot: false);
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[PropertyMapFragment:UfInitializeForm]");

            // The layout must hold a SupportMapFragment child with the id map. If it is missing or
            // of another type, GetMapAsync is never called, GoogleMap stays null and no lots are
            // ever drawn.
            var oMapFragment = ChildFragmentManager.FindFragmentById(Resource.Id.map) as SupportMapFragment;
            if (oMapFragment != null)
            {
                // The Maps SDK later calls OnMapReady on the main thread with the ready map.
                oMapFragment.GetMapAsync(this);
            }
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[PropertyMapFragment:UfPopulateForm]");

            // When this runs before the map is ready, the drawing step is skipped; OnMapReady
            // calls this method again once GoogleMap is set.
            if (GoogleMap != null)
            {
                PropertyModel oPropertyModel = new PropertyModel();
                List<Lot> oLots = await oPropertyModel.GetLots();

                ViolationModel oViolationModel = new ViolationModel();
                // Each summary wraps one lot as Item, together with its Assigned flag and its
                // waiting and opportunity counts. The renderer and the info window read these
                // fields.
                List<ViolationSummary<Lot>> oLotSummaries = await oViolationModel.GetViolationSummary(oLots);

                // UpdateMap only queues the drawing onto the UI thread. The flag is cleared before
                // drawing runs, but the queued work has already received true as a parameter, so
                // the first draw still places the camera.
                await UpdateMap(oLotSummaries, InitializeMapCamera);
                InitializeMapCamera = false;
            }


            // This runs whether or not the map exists, so showing the map always clears any
            // selected patrol and lot. Tapping a lot's info window sets them again.
            PatrolModel oPatrolModel = new PatrolModel();
			await oPatrolModel.ClearSelectedPatrolAndLot();
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap googleMap)
        {
            Logger.Trace("[PropertyMapFragment:IOnMapReadyCallback.OnMapReady]");
            GoogleMap = googleMap;
            // Loading runs as a thread-pool work item so that the database awaits stay off the
            // main thread. UpdateMap then posts the drawing back to the UI thread.
            ThreadPool.QueueUserWorkItem(async cb => { await UfPopulateForm(); });
        }

        /// <summary>
        /// Static, so it is shared by every instance and replaced on each UpdateMap.
        /// LotInfoWindowAdapter takes the lot to display from this listener's Selected item, not
        /// from the marker it is passed.
        /// </summary>
        public static BaseClusterItemClickListener<ViolationSummary<Lot>> ClusterItemClickListener { get; set; }

        protected async Task UpdateMap(List<ViolationSummary<Lot>> oLotSummaries, bool initializeMapCamera)
        {
            Logger.Trace("[PropertyMapFragment:UpdateMap]");

            // If the fragment is no longer attached to an activity, nothing is drawn and nothing
            // is reported.
            if (Activity != null)
            {
                // Map and marker objects must be touched on the UI thread. Called from the worker
                // thread, this posts the lambda, so UpdateMap returns before any drawing happens.
                Activity.RunOnUiThread(() =>
                {
                    // **************************************
                    // BEGIN RUN ON UI
                    // **************************************
                    try
                    {
                        Logger.Trace("[PropertyMapFragment:UpdateMap] Begin Update");
                        if (GoogleMap != null)
                        {
                            Logger.Trace("[PropertyMapFragment:UpdateMap] Initialize");
                            // Removes every marker from the previous update, because the whole
                            // cluster setup below is rebuilt on each call.
                            GoogleMap.Clear();

                            // This causes a point to be displayed on the map of the device's current location.
                            // It needs the location permission, and the Maps SDK throws without it.
                            if ((Activity.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted) ||
                                (Activity.CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted))
                            {
                                GoogleMap.MyLocationEnabled = true;
                            }

                            GoogleMap.UiSettings.MapToolbarEnabled = true;
                            GoogleMap.UiSettings.ZoomControlsEnabled = true;

                            // Ends up holding the position of the first lot that has both
                            // coordinates, and is used as the camera target on the first draw.
                            LatLng firstPosition = null;

                            // Create a manager
                            this.ClusterManager = new Com.Google.Maps.Android.Clustering.ClusterManager(Activity, GoogleMap);
                            // The manager must receive camera changes so it reclusters when the
                            // zoom level changes, and marker clicks so it can route them to its
                            // cluster item click listener.
                            GoogleMap.SetOnCameraChangeListener(this.ClusterManager);
                            GoogleMap.SetOnMarkerClickListener(this.ClusterManager);

                            Logger.Trace("[PropertyMapFragment:UpdateMap] Lots");

                            // Populate lots on map
                            if (oLotSummaries != null)
                            {
                                // A lot missing either coordinate is logged and skipped. An
                                // exception on one summary is logged and the loop moves on, so one
                                // bad lot cannot block the others.
                                foreach (ViolationSummary<Lot> oLotSummary in oLotSummaries)
                                {
                                    try
                                    {
                                        if ((oLotSummary != null) && (oLotSummary.Item != null))
                                        {
                                            if (oLotSummary.Item.PhysicalLatitude != null)
                                            {
                                                if (oLotSummary.Item.PhysicalLongitude != null)
                                                {
                                                    // The nullable coordinates are cast to double only
                                                    // after both null checks have passed.
                                                    var marker = new BaseClusterItem<ViolationSummary<Lot>>(oLotSummary, (double)oLotSummary.Item.PhysicalLatitude, (double)oLotSummary.Item.PhysicalLongitude);

                                                    // Example: with lot A lacking a latitude, then lot B
                                                    // at (10, 20), then lot C, the camera target becomes
                                                    // B's position.
                                                    if (firstPosition == null)
                                                    {
                                                        firstPosition = marker.Position;
                                                    }

                                                    ClusterManager.AddItem(marker);
                                                }
                                                else
                                                {
                                                    Logger.Trace("[PropertyMapFragment:UpdateMap] WARNING - CANNOT MAP LOT.  CompanyLotID=" + oLotSummary.Item.CompanyLotID);
                                                }
                                            }
                                            else
                                            {
                                                Logger.Trace("[PropertyMapFragment:UpdateMap] WARNING - CANNOT MAP LOT.  CompanyLotID=" + oLotSummary.Item.CompanyLotID);
                                            }
                                        }
                                    }
                                    catch (System.Exception oException2)
                                    {
                                        Logger.Trace("[PropertyMapFragment:UpdateMap] EXCEPTION E2=" + oException2);
                                    }
                                }
                            }

                            Logger.Trace("[PropertyMapFragment:UpdateMap] Info windows");

                            // The map's info window adapter is the marker manager, which passes
                            // each request to the adapter of the collection that owns the marker.
                            // That is the LotInfoWindowAdapter set on the cluster item collection
                            // below.
                            GoogleMap.SetInfoWindowAdapter(ClusterManager.MarkerManager);
                            // Info window taps go to the cluster manager, which forwards taps on
                            // single items to the listener registered next.
                            GoogleMap.SetOnInfoWindowClickListener(this.ClusterManager);

                            ClusterManager.SetOnClusterItemInfoWindowClickListener(new BaseClusterItemInfoWindowClickListener<ViolationSummary<Lot>>()
                            {
                                // Implement your callback method for the infoWindowClick event for clusterManager
                                InfoWindowClicked = async (BaseClusterItem<ViolationSummary<global::QuameFen.Shared.Core.Database.RalvoBex.Properties.Lot>> oBaseClusterItem) =>
                                {
                                    Logger.Trace("[PropertyMapFragment:UpdateMap:InfoWindowClicked] oBaseClusterItem=" + StringUtilities.ForceString(oBaseClusterItem));

                                    ViolationSummary<Lot> oLotSummary = null;
                                    if (oBaseClusterItem != null)
                                    {
                                        oLotSummary = oBaseClusterItem.Item;
                                    }

                                    if (oLotSummary != null)
                                    {
                                        if (oLotSummary.Item != null)
                                        {
                                			PatrolModel oPatrolModel = new PatrolModel();
                                			// The lot is selected by CompanyLotID. The detail
                                			// screen opens only if the selection succeeds;
                                			// otherwise a timed, logged alert names the unknown
                                			// lot.
                                			if(await oPatrolModel.SetSelectedPatrolAndLot(oLotSummary.Item.CompanyLotID))
                                			{
												// The fragment may be detached while the selection
												// is awaited, so Activity is checked again
												// afterwards and the screen is simply not opened.
												if (Activity == null)
												{
													return;
												}
												Activity.StartActivity(typeof(LotDetail.CategoryActivity));                                			                          	
                                			}
                                			else
                                			{
                                				// The alert manager comes from the container, and
                                				// the notification is skipped when the resolved
                                				// manager is null.
                                				IAlertManager<RangerAlertType> oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
			                                    if (oAlertManager != null)
			                                    {
			                                        oAlertManager.Notify("Map Error", "Unknown Lot (CompanyLotID=" + oLotSummary.Item.CompanyLotID + ")", RangerAlertType.TimedAndLogged, AlertPriority.Normal);
			                                    }
                                			}
                                        }
                                        else
                                        {
                                            Logger.Trace("[PropertyMapFragment:UpdateMap:InfoWindowClicked] LotSummary Item is NULL");
                                        }
                                    }
                                    else
                                    {
                                        Logger.Trace("[PropertyMapFragment:UpdateMap:InfoWindowClicked] LotSummary is NULL");
                                    }
                                }
                            });

                            Logger.Trace("[PropertyMapFragment:UpdateMap] Renderer");
                            // Set after the items are added; it decides each marker's colour as
                            // the items are rendered.
                            this.ClusterManager.SetRenderer(new CustomClusterRenderer(Activity, GoogleMap, ClusterManager));

                            Logger.Trace("[PropertyMapFragment:UpdateMap] Click handler");
                            // A fresh listener replaces the static one, so the info window adapter
                            // reads the selection made on the current map.
                            ClusterItemClickListener = new BaseClusterItemClickListener<ViolationSummary<Lot>>();
                            ClusterManager.SetOnClusterItemClickListener(ClusterItemClickListener);

                            // Info Window Adapter on the Custom marker
                            Logger.Trace("[PropertyMapFragment:UpdateMap] Info Window Adapter");
                            // The adapter receives a null dictionary, and its GetInfoContents
                            // never reads that dictionary.
                            this.ClusterManager.MarkerCollection.SetOnInfoWindowAdapter(
                                new LotInfoWindowAdapter(Activity, Activity.LayoutInflater, null));

                            Logger.Trace("[PropertyMapFragment:UpdateMap] Camera");

                            // Only true on the first populated draw, because UfPopulateForm clears
                            // the flag afterwards.
                            if (initializeMapCamera)
                            {
                                var oCameraPositionAdapter = new CameraPosition.Builder();

                                if (firstPosition != null)
                                {
                                    oCameraPositionAdapter.Target(firstPosition);
                                    // Zoom 11 centres on the first mapped lot. When no lot has
                                    // coordinates, the fallback below uses zoom 2 instead.
                                    oCameraPositionAdapter.Zoom(11);
                                }
                                else
                                {
                                    // Lock to US if no lots
                                    oCameraPositionAdapter.Target(new LatLng(38.83, -98.58));
                                    oCameraPositionAdapter.Zoom(2);
                                }

                                CameraPosition oCameraPosition = oCameraPositionAdapter.Build();

                                // Animated, so the view glides to the target rather than jumping.
                                GoogleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(oCameraPosition));
                            }
                        }
                        else
                        {
                            Logger.Trace("[PropertyMapFragment:UpdateMap] MAP IS NULl!");
                        }
                    }
                    catch (Exception oException)
                    {
                        // Any failure while building the map is only logged, so it never escapes
                        // on the UI thread; the map may then be left partly built.
                        Logger.Trace("[PropertyMapFragment:UpdateMap] EXCEPTION E=" + oException);
                    }

                    Logger.Trace("[PropertyMapFragment:UpdateMap] Finish Update");
                    // **************************************
                    // END RUN ON UI
                    // **************************************
                });
            }
        }

    /// <summary>
    /// Derives from Java.Lang.Object because a managed class must do so to implement a Java
    /// interface such as IInfoWindowAdapter.
    /// </summary>
    public class LotInfoWindowAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
        {
            protected Android.Content.Context AdapterContext{ get; set; }

            // Define an Inflator to be used for Info Window Adapter
            protected LayoutInflater LayoutInflater { get; set; }
            protected Dictionary<string, ViolationSummary<Lot>> MarkerDictionary { get; set; }

            public LotInfoWindowAdapter(Android.Content.Context oContext, LayoutInflater oInflater, Dictionary<string, ViolationSummary<Lot>> oMarkerDictionary)
            {
                AdapterContext = oContext;
                LayoutInflater = oInflater;
                MarkerDictionary = oMarkerDictionary;
            }

            // Default info windows. Return null here....
            public View GetInfoWindow(Marker marker)
            {
                // Returning null here makes the Maps SDK use its default window frame and ask
                // GetInfoContents for the content inside it.
                return null;
            }

            public View GetInfoContents(Marker marker)
            {
                Logger.Trace("[LotInfoWindowAdapter:GetInfoContents]");

                View oView = null;

                if (marker != null)
                {
                    // The lot shown is the one held by the static click listener's Selected item;
                    // the marker is only checked for null.
                    ViolationSummary<Lot> oLotSummary = ClusterItemClickListener.Selected.Item;

                    Logger.Trace("[LotInfoWindowAdapter:GetInfoContents] oLot=" + StringUtilities.ForceString(oLotSummary, "NULL!!"));

                    if( (oLotSummary != null) && (oLotSummary.Item != null) )
                    {     
                        // Populate the Info Window
                        oView = this.LayoutInflater.Inflate(Resource.Layout.view_lot_map_info_window, null);

                        //Title
                        TextView oTextView = oView.FindViewById<TextView>(Resource.Id.view_lot_map_info_window_LotName);
                        if (oTextView != null)
                        {
                            oTextView.Text = oLotSummary.Item.Name;
                        }

                        // Snippet
                        oTextView = oView.FindViewById<TextView>(Resource.Id.view_lot_map_info_window_Summary);
                        if (oTextView != null)
                        {              
                            int nViolationCount = 0;
                            int nOpportunityCount = 0;

                            // Assigned lots use the counts in the summary. Other lots use the
                            // counts stored on the lot: waiting from SummaryCountWaiting and
                            // opportunities from SummaryCountViolation.
                            if (oLotSummary.Assigned)
                            {
                                nViolationCount = oLotSummary.WaitingCount;
                                nOpportunityCount = oLotSummary.OpportunityCount;
                            }
                            else
                            {
                                nViolationCount = (int)oLotSummary.Item.SummaryCountWaiting;
                                nOpportunityCount = (int)oLotSummary.Item.SummaryCountViolation;
                            }

                            string sVehicleViolationText;
                            // The singular string is used only when the count is exactly 1; zero
                            // and larger counts use the plural.
                            if (nViolationCount == 1)
                            {
                                sVehicleViolationText = AdapterContext.GetString(Resource.String.ranger_patrol_vehicles_found);
                            }
                            else
                            {
                                sVehicleViolationText = AdapterContext.GetString(Resource.String.ranger_patrol_vehicles_found_plural);
                            }

                            string sVehicleCity;
                            if (nOpportunityCount == 1)
                            {
                                sVehicleCity = AdapterContext.GetString(Resource.String.ranger_patrol_opportunities_found);
                            }
                            else
                            {
                                sVehicleCity = AdapterContext.GetString(Resource.String.ranger_patrol_opportunities_found_plural);
                            }

                            // Example: 1 waiting and 3 opportunities give "1 <singular vehicles
                            // text>,  3 <plural opportunities text>".
                            oTextView.Text = nViolationCount + " " + sVehicleViolationText + ",  " + nOpportunityCount + " " + sVehicleCity;
                        }

                        // Second snippet
                        oTextView = oView.FindViewById<TextView>(Resource.Id.view_lot_map_info_window_Address);

                        // The address line shows only PhysicalAddress1.
                        if (oTextView != null)
                        {
                            oTextView.Text = oLotSummary.Item.PhysicalAddress1;
                        }
                    }
                }

                return oView;
            }
        }

        /// <summary>
        /// Renders every single lot marker with the default pin in either red or blue; clusters are
        /// drawn as the base renderer draws them.
        /// </summary>
        public class CustomClusterRenderer : Com.Google.Maps.Android.Clustering.View.DefaultClusterRenderer
        {
            Android.Content.Context _context;

            public CustomClusterRenderer(Android.Content.Context context, GoogleMap map, Com.Google.Maps.Android.Clustering.ClusterManager manager) : base(context, map, manager)
            {
                _context = context;
            }

            protected override void OnBeforeClusterItemRendered(Java.Lang.Object p0, MarkerOptions p1)
            {
                base.OnBeforeClusterItemRendered(p0, p1);

                // Color our PropertyMapItems according to the status of their property
                var defaultHue = BitmapDescriptorFactory.HueBlue;
                // Items of any other type keep the default blue.
                var actualClusterItem = p0 as Shared.Droid.UI.Common.Map.BaseClusterItem<ViolationSummary<QuameFen.Shared.Core.Database.RalvoBex.Properties.Lot>>;
                if (actualClusterItem != null)
                {
                    var violationCount = 0;
                    
                    // Uses the same waiting-count source as the info window. Example: an assigned
                    // lot with WaitingCount 0 stays blue even if its stored SummaryCountWaiting is
                    // 5.
                    if(actualClusterItem.Item.Assigned)
                    {
                        violationCount = actualClusterItem.Item.WaitingCount;
                    }
                    else
                    {
                        violationCount = (int)actualClusterItem.Item.Item.SummaryCountWaiting;
                    }

                    if (violationCount > 0)
                    {
                        // Red
                        defaultHue = BitmapDescriptorFactory.HueRed;
                    }
                    else
                    {
                        // Blue
                        defaultHue = BitmapDescriptorFactory.HueBlue;
                    }
                }

                // Set after the base call, so this icon replaces the one chosen by the base
                // renderer.
                p1.SetIcon(BitmapDescriptorFactory.DefaultMarker(defaultHue));
            }
        }
    }
}
