using Android.Locations;
using Android.OS;
using BririDex.Shared.Core.Geolocation.XamarinEssentials;
using QuameFen.Shared.Core.Models.Geolocation;
using System;
using TinyIoC;

namespace RalvoBex.Legacy.Droid.Services.Platform
{
    /// <summary>
    /// The platform side of the GeolocationBackgroundModel: hands each fix the location manager
    /// reports to UpdatePosition, which keeps it as the position the lists sort by. The foreground
    /// service (of the location type) listens with it for as long as it runs.
    /// </summary>
    public class ForegroundLocationListener : Java.Lang.Object, ILocationListener
    {
        public void OnLocationChanged(Location location)
        {
            var geolocationPosition = new GeolocationPosition
            {
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                Altitude = location.Altitude,
                Accuracy = location.Accuracy,
                Heading = location.Bearing,
                Speed = location.Speed,
                Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(location.Time),
            };

            var taken = TinyIoCContainer.Current.Resolve<GeolocationBackgroundModel>().UpdatePosition(geolocationPosition);
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ForegroundLocationListener:OnLocationChanged] provider={location.Provider}, taken={taken}");
        }

        public void OnProviderDisabled(string provider)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ForegroundLocationListener:OnProviderDisabled] provider={provider}");
        }

        public void OnProviderEnabled(string provider)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ForegroundLocationListener:OnProviderEnabled] provider={provider}");
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }
    }
}
