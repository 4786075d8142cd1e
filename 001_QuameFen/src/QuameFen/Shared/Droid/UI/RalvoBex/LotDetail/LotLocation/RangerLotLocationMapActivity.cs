/*
 * Shows one lot on a Google map and offers a driving-directions button. The activity only sets the
 * title and layout. The fragment requests the map in UfInitializeForm; OnMapReady stores it and
 * runs UfPopulateForm off the UI thread, which loads the lot, wires the button and calls
 * UpdateMap. UpdateMap switches to the UI thread, builds a fresh ClusterManager with one marker
 * per located lot and moves the camera. The info window adapter reads the lot from the static
 * ClusterItemClickListener that UpdateMap assigns.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Utils.Clustering;
using Android.Gms.Maps.Utils.Clustering.View;
using Android.OS;
using Android.Widget;
using BririDex.Shared.Core.DeviceServices;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Droid.UI.Common.Map;
using Android.Gms.Maps.Model;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotLocation
{
    /// <summary>
    /// Because the activity handles ScreenSize and Orientation changes itself, rotation does not
    /// recreate the activity or its map.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_lotdetail_lotsummary_activity_title", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class RangerLotLocationMapActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Bundle oBundle)
        {
            this.ActionBar.Title = Resources.GetString(Resource.String.ranger_pp_lotdetail_lotlocation_activity_title);
            SetContentView(Resource.Layout.ralvobex_violationmap_activity_layout);

        }//end UfInitializeScreen()

        public override async Task UfPopulateScreen() { }

        public override void UfPauseScreen() { ; }

        public override void UfCleanupScreen() { ; }
    }//end RangerLotLocationMapActivity()	

    public class RangerLotLocationMapFragment : BaseFragment, IOnMapReadyCallback
    {
        protected GoogleMap GoogleMap { get; set; }

        protected ClusterManager ClusterManager { get; set; }

        /// <summary>
        /// It is static so the nested ViolationInfoWindowAdapter can reach it without a fragment
        /// reference. Each UpdateMap call replaces it, and it is null until the first call.
        /// </summary>
        public static BaseClusterItemClickListener<Lot> ClusterItemClickListener { get; set; }

        protected class DrivingDirectionListener : Java.Lang.Object, Android.Views.View.IOnClickListener
        {
            public double? Latitude { get; set; }

            public double? Longitude { get; set; }

            /// <summary>
            /// Navigation starts only when both coordinates are set; otherwise a tap does nothing.
            /// </summary>
            public void OnClick(Android.Views.View v)
            {
                if (Latitude != null)
                {
                    if (Longitude != null)
                    {
                        MapManager mapManager = new MapManager();
                        mapManager.ShowNavigation(Latitude.Value.ToString(), Longitude.Value.ToString());
                    }
                }
            }
        }

        public RangerLotLocationMapFragment() { }

        public override Android.Views.View UfPrepareForm(Android.Views.LayoutInflater oInflater, Android.Views.ViewGroup oContainer, Android.OS.Bundle oBundle)
        {
            Android.Views.View view = oInflater.Inflate(Resource.Layout.ralvobex_violation_detail_lot_location_map_fragment_layout, oContainer, false);
            return view;
        }

        public override void UfInitializeForm(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            var oSupportMapFragment = this.ChildFragmentManager.FindFragmentById(Resource.Id.map) as SupportMapFragment;
            // The map arrives later through OnMapReady. If the map fragment is not found, no
            // callback happens and the screen stays unpopulated.
            oSupportMapFragment?.GetMapAsync(this);
        }

        public override async Task UfPopulateForm()
        {
            // Nothing happens until OnMapReady has stored the map, so any earlier call does
            // nothing and the real population runs from that callback.
            if (GoogleMap != null)
            {
                PropertyModel oPropertyModel = new PropertyModel();
                Lot oLot = await oPropertyModel.GetLot();

                Android.Widget.Button btnDrivingDirection = View.FindViewById<Android.Widget.Button>(Resource.Id.ralvobex_violation_lotlocation_buttondrivingdirection);

                // A null lot gives null coordinates, which the listener treats as no destination.
                btnDrivingDirection?.SetOnClickListener(new DrivingDirectionListener() { Latitude = oLot?.PhysicalLatitude, Longitude = oLot?.PhysicalLongitude });

                // A null lot still goes into the list. UpdateMap skips null entries, and the
                // camera then falls back to the wide default view.
                await UpdateMap(new System.Collections.Generic.List<Lot>() { oLot});
            }
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap googleMap)
        {
            GoogleMap = googleMap;
            // Population runs on a thread-pool thread so the lot query does not block the map
            // callback. UpdateMap later moves the map work back to the UI thread.
            System.Threading.ThreadPool.QueueUserWorkItem(async (cb) => { await UfPopulateForm(); });
        }

        protected async Task UpdateMap(System.Collections.Generic.List<Lot> oLots)
        {
            // Map and cluster objects are touched only inside RunOnUiThread, because
            // UfPopulateForm reaches this method from a thread-pool thread.
            this.Activity.RunOnUiThread(() =>
            {
                if (GoogleMap != null)
                {
                    // Clearing first removes markers left by any earlier call before a new
                    // ClusterManager is built.
                    GoogleMap.Clear();

                    // MyLocationEnabled needs the location permission, and the Maps SDK throws
                    // without it.
                    if ((this.Activity.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted) ||
                        (this.Activity.CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted))
                    {
                        GoogleMap.MyLocationEnabled = true;
                    }
                    GoogleMap.UiSettings.MapToolbarEnabled = true;
                    GoogleMap.UiSettings.ZoomControlsEnabled = true;

                    LatLng oFirstLocation = null;

                    ClusterManager = new Android.Gms.Maps.Utils.Clustering.ClusterManager(this.Activity, GoogleMap);

                    // The cluster manager needs camera-idle events to recluster on zoom and
                    // marker-click events to dispatch item clicks to its listeners.
                    GoogleMap.SetOnCameraIdleListener(ClusterManager);
                    GoogleMap.SetOnMarkerClickListener(ClusterManager);

                    if (oLots != null)
                    {
                        // Add cluster items (markers) to the cluster manager.
                        foreach (Lot oLot in oLots)
                        {
                            if (oLot != null)
                            {
                                double? lat = oLot.PhysicalLatitude;
                                double? lon = oLot.PhysicalLongitude;

                                // A lot missing either coordinate gets no marker, and the first
                                // lot that has both sets the camera target.
                                if (lat != null && lon != null)
                                {
                                    BaseClusterItem<Lot> oPointMarker = new BaseClusterItem<Lot>(oLot, lat.Value, lon.Value);

                                    if (oFirstLocation == null)
                                        oFirstLocation = oPointMarker.Position;

                                    ClusterManager.AddItem(oPointMarker);
                                }
                            }
                        }
                    }

                    // Info windows are routed through the cluster manager's marker manager, which
                    // hands markers in its marker collection to the adapter set below.
                    GoogleMap.SetInfoWindowAdapter(ClusterManager.MarkerManager);
                    GoogleMap.SetOnInfoWindowClickListener(ClusterManager);

                    BaseClusterItemInfoWindowClickListener<Lot> oInfoWindowClickListener = new BaseClusterItemInfoWindowClickListener<Lot>() {
                        InfoWindowClicked = async (BaseClusterItem<Lot> oBaseClusterItem) =>
                        {
                            if (oBaseClusterItem != null)
                            {
                            }
                        }
                    };
                    ClusterManager.SetOnClusterItemInfoWindowClickListener(oInfoWindowClickListener);

                    // This is assigned before any marker can be clicked, so GetInfoContents can
                    // read the selected item from it.
                    ClusterItemClickListener = new BaseClusterItemClickListener<Lot>();
                    ClusterManager.SetOnClusterItemClickListener(ClusterItemClickListener);

                    ClusterManager.MarkerCollection.SetInfoWindowAdapter(new ViolationInfoWindowAdapter(this.Activity, this.Activity.LayoutInflater, null));

                    // With a located lot the camera zooms in to 17. With none, it shows a wide
                    // view at zoom 2 around a fixed point.
                    CameraPosition.Builder oBuilder = new CameraPosition.Builder();
                    if (oFirstLocation != null)
                    {
                        oBuilder.Target(oFirstLocation);
                        oBuilder.Zoom(17);
                    }
                    else
                    {
                        oBuilder.Target(new LatLng(38.8300, -98.5800));
                        oBuilder.Zoom(2);
                    }
                    CameraPosition oPosition = oBuilder.Build();

                    GoogleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(oPosition));

                }
            });
        }

        /// <summary>
        /// Builds the body of a lot marker's info window, showing the lot name and first address
        /// line.
        /// </summary>
        public class ViolationInfoWindowAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
        {
            protected Android.Content.Context AdapterContext { get; set; }
            protected Android.Views.LayoutInflater LayoutInflater { get; set; }
            protected System.Collections.Generic.Dictionary<String, Violation> MarkerDictionary { get; set; }

            public ViolationInfoWindowAdapter(Android.Content.Context oContext, Android.Views.LayoutInflater oInflater, System.Collections.Generic.Dictionary<string, Violation> oMarkerDictionary)
            {
                this.AdapterContext = oContext;
                this.LayoutInflater = oInflater;
                MarkerDictionary = oMarkerDictionary;
            }

            public Android.Views.View GetInfoWindow(Marker marker)
            {
                // Returning null makes the map use its default window frame and ask
                // GetInfoContents for the body.
                return null;
            }

            public Android.Views.View GetInfoContents(Marker marker)
            {
                Android.Views.View oPopup = null;

                Lot oLot = null;
                if (marker != null)
                {
                    // The lot comes from the static click listener's Selected item, not from the
                    // marker argument, so the window shows whatever item that listener last
                    // recorded.
                    oLot = RangerLotLocationMapFragment.ClusterItemClickListener.Selected.Item;

                    if (oLot != null)
                    {
                        oPopup = this.LayoutInflater.Inflate(Resource.Layout.ralvobex_violation_search_result_map_infowindow_layout, null);

                        //Header (Address of Lots)
                        TextView txtName = oPopup.FindViewById<TextView>(Resource.Id.textView_name);
                        if (txtName != null)
                        {
                            txtName.Text = oLot.Name;
                        }

                        TextView txtAddress = oPopup.FindViewById<TextView>(Resource.Id.textView_address);
                        if (txtAddress != null)
                        {
                            txtAddress.Text = oLot.PhysicalAddress1;
                        }
                    }
                }

                // The result is null for a null marker or when no lot is selected, and the map
                // then falls back to its default contents.
                return oPopup;
            }
        }        
    }

}
