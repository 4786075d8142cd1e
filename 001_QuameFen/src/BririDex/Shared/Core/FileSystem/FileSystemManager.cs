using System.IO;

namespace BririDex.Shared.Core.FileSystem
{
    public class FileSystemManager
    {
        /// <summary>
        /// Deletes every file and folder inside sPath and keeps sPath itself. A missing folder is
        /// left alone.
        /// </summary>
        public void DeleteFolderContents(string sPath)
        {
            if (string.IsNullOrEmpty(sPath) || !Directory.Exists(sPath))
            {
                return;
            }

            foreach (var sFile in Directory.GetFiles(sPath))
            {
                File.Delete(sFile);
            }

            foreach (var sFolder in Directory.GetDirectories(sPath))
            {
                Directory.Delete(sFolder, true);
            }
        }
    }
}
