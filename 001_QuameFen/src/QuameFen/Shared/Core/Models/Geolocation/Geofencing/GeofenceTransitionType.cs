/*
 * Geofence transition stages: awaiting entry, awaiting exit, then complete.
 */
namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
    public enum GeofenceTransitionType
    {
        WaitingForEntry,
        WaitingForExit,
        Complete,
    }
}
