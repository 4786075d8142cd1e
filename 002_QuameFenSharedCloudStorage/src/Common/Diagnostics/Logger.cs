using System;

namespace QuameFen.Shared.CloudStorage.Common.Diagnostics
{
    /// <summary>
    /// Trace output of the cloud-storage library. It goes through the common library's logger, so
    /// it reaches the same loggers as the app's own traces (or the Console when none is set).
    /// </summary>
    public class Logger
    {
        public static void Trace(String sMessage)
        {
            global::QuameFen.Shared.Common.Diagnostics.Logger.Trace(sMessage);
        }
    }
}
