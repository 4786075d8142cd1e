/*
 * Severity levels for trace messages, from Info up to Error.
 */
namespace BririDex.Shared.Core.Diagnostics
{
    public enum TraceLevel
    {
        Info,
        Warning,
        Error,
    }
}
