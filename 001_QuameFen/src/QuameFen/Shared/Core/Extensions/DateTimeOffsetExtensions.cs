/*
 * Converts among DateTime, DateTimeOffset and text. It covers nullable conversion, round-trip "O"
 * serialization and its parse, current-culture display strings, and month boundaries kept in the
 * input's offset. Conversion and parsing swallow exceptions and return null, and the nullable
 * display overloads return a caller-supplied default.
 */
using System;

namespace QuameFen.Shared.Core.Extensions
{
    public static class DateTimeOffsetExtensions
    {
        private const string DATE_TIME_OFFSET_SERIALIZED_FORMAT = "O";

        /// <summary>
        /// Tags an Unspecified value with the given kind before converting; an Unspecified time is read as
        /// that kind, which is Local unless a caller passes another.
        /// </summary>
        public static DateTimeOffset? ToDateTimeOffset(this DateTime? dateTime, DateTimeKind dateTimeKind = DateTimeKind.Local)
        {
            DateTimeOffset? oRes = null;
            try
            {
                if (dateTime != null)
                {
                    if (dateTime.Value.Kind == DateTimeKind.Unspecified)
                    {
                        dateTime = DateTime.SpecifyKind(dateTime.Value, dateTimeKind);
                    }
                    // The implicit conversion gives Local values the machine's offset and Utc
                    // values a zero offset.
                    oRes = dateTime;
                }
            }
            catch (Exception)
            {

            }

            return oRes;
        }

        public static string ToDateTimeOffsetSerializedFormat(this DateTimeOffset? dateTimeOffset)
        {
            // Null yields null; "O" keeps fractional seconds and the offset, so the text parses
            // back to the same instant.
            return dateTimeOffset?.ToString(DATE_TIME_OFFSET_SERIALIZED_FORMAT);
        }

        public static DateTimeOffset? FromDateTimeOffsetSerializedFormat(this string serialized)
        {
            DateTimeOffset? dt = null;
            try
            {
                // Null or unparsable text throws here, and the catch turns that into a null
                // result.
                dt = DateTimeOffset.Parse(serialized);
            }
            catch (Exception)
            {

            }

            return dt;
        }

        public static string ToDateAndTimeString(this DateTimeOffset dateTimeOffset)
        {
            // Current-culture short date and time; d and t below give its date and time halves.
            return dateTimeOffset.ToString("g");
        }

        public static string ToDateAndTimeString(this DateTimeOffset? dateTimeOffset, string defaultValue = "")
        {
            if (dateTimeOffset == null) { return defaultValue; }
            return ToDateAndTimeString(dateTimeOffset.Value);
        }

        public static string ToDateString(this DateTimeOffset dateTimeOffset)
        {
            return dateTimeOffset.ToString("d");
        }

        public static string ToDateString(this DateTimeOffset? dateTimeOffset, string defaultValue = "")
        {
            if (dateTimeOffset == null) { return defaultValue; }
            return ToDateString(dateTimeOffset.Value);
        }

        public static string ToTimeString(this DateTimeOffset dateTimeOffset)
        {
            return dateTimeOffset.ToString("t");
        }

        public static string ToTimeString(this DateTimeOffset? dateTimeOffset, string defaultValue = "")
        {
            if (dateTimeOffset == null) { return defaultValue; }
            return ToTimeString(dateTimeOffset.Value);
        }

        public static DateTimeOffset ToStartOfMonth(this DateTimeOffset dateTimeOffset)
        {
            // E.g. the 17th at 15:42 +02:00 becomes the 1st at 00:00 +02:00.
            return new DateTimeOffset(dateTimeOffset.Year, dateTimeOffset.Month, 1, 0, 0, 0, dateTimeOffset.Offset);
        }

        public static DateTimeOffset ToEndOfMonth(this DateTimeOffset dateTimeOffset)
        {
            var o = dateTimeOffset.ToStartOfMonth();
            o = o.AddMonths(1);
            // Stepping from the 1st avoids day clamping in AddMonths. A 30-day month ends at the
            // 30th 23:59:59, and December rolls into January of the next year.
            return o.AddSeconds(-1);
        }

        public static DateTimeOffset ToEndOfMonthWithoutTime(this DateTimeOffset dateTimeOffset)
        {
            var o = dateTimeOffset.ToStartOfMonth();
            o = o.AddMonths(1);
            // Last day of the month at midnight, e.g. the 28th or 29th for February.
            return o.AddDays(-1);
        }
    }
}
