using Android.Gms.Maps.Utils.Clustering;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.UI.Common.Map
{
    /// <summary>
    /// Remembers the last tapped cluster item, which info-window adapters read.
    /// </summary>
    public class BaseClusterItemClickListener<T> : Java.Lang.Object, ClusterManager.IOnClusterItemClickListener
    {
        public BaseClusterItem<T> Selected { get; set; }

        /// <summary>
        /// Returns false, so the map still opens the marker's info window.
        /// </summary>
        public bool OnClusterItemClick(Java.Lang.Object oItem)
        {
            Selected = oItem as BaseClusterItem<T>;
            Logger.Trace("[BaseClusterItemClickListener:OnClusterItemClick] Selected=" + Selected);
            return false;
        }
    }
}
