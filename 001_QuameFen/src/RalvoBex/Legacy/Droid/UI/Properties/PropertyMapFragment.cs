/*
 * Shows lots as clustered markers on a Google map and opens the category screen for a lot whose
 * info window is tapped. UfInitializeForm requests the map asynchronously; OnMapReady stores it
 * and runs UfPopulateForm on a thread-pool thread. UfPopulateForm loads the lots and their
 * violation summaries, spreads apart lots that share one coordinate, and passes them to UpdateMap.
 * UpdateMap rebuilds the cluster manager, renderer, listeners and info window adapter on the UI
 * thread on every call, and moves the camera only on the first load. Every populate ends by
 * clearing the selected patrol and lot.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.Clustering;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using RalvoBex.Legacy.Droid.UI.LotDetail;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.UI.Common.Map;

namespace RalvoBex.Legacy.Droid.UI.Properties
{
    public partial class PropertyMapFragment : BaseFragment, IOnMapReadyCallback
    {
        /// <summary>
        /// Null until OnMapReady runs; while it is null, UfPopulateForm skips the map and UpdateMap
        /// only logs.
        /// </summary>
        protected GoogleMap GoogleMap { get; set; }
        protected ClusterManager ClusterManager { get; set; }

        /// <summary>
        /// Static, so all instances of the fragment share it; each UpdateMap replaces it, and
        /// LotInfoWindowAdapter reads the selected lot from it.
        /// </summary>
        public static BaseClusterItemClickListener<ViolationSummary<Lot>> ClusterItemClickListener { get; set; }


        /// <summary>
        /// True only until the first populate that has a map, so later refreshes keep the camera
        /// where the user left it.
        /// </summary>
        protected bool InitializeMapCamera { get; set; } = true;

        public PropertyMapFragment()
        {
            Logger.Trace("[PropertyMapFragment:PropertyMapFragment]");
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[PropertyMapFragment:UfPrepareForm]");
            // Inflated without attaching to the container, because a fragment must return an
            // unattached view for the framework to add.
            return oInflater.Inflate(Resource.Layout.FragmentPropertyMap, oContainer, false);
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[PropertyMapFragment:UfInitializeForm]");

            // Map.
            SupportMapFragment mapFragment = ChildFragmentManager.FindFragmentById(Resource.Id.FragmentPropertyMap_Map) as SupportMapFragment;
            if (mapFragment != null)
            {
                // The map arrives later through OnMapReady; if the child map fragment is not
                // found, no map is ever set.
                mapFragment.GetMapAsync(this);
            }
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[PropertyMapFragment:UfPopulateForm]");

            if (GoogleMap != null)
            {
                PropertyModel PropModel = new PropertyModel();
                List<Lot> Lots = await PropModel.GetLots();

                ViolationModel Violations = new ViolationModel();
                List<ViolationSummary<Lot>> ViolationSummaries = await Violations.GetViolationSummary<Lot>(Lots);
                // Moves the coordinates of lots that share a location in place, before any of them
                // are plotted.
                ViolationSummaries = ScatterIfSameLocation(ViolationSummaries);

                // Plot all lots (clustered).
                await UpdateMap(ViolationSummaries, InitializeMapCamera);
                // UpdateMap received the flag by value, so clearing it here affects only later
                // populates.
                InitializeMapCamera = false;
            }

            // Runs whether or not a map exists, so every populate clears the patrol and lot
            // selection.
            PatrolModel PatrolModel = new PatrolModel();
            await PatrolModel.ClearSelectedPatrolAndLot();
        }

	    #region IOnMapReadyCallback

	    /// <summary>
	    /// Implemented explicitly, so only the IOnMapReadyCallback interface reaches it, which is
	    /// how GetMapAsync calls back.
	    /// </summary>
	    void IOnMapReadyCallback.OnMapReady(GoogleMap googleMap)
	    {
		    Logger.Trace("[PropertyMapFragment:IOnMapReadyCallback.OnMapReady]");

		    GoogleMap = googleMap;
		    // The populate awaits the lot and violation loads away from the UI thread; UpdateMap
		    // posts the map work back to the UI thread.
		    ThreadPool.QueueUserWorkItem(async (state) =>
		    {
			    await UfPopulateForm();
		    });
	    }

	    #endregion

	    /// <summary>
	    /// Returns once one action is posted to the UI thread, not once the map is drawn; with no
	    /// Activity nothing is posted.
	    /// </summary>
	    protected async Task UpdateMap(List<ViolationSummary<Lot>> oLotSummaries, bool initializeMapCamera)
	    {
		    Logger.Trace("[PropertyMapFragment:UpdateMap]");

		    if (this.Activity != null)
		    {
			    this.Activity.RunOnUiThread(() => 
			    {
				    // An exception anywhere in the rebuild is logged and stops the remaining
				    // steps, such as the camera move.
				    try
				    {
				    	Logger.Trace("[PropertyMapFragment:UpdateMap] Begin Update");

					    // Populate the map and add clustering for markers.
					    if (this.GoogleMap != null)
					    {
                        	Logger.Trace("[PropertyMapFragment:UpdateMap] Initialize");

						    // Remove any existing markers.
						    GoogleMap.Clear();

						    // Enable the My Location and the My Location button. It needs the
						    // location permission, and the Maps SDK throws without it.
						    if ((this.Activity.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted) ||
						        (this.Activity.CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted))
						    {
							    GoogleMap.MyLocationEnabled = true;
						    }

						    // Enable the zoom controls.
						    this.GoogleMap.UiSettings.MapToolbarEnabled = true;
						    this.GoogleMap.UiSettings.ZoomControlsEnabled = true;

						    // Holds the position of the first lot in list order that has
						    // coordinates, for the camera target.
						    LatLng firstLatLng = null;

						    // Create a new ClusterManager.
						    this.ClusterManager = new ClusterManager(this.Activity, this.GoogleMap);

						    // Set the camera change listener to the new cluster manager.
						    this.GoogleMap.SetOnCameraIdleListener(this.ClusterManager);

						    // Set the marker click listener to the new cluster manager
						    this.GoogleMap.SetOnMarkerClickListener(this.ClusterManager);

						    Logger.Trace("[PropertyMapFragment:UpdateMap] Lots");

						    // Create lot markers.
						    if (oLotSummaries != null)
						    {
							    // Each lot has its own try block, so one bad entry is logged and
							    // skipped without stopping the rest; a lot lacking a latitude or
							    // longitude is logged by CompanyLotID and left off the map.
							    foreach (ViolationSummary<Lot> oLotSummary in oLotSummaries)
							    {
								    try
								    {
									    if ((oLotSummary != null) && (oLotSummary.Item != null))
									    {
											if (oLotSummary.Item.PhysicalLatitude.HasValue && oLotSummary.Item.PhysicalLongitude.HasValue)
											{
												BaseClusterItem<ViolationSummary<Lot>> LotMarker = new BaseClusterItem<ViolationSummary<Lot>>(oLotSummary, oLotSummary.Item.PhysicalLatitude.Value, oLotSummary.Item.PhysicalLongitude.Value);

												// Save the first position.
												if (firstLatLng == null)
												{
													// Example: for lots A without coordinates, then B
													// and C, B's position becomes the camera target.
													firstLatLng = LotMarker.Position;
												}

												// Add to the clustering manager.
												ClusterManager.AddItem(LotMarker);
											}
											else
											{
												Logger.Trace("[PropertyMapFragment:UpdateMap] WARNING - CANNOT MAP LOT.  CompanyLotID=" + oLotSummary.Item.CompanyLotID.ToString() );
											}
									    }
								    }
								    catch (System.Exception e2)
								    {
									    Logger.Trace("[PropertyMapFragment:UpdateMap] EXCEPTION E2=" + e2.ToString() );
								    }
							    }
						    }

						    Logger.Trace("[PropertyMapFragment:UpdateMap] Info windows");

						    // Add a listener for markers on the map to display a window.
						    this.GoogleMap.SetInfoWindowAdapter(this.ClusterManager.MarkerManager);
						    // Info window requests go to the cluster manager's MarkerManager and
						    // info window clicks to the ClusterManager, which pass them on to the
						    // adapter and listener registered below.
						    this.GoogleMap.SetOnInfoWindowClickListener(this.ClusterManager);

						    // Add a listener for info windows on the map that allows you to click the window.
						    this.ClusterManager.SetOnClusterItemInfoWindowClickListener(new BaseClusterItemInfoWindowClickListener<ViolationSummary<Lot>>()
						    {
							    InfoWindowClicked = async (BaseClusterItem<ViolationSummary<Lot>> oBaseClusterItem) =>
							    {
								    Logger.Trace("[PropertyMapFragment:UpdateMap:InfoWindowClicked] oBaseClusterItem=" + StringUtilities.ForceString(oBaseClusterItem) );

								    ViolationSummary<Lot> oLotSummary = null;
								    if (oBaseClusterItem != null)
								    {
									    oLotSummary = oBaseClusterItem.Item;
								    }

								    if (oLotSummary != null)
								    {
									    if (oLotSummary.Item != null)
									    {
										    // Select the Lot and launch the patrol activity for the lot.
										    PatrolModel oPatrolModel = new PatrolModel();
										    // A false result means the lot could not be selected;
										    // a timed, logged alert naming the CompanyLotID is
										    // shown and no activity opens.
										    if (await oPatrolModel.SetSelectedPatrolAndLot(oLotSummary.Item.CompanyLotID) )
										    {
											    // A fragment detached while the selection was
											    // awaited has no Activity and opens nothing.
											    Activity?.StartActivity(typeof(CategoryActivity));
										    }
										    else
										    {
											    // Resolved at click time from the TinyIoC container;
											    // a null result skips the alert.
											    IAlertManager<RangerAlertType> oAlertManager = TinyIoC.TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
											    if (oAlertManager != null)
											    {
												    oAlertManager.Notify(
													    "Map Error",
													    "Unknown Lot (CompanyLotID=" + oLotSummary.Item.CompanyLotID.ToString() + ")",
													    RangerAlertType.TimedAndLogged,
													    AlertPriority.Normal
												    );
											    }
										    }
									    }
									    else
									    {
										    Logger.Trace("[PropertyMapFragment:UpdateMap:InfoWindowClicked] LotSummary Item is NULL" );
									    }
								    }
								    else
								    {
									    Logger.Trace("[PropertyMapFragment:UpdateMap:InfoWindowClicked] LotSummary is NULL" );
								    }
							    }
						    });

						    Logger.Trace("[PropertyMapFragment:UpdateMap] Renderer");

						    // Set the map renderer.
						    this.ClusterManager.Renderer = new CustomClusterRenderer(Activity, GoogleMap, ClusterManager);

						    Logger.Trace("[PropertyMapFragment:UpdateMap] Click handler");

						    // Set the click handler for markers.
						    PropertyMapFragment.ClusterItemClickListener = new BaseClusterItemClickListener<ViolationSummary<Lot>>();
						    // The static listener is replaced before the info window adapter is
						    // installed, so the adapter reads its selection from this update's
						    // listener.
						    this.ClusterManager.SetOnClusterItemClickListener(ClusterItemClickListener);

						    Logger.Trace("[PropertyMapFragment:UpdateMap] Info Window Adapter");

						    // Add a specialized information window adapter for this fragment.
						    this.ClusterManager.MarkerCollection.SetInfoWindowAdapter(new LotInfoWindowAdapter(this.Activity, this.Activity.LayoutInflater, null));

						    // Draw the markers now: a refresh keeps the camera, so no camera idle comes to draw them.
						    this.ClusterManager.Cluster();

						    Logger.Trace("[PropertyMapFragment:UpdateMap] Camera");

						    // Do we need to auto-position the camera? (typically first load only).
						    if (initializeMapCamera == true)
						    {
							    // Position the map's camera near the first lot.
							    CameraPosition.Builder oCPBuilder = new CameraPosition.Builder();
							    if (firstLatLng != null)
							    {
								    // Jump to first lot.
								    oCPBuilder.Target(firstLatLng);
								    // Zoom 11 frames the area around the first lot; the fallback
								    // target uses zoom 2, a far wider view.
								    oCPBuilder.Zoom(11);
							    }
							    else
							    {
								    // Jump to US center.
								    oCPBuilder.Target(new LatLng(38.83, -98.58));
								    oCPBuilder.Zoom(2);
							    }

							    CameraPosition oCameraPosition = oCPBuilder.Build();
							    GoogleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(oCameraPosition));
						    }
					    }
					    else
					    {
						    Logger.Trace("[PropertyMapFragment:UpdateMap] MAP IS NULl!" );
					    }

				    }
				    catch (System.Exception e)
				    {
					    Logger.Trace("[PropertyMapFragment:UpdateMap] EXCEPTION E=" + e.ToString() );
				    }

				    Logger.Trace("[PropertyMapFragment:UpdateMap] Finish Update");
			    });
		    }
	    }


	    /// <summary>
	    /// Groups the summaries by their exact latitude and longitude pair; for each group of more
	    /// than one lot with both coordinates present, it places the lots evenly on a small circle
	    /// around the shared point so their markers do not stack. It changes the Lot objects in
	    /// place and returns the same list, so a null list returns null. An exception is logged and
	    /// leaves any lots already moved where they are.
	    /// </summary>
	    private List<ViolationSummary<Lot>> ScatterIfSameLocation(List<ViolationSummary<Lot>> source)
	    {
		    Logger.Trace($"[PropertyMapFragment:ScatterIfSameLocation] START source.Count={source?.Count}");

		    System.Diagnostics.Stopwatch oStopwatch = new System.Diagnostics.Stopwatch();
		    oStopwatch.Start();

		    try
		    {
			    if (source != null)
			    {
				    // The grouping reads ls.Item, so a summary with a null Item throws here and
				    // the catch leaves every lot unmoved.
				    var lotsWithSameLocation = source
					    .GroupBy(ls => new { ls.Item.PhysicalLatitude, ls.Item.PhysicalLongitude })
					    .Select(group =>
						    new
						    {
							    KeyPhysicalLatitude = group.Key.PhysicalLatitude,
							    KeyPhysicalLongitude = group.Key.PhysicalLongitude,
							    GroupCompanyLotID = group.Select(g => g.Item.CompanyLotID).ToList()
						    })
					    .Where(w => w.GroupCompanyLotID?.Count > 1)
					    .ToList();

				    Logger.Trace($"[PropertyMapFragment:ScatterIfSameLocation] lotsWithSameLocation.Count={lotsWithSameLocation?.Count}");
				    
				    Logger.Trace($"[PropertyMapFragment:ScatterIfSameLocation] lotsWithSameLocation={lotsWithSameLocation.ToDebugJson()}");

				    foreach (var sameLocation in lotsWithSameLocation.OrEmptyIfNull())
				    {
					    // A group whose shared latitude or longitude is null was formed from lots
					    // with no coordinates; it is logged and left alone.
					    if (sameLocation.KeyPhysicalLatitude != null && sameLocation.KeyPhysicalLongitude != null)
					    {
						    Logger.Trace($"[PropertyMapFragment:ScatterIfSameLocation] Same Location = ({sameLocation.KeyPhysicalLatitude},{sameLocation.KeyPhysicalLongitude})");

						    // Lots are matched back by CompanyLotID and keep their order in the
						    // source list, which sets their place around the circle.
						    var lots = source.Where(ls => sameLocation.GroupCompanyLotID.Contains(ls.Item.CompanyLotID))
							    .Select(ls => ls.Item).ToList();
						    if (lots != null && lots.Count > 0)
						    {
							    // Example: a group of 3 gets 3e-5 + 3.3e-6 × 3 = 3.99e-5 degrees;
							    // the lots land at angles 0, 120 and 240 degrees, so the first
							    // moves +3.99e-5 in latitude only.
							    var offset = 3e-5 + 3.3e-6 * lots.Count; // Larger spread for larger groups
                                   
							    // Spiral out the lots to fix the clutter.
							    int i = 0;
							    foreach (var lot in lots)
							    {
								    // System.Math.PI makes 2·π·i / lots.Count a double division,
								    // so the angle steps by 360/n degrees; latitude takes the
								    // cosine and longitude the sine of that angle.
								    var newLatitude = (double)lot.PhysicalLatitude + (offset * System.Math.Cos(2 * System.Math.PI * i / lots.Count));
								    var newLongitude = (double)lot.PhysicalLongitude + (offset * System.Math.Sin(2 * System.Math.PI * i / lots.Count));
								    i++;

								    lot.PhysicalLatitude = newLatitude;
								    lot.PhysicalLongitude = newLongitude;                                      
								    
								    Logger.Trace($"[PropertyMapFragment:ScatterIfSameLocation] Lot={lot.CompanyLotID}, New Location = ({lot.PhysicalLatitude},{lot.PhysicalLongitude})");
							    }
						    }
					    }
					    else
					    {
						    Logger.Trace($"[PropertyMapFragment:ScatterIfSameLocation] Ignore Lots with invalid location.  sameLocation={sameLocation}");
					    }
				    }
			    }
		    }
		    catch (System.Exception e)
		    {
			    Logger.Trace($"[PropertyMapFragment:ScatterIfSameLocation] EXCEPTION E={e}");
		    }

		    oStopwatch.Stop();
		    Logger.Trace($"[PropertyMapFragment:ScatterIfSameLocation] FINISH source.Count=" + oStopwatch.Elapsed.ToString());

		    Logger.Trace($"[PropertyMapFragment:ScatterIfSameLocation] FINISH source.Count={source?.Count}");

		    return source;
	    }
    }
}
