/*
 * Returns an enum value's DescriptionAttribute text by handing GetAttributeProperty a selector for
 * Description and a null last argument.
 */
using System;
using System.ComponentModel;

using QuameFen.Shared.Common.Extensions;


namespace QuameFen.Shared.Core.Extensions
{
    public static class DescriptionAttributeExtensions
    {
        public static string GetDescription(this Enum value)
        {
            return value.GetAttributeProperty<DescriptionAttribute, string>(da => da.Description, null);
        }
    }
}
