using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.Clustering;

namespace QuameFen.Shared.Droid.UI.Common.Map
{
    /// <summary>
    /// A map marker for an item (a lot, a violation) at a position, added to a cluster manager.
    /// </summary>
    public class BaseClusterItem<T> : Java.Lang.Object, IClusterItem
    {
        public BaseClusterItem(T oItem, double dLatitude, double dLongitude)
        {
            Item = oItem;
            Position = new LatLng(dLatitude, dLongitude);
        }

        public T Item { get; protected set; }

        public LatLng Position { get; protected set; }

        public string Title { get; set; }

        public string Snippet { get; set; }

        public override string ToString()
        {
            return "[BaseClusterItem] Position=" + Position?.Latitude + "," + Position?.Longitude + " Item=" + Item;
        }
    }
}
