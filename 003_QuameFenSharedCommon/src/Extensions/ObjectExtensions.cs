/*
 * Serializes any object to indented JSON with enums written as names. Debug mode swaps in the
 * converter that adds comments, and null becomes a marker string instead of JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuameFen.Shared.Common.Json;

namespace QuameFen.Shared.Common.Extensions
{
  public static class ObjectExtensions
  {
    public static string ToJson(this object o, bool debug = false)
    {
      var result = (string)null;

      if (o != null)
      {
        // New settings are built on each call, so the choice of converter never leaks between
        // calls.
        var jsonSerializerSettings = new JsonSerializerSettings();

        if (debug)
          jsonSerializerSettings.Converters.Add(new DebugStringEnumConverter());
        else
          jsonSerializerSettings.Converters.Add(new StringEnumConverter());

        result = JsonConvert.SerializeObject(o, Formatting.Indented, jsonSerializerSettings);
      }
      else
      {
        // A null object returns this marker text, not null and not the JSON literal null.
        result = "NULL!!";
      }

      return result;
    }

    /// <summary>
    /// ToJson in debug mode, for trace lines.
    /// </summary>
    public static string ToDebugJson(this object o)
    {
      // The result has JSON comments after enum values. It is for reading in logs, since standard
      // JSON has no comments.
      return o.ToJson(true);
    }
  }
}
