/*
 * Resets LPR assistant state in two steps. It clears the LprAssistantCache on the ICacheService
 * resolved from the TinyIoC container, then deletes the contents of the folder named by the
 * resolved ILocalFileSystem's LprAssistantFolderName.
 */
using RalvoBex.Legacy.Droid.Services.Cache;
using QuameFen.Shared.Core.FileSystem;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.FileSystem;
using TinyIoC;

namespace RalvoBex.Legacy.Droid.Services.LprAssistant
{
    public class LprAssistantService : ILprAssistantService
    {
        public LprAssistantService()
        {
            Logger.Trace($"[LprAssistantService:LprAssistantService]");
        }

        public bool ResetEverything()
        {
            Logger.Trace($"[LprAssistantService:ResetEverything]");

            //
            // Cache
            //
            var oCacheService = TinyIoCContainer.Current.Resolve<ICacheService>();
            oCacheService?.LprAssistantCache?.Reset();

            //
            // Clean up temp files!
            //
            var oLocalFileSystem = TinyIoCContainer.Current.Resolve<ILocalFileSystem>();
            var oFileSystemManager = new FileSystemManager();

            // delete temporary files
            oFileSystemManager.DeleteFolderContents(oLocalFileSystem.LprAssistantFolderName);

            // Returns true on every path that completes; no step above produces a false result.
            return true;
        }
    }
}
