using System;
using System.Linq;

namespace QuameFen.Shared.Core.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the member declared after this one, wrapping from the last member back to the
        /// first. A value that is not a declared member also gives the first member. A name that
        /// only repeats another member's value (an alias) is not a step of its own.
        /// </summary>
        public static T Next<T>(this T value) where T : struct, Enum
        {
            T[] aValues = Enum.GetValues<T>().Distinct().ToArray();
            int iIndex = Array.IndexOf(aValues, value);

            return aValues[(iIndex + 1) % aValues.Length];
        }
    }
}
