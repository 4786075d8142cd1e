/*
 * Shows a map or starts navigation to a place given as coordinate strings or a street address.
 */
namespace BririDex.Shared.Core.DeviceServices
{
    public interface IPlatformMap
    {
        bool ShowMap(string sLatitude, string sLongitude);
        bool ShowMap(string sStreet, string sCity, string sState, string sZIP);
        bool ShowNavigation(string sLatitude, string sLongitude);
        bool ShowNavigation(string sStreet, string sCity, string sState, string sZIP);
    }
}
