using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.CloudStorage.Common.StorageProvider;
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
        private static readonly byte[] c_byJpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0xFF, 0xD9 };

        private readonly DropboxFolder m_oFolder;

        public DropboxStorageProviderTests(DropboxFolder oFolder)
        {
            m_oFolder = oFolder;
        }

        private static DropNetInitializer Initializer(string sToken, FileType eType = FileType.PhotoViolation, string sSequence = "1") => new DropNetInitializer
        {
            DropboxCredentials = DropboxCredentialsFactory.Create(sToken, null, null),
            FileType           = eType,
            CompanyID          = "12",
            SessionID          = "S9",
            Date               = new DateTime(2024, 1, 31, 8, 15, 0),
            Sequence           = sSequence,
            ViolationID        = "345",
            Scheme             = "dropthumb://",
        };

        private static async Task<DropboxStorageProvider> SignIn(string sToken)
        {
            var oProvider = new DropboxStorageProvider(DropboxCredentialsFactory.Create(sToken, null, null));
            Assert.True(await oProvider.Login());
            return oProvider;
        }

        [Fact]
        public async Task SignIn_WithEachKindOfCredentials()
        {
            Assert.True(await new DropboxStorageProvider(DropboxCredentialsFactory.Create("access1", null, null)).Login());
            Assert.True(await new DropboxStorageProvider(DropboxCredentialsFactory.Create("oauth1", "secret1", null)).Login());
            Assert.True(await new DropboxStorageProvider(DropboxCredentialsFactory.Create(null, null, "refresh1")).Login());
        }

        [Fact]
        public async Task SignIn_RefusedToken_FailsWithoutThrowing_AndMissingCredentialsAreRefused()
        {
            Assert.False(await new DropboxStorageProvider(DropboxCredentialsFactory.Create("not a token", null, null)).Login());

            Assert.Null(DropboxCredentialsFactory.Create(" ", null, null));
            Assert.Throws<ArgumentException>(() => new DropboxStorageProvider(null));
        }

        [Fact]
        public async Task Upload_PutsTheImageUnderItsGeneratedName()
        {
            var oLoader = new DropNetLoader(Initializer("upload1"));

            Assert.True(await oLoader.UploadImageToDropbox(c_byJpeg));

            CloudFileName oName = oLoader.GenerateFileName();
            Assert.Equal("/12/Violations/345/PhotoViolation_S9_20240131081500_1.jpg", oName.getRemoteAbsolutePath());
            Assert.Equal(c_byJpeg, File.ReadAllBytes(m_oFolder.Local("upload1", oName.getRemoteAbsolutePath())));
        }

        [Fact]
        public async Task Upload_Errors_EmptyFileIsInvalid_AndAFolderInTheWayFails()
        {
            var oProvider = await SignIn("upload2");
            var oName = new CloudFileName("/jobs/a.jpg");

            Assert.Equal(StorageResultTypeEnum.ErrorValidation, await oProvider.PutFile(new CloudFile(new byte[0]), oName));

            Assert.Equal(StorageResultTypeEnum.Success, await oProvider.CreateFolder(new CloudFolderName("/jobs/a.jpg/")));
            Assert.Equal(StorageResultTypeEnum.ErrorGeneral, await oProvider.PutFile(new CloudFile(c_byJpeg), oName));
        }

        [Fact]
        public async Task Upload_Again_OverwritesTheFile()
        {
            var oProvider = await SignIn("upload3");
            var oName = new CloudFileName("/a/b.jpg");

            Assert.Equal(StorageResultTypeEnum.Success, await oProvider.PutFile(new CloudFile(new byte[] { 1, 2, 3 }), oName));
            Assert.Equal(StorageResultTypeEnum.Success, await oProvider.PutFile(new CloudFile(c_byJpeg), oName));

            Assert.Equal(c_byJpeg, (await oProvider.GetFile(oName)).File.Bytes);
        }

        [Fact]
        public async Task Download_GivesTheBytes_AndAMissingFileGivesNoFile()
        {
            var oProvider = await SignIn("download1");
            var oName = new CloudFileName("/a/photo.jpg");
            await oProvider.PutFile(new CloudFile(c_byJpeg), oName);

            GetFileResult oResult = await oProvider.GetFile(oName);
            Assert.Equal(StorageResultTypeEnum.Success, oResult.Result);
            Assert.Equal(c_byJpeg, oResult.File.Bytes);

            GetFileResult oMissing = await oProvider.GetFile(new CloudFileName("/a/none.jpg"));
            Assert.Equal(StorageResultTypeEnum.ErrorGeneral, oMissing.Result);
            Assert.Null(oMissing.File);
        }

        [Fact]
        public async Task List_GivesFilesOnly_RecursingWhenAsked_AndKeepsTheirTypes()
        {
            var oProvider = await SignIn("list1");
            await oProvider.PutFile(new CloudFile(c_byJpeg), new CloudFileName("/v/PhotoViolation_1.jpg"));
            await oProvider.PutFile(new CloudFile(c_byJpeg), new CloudFileName("/v/sub/SignatureViolationApproved_2.jpg"));

            var oTop = await oProvider.ListFiles(new CloudFolderName("/v/"));
            Assert.Equal(new[] { "/v/PhotoViolation_1.jpg" }, oTop.Select(n => n.getRemoteAbsolutePath()));
            Assert.Equal(FileType.PhotoViolation, oTop[0].getFiletype());

            var oAll = await oProvider.ListFiles(new CloudFolderName("/v/"), true);
            Assert.Equal(2, oAll.Count);
            Assert.Contains(oAll, n => n.getFiletype() == FileType.SignatureViolationApproved && n.getRemotePath() == "/v/sub/");

            Assert.Empty(await oProvider.ListFiles(new CloudFolderName("/none/")));
        }

        [Fact]
        public async Task List_SchemaUrlsOfTheViolationsImages()
        {
            var oLoader = new DropNetLoader(Initializer("list2"));
            await oLoader.UploadImageToDropbox(c_byJpeg);

            var oURLs = await oLoader.GetThumbnailSchemaURLs();

            Assert.Equal(new[] { "dropthumb://12/Violations/345/PhotoViolation_S9_20240131081500_1.jpg" }, oURLs);
        }

        [Fact]
        public async Task Delete_RemovesFileAndFolder_AndMissingOnesCountAsDeleted()
        {
            var oProvider = await SignIn("delete1");
            var oName = new CloudFileName("/d/x.jpg");
            await oProvider.PutFile(new CloudFile(c_byJpeg), oName);
            await oProvider.PutFile(new CloudFile(c_byJpeg), new CloudFileName("/d/y.jpg"));

            Assert.Equal(StorageResultTypeEnum.Success, await oProvider.DeleteFile(oName));
            Assert.False(File.Exists(m_oFolder.Local("delete1", "/d/x.jpg")));
            Assert.Equal(StorageResultTypeEnum.Success, await oProvider.DeleteFile(oName));

            Assert.Equal(StorageResultTypeEnum.Success, await oProvider.DeleteFolder(new CloudFolderName("/d/")));
            Assert.False(Directory.Exists(m_oFolder.Local("delete1", "/d")));
            Assert.Equal(StorageResultTypeEnum.Success, await oProvider.DeleteFolder(new CloudFolderName("/d/")));
        }

        [Fact]
        public async Task EmptyFolder_DeletesEveryListedFile()
        {
            var oProvider = await SignIn("delete2");
            await oProvider.PutFile(new CloudFile(c_byJpeg), new CloudFileName("/e/1.jpg"));
            await oProvider.PutFile(new CloudFile(c_byJpeg), new CloudFileName("/e/2.jpg"));

            Assert.Equal(StorageResultTypeEnum.Success, await oProvider.emptyFolder(new CloudFileName("/e/")));

            Assert.Empty(await oProvider.ListFiles(new CloudFolderName("/e/")));
            Assert.Equal(StorageResultTypeEnum.ErrorValidation, await oProvider.emptyFolder(null));
        }

        [Fact]
        public async Task Folders_CreateMakesTheFolder_AndAnExistingOneIsFine()
        {
            var oProvider = await SignIn("folder1");

            Assert.Equal(StorageResultTypeEnum.Success, await oProvider.CreateFolder(new CloudFolderName("/12/Violations/")));
            Assert.True(Directory.Exists(m_oFolder.Local("folder1", "/12/Violations")));
            Assert.Equal(StorageResultTypeEnum.Success, await oProvider.CreateFolder(new CloudFolderName("/12/Violations/")));

            Assert.Equal(StorageResultTypeEnum.ErrorValidation, await oProvider.CreateFolder(null));
        }

        [Fact]
        public async Task SharedLinks_OnePerFile_DirectDownload_AndStable()
        {
            var oLoader = new DropNetLoader(Initializer("share1"));
            await oLoader.UploadImageToDropbox(c_byJpeg);

            var oFirst = await oLoader.GetThumbnailShareURLs();
            var oAgain = await oLoader.GetThumbnailShareURLs();
            var oPreview = await oLoader.GetThumbnailShareURLs(false);

            Assert.Single(oFirst);
            Assert.EndsWith("/PhotoViolation_S9_20240131081500_1.jpg?dl=1", oFirst[0]);
            Assert.Equal(oFirst, oAgain);
            Assert.Equal(oFirst[0].Replace("?dl=1", "?dl=0"), oPreview[0]);
        }

        [Fact]
        public async Task Thumbnail_OfAPhoto_AndTheListOfAFoldersThumbnails()
        {
            var oInitializer = Initializer("thumb1");
            var oLoader = new DropNetLoader(oInitializer);
            await oLoader.UploadImageToDropbox(c_byJpeg);

            Assert.Equal(c_byJpeg, await oLoader.GetThumbnail(oLoader.GenerateFileName(), DropboxThumbnailSize.Large));

            oInitializer.Sequence = "2";
            await oLoader.UploadImageToDropbox(c_byJpeg);
            Assert.Equal(2, (await oLoader.GetThumbnailList()).Count);
        }

        [Fact]
        public async Task Thumbnail_Refused_ForOtherFileTypes_AndForFilesThatAreNoImage()
        {
            var oProvider = await SignIn("thumb2");
            var oNotes = new CloudFileName("/t/notes.jpg");
            var oBroken = new CloudFileName("/t/Photo_broken.jpg");
            await oProvider.PutFile(new CloudFile(c_byJpeg), oNotes);
            await oProvider.PutFile(new CloudFile(new byte[] { 1, 2, 3 }), oBroken);

            Assert.Equal(FileType.Unknown, oNotes.getFiletype());
            Assert.Null(await oProvider.GetFileThumbnail(oNotes));
            Assert.Null(await oProvider.GetFileThumbnail(oBroken));
            Assert.Empty(await oProvider.ListFileThumbnails(new CloudFolderName("/t/"), false));
        }

        [Fact]
        public async Task SpaceUsage_CountsTheAccountsFiles()
        {
            var oProvider = await SignIn("space1");
            await oProvider.PutFile(new CloudFile(new byte[300]), new CloudFileName("/s/a.jpg"));
            await oProvider.PutFile(new CloudFile(new byte[200]), new CloudFileName("/s/b/c.jpg"));

            GetSpaceUsageResult oUsage = await oProvider.GetSpaceUsage();

            Assert.Equal(500UL, oUsage.Used);
            Assert.True(oUsage.IsValid());
            Assert.Equal(oUsage.Allocated - 500UL, oUsage.Available);
            Assert.Equal(500.0 / oUsage.Allocated * 100, oUsage.PercentUsed);
        }

        [Fact]
        public async Task SpaceUsage_UnknownAllocation_HasNoPercentages()
        {
            var oUsage = await new CloudStorageProviderNone().GetSpaceUsage();

            Assert.False(oUsage.IsValid());
            Assert.Null(oUsage.PercentUsed);
            Assert.Null(oUsage.PercentAvailable);
        }

        private class CloudStorageProviderNone : CloudStorageProvider
        {
            public CloudStorageProviderNone() : base(CLOUD_STORAGE_PROVIDER_NONE)
            {
            }
        }
    }
}
