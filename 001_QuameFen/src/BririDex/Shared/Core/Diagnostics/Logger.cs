using System.IO;
using System.Runtime.CompilerServices;

namespace BririDex.Shared.Core.Diagnostics
{
    /// <summary>
    /// The app's trace log. A call with no message traces the calling class and member. The lines
    /// go to the common library's logger, and to the platform logger when one is set.
    /// </summary>
    public static class Logger
    {
        public static IPlatformLogger PlatformLogger { get; set; }

        public static void Trace(string sMessage = null, [CallerMemberName] string sMemberName = "", [CallerFilePath] string sFilePath = "")
        {
            var sLine = sMessage ?? $"[{Path.GetFileNameWithoutExtension(sFilePath)}:{sMemberName}]";

            if (PlatformLogger != null)
            {
                PlatformLogger.Trace(sLine);
            }
            else
            {
                QuameFen.Shared.Common.Diagnostics.Logger.Trace(sLine);
            }
        }
    }
}
