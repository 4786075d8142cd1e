using System;
using System.Globalization;

namespace QuameFen.Shared.Core.Extensions
{
    public static class DateTimeExtensions
    {
        private const string OTA_DATE_FORMAT = "yyyy-MM-ddTHH:mm:ssZ";

        /// <summary>
        /// The time as the host sends it over the air: UTC ISO 8601 text, e.g. 2026-01-05T14:00:00Z.
        /// An Unspecified time is read as local.
        /// </summary>
        public static string ToOTADate(this DateTime dateTime)
        {
            return dateTime.ToUniversalTime().ToString(OTA_DATE_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null input stays null.
        /// </summary>
        public static DateTime? ToNullableLocalTime(this DateTime? dateTime)
        {
            return dateTime?.ToLocalTime();
        }

        /// <summary>
        /// Uses the current culture's short date and short time pattern, as the DateTimeOffset form does.
        /// </summary>
        public static string ToDateAndTimeString(this DateTime dateTime)
        {
            return dateTime.ToString("g");
        }

        /// <summary>
        /// A null time gives defaultValue, null unless given (callers add their own "Not available").
        /// </summary>
        public static string ToDateAndTimeString(this DateTime? dateTime, string defaultValue = null)
        {
            if (dateTime == null) { return defaultValue; }
            return ToDateAndTimeString(dateTime.Value);
        }
    }
}
