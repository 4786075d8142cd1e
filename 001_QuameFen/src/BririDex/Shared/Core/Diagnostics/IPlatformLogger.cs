/*
 * Contract for writing trace messages, with or without a TraceLevel.
 */
namespace BririDex.Shared.Core.Diagnostics
{
    public interface IPlatformLogger
    {
        void Trace(string sMessage);
        void Trace(string sMessage, TraceLevel eTraveLevel);
    }
}
