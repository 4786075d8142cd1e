/*
 * Enum converter for debug JSON. It writes each enum value and then adds a JSON comment naming its
 * type and member, so trace output shows both. A null value is written as JSON null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace QuameFen.Shared.Common.Json
{ public class DebugStringEnumConverter : StringEnumConverter
  {
    #region Public Methods

    public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
    {
      // Validate contract and argument.
      if (value == null)
      {
        writer.WriteNull();
        return;
      }

      Enum enumValue = (Enum)value;

      string enumTextValue;
      // TryToString fails only if ToString throws. For a non-null value this branch is the usual
      // path.
      if (!TryToString(enumValue.GetType(), value, camelCaseText: base.CamelCaseText, name: out enumTextValue))
      {
        // Reached only when the name lookup failed. The converter then throws unless integer
        // values are allowed.
        if (!base.AllowIntegerValues)
        {
          throw new JsonSerializationException($"[DebugStringEnumConverter:WriteJson] Integer value {enumValue.ToString("D")} is not allowed.");
        }

        writer.WriteValue(value);

        writer.WriteRaw("  "); writer.WriteComment(" Enum has no name! ");
      }
      else
      {
        // The comment text comes out as " Enum = TypeName.MemberName ", with two raw spaces before
        // it.
        writer.WriteValue(value);

        // Debug...
        writer.WriteRaw("  "); writer.WriteComment($" Enum = {enumValue.GetType().Name}.{(value)?.ToString()} ");
      }

    }

    /// <summary>
    /// Gets the name from the value's own ToString. It returns false, with a null name, only if
    /// that call throws.
    /// </summary>
    public static bool TryToString(Type enumType, Object value, bool camelCaseText, out string name)
    {
      bool result = false;

      try
      {
        // NOTE: Modified to return object.ToString()
        name = value.ToString();
        result = true;
      }
      catch (Exception)
      {
        name = null;
      }
      return result;
    }
    #endregion Public Methods
  }
}
