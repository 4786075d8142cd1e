// Stand-in for the Android platform: the maps utility library's clustering and marker collections, under both binding
// namespaces the code uses (Android.Gms.Maps.Utils.* and Com.Google.Maps.Android.*). Each item is drawn as its own marker.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps.Utils.Clustering
{
    public interface IClusterItem : IJavaObject
    {
        LatLng Position { get; }
        string Title { get; }
        string Snippet { get; }
    }

    public interface ICluster : IJavaObject
    {
        LatLng Position { get; }
        ICollection<Java.Lang.Object> Items { get; }
        int Size { get; }
    }

    /// <summary>Keeps the items, renders each as a marker through its renderer, and routes marker and info-window taps
    /// to the item listeners. It is the map's camera-idle, marker-click and info-window-click listener.</summary>
    public class ClusterManager : Java.Lang.Object, GoogleMap.IOnCameraIdleListener, GoogleMap.IOnCameraChangeListener, GoogleMap.IOnMarkerClickListener, GoogleMap.IOnInfoWindowClickListener
    {
        readonly GoogleMap map;
        readonly List<IClusterItem> items = new List<IClusterItem>();
        readonly Dictionary<Marker, IClusterItem> byMarker = new Dictionary<Marker, IClusterItem>();
        IOnClusterItemClickListener itemClick;
        IOnClusterItemInfoWindowClickListener itemInfoWindowClick;
        IOnClusterClickListener clusterClick;
        View.IClusterRenderer renderer;

        public ClusterManager(Context context, GoogleMap map)
        {
            Context = context;
            this.map = map;
            MarkerManager = new Collections.MarkerManager(map);
            MarkerCollection = MarkerManager.NewCollection();
            ClusterMarkerCollection = MarkerManager.NewCollection();
            renderer = new View.DefaultClusterRenderer(context, map, this);
        }

        internal Context Context { get; }
        internal GoogleMap Map => map;
        public Collections.MarkerManager MarkerManager { get; }
        public Collections.MarkerManager.Collection MarkerCollection { get; }
        public Collections.MarkerManager.Collection ClusterMarkerCollection { get; }
        public View.IClusterRenderer Renderer { get => renderer; set => renderer = value; }
        public void SetRenderer(View.IClusterRenderer renderer) => this.renderer = renderer;
        public IList<IClusterItem> Items => items.ToList();

        public bool AddItem(Java.Lang.Object item) { items.Add((IClusterItem)item); return true; }
        public bool AddItems(IEnumerable<Java.Lang.Object> newItems) { foreach (var i in newItems) AddItem(i); return true; }
        public bool RemoveItem(Java.Lang.Object item) => items.Remove((IClusterItem)item);
        public void ClearItems() => items.Clear();

        /// <summary>Draws the items: clears this manager's markers and adds one per item.</summary>
        public void Cluster()
        {
            foreach (var m in byMarker.Keys.ToList()) MarkerCollection.Remove(m);
            byMarker.Clear();
            foreach (var item in items)
            {
                var options = new MarkerOptions().SetPosition(item.Position).SetTitle(item.Title).SetSnippet(item.Snippet);
                // Only a DefaultClusterRenderer's hooks run here, and markers are added whatever
                // the renderer is; in the library the renderer draws the clusters and items
                // itself.
                var r = renderer as View.DefaultClusterRenderer;
                r?.BeforeItemRendered((Java.Lang.Object)item, options);
                var marker = MarkerCollection.AddMarker(options);
                byMarker[marker] = item;
                r?.ItemRendered((Java.Lang.Object)item, marker);
            }
        }

        internal IClusterItem ItemOf(Marker m) => byMarker.TryGetValue(m, out var i) ? i : null;

        public void SetOnClusterItemClickListener(IOnClusterItemClickListener listener) => itemClick = listener;
        public void SetOnClusterItemInfoWindowClickListener(IOnClusterItemInfoWindowClickListener listener) => itemInfoWindowClick = listener;
        /// <summary>
        /// The listener is stored but never called, since this stub forms no clusters.
        /// </summary>
        public void SetOnClusterClickListener(IOnClusterClickListener listener) => clusterClick = listener;

        public void OnCameraIdle() => Cluster();
        public void OnCameraChange(CameraPosition position) => Cluster();
        public bool OnMarkerClick(Marker marker)
        {
            var item = ItemOf(marker);
            if (item != null && itemClick != null) return itemClick.OnClusterItemClick((Java.Lang.Object)item);
            return MarkerManager.OnMarkerClick(marker);
        }
        public void OnInfoWindowClick(Marker marker)
        {
            var item = ItemOf(marker);
            if (item != null && itemInfoWindowClick != null) itemInfoWindowClick.OnClusterItemInfoWindowClick((Java.Lang.Object)item);
            else MarkerManager.OnInfoWindowClick(marker);
        }

        public interface IOnClusterItemClickListener : IJavaObject { bool OnClusterItemClick(Java.Lang.Object p0); }
        public interface IOnClusterItemInfoWindowClickListener : IJavaObject { void OnClusterItemInfoWindowClick(Java.Lang.Object p0); }
        public interface IOnClusterClickListener : IJavaObject { bool OnClusterClick(ICluster p0); }
    }
}

namespace Android.Gms.Maps.Utils.Clustering.View
{
    public interface IClusterRenderer : IJavaObject
    {
        void OnAdd();
        void OnRemove();
    }

    public class DefaultClusterRenderer : Java.Lang.Object, IClusterRenderer
    {
        public DefaultClusterRenderer(Context context, GoogleMap map, ClusterManager clusterManager) { Context = context; Map = map; ClusterManager = clusterManager; }
        protected Context Context { get; }
        protected GoogleMap Map { get; }
        protected ClusterManager ClusterManager { get; }
        public int MinClusterSize { get; set; } = 4;
        /// <summary>
        /// Both are empty here; the library's renderer uses them to attach and detach its click
        /// handling on the marker collections.
        /// </summary>
        public void OnAdd() { }
        public void OnRemove() { }
        protected virtual void OnBeforeClusterItemRendered(Java.Lang.Object p0, MarkerOptions p1) { }
        protected virtual void OnClusterItemRendered(Java.Lang.Object clusterItem, Marker marker) { }
        /// <summary>
        /// Always false here; the library's default returns true once the cluster's size reaches
        /// MinClusterSize.
        /// </summary>
        protected virtual bool ShouldRenderAsCluster(ICluster cluster) => false;
        internal void BeforeItemRendered(Java.Lang.Object item, MarkerOptions o) => OnBeforeClusterItemRendered(item, o);
        internal void ItemRendered(Java.Lang.Object item, Marker m) => OnClusterItemRendered(item, m);
    }
}

namespace Android.Gms.Maps.Utils.Collections
{
    /// <summary>Groups markers into collections, each with its own listeners and info-window adapter; it is the map's
    /// info-window adapter and hands each marker to its collection's.</summary>
    public class MarkerManager : Java.Lang.Object, GoogleMap.IInfoWindowAdapter, GoogleMap.IOnMarkerClickListener, GoogleMap.IOnInfoWindowClickListener
    {
        readonly GoogleMap map;
        readonly List<Collection> collections = new List<Collection>();
        public MarkerManager(GoogleMap map) { this.map = map; }
        public Collection NewCollection() { var c = new Collection(this); collections.Add(c); return c; }
        Collection Owner(Marker m) => collections.FirstOrDefault(c => c.Markers.Contains(m));
        public Android.Views.View GetInfoContents(Marker marker) => Owner(marker)?.Adapter?.GetInfoContents(marker);
        public Android.Views.View GetInfoWindow(Marker marker) => Owner(marker)?.Adapter?.GetInfoWindow(marker);
        public bool OnMarkerClick(Marker marker) => Owner(marker)?.MarkerClick?.OnMarkerClick(marker) ?? false;
        public void OnInfoWindowClick(Marker marker) => Owner(marker)?.InfoWindowClick?.OnInfoWindowClick(marker);

        public class Collection : Java.Lang.Object
        {
            readonly MarkerManager owner;
            internal readonly List<Marker> Markers = new List<Marker>();
            internal GoogleMap.IInfoWindowAdapter Adapter;
            internal GoogleMap.IOnMarkerClickListener MarkerClick;
            internal GoogleMap.IOnInfoWindowClickListener InfoWindowClick;
            internal Collection(MarkerManager owner) { this.owner = owner; }
            public Marker AddMarker(MarkerOptions opts) { var m = owner.map.AddMarker(opts); Markers.Add(m); return m; }
            /// <summary>
            /// The marker leaves the map even when this collection does not hold it; the library
            /// removes only markers of its own collection.
            /// </summary>
            public bool Remove(Marker marker) { marker.Remove(); return Markers.Remove(marker); }
            public void Clear() { foreach (var m in Markers.ToList()) m.Remove(); Markers.Clear(); }
            public ICollection<Marker> GetMarkers() => Markers.ToList();
            public void SetInfoWindowAdapter(GoogleMap.IInfoWindowAdapter adapter) => Adapter = adapter;
            public void SetOnInfoWindowAdapter(GoogleMap.IInfoWindowAdapter adapter) => Adapter = adapter;
            public void SetOnMarkerClickListener(GoogleMap.IOnMarkerClickListener listener) => MarkerClick = listener;
            public void SetOnInfoWindowClickListener(GoogleMap.IOnInfoWindowClickListener listener) => InfoWindowClick = listener;
        }
    }
}

namespace Com.Google.Maps.Android.Clustering
{
    public class ClusterManager : global::Android.Gms.Maps.Utils.Clustering.ClusterManager
    {
        public ClusterManager(Context context, GoogleMap map) : base(context, map) { }
    }
}

namespace Com.Google.Maps.Android.Clustering.View
{
    public class DefaultClusterRenderer : global::Android.Gms.Maps.Utils.Clustering.View.DefaultClusterRenderer
    {
        public DefaultClusterRenderer(Context context, GoogleMap map, Com.Google.Maps.Android.Clustering.ClusterManager clusterManager) : base(context, map, clusterManager) { }
    }
}

namespace Com.Google.Maps.Android.Collections
{
    public class MarkerManager : global::Android.Gms.Maps.Utils.Collections.MarkerManager
    {
        public MarkerManager(GoogleMap map) : base(map) { }
    }
}
