/*
 * Contract for a log sink: its level threshold, the text it has gathered, and calls to write
 * trace, info and exception entries.
 */
using System;
using QuameFen.Shared.Common.Enums;

namespace QuameFen.Shared.Common.Diagnostics
{
    public interface ILogger
    {
        LoggerLevelEnum LogLevel { get; }
        string Log { get; }
        void Trace(string sMessage);
        void Info(string sMessage);
        void Error (Exception ex, string sMessage="");
    }
}
