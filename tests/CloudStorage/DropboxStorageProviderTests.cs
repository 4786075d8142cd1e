/*
 * Exercises the cloud-storage library through the shared DropboxFolder fixture, whose temp root
 * holds one account folder per token. Each test builds a provider or a DropNetLoader from
 * credentials made by DropboxCredentialsFactory, then signs in, uploads a fixed payload, or lists
 * thumbnail URLs. The assertions check the generated remote name, the uploaded bytes found on disk
 * through DropboxFolder.Local, and the URLs built from the scheme. The Dropbox collection runs
 * these tests one at a time because the fixture sets a process-wide environment variable.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.CloudStorage.Dropbox.StorageProvider;
using QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials;
using Xunit;
using FileType = QuameFen.Shared.CloudStorage.Common.FileSystem.CloudFileName.CloudFileNameTypeEnum;

namespace QuameFen.Tests.CloudStorage
{
    /// <summary>The cloud-storage library's jobs, as its caller (the app's Dropbox background model) uses them.</summary>
    [Collection("Dropbox")]
    public class DropboxStorageProviderTests
    {
        /// <summary>
        /// Fixed payload for the uploads; the tests only compare it back byte for byte.
        /// </summary>
        private static readonly byte[] c_byJpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0xFF, 0xD9 };

        /// <summary>
        /// Injected by xUnit from the Dropbox collection fixture, so every test in the class shares
        /// one temp root.
        /// </summary>
        private readonly DropboxFolder m_oFolder;

        public DropboxStorageProviderTests(DropboxFolder oFolder)
        {
            m_oFolder = oFolder;
        }

        /// <summary>
        /// Every field but the token is fixed, so the remote path is predictable: company 12,
        /// violation 345, type PhotoViolation, session S9, the date as 14 digits and sequence 1.
        /// </summary>
        private static DropNetInitializer Initializer(string sToken) => new DropNetInitializer
        {
            DropboxCredentials = DropboxCredentialsFactory.Create(sToken, null, null),
            FileType           = FileType.PhotoViolation,
            CompanyID          = "12",
            SessionID          = "S9",
            Date               = new DateTime(2024, 1, 31, 8, 15, 0),
            Sequence           = "1",
            ViolationID        = "345",
            Scheme             = "dropthumb://",
        };

        [Fact]
        public async Task SignIn_WithEachKindOfCredentials()
        {
            // An access token alone, an OAuth token with its secret, and a refresh token alone
            // each give credentials that log in.
            Assert.True(await new DropboxStorageProvider(DropboxCredentialsFactory.Create("access1", null, null)).Login());
            Assert.True(await new DropboxStorageProvider(DropboxCredentialsFactory.Create("oauth1", "secret1", null)).Login());
            Assert.True(await new DropboxStorageProvider(DropboxCredentialsFactory.Create(null, null, "refresh1")).Login());
            // A whitespace-only token with nothing else gives no credentials at all.
            Assert.Null(DropboxCredentialsFactory.Create(" ", null, null));
        }

        [Fact]
        public async Task Upload_PutsTheImageUnderItsGeneratedName()
        {
            // A token used by no other test keeps this test's account folder apart under the
            // shared root.
            var oLoader = new DropNetLoader(Initializer("upload1"));

            Assert.True(await oLoader.UploadImageToDropbox(c_byJpeg));

            // The name is generated again after the upload and must match the one used for it, or
            // the file check below would miss.
            CloudFileName oName = oLoader.GenerateFileName();
            // Layout: company id, Violations, violation id, then
            // type_session_timestamp_sequence.jpg.
            Assert.Equal("/12/Violations/345/PhotoViolation_S9_20240131081500_1.jpg", oName.getRemoteAbsolutePath());
            // Parsing runs the other way, reading the file type from the name's part before the
            // underscore.
            Assert.Equal(FileType.SignatureViolationApproved, new CloudFileName("/SignatureViolationApproved_2.jpg").getFiletype());
            // Local joins the root, the token and the remote path with slashes turned into the
            // platform separator.
            Assert.Equal(c_byJpeg, File.ReadAllBytes(m_oFolder.Local("upload1", oName.getRemoteAbsolutePath())));
        }

        [Fact]
        public async Task List_SchemaUrlsOfTheViolationsImages()
        {
            var oLoader = new DropNetLoader(Initializer("list2"));
            await oLoader.UploadImageToDropbox(c_byJpeg);

            // Lists the violation's uploaded images as URLs made from the initializer's scheme.
            var oURLs = await oLoader.GetThumbnailSchemaURLs();

            // The remote path follows the scheme without its leading slash, so the scheme's
            // slashes aren't doubled.
            Assert.Equal(new[] { "dropthumb://12/Violations/345/PhotoViolation_S9_20240131081500_1.jpg" }, oURLs);
        }
    }
}
