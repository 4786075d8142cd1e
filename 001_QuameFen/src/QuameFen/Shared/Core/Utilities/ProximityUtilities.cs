/*
 * Converts nullable distances in meters to feet or miles and formats them as a short display
 * string. DistanceHumanized picks miles when the distance is over a quarter mile and feet
 * otherwise, then appends a local short time when a timestamp is given. A null distance returns
 * the caller's default text unchanged, with no time appended even if a timestamp is given.
 */
using System;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.Utilities
{
    public static class ProximityUtilities
    {
        private const double  FEET_PER_METER  = 3.280839895;
        private const double  MILES_PER_METER = 0.0006213711922;

        private const double  METERS_PER_MILE = 1609.344;

        public static double? DistanceMetersToFeet(double? distanceInMeters)
        {
            if (!distanceInMeters.HasValue)
            {
                return null;
            }

            return distanceInMeters * FEET_PER_METER;
        }

        public static double? DistanceMetersToMiles(double? distanceInMeters)
        {
            if (!distanceInMeters.HasValue)
            {
                return null;
            }

            return distanceInMeters * MILES_PER_METER;
        }

        public static string DistanceHumanized(double? distanceInMeters, DateTimeOffset? dateTimeOffset, string defaultResult = "Distance Unknown")
        {
            String distanceString = defaultResult;

            Logger.Trace ($"[ProximityUtilities:DistanceHumanized] distanceInMeters={distanceInMeters}, dateTime={dateTimeOffset}");

            if (distanceInMeters.HasValue)
            {
                // The threshold is 0.25 × 1609.344 = 402.336 m. For example, 500 m becomes 500 ×
                // 0.0006213711922 ≈ 0.31 and prints as "0.31 miles away", while 100 m becomes
                // about 328.08 feet and prints as "328 feet away".
                if (distanceInMeters > (0.25 * ProximityUtilities.METERS_PER_MILE))
                {
                    // display distance in miles
                    distanceString = $"{ProximityUtilities.DistanceMetersToMiles (distanceInMeters):#####0.00} miles away";
                }
                else
                {
                    // display distance in feet
                    distanceString = $"{ProximityUtilities.DistanceMetersToFeet (distanceInMeters):#####0} feet away";
                }

                if (dateTimeOffset.HasValue)
                {
                    // The "t" format is the current culture's short time pattern, applied after
                    // converting the offset to the device's local zone.
                    distanceString = distanceString + " at " + dateTimeOffset.Value.ToLocalTime ().ToString ("t");
                }
            }

            return distanceString;
        }

    }
}
