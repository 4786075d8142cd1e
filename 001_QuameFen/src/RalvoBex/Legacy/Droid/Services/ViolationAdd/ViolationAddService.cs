/*
 * Resets violation-add state. ResetEverything and ResetLprOnly both go through Reset, which calls
 * either ResetEverything or ResetLprOnly on ViolationAddCache. Reset then deletes the contents of
 * the folder named by ILocalFileSystem.LprAssistantFolderName.
 */
using RalvoBex.Legacy.Droid.Services.Cache;
using QuameFen.Shared.Core.FileSystem;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.FileSystem;
using TinyIoC;

namespace RalvoBex.Legacy.Droid.Services.ViolationAdd
{
    public class ViolationAddService : IViolationAddService
    {
        public ViolationAddService()
        {
            Logger.Trace($"[ViolationAddService:ViolationAddService]");
        }

        public bool ResetEverything()
        {
            Logger.Trace($"[ViolationAddService:ResetEverything]");
            return Reset(lprOnly: false);
        }
        public bool ResetLprOnly()
        {
            Logger.Trace($"[ViolationAddService:ResetLprOnly]");
            return Reset(lprOnly: true);
        }

        private bool Reset(bool lprOnly)
        {
            Logger.Trace($"[ViolationAddService:Reset] lprOnly={lprOnly}");

            //
            // Cache
            //
            var oCacheService = TinyIoCContainer.Current.Resolve<ICacheService>();

            // Only the cache step depends on lprOnly; the folder cleanup below runs in both modes.
            if (lprOnly)
            {
                oCacheService?.ViolationAddCache?.ResetLprOnly();
            }
            else
            {
                oCacheService?.ViolationAddCache?.ResetEverything();
            }

            //
            // Clean up temp files!
            //
            var oLocalFileSystem = TinyIoCContainer.Current.Resolve<ILocalFileSystem>();
            var oFileSystemManager = new FileSystemManager();

            // delete temporary files
            oFileSystemManager.DeleteFolderContents(oLocalFileSystem.LprAssistantFolderName);

            // Returns true on every path that completes.
            return true;
        }
    }
}
