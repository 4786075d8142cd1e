/*
 * Alert priorities ordered from Trace, the zero default, up to Highest.
 */
namespace BririDex.Shared.Core.UI.Alert
{
    public enum AlertPriority
    {
        Trace,
        Lowest,
        Low,
        Normal,
        High,
        Highest,
    }
}
