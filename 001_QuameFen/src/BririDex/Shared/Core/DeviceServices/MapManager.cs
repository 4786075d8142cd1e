/*
 * Turns coordinates or address parts into a view URI and starts the map app with it. Coordinate
 * overloads parse both numbers first and return false without starting anything when either fails;
 * address overloads join the non-blank parts and escape them. StartView traces the URI and returns
 * false when no app can handle it.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Core.DeviceServices
{
    /// <summary>
    /// Hands maps and driving directions to the platform's map app through a view intent.
    /// </summary>
    public class MapManager : IPlatformMap
    {
        public bool ShowMap(string sLatitude, string sLongitude)
        {
            // A blank or non-numeric coordinate stops here, so no map is opened on a bad position.
            if (!TryParseCoordinates(sLatitude, sLongitude, out var sPosition))
            {
                return false;
            }
            // The same "lat,lon" text serves as both the map centre and the query.
            return StartView("geo:" + sPosition + "?q=" + sPosition);
        }

        public bool ShowMap(string sStreet, string sCity, string sState, string sZIP)
        {
            // With no coordinates the centre is 0,0, and the escaped address text is the query.
            return StartView("geo:0,0?q=" + Uri.EscapeDataString(FormatAddress(sStreet, sCity, sState, sZIP)));
        }

        public bool ShowNavigation(string sLatitude, string sLongitude)
        {
            if (!TryParseCoordinates(sLatitude, sLongitude, out var sPosition))
            {
                return false;
            }
            return StartView("google.navigation:q=" + sPosition);
        }

        public bool ShowNavigation(string sStreet, string sCity, string sState, string sZIP)
        {
            return StartView("google.navigation:q=" + Uri.EscapeDataString(FormatAddress(sStreet, sCity, sState, sZIP)));
        }

        protected bool StartView(string sUri)
        {
            Logger.Trace("[MapManager:StartView] sUri=" + sUri);
            try
            {
                var oIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(sUri));
                // Application.Context is not an activity, so the platform requires the new-task
                // flag to start an activity from it.
                oIntent.AddFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(oIntent);
                return true;
            }
            catch (ActivityNotFoundException oException)
            {
                Logger.Trace("[MapManager:StartView] NO MAP APP E=" + oException.Message);
                return false;
            }
        }

        /// <summary>
        /// Callers format the numbers in the current culture, so a comma decimal separator can
        /// appear; the invariant form is accepted as well. The result is "lat,lon" in invariant form.
        /// </summary>
        protected static bool TryParseCoordinates(string sLatitude, string sLongitude, out string sPosition)
        {
            sPosition = null;
            // The longitude is parsed only when the latitude has parsed; when either fails, both
            // inputs are traced.
            if (!TryParseDegrees(sLatitude, out var dLatitude) || !TryParseDegrees(sLongitude, out var dLongitude))
            {
                Logger.Trace("[MapManager:TryParseCoordinates] BAD POSITION sLatitude=" + sLatitude + ", sLongitude=" + sLongitude);
                return false;
            }
            // In a German culture, "47,5" and "8,25" give "47.5,8.25", so the comma between the
            // two numbers stays unambiguous.
            sPosition = dLatitude.ToString(CultureInfo.InvariantCulture) + "," + dLongitude.ToString(CultureInfo.InvariantCulture);
            return true;
        }

        protected static bool TryParseDegrees(string sValue, out double dValue)
        {
            dValue = 0;
            if (string.IsNullOrWhiteSpace(sValue))
            {
                return false;
            }
            // The current culture is tried first. In a comma culture, "47.5" fails that parse and
            // is then read by the invariant one.
            return double.TryParse(sValue, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue)
                || double.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
        }

        protected static string FormatAddress(string sStreet, string sCity, string sState, string sZIP)
        {
            // State and ZIP share one part, and blank parts are dropped: "1 Main St",
            // "Springfield", "", "12345" give "1 Main St, Springfield, 12345".
            return string.Join(", ", new[] { sStreet, sCity, (sState + " " + sZIP).Trim() }.Where(s => !string.IsNullOrWhiteSpace(s)));
        }
    }
}
