/*
 * Forwards a tap on a cluster item's info window to an awaited callback, logging any failure
 * instead of rethrowing it.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Maps.Utils.Clustering;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.UI.Common.Map
{
    /// <summary>
    /// Hands a tap on a cluster item's info window to InfoWindowClicked.
    /// </summary>
    public class BaseClusterItemInfoWindowClickListener<T> : Java.Lang.Object, ClusterManager.IOnClusterItemInfoWindowClickListener
    {
        public Func<BaseClusterItem<T>, Task> InfoWindowClicked { get; set; }

        /// <summary>
        /// The method is async void, so an exception escaping it could not be caught by its caller;
        /// the try block keeps handler failures inside.
        /// </summary>
        public async void OnClusterItemInfoWindowClick(Java.Lang.Object oItem)
        {
            // Null when the tapped item is not a BaseClusterItem of this T, and the handler is
            // then called with null.
            var oClusterItem = oItem as BaseClusterItem<T>;
            Logger.Trace("[BaseClusterItemInfoWindowClickListener:OnClusterItemInfoWindowClick] oClusterItem=" + oClusterItem);

            try
            {
                if (InfoWindowClicked != null)
                {
                    await InfoWindowClicked(oClusterItem);
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[BaseClusterItemInfoWindowClickListener:OnClusterItemInfoWindowClick] EXCEPTION E=" + oException.ToString());
            }
        }
    }
}
