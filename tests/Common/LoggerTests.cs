/*
 * Checks that the static Logger passes a trace to every logger in its shared bag, and that each
 * logger filters by its own level.
 */
using System;
using System.Collections.Concurrent;
using QuameFen.Shared.Common.Diagnostics;
using QuameFen.Shared.Common.Enums;
using Xunit;

namespace QuameFen.Tests.Common
{
    /// <summary>
    /// Logger.Loggers is process-wide, so tests that swap it must not run in parallel.
    /// </summary>
    [CollectionDefinition("Logger", DisableParallelization = true)]
    public class LoggerCollection
    {
    }

    /// <summary>The shared logger that the other parts trace through.</summary>
    [Collection("Logger")]
    public class LoggerTests
    {
        [Fact]
        public void Traces_ReachEveryLogger_ThatKeepsTheirLevel()
        {
            // Restored in finally so other tests keep the original loggers even if an assert
            // fails.
            var oSaved = Logger.Loggers;
            var oTrace = new StringBuilderLogger();
            var oInfo = new StringBuilderLogger(LoggerLevelEnum.INFO);
            try
            {
                Logger.Loggers = new ConcurrentBag<ILogger> { oTrace, oInfo };

                Logger.Trace("trace line");

                // The default-level logger appends the line after a newline; the INFO logger drops
                // the trace and stays empty.
                Assert.Equal(Environment.NewLine + "trace line", oTrace.Log);
                Assert.Equal("", oInfo.Log);
            }
            finally
            {
                Logger.Loggers = oSaved;
            }
        }
    }
}
