/*
 * Converts strings to enum values. ToEnum parses by member name or number.
 * GetRangerEnumValueFromCode matches RangerEnumValue codes, and falls back to member names for
 * members that have no attribute.
 */
using System;

namespace QuameFen.Shared.Common.Extensions
{
    public static class StringExtensions
    {
        public static TEnum ToEnum<TEnum>(this string value)
            where TEnum : struct, Enum
        {
            return value.ToEnum<TEnum>(default(TEnum));
        }

        public static TEnum ToEnum<TEnum>(this string value, TEnum defaultValue)
            where TEnum : struct, Enum
        {
            var result = defaultValue;

            // Parsing ignores case and also accepts digit strings. For example, "1003" gives
            // JobStatusEnum.ARRIVED. Null or unmatched text falls back to defaultValue.
            if (!Enum.TryParse<TEnum>(value, true, out result))
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Any TEnum that is not an enum throws InvalidOperationException before any field is read.
        /// </summary>
        public static TEnum GetRangerEnumValueFromCode<TEnum>(this string code)
        {
            var tType = typeof(TEnum);

            if (!tType.IsEnum)
            {
                throw new InvalidOperationException();
            }

            // Returns the first field that matches. If two members share a code, the field
            // returned first wins.
            foreach (var field in tType.GetFields())
            {
                if (Attribute.GetCustomAttribute(field, typeof(QuameFen.Shared.Common.Attributes.RangerEnumValueAttribute)) is QuameFen.Shared.Common.Attributes.RangerEnumValueAttribute attribute)
                {
                    // Matching is exact and case-sensitive. For example, "TL" gives
                    // CallType.TransportLite, but "tl" matches nothing.
                    if (attribute.Code.Equals(code))
                    {
                        return (TEnum)field.GetValue(null);
                    }
                }
                else
                {
                    // Members without the attribute match on their exact member name.
                    if (field.Name.Equals(code))
                    {
                        return (TEnum)field.GetValue(null);
                    }
                }
            }

            // No match gives the zero value, which is the Unknown member in the CallType family of
            // enums.
            return default(TEnum);
        }
    }
}
