using System;
using System.IO;
using Xunit;

namespace QuameFen.Tests.CloudStorage
{
    /// <summary>
    /// Points the Dropbox stand-in at a fresh temp folder for the cloud tests, and removes it after.
    /// Each test signs in with its own token, so each has its own account folder.
    /// </summary>
    public sealed class DropboxFolder : IDisposable
    {
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "qf-dropbox-" + Guid.NewGuid().ToString("N"));

        public DropboxFolder()
        {
            Environment.SetEnvironmentVariable("DROPBOX_STANDIN_ROOT", Root);
        }

        public string Local(string sToken, string sRemotePath) => Path.Combine(Root, sToken) + sRemotePath.Replace('/', Path.DirectorySeparatorChar);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DROPBOX_STANDIN_ROOT", null);
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }
    }

    [CollectionDefinition("Dropbox", DisableParallelization = true)]
    public class DropboxCollection : ICollectionFixture<DropboxFolder>
    {
    }
}
