/*
 * ILogger sink that keeps entries in memory and hands them back as one string. Entries below the
 * chosen level are skipped.
 */
using QuameFen.Shared.Common.Enums;
using System;
using System.Text;

namespace QuameFen.Shared.Common.Diagnostics
{
    public class StringBuilderLogger : ILogger
    {
        public LoggerLevelEnum LogLevel { get; private set; }
        /// <summary>
        /// Builds a new string from the builder on every read. Because each entry starts with a
        /// newline, a non-empty log begins with a line break.
        /// </summary>
        public string Log { get { return sLog.ToString(); } }
        private StringBuilder sLog;


        public StringBuilderLogger()
        {
            // Create StringBuilder.
            ClearLog();

            // TRACE is the lowest level, so this constructor keeps both trace and info entries.
            LogLevel = LoggerLevelEnum.TRACE;

        }

        public StringBuilderLogger(LoggerLevelEnum level)
        {
            // Create StringBuilder.
            ClearLog();

            LogLevel = level;
        }

        public void Trace(string sMessage)
        {
            // Passes only when the level is TRACE (0), since INFO (1) is not <= 0.
            if (LogLevel <= LoggerLevelEnum.TRACE)
            {
                sLog.Append(Environment.NewLine + sMessage);
            }
        }

        public void Info(string sMessage)
        {
            // Passes for both TRACE (0) and INFO (1), so info entries are kept at every level.
            if (LogLevel <= LoggerLevelEnum.INFO)
            {
                sLog.Append(Environment.NewLine + sMessage);
            }
        }

        /// <summary>
        /// Written whatever LogLevel is set to. The message is added on its own line only when it
        /// has visible text.
        /// </summary>
        public void Error(Exception ex, string sMessage="")
        {
            sLog.Append(Environment.NewLine + "Exception=" + ex.Message + Environment.NewLine + ex.StackTrace);
            if (!string.IsNullOrWhiteSpace(sMessage))
            {
                sLog.Append(Environment.NewLine + sMessage);
            }
        }

        /// <summary>
        /// Swaps in a new builder rather than emptying the old one. Both constructors call this
        /// first, so sLog is set before any write.
        /// </summary>
        public void ClearLog()
        {
            // Simple clear for now.
            sLog = new StringBuilder();
        }
    }
}
