/*
 * A named geofence that checks a position asynchronously and reports its activity status; IsValid
 * flags whether it is usable.
 */
using BririDex.Shared.Core.Geolocation;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
    public interface IGeofence
    {
        string Name { get; }
        bool IsValid { get; }
        Task<GeofenceActivityStatusType> CheckPosition(IGeolocationPosition oPosition);
    }
}
