using System;
using QuameFen.Shared.Common.Diagnostics;

namespace BririDex.Shared.Core.Database
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Traces the exception, so a data model can log a fault and carry on with a false or
        /// empty result.
        /// </summary>
        public static void LogError(this Exception e)
        {
            Logger.Trace("[Database] EXCEPTION E=" + e?.ToString());
        }
    }
}
