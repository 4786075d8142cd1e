/*
 * Alert kinds such as ping, new or updated patrol, home and timed.
 */
namespace QuameFen.Shared.Core.UI.Alert
{
    public enum RangerAlertType
    {
        None,
        Ping,

        NewPatrol,
        UpdatedPatrol,

        Home,

        Timed,
        TimedAndLogged,
    }
}
