using System;
using System.Globalization;

namespace QuameFen.Shared.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text, or defaultValue when it is null, empty or blank.
        /// </summary>
        public static string OrDefault(this string value, string defaultValue)
        {
            return String.IsNullOrWhiteSpace(value) ? defaultValue : value;
        }

        /// <summary>
        /// The number the text holds (invariant or current culture, e.g. "25.00"), or null when
        /// it is null, empty or not a number.
        /// </summary>
        public static decimal? ToDecimal(this string value)
        {
            decimal result;
            if (Decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out result)
                || Decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out result))
            {
                return result;
            }
            return null;
        }
    }
}
