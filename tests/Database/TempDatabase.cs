using System;
using System.IO;
using BririDex.Shared.Core.Database;
using Xunit;

namespace QuameFen.Tests.Database
{
    /// <summary>
    /// The data models share one current database, so the tests that use it run one at a time.
    /// </summary>
    [CollectionDefinition("Database", DisableParallelization = true)]
    public class DatabaseCollection
    {
    }

    /// <summary>
    /// The app's database on a device of its own, removed afterwards.
    /// </summary>
    public sealed class TempDatabase : IDisposable
    {
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "qf-db-" + Guid.NewGuid().ToString("N"));

        public DatabaseManager Manager { get; }

        public TempDatabase()
        {
            Android.Runtime.HostDevice.Boot(m_sFolder, null);
            Android.Runtime.HostDevice.UseDefaultApplication();
            Manager = new DatabaseManager("RalvoBex");
        }

        public void Dispose()
        {
            Manager.Connection.CloseAsync().Wait();
            // Background loops of other tests' apps may still touch the current database: a
            // folder that can't be removed yet is left to the temp folder's cleanup.
            try { Directory.Delete(m_sFolder, true); } catch (IOException) { }
        }
    }
}
