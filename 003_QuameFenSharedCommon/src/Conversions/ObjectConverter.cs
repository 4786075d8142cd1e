using System;

namespace QuameFen.Shared.Common.Conversions
{
    public class ObjectConverter
    {
        // Generic object to type conversion with NullableType.
        public static T ConvertToType<T>(object o, T defaultValue = default(T))
        {
            // Note that our parameter will be null, DBNull.Value, or an empty string for nullable columns.
            // Note: Must test for all three conditions before conversion.
            T result = defaultValue;

            // Null, DBNull and whitespace-only text all return defaultValue without attempting a
            // conversion.
            if (o != null && o != DBNull.Value && !string.IsNullOrWhiteSpace(o.ToString()))
            {
                // For int? the conversion target is int; the cast to T boxes it back into int?.
                var underlyingType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);

                try
                {
                    // Failed conversions such as "abc" to int, or "300" to byte, return
                    // defaultValue instead of throwing. String parsing uses the current culture.
                    result = (T)Convert.ChangeType(o, underlyingType);
                }
                catch
                {
                    result = defaultValue;
                }
            }

            return result;
        }

        public static bool getBoolean(string val, bool defaultValue)
        {
            if (val == null)
            {
                return defaultValue;
            }

            // Only "on" or "true", in any case, give true. "1", "yes" and "" give false; only null
            // returns defaultValue.
            return ((val.ToLower() == "on" || val.ToLower() == "true") ? true : false);
        }

    }
}
