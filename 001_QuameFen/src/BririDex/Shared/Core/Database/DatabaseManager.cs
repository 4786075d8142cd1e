using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SQLite;

namespace BririDex.Shared.Core.Database
{
    /// <summary>
    /// Owns the app's one SQLite database, "{name}.db3" in the app's files folder, and the one
    /// connection that every data model and the outbox share. The last manager made is the one the
    /// data models use.
    /// </summary>
    public class DatabaseManager
    {
        public static DatabaseManager Current { get; private set; }

        /// <summary>
        /// The app's files folder: the device folder named by ANDROID_HOST_HOME (default ./device)
        /// where the host plays Android's part, otherwise the folder Android gives the app as
        /// Personal.
        /// </summary>
        public static string FilesFolder
        {
            get
            {
                string sHostHome = System.Environment.GetEnvironmentVariable("ANDROID_HOST_HOME");
                if (String.IsNullOrEmpty(sHostHome) && OperatingSystem.IsAndroid())
                {
                    return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                }
                return Path.GetFullPath(String.IsNullOrEmpty(sHostHome) ? "device" : sHostHome);
            }
        }

        public string DatabasePath { get; private set; }

        /// <summary>
        /// Opens (and creates if need be) the database file. A name that is a full path is used as
        /// it is, without the files folder.
        /// </summary>
        public DatabaseManager(string sDatabaseName)
        {
            DatabasePath = Path.Combine(FilesFolder, sDatabaseName + ".db3");
            Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath));

            Connection = new SQLiteAsyncConnection(DatabasePath);

            Current = this;
            s_oOpened.TrySetResult();
        }

        public SQLiteAsyncConnection Connection { get; private set; }

        /// <summary>
        /// Data model types whose tables exist in this database. Kept here rather than on the data
        /// models, since a data model may be made anew on each resolve.
        /// </summary>
        internal HashSet<Type> InitializedDataModels { get; } = new HashSet<Type>();

        internal SemaphoreSlim InitializeLock { get; } = new SemaphoreSlim(1, 1);

        private static readonly TaskCompletionSource s_oOpened = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Completes once the start has opened the database (the first manager is made).
        /// </summary>
        public static Task Opened => s_oOpened.Task;
    }
}
