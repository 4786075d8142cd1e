using System.Globalization;

namespace QuameFen.Shared.Core.Geolocation
{
    /// <summary>
    /// Reads the coordinates the host sends over the air (GPSDataObject): decimal degrees as
    /// invariant-culture text, such as "36.850810" and "-76.285870".
    /// </summary>
    public static class DegreesConverter
    {
        /// <summary>
        /// Null when the text is empty or is not a latitude.
        /// </summary>
        public static double? FromOTALatitude(string sLatitude)
        {
            return FromOTA(sLatitude, 90);
        }

        /// <summary>
        /// Null when the text is empty or is not a longitude.
        /// </summary>
        public static double? FromOTALongitude(string sLongitude)
        {
            return FromOTA(sLongitude, 180);
        }

        private static double? FromOTA(string sDegrees, double dLimit)
        {
            double dDegrees;
            if (double.TryParse(sDegrees?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dDegrees) && (dDegrees >= -dLimit) && (dDegrees <= dLimit))
            {
                return dDegrees;
            }

            return null;
        }
    }
}
