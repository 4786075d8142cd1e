/*
 * Cuts a DateTime down to whole seconds while keeping its Kind. The nullable overload passes null
 * through unchanged.
 */
using System;

namespace QuameFen.Shared.Common.Extensions
{
    public static class DateTimeExtensions
    {
        public static DateTime? RemoveMilliseconds(this DateTime? dateTime)
        {
            return dateTime?.RemoveMilliseconds();
        }

        public static DateTime RemoveMilliseconds(this DateTime dateTime)
        {
            var result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Kind);
            return result;
        }
    }
}
