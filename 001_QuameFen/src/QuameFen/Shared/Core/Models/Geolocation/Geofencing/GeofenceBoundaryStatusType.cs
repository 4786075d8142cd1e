/*
 * Position against a geofence boundary: inside, outside, unknown or error.
 */
namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
    public enum GeofenceBoundaryStatusType
    {
        Inside,
        Outside,
        Unknown,
        Error
    }
}
