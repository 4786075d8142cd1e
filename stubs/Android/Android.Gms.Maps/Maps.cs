// Stand-in for the Android platform: Google Play services maps (Android.Gms.Maps, .Model). There are no tiles here: the
// map keeps its camera, markers and open info window, which the host prints; "item MAP N" taps marker N, "tap MAP" its info window.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool MapToolbarEnabled { get; set; } = true;
        public bool ZoomControlsEnabled { get; set; }
        public bool ZoomGesturesEnabled { get; set; } = true;
        public bool MyLocationButtonEnabled { get; set; } = true;
        public bool CompassEnabled { get; set; } = true;
        public bool ScrollGesturesEnabled { get; set; } = true;
        public bool RotateGesturesEnabled { get; set; } = true;
        /// <summary>
        /// This stub ignores the argument and changes no flag, whereas Google Maps sets the scroll,
        /// zoom, tilt and rotate gesture settings together.
        /// </summary>
        public void SetAllGesturesEnabled(bool enabled) { }
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal Func<CameraPosition, CameraPosition> Apply;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition position) => new CameraUpdate { Apply = _ => position };
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate { Apply = c => new CameraPosition(latLng, c.Zoom, c.Tilt, c.Bearing) };
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate { Apply = c => new CameraPosition(latLng, zoom, c.Tilt, c.Bearing) };
        public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate { Apply = c => new CameraPosition(c.Target, zoom, c.Tilt, c.Bearing) };
        /// <summary>
        /// Zoom is not clamped here, so ZoomIn and ZoomOut can step past the range that Google Maps
        /// would keep the camera within.
        /// </summary>
        public static CameraUpdate ZoomIn() => new CameraUpdate { Apply = c => new CameraPosition(c.Target, c.Zoom + 1, c.Tilt, c.Bearing) };
        public static CameraUpdate ZoomOut() => new CameraUpdate { Apply = c => new CameraPosition(c.Target, c.Zoom - 1, c.Tilt, c.Bearing) };
        /// <summary>
        /// Only the centre moves to the middle of the bounds, while zoom stays as it was and
        /// padding is ignored. Google Maps instead picks a zoom that fits the whole bounds inside
        /// the view with that padding.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate { Apply = c => new CameraPosition(bounds.Center, c.Zoom, c.Tilt, c.Bearing) };
    }

    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNone = 0, MapTypeNormal = 1, MapTypeSatellite = 2, MapTypeTerrain = 3, MapTypeHybrid = 4;
        internal readonly List<Marker> Markers = new List<Marker>();
        IInfoWindowAdapter infoWindowAdapter;
        IOnCameraIdleListener idleListener;
        IOnCameraChangeListener changeListener;
        IOnMarkerClickListener markerClickListener;
        IOnInfoWindowClickListener infoWindowClickListener;

        internal GoogleMap() { }
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
        public UiSettings UiSettings { get; } = new UiSettings();
        public bool MyLocationEnabled { get; set; }
        public int MapType { get; set; } = MapTypeNormal;
        public bool TrafficEnabled { get; set; }
        public Marker OpenInfoWindow { get; internal set; }
        internal View OpenInfoWindowView;

        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<MapClickEventArgs> MapClick;
        public event EventHandler CameraIdle;

        public void MoveCamera(CameraUpdate update) => SetCamera(update);
        public void AnimateCamera(CameraUpdate update) => SetCamera(update);
        /// <summary>
        /// The duration is ignored: the camera jumps at once and OnFinish runs before this call
        /// returns. Google Maps animates over the given time and reports the finish later, or calls
        /// OnCancel if the animation is interrupted.
        /// </summary>
        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback) { SetCamera(update); callback?.OnFinish(); }

        void SetCamera(CameraUpdate update)
        {
            CameraPosition = update.Apply(CameraPosition);
            var position = CameraPosition;
            HostDevice.Post(() =>
            {
                changeListener?.OnCameraChange(position);
                idleListener?.OnCameraIdle();
                CameraIdle?.Invoke(this, EventArgs.Empty);
            });
        }

        public Marker AddMarker(MarkerOptions options)
        {
            var m = new Marker(this, options);
            Markers.Add(m);
            return m;
        }

        public void Clear() { Markers.Clear(); OpenInfoWindow = null; OpenInfoWindowView = null; }
        internal void Removed(Marker m) { Markers.Remove(m); if (OpenInfoWindow == m) { OpenInfoWindow = null; OpenInfoWindowView = null; } }

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => infoWindowAdapter = adapter;
        public void SetOnCameraIdleListener(IOnCameraIdleListener listener) => idleListener = listener;
        public void SetOnCameraChangeListener(IOnCameraChangeListener listener) => changeListener = listener;
        public void SetOnMarkerClickListener(IOnMarkerClickListener listener) => markerClickListener = listener;
        public void SetOnInfoWindowClickListener(IOnInfoWindowClickListener listener) => infoWindowClickListener = listener;

        /// <summary>A tap on a marker: its listener first; unless it consumed the tap, the info window opens.</summary>
        internal void TapMarker(Marker m)
        {
            var e = new MarkerClickEventArgs(false, m);
            bool handled = markerClickListener?.OnMarkerClick(m) ?? false;
            if (!handled && MarkerClick != null) { MarkerClick(this, e); handled = e.Handled; }
            // An unconsumed tap only opens the info window here. Google Maps, by default, also
            // moves the camera to centre on the marker.
            if (!handled) m.ShowInfoWindow();
        }

        internal void ShowInfoWindow(Marker m)
        {
            OpenInfoWindow = m;
            OpenInfoWindowView = infoWindowAdapter?.GetInfoWindow(m) ?? infoWindowAdapter?.GetInfoContents(m);
        }

        internal void TapInfoWindow()
        {
            var m = OpenInfoWindow;
            if (m == null) return;
            infoWindowClickListener?.OnInfoWindowClick(m);
            InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(m));
        }

        internal void TapMap(LatLng point) => MapClick?.Invoke(this, new MapClickEventArgs(point));

        public interface IInfoWindowAdapter : IJavaObject
        {
            View GetInfoContents(Marker marker);
            View GetInfoWindow(Marker marker);
        }
        public interface IOnCameraIdleListener : IJavaObject { void OnCameraIdle(); }
        public interface IOnCameraChangeListener : IJavaObject { void OnCameraChange(CameraPosition position); }
        public interface IOnMarkerClickListener : IJavaObject { bool OnMarkerClick(Marker marker); }
        public interface IOnInfoWindowClickListener : IJavaObject { void OnInfoWindowClick(Marker marker); }
        public interface ICancelableCallback : IJavaObject { void OnCancel(); void OnFinish(); }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(bool handled, Marker marker) { Handled = handled; Marker = marker; }
            public bool Handled { get; set; }
            public Marker Marker { get; }
        }
        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }
        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point) { Point = point; }
            public LatLng Point { get; }
        }
    }

    /// <summary>The view that stands for a map on screen.</summary>
    public class MapView : ViewGroup
    {
        public MapView(Context context) : base(context) { }
        public MapView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public GoogleMap Map { get; } = new GoogleMap();
        public void GetMapAsync(IOnMapReadyCallback callback) => HostDevice.Post(() => callback.OnMapReady(Map));
        /// <summary>
        /// None of these lifecycle calls does anything in this stub, whereas a real MapView must
        /// have them forwarded from its host before it draws a map.
        /// </summary>
        public void OnCreate(Bundle savedInstanceState) { }
        public void OnResume() { }
        public void OnPause() { }
        public void OnDestroy() { }
        public void OnLowMemory() { }
    }

    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        MapView view;
        readonly List<IOnMapReadyCallback> waiting = new List<IOnMapReadyCallback>();
        public SupportMapFragment() { }
        public static SupportMapFragment NewInstance() => new SupportMapFragment();
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = new MapView(inflater.Context);
            foreach (var c in waiting) view.GetMapAsync(c);
            waiting.Clear();
            return view;
        }
        public void GetMapAsync(IOnMapReadyCallback callback) { if (view != null) view.GetMapAsync(callback); else waiting.Add(callback); }
    }

    public class MapFragment : Android.App.Fragment
    {
        readonly MapView view = new MapView(HostDevice.Application);
        public static MapFragment NewInstance() => new MapFragment();
        public void GetMapAsync(IOnMapReadyCallback callback) => view.GetMapAsync(callback);
    }

    public static class MapsInitializer
    {
        /// <summary>
        /// This stub always returns 0 (success) without doing any setup.
        /// </summary>
        public static int Initialize(Context context) => 0;
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public readonly double Latitude;
        public readonly double Longitude;
        public override string ToString() => FormattableString.Invariant($"lat/lng: ({Latitude},{Longitude})");
        public override bool Equals(object obj) => obj is LatLng l && l.Latitude == Latitude && l.Longitude == Longitude;
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();
    }

    public class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        /// <summary>
        /// The longitudes are averaged directly, so bounds that cross the antimeridian get a centre
        /// on the wrong side of the globe. The same holds for Contains, whereas Google Maps handles
        /// bounds whose west edge lies east of their east edge.
        /// </summary>
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);
        public bool Contains(LatLng p) => p.Latitude >= Southwest.Latitude && p.Latitude <= Northeast.Latitude && p.Longitude >= Southwest.Longitude && p.Longitude <= Northeast.Longitude;

        public class Builder : Java.Lang.Object
        {
            double s = double.MaxValue, w = double.MaxValue, n = double.MinValue, e = double.MinValue;
            public Builder Include(LatLng p) { s = Math.Min(s, p.Latitude); n = Math.Max(n, p.Latitude); w = Math.Min(w, p.Longitude); e = Math.Max(e, p.Longitude); return this; }
            /// <summary>
            /// If Include was never called, Build still returns bounds made from the extreme double
            /// values. Google Maps throws an IllegalStateException in that case.
            /// </summary>
            public LatLngBounds Build() => new LatLngBounds(new LatLng(s, w), new LatLng(n, e));
        }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }
        public readonly LatLng Target;
        public readonly float Zoom;
        public readonly float Tilt;
        public readonly float Bearing;
        public static Builder InvokeBuilder() => new Builder();

        public sealed class Builder : Java.Lang.Object
        {
            LatLng target = new LatLng(0, 0);
            float zoom, tilt, bearing;
            public Builder() { }
            public Builder(CameraPosition previous) { target = previous.Target; zoom = previous.Zoom; tilt = previous.Tilt; bearing = previous.Bearing; }
            public Builder Target(LatLng location) { target = location; return this; }
            public Builder Zoom(float zoom) { this.zoom = zoom; return this; }
            public Builder Tilt(float tilt) { this.tilt = tilt; return this; }
            public Builder Bearing(float bearing) { this.bearing = bearing; return this; }
            public CameraPosition Build() => new CameraPosition(target, zoom, tilt, bearing);
        }
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string description) { Description = description; }
        internal string Description { get; }
        public override string ToString() => Description;
    }

    public static class BitmapDescriptorFactory
    {
        public const float HueRed = 0f, HueOrange = 30f, HueYellow = 60f, HueGreen = 120f, HueCyan = 180f, HueAzure = 210f, HueBlue = 240f, HueViolet = 270f, HueMagenta = 300f, HueRose = 330f;
        public static BitmapDescriptor DefaultMarker() => new BitmapDescriptor("marker");
        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor("marker hue " + hue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor("resource " + ResourceTable.NameOf(resourceId));
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor("bitmap " + image);
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public bool Visible { get; private set; } = true;
        public bool Draggable { get; private set; }
        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
        public MarkerOptions InvokeVisible(bool visible) { Visible = visible; return this; }
        public MarkerOptions InvokeDraggable(bool draggable) { Draggable = draggable; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        static int next;
        readonly GoogleMap map;
        internal Marker(GoogleMap map, MarkerOptions o)
        {
            this.map = map; Id = "m" + next++; Position = o.Position; Title = o.Title; Snippet = o.Snippet; Icon = o.Icon; Visible = o.Visible;
        }
        public string Id { get; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public bool Visible { get; set; }
        public Java.Lang.Object Tag { get; set; }
        internal BitmapDescriptor Icon;
        public void SetIcon(BitmapDescriptor icon) => Icon = icon;
        public bool IsInfoWindowShown => map.OpenInfoWindow == this;
        public void ShowInfoWindow() => map.ShowInfoWindow(this);
        public void HideInfoWindow() { if (IsInfoWindowShown) { map.OpenInfoWindow = null; map.OpenInfoWindowView = null; } }
        public void Remove() => map.Removed(this);
        public override string ToString() => Title ?? Id;
    }
}
