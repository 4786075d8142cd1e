using System;
using System.Globalization;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// The device position sent with a request and returned with a violation. Like the CommLink
    /// GPS element every field is a string: degrees as invariant decimal text, the fix time as
    /// UTC ISO 8601 text.
    /// </summary>
    public class GPSDataObject : BaseJsonObject
    {
        /// <summary>
        /// Where the current fix comes from; the app points it at its geolocation manager's last
        /// position. Without one (or without a valid fix) the position fields stay empty.
        /// </summary>
        public static Func<IGeolocationPosition> CurrentPosition { get; set; }

        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string GpsTime { get; set; }

        public GPSDataObject ()
        {
        }

        /// <summary>
        /// With true, the object is filled from the current fix.
        /// </summary>
        public GPSDataObject ( bool bFromCurrentPosition )
        {
            if( bFromCurrentPosition )
            {
                IGeolocationPosition oPosition = CurrentPosition?.Invoke();

                if( ( oPosition != null ) && oPosition.IsValid )
                {
                    Latitude = oPosition.Latitude.ToString( "0.000000", CultureInfo.InvariantCulture );
                    Longitude = oPosition.Longitude.ToString( "0.000000", CultureInfo.InvariantCulture );
                    GpsTime = oPosition.Timestamp.UtcDateTime.ToString( "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture );
                }
            }
        }
    }
}
