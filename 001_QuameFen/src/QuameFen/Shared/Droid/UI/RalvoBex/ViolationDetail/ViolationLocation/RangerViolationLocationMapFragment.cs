using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.Clustering;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Geolocation;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Droid.UI.Common.Map;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail.ViolationLocation
{
    /// <summary>
    /// RangerViolationLocationMapFragment
    /// 
    /// </summary>
    public class RangerViolationLocationMapFragment : BaseFragment, IOnMapReadyCallback
    {
        #region Protected Properties

        /// <summary>
        /// GoogleMap
        /// 
        /// </summary>
        protected GoogleMap GoogleMap { get; set; }

        /// <summary>
        /// ClusterManager
        /// 
        /// </summary>
        protected ClusterManager ClusterManager { get; set; }

        /// <summary>
        /// ClusterItemClickListener
        /// 
        /// </summary>
        public static BaseClusterItemClickListener<Violation> ClusterItemClickListener { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// RangerViolationLocationMapFragment
        /// 
        /// </summary>
        public RangerViolationLocationMapFragment() : base()
        {
            Logger.Trace("[RangerViolationLocationMapFragment:PropertyMapFragment]");
        }

        #endregion

        #region BaseFragment Implementation

        /// <summary>
        /// UfPrepareForm
        /// 
        /// </summary>
        /// <param name="oInflater"></param>
        /// <param name="oContainer"></param>
        /// <param name="oBundle"></param>
        /// <returns></returns>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerViolationLocationMapFragment:UfPrepareForm]");

            return oInflater.Inflate(Resource.Layout.ranger_pp_violation_location_map_fragment, oContainer, false);
        }

        /// <summary>
        /// UfInitializeForm
        /// 
        /// </summary>
        /// <param name="view"></param>
        /// <param name="savedInstanceState"></param>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerViolationLocationMapFragment:UfInitializeForm]");

            // The map lives in a child fragment, so it must be looked up through
            // ChildFragmentManager. If it is missing, OnMapReady never runs and nothing is drawn.
            SupportMapFragment oSupportMapFragment = ChildFragmentManager.FindFragmentById(Resource.Id.ranger_pp_violation_location_map_map) as SupportMapFragment;
            if (null != oSupportMapFragment)
            {
                oSupportMapFragment.GetMapAsync(this);
            }
        }

        /// <summary>
        /// UfPopulateForm
        /// 
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerViolationLocationMapFragment:UfPopulateForm]");

            // UfPopulateForm can run before the map is ready. In that case it does nothing, and
            // OnMapReady calls it again once GoogleMap is set.
            if (null != GoogleMap)
            {
                // Violation
                ViolationModel oViolationModel = new ViolationModel();
                Violation oViolation = await oViolationModel.GetViolation();


                // The list always holds one entry, which may be null. UpdateMap skips a null
                // entry, and the camera then falls back to the wide default view.
                await UpdateMap(new List<Violation> { oViolation });
            }
        }
         
        #endregion

        #region IOnMapReadyCallback Implementation

        /// <summary>
        /// OnMapReady
        /// 
        /// </summary>
        /// <param name="googleMap"></param>
        void IOnMapReadyCallback.OnMapReady(GoogleMap googleMap)
        {
            Logger.Trace("[RangerViolationLocationMapFragment:IOnMapReadyCallback.OnMapReady]");

            // The map must be stored before the populate is queued, or the null check in
            // UfPopulateForm would skip the work.
            GoogleMap = googleMap;

            // Refresh the display after the map is available
            ThreadPool.QueueUserWorkItem(async state => {
                // This runs on a thread-pool thread. UpdateMap moves all map calls onto the UI
                // thread.
                await UfPopulateForm();
            });
        }
        #endregion

        #region Map Methods

        /// <summary>
        /// UpdateMap
        /// </summary>
        protected async Task UpdateMap(List<Violation> oViolations)
        {
            Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap]");

            // GoogleMap may only be used on the UI thread. The returned Task finishes before this
            // lambda runs, so awaiting UpdateMap does not wait for the map to change. A fragment
            // detached while the violation loaded has no Activity and draws nothing.
            Activity?.RunOnUiThread(() => {
                if (null != GoogleMap)
                {
                    Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] Update the map");

                    // Remove existing pins
                    GoogleMap.Clear();
                    // Setting MyLocationEnabled needs location permission at runtime, and the Maps
                    // SDK throws a SecurityException without it.
                    if ((Activity.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted) ||
                        (Activity.CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted))
                    {
                        GoogleMap.MyLocationEnabled = true;
                    }
                    GoogleMap.UiSettings.MapToolbarEnabled = true;
                    GoogleMap.UiSettings.ZoomControlsEnabled = true;

                    LatLng oCenterMapPosition = null;

                    // Define the Cluster Manager 
                    ClusterManager = new ClusterManager(Activity, GoogleMap);
                    // Each update builds a new ClusterManager. The camera, marker and info-window
                    // listeners are pointed at it again, so the previous one stops getting events.
                    GoogleMap.SetOnCameraIdleListener(ClusterManager);


                    // Point the map's listeners at the listeners implemented by the cluster manager.
                    // * Add a marker click listener so we don't display the info window when a marker is clicked.
                    GoogleMap.SetOnMarkerClickListener(ClusterManager);


                    // Create our ClusterItems and place them on the map.
                    if (null != oViolations)
                    {
                        foreach (Violation oViolation in oViolations)
                        {
                            if (null != oViolation)
                            {
                                // If either coordinate cannot be converted, the violation is only
                                // logged and gets no marker.
                                double? dLatitude = DegreesConverter.FromOTALatitude(oViolation.Latitude);
                                double? dLongitude = DegreesConverter.FromOTALongitude(oViolation.Longitude);

                                if ((null != dLatitude) && (null != dLongitude))
                                {
                                    // Only the first mapped item sets the camera target. Any later
                                    // items are added to the map but do not move the camera.
                                    BaseClusterItem<Violation> oClusterItem = new BaseClusterItem<Violation>(oViolation, (double)dLatitude, (double)dLongitude);

                                    // Save the center item
                                    if (null == oCenterMapPosition)
                                    {
                                        //We need to center this just in case we don't have a current location
                                        oCenterMapPosition = oClusterItem.Position;
                                    }

                                    ClusterManager.AddItem(oClusterItem);
                                    Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] oClusterItem=" + oClusterItem.ToString());
                                }
                                else
                                {
                                    Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] WARNING - CANNOT MAP VIOLATION.  oViolation=" + oViolation.ToString());
                                }
                            }
                        }
                    }

                    // https://stackoverflow.com/questions/45854546/google-maps-v2-maputils-how-to-handle-infowindowclicklistener?rq=1
                    GoogleMap.SetInfoWindowAdapter(ClusterManager.MarkerManager);
                    // Info-window clicks go to the cluster manager so its cluster-item info-window
                    // listener below is called.
                    GoogleMap.SetOnInfoWindowClickListener(ClusterManager);


                    // Event for info window clicked on cluster item.
                    ClusterManager.SetOnClusterItemInfoWindowClickListener(new BaseClusterItemInfoWindowClickListener<Violation>()
                    {
                        InfoWindowClicked = async oBaseClusterItem => {
                            Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap:InfoWindowClicked] oBaseClusterItem=" + StringUtilities.ForceString(oBaseClusterItem));

                            if (null != oBaseClusterItem)
                            {
                            }
                        }
                    });

                    // Event for info window clicked on cluster item.
                    ClusterItemClickListener = new BaseClusterItemClickListener<Violation>();
                    // The listener is static so the nested adapter can read the last selected item
                    // from it. It is replaced on every update.
                    ClusterManager.SetOnClusterItemClickListener(ClusterItemClickListener);

                    // Add the info view adapter
                    ClusterManager.MarkerCollection.SetInfoWindowAdapter(new ViolationInfoWindowAdapter(Activity, Activity.LayoutInflater, null));

                    // Build the camera position
                    CameraPosition.Builder oCameraPositionBuilder = new CameraPosition.Builder();
                    // With a violation position, the camera targets that spot at zoom 17. Without
                    // one, it uses the fixed fallback target at zoom 2, a view of the whole
                    // region.
                    if (null != oCenterMapPosition)
                    {
                        // Center the map and set zoom level
                        oCameraPositionBuilder.Target(oCenterMapPosition);
                        oCameraPositionBuilder.Zoom(17f);
                    }
                    else
                    {
                        // We don't have a violation location so center map on the US
                        oCameraPositionBuilder.Target(new LatLng(38.83, -98.58));
                        oCameraPositionBuilder.Zoom(2f);
                    }

                    CameraPosition oCameraPosition = oCameraPositionBuilder.Build();

                    // Animate the change in camera view
                    GoogleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(oCameraPosition));
                }
                else
                {
                    Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] MAP IS NULL!");
                }

                Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] Done");
            });
        }
        #endregion

        #region Nested Classes

        /// <summary>
        /// ViolationInfoWindowAdapter
        /// 
        /// </summary>
        public class ViolationInfoWindowAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
        {
            /// <summary>
            /// Context for the adapter
            /// </summary>
            protected Context AdapterContext { get; set; }

            /// <summary>
            /// LayoutInflater
            /// </summary>
            protected LayoutInflater LayoutInflater { get; set; }

            /// <summary>
            /// Dictionary containing markers that are being added to the map
            /// </summary>
            protected Dictionary<string, Violation> MarkerDictionary { get; set; }

            /// <summary>
            /// ViolationInfoWindowAdapter
            /// 
            /// </summary>
            public ViolationInfoWindowAdapter(Context oContext, LayoutInflater oInflater, Dictionary<string, Violation> oMarkerDictionary)
            {
    
                // The marker dictionary may be null, as it is from UpdateMap. GetInfoContents
                // never reads it.
                AdapterContext = oContext;
                LayoutInflater = oInflater;
                MarkerDictionary = oMarkerDictionary;
            }

            /// <summary>
            /// GetInfoWindow
            /// </summary>
            /// <param name="marker"></param>
            /// <returns></returns>
            public View GetInfoWindow(Marker marker)
            {
                // Returning null keeps the default info-window frame, and the map then asks
                // GetInfoContents for the inner view.
                return null;
            }

            /// <summary>
            /// GetInfoContents
            /// </summary>
            /// <param name="marker"></param>
            /// <returns></returns>
            public View GetInfoContents(Marker marker)
            {
                View oView = null; 
                Violation oLot = null;

                Logger.Trace("[RangerViolationLocationMapFragment:LotInfoWindowAdapter:GetInfoContents]");




                // Get the violation info from the click -- since it might not be the same order as our marker list
                if (null != marker)
                {
                    // The contents come from the item last clicked through
                    // ClusterItemClickListener, not from the marker argument. The window shows
                    // that item's data.
                    oLot = RangerViolationLocationMapFragment.ClusterItemClickListener.Selected.Item;
                    Logger.Trace("[RangerViolationLocationMapFragment:LotInfoWindowAdapter:GetInfoContents] oLot=" + StringUtilities.ForceString(oLot, "NULL!!"));

                    if (null != oLot)
                    {
                        // The view is inflated with no parent. The map draws the returned view as
                        // a snapshot, so it is inflated fresh on each call.
                        oView = LayoutInflater.Inflate(Resource.Layout.ranger_pp_violation_location_map_info_view, null);

                        TextView oVehicleDescription = oView.FindViewById<TextView>(Resource.Id.ranger_pp_violation_location_map_info_view_vehicle_description);
                        if (null != oVehicleDescription)
                        {
                            oVehicleDescription.Text = oLot.GetFormattedVehicleDescription("No Vehicle Description");
                        }
                        TextView oLicensePlate = oView.FindViewById<TextView>(Resource.Id.ranger_pp_violation_location_map_info_view_license_plate);
                        if (null != oLicensePlate)
                        {
                            string sLicensePlate = oLot.GetFormattedLicensePlate("No License Plate");
                            oLicensePlate.Text = "License Plate: " + sLicensePlate;
                        }
                        TextView oVinView = oView.FindViewById<TextView>(Resource.Id.ranger_pp_violation_location_map_info_view_vin);
                        if (null != oVinView)
                        {
                            // ForceString keeps the prefixed text valid when Vin is null.
                            oVinView.Text = "VIN: " + StringUtilities.ForceString(oLot.Vin);
                        }
                    }
                }


                return oView;
            }
        }
        #endregion
    }
}
