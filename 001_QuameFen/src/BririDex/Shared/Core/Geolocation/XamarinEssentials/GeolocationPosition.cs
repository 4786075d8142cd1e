using System;

namespace BririDex.Shared.Core.Geolocation.XamarinEssentials
{
    /// <summary>
    /// A position with the fields of a Xamarin.Essentials Location, set by whoever took the fix.
    /// Distances are great-circle distances on a sphere of the earth's mean radius, as
    /// Xamarin.Essentials calculates them.
    /// </summary>
    public class GeolocationPosition : IGeolocationPosition
    {
        private const double EARTH_RADIUS_IN_METERS = 6371000;
        private const double METERS_PER_MILE = 1609.344;

        public GeolocationPosition()
        {

        }

        public double Accuracy { get; set; }
        public double Altitude { get; set; }
        public double AltitudeAccuracy { get; set; }
        public double Heading { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Speed { get; set; }
        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// Coordinates within range; 0,0 is what an unset position holds, so it does not count.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return (Latitude >= -90) && (Latitude <= 90)
                    && (Longitude >= -180) && (Longitude <= 180)
                    && ((Latitude != 0) || (Longitude != 0));
            }
        }

        /// <summary>
        /// Null when either position is missing or not valid.
        /// </summary>
        public double? DistanceInMeters(IGeolocationPosition oPosition)
        {
            if ((IsValid == false) || (oPosition == null) || (oPosition.IsValid == false))
            {
                return null;
            }

            double dLatitude1 = ToRadians(Latitude);
            double dLatitude2 = ToRadians(oPosition.Latitude);
            double dDeltaLatitude = ToRadians(oPosition.Latitude - Latitude);
            double dDeltaLongitude = ToRadians(oPosition.Longitude - Longitude);

            double dA = Math.Sin(dDeltaLatitude / 2) * Math.Sin(dDeltaLatitude / 2)
                      + Math.Cos(dLatitude1) * Math.Cos(dLatitude2) * Math.Sin(dDeltaLongitude / 2) * Math.Sin(dDeltaLongitude / 2);

            return EARTH_RADIUS_IN_METERS * 2 * Math.Atan2(Math.Sqrt(dA), Math.Sqrt(1 - dA));
        }

        public double? DistanceInMiles(IGeolocationPosition oPosition)
        {
            return DistanceInMeters(oPosition) / METERS_PER_MILE;
        }

        private static double ToRadians(double dDegrees)
        {
            return dDegrees * Math.PI / 180;
        }
    }
}
