using System;

namespace BririDex.Shared.Core.Geolocation
{
    /// <summary>
    /// Carries the position a geolocation manager has just taken as its last position.
    /// </summary>
    public class GeolocationPositionChangedEventArgs : EventArgs
    {
        public GeolocationPositionChangedEventArgs(IGeolocationPosition oPosition)
        {
            Position = oPosition;
        }

        public IGeolocationPosition Position { get; private set; }
    }
}
