/*
 * A geolocation fix with coordinates, accuracy, altitude, heading, speed and timestamp; the
 * distance methods return nullable doubles, so callers must handle null.
 */
using System;

namespace BririDex.Shared.Core.Geolocation
{
    public interface IGeolocationPosition
    {
        double Accuracy { get; }
        double Altitude { get; }
        double AltitudeAccuracy { get; }
        double Heading { get; }
        double Latitude { get; }
        double Longitude { get; }

        double Speed { get; }
        
        DateTimeOffset Timestamp { get; }

        bool IsValid { get; }

        double? DistanceInMeters(IGeolocationPosition position);
        double? DistanceInMiles(IGeolocationPosition position);
    }
}
