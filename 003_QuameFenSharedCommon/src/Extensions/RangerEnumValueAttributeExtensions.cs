using QuameFen.Shared.Common.Attributes;
using System;

namespace QuameFen.Shared.Common.Extensions
{
    // Class extension to provide Code and Description from RangerEnumValueAttribute.
    public static class RangerEnumValueAttributeExtensions
    {
        /// <summary>
        /// Null when the member has no RangerEnumValue. An empty string when the attribute sets no
        /// Description.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            // Extension method from EnumExtensions.cs.
            return value.GetAttributeProperty((RangerEnumValueAttribute rev) => rev.Description);
        }

        /// <summary>
        /// CallType.TransportLite gives "TL". GetRangerEnumValueFromCode maps a code back to its
        /// member.
        /// </summary>
        public static string GetCode(this Enum value)
        {
            // Extension method from EnumExtensions.cs.
            return value.GetAttributeProperty((RangerEnumValueAttribute rev) => rev.Code);
        }
    }
}
