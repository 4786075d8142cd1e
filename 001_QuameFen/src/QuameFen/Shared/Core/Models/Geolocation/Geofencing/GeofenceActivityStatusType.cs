/*
 * Outcome of a geofence check: still active, complete or error.
 */
namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
    public enum GeofenceActivityStatusType
    {
        Active,
        Complete,
        Error
    }
}
