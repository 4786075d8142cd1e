/*
 * Reads custom attributes placed on the field behind an enum value. The steps are: find the member
 * name, get the field, then fetch one attribute, several, or a single property of one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using QuameFen.Shared.Common.Attributes;

namespace QuameFen.Shared.Common.Extensions
{
    public static class EnumExtensions
    {
        public static TAttribute GetAttribute<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            var type = value.GetType();
            // Enum.GetName returns null when no member has this value, for example (CallType)99.
            // GetField(null) then throws ArgumentNullException.
            var name = Enum.GetName(type, value);
            return type.GetField(name).GetCustomAttribute<TAttribute>();
        }

        public static IEnumerable<TAttribute> GetAttributes<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            var type = value.GetType();
            var name = Enum.GetName(type, value);
            return type.GetField(name).GetCustomAttributes<TAttribute>();
        }

        public static TResult GetAttributeProperty<TAttribute, TResult>(this Enum value, Func<TAttribute, TResult> func, TResult defaultValue = default(TResult))
            where TAttribute : Attribute
        {
            var result = defaultValue;

            var attribute = value.GetAttribute<TAttribute>();

            // A member without the attribute, or a null func, gives defaultValue. For example,
            // GetCode on CustomerPickupStatusEnum.None returns null, because that member has no
            // RangerEnumValue.
            if (null != attribute && func != null)
            {
                result = func(attribute);
            }

            return result;
        }
    }
}
