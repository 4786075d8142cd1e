using System.IO;
using Android.App;
using QuameFen.Shared.Core.FileSystem;

namespace QuameFen.Shared.Droid.FileSystem
{
    /// <summary>
    /// The app's local folders, under its files folder, made on first use. Each name ends with a
    /// path separator, so callers may append a file name to it.
    /// </summary>
    public class AndroidLocalFileSystem : ILocalFileSystem
    {
        public string UploadFolderName => GetFolderName("Upload");

        public string DownloadFolderName => GetFolderName("Download");

        public string LogFolderName => GetFolderName("Logs");

        /// <summary>
        /// Pictures of the LPR assistant's current plate; emptied when the assistant is reset.
        /// </summary>
        public string LprAssistantFolderName => GetFolderName("LprAssistant");

        protected static string GetFolderName(string sName)
        {
            var sFolder = Path.Combine(Application.Context.FilesDir.AbsolutePath, sName);
            Directory.CreateDirectory(sFolder);
            return sFolder + Path.DirectorySeparatorChar;
        }
    }
}
