using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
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

        public string DatabasePath { get; private set; }

        /// <summary>
        /// Opens (and creates if need be) the database file.
        /// </summary>
        public DatabaseManager(string sDatabaseName)
        {
            DatabasePath = Path.Combine(Application.Context.FilesDir.AbsolutePath, sDatabaseName + ".db3");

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
