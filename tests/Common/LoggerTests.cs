using System;
using System.Collections.Concurrent;
using QuameFen.Shared.Common.Diagnostics;
using QuameFen.Shared.Common.Enums;
using Xunit;

namespace QuameFen.Tests.Common
{
    [CollectionDefinition("Logger", DisableParallelization = true)]
    public class LoggerCollection
    {
    }

    /// <summary>The shared logger that the other parts trace through.</summary>
    [Collection("Logger")]
    public class LoggerTests
    {
        [Fact]
        public void Messages_ReachEveryLogger_ThatKeepsTheirLevel()
        {
            var oSaved = Logger.Loggers;
            var oTrace = new StringBuilderLogger();
            var oInfo = new StringBuilderLogger(LoggerLevelEnum.INFO);
            try
            {
                Logger.Loggers = new ConcurrentBag<ILogger> { oTrace, oInfo };

                Logger.Trace("trace line");
                Logger.Info("info line");
                oInfo.Error(new InvalidOperationException("broken"), "while saving");

                Assert.Equal(Environment.NewLine + "trace line" + Environment.NewLine + "info line", oTrace.Log);
                Assert.DoesNotContain("trace line", oInfo.Log);
                Assert.Contains("info line", oInfo.Log);
                Assert.Contains("Exception=broken", oInfo.Log);
                Assert.EndsWith(Environment.NewLine + "while saving", oInfo.Log);

                oTrace.ClearLog();
                Assert.Equal("", oTrace.Log);
            }
            finally
            {
                Logger.Loggers = oSaved;
            }
        }

        [Fact]
        public void CloudStorageTraces_GoToTheSameLoggers()
        {
            var oSaved = Logger.Loggers;
            var oTrace = new StringBuilderLogger();
            try
            {
                Logger.Loggers = new ConcurrentBag<ILogger> { oTrace };

                new QuameFen.Shared.CloudStorage.Common.FileSystem.CloudFile(new byte[] { 1 });

                Assert.Contains("[CloudFile:CloudFile:2]", oTrace.Log);
            }
            finally
            {
                Logger.Loggers = oSaved;
            }
        }
    }
}
