using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace QuameFen.Shared.Common.Extensions
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Lets callers iterate a possibly null sequence without a null check.
        /// </summary>
        public static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Joins the items' text with the separator; a null sequence gives "".
        /// </summary>
        public static string JoinSafe<T>(this IEnumerable<T> source, string separator)
        {
            return string.Join(separator, source.OrEmptyIfNull());
        }
    }
}
