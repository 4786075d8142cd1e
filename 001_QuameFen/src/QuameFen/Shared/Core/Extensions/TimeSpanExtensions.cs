using System;
using Humanizer;

namespace QuameFen.Shared.Core.Extensions
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// The span in words with the given number of units, e.g. "3 hours" or "3 hours, 12 minutes".
        /// </summary>
        public static string DefaultHumanize(this TimeSpan timeSpan, int precision = 1)
        {
            return timeSpan.Humanize(precision);
        }
    }
}
