using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Messenger;

using TinyIoC;

using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.CloudStorage.Dropbox.StorageProvider;
using QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;

namespace QuameFen.Shared.Core.Models.Dropbox
{
    /// <summary>
    /// Uploads the violation pictures and signatures to the company's Dropbox account in the
    /// background. The picture screens leave each file in the upload folder of ILocalFileSystem,
    /// in a folder named by the violation's ID, or by its offline ID while the host has not given
    /// it one, and named by its kind and sequence, e.g. "345/PhotoViolation_1.jpg" or
    /// "345/SignatureViolationApproved_1.jpg" (CloudFileName's file types). A file of a violation
    /// with an ID is uploaded under its cloud name, its document reference is saved for the
    /// violation through the outbox, and then it leaves the upload folder. Files of an offline
    /// violation wait until RenameFilesForOfflineViolation moves them to the violation's ID.
    /// Without a session or a usable Dropbox account the uploader pauses until it is tickled.
    /// </summary>
    public class DropboxBackgroundModel : RangerBackgroundModel
    {
        /// <summary>
        /// Configuration key of the selected violation's thumbnail URLs: "file://" URLs of files
        /// still waiting in the upload folder, then the scheme URLs of the uploaded ones.
        /// </summary>
        public const string THUMBNAIL_URLS_KEY = "PPThumbnailUrls";

        private const string DOCUMENT_SOURCE = "Dropbox";

        private static readonly TimeSpan DEFAULT_RETRY_INTERVAL = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan DEFAULT_IDLE_INTERVAL = TimeSpan.FromMinutes(2);

        private readonly string m_sScheme;
        private readonly object m_oLock = new object();
        private readonly SemaphoreSlim m_oUploadLock = new SemaphoreSlim(1, 1);
        private CancellationTokenSource m_oWakeUp = new CancellationTokenSource();
        private bool m_bRunning;
        private bool m_bPaused;

        /// <summary>
        /// Wait before another pass when an upload failed.
        /// </summary>
        public TimeSpan RetryInterval { get; set; } = DEFAULT_RETRY_INTERVAL;

        /// <summary>
        /// Wait before another pass when the upload folder was emptied.
        /// </summary>
        public TimeSpan IdleInterval { get; set; } = DEFAULT_IDLE_INTERVAL;

        /// <summary>
        /// sScheme starts the thumbnail URLs of uploaded files (the app's image loader fetches
        /// them by it). The uploader starts at once, so files left from an earlier run go up.
        /// </summary>
        public DropboxBackgroundModel(string sScheme) : base()
        {
            m_sScheme = sScheme;

            Start();
        }

        protected override bool SubscribeToMessengerEvents()
        {
            // A login brings the session and the Dropbox account the files go up with.
            BaseMessage.Subscribe<SessionEventMessage>((d) => { TickleUploader(); }, f => f.SessionEvent == SessionEvent.Login);
            return true;
        }

        /// <summary>
        /// Deletes the files waiting for an offline violation the host did not create. Returns
        /// how many were deleted.
        /// </summary>
        public int DeleteFilesForOfflineViolation(string sOfflineID)
        {
            int iDeleted = 0;

            try
            {
                string sFolder = GetViolationFolder(sOfflineID);
                if ((sFolder != null) && Directory.Exists(sFolder))
                {
                    iDeleted = Directory.GetFiles(sFolder).Length;
                    Directory.Delete(sFolder, true);
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[DropboxBackgroundModel:DeleteFilesForOfflineViolation] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[DropboxBackgroundModel:DeleteFilesForOfflineViolation] sOfflineID=" + sOfflineID + " iDeleted=" + iDeleted.ToString());

            return iDeleted;
        }

        /// <summary>
        /// Moves the files waiting for an offline violation to the ID the host gave it, so that
        /// they are uploaded. A file whose name is taken there gets a free one. Returns how many
        /// were moved.
        /// </summary>
        public int RenameFilesForOfflineViolation(string sOfflineID, long lViolationID)
        {
            int iRenamed = 0;

            try
            {
                string sFolder = GetViolationFolder(sOfflineID);
                if ((lViolationID > 0) && (sFolder != null) && Directory.Exists(sFolder))
                {
                    string sTargetFolder = GetViolationFolder(lViolationID.ToString());
                    Directory.CreateDirectory(sTargetFolder);

                    foreach (string sFile in Directory.GetFiles(sFolder))
                    {
                        File.Move(sFile, GetFreePath(sTargetFolder, Path.GetFileName(sFile)));
                        iRenamed++;
                    }

                    Directory.Delete(sFolder, true);
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[DropboxBackgroundModel:RenameFilesForOfflineViolation] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[DropboxBackgroundModel:RenameFilesForOfflineViolation] sOfflineID=" + sOfflineID + " lViolationID=" + lViolationID.ToString() + " iRenamed=" + iRenamed.ToString());

            return iRenamed;
        }

        /// <summary>
        /// Ends a pause or wait so that the uploader makes a pass now, starting it if needed.
        /// </summary>
        public void TickleUploader()
        {
            lock (m_oLock)
            {
                m_bPaused = false;
            }

            if (!Start())
            {
                lock (m_oLock)
                {
                    m_oWakeUp.Cancel();
                }
            }
        }

        /// <summary>
        /// Resolves the selected violation's thumbnail URLs and stores them under
        /// THUMBNAIL_URLS_KEY: files still waiting show from the device, uploaded ones through the
        /// scheme. The uploaded ones are listed only while the account can be reached.
        /// </summary>
        public async Task RefreshThumbnailUrls()
        {
            try
            {
                List<string> oUrls = new List<string>();

                long lViolationID = await GetConfigurationValue<long>("PPViolationID");
                string sKey = (lViolationID > 0) ? lViolationID.ToString() : await GetConfigurationValue<string>("PPOfflineID");

                string sFolder = GetViolationFolder(sKey);
                if ((sFolder != null) && Directory.Exists(sFolder))
                {
                    oUrls.AddRange(Directory.GetFiles(sFolder).OrderBy(f => f).Select(f => new Uri(Path.GetFullPath(f)).AbsoluteUri));
                }

                if (lViolationID > 0)
                {
                    DropNetInitializer oInitializer = await CreateInitializer(lViolationID);
                    if (oInitializer != null)
                    {
                        oUrls.AddRange(await new DropNetLoader(oInitializer).GetThumbnailSchemaURLs());
                    }
                }

                await SetConfigurationValue(THUMBNAIL_URLS_KEY, oUrls);

                Logger.Trace("[DropboxBackgroundModel:RefreshThumbnailUrls] sKey=" + sKey + " oUrls.Count=" + oUrls.Count.ToString());
            }
            catch (Exception oException)
            {
                Logger.Trace("[DropboxBackgroundModel:RefreshThumbnailUrls] EXCEPTION E=" + oException.ToString());
            }
        }

        /// <summary>
        /// One pass over the upload folder. Returns true when every file of a violation with an
        /// ID went up (or none was waiting); false when one failed, or when the uploader paused
        /// for want of a session or a Dropbox account.
        /// </summary>
        public async Task<bool> UploadPendingFiles()
        {
            bool bEmptied = true;

            await m_oUploadLock.WaitAsync();
            try
            {
                string sUploadFolder = TinyIoCContainer.Current.Resolve<ILocalFileSystem>().UploadFolderName;
                List<string> oFolders = Directory.Exists(sUploadFolder) ? Directory.GetDirectories(sUploadFolder).OrderBy(f => f).ToList() : new List<string>();

                foreach (string sFolder in oFolders)
                {
                    long lViolationID;
                    if ((long.TryParse(Path.GetFileName(sFolder), out lViolationID) == false) || (lViolationID <= 0))
                    {
                        // An offline violation's files wait for its ID.
                        continue;
                    }

                    DropNetInitializer oInitializer = await CreateInitializer(lViolationID);
                    if (oInitializer == null)
                    {
                        Logger.Trace("[DropboxBackgroundModel:UploadPendingFiles] No session or Dropbox account. PAUSED");

                        lock (m_oLock)
                        {
                            m_bPaused = true;
                        }
                        bEmptied = false;
                        break;
                    }

                    foreach (string sFile in Directory.GetFiles(sFolder).OrderBy(f => f))
                    {
                        if (await UploadFile(oInitializer, lViolationID, sFile) == false)
                        {
                            bEmptied = false;
                        }
                    }

                    if (Directory.GetFileSystemEntries(sFolder).Length == 0)
                    {
                        Directory.Delete(sFolder);
                    }
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[DropboxBackgroundModel:UploadPendingFiles] EXCEPTION E=" + oException.ToString());
                bEmptied = false;
            }
            finally
            {
                m_oUploadLock.Release();
            }

            Logger.Trace("[DropboxBackgroundModel:UploadPendingFiles] bEmptied=" + bEmptied.ToString());

            return bEmptied;
        }

        /// <summary>
        /// Uploads one file under its cloud name and saves its document reference; the file is
        /// deleted once both are done.
        /// </summary>
        protected async Task<bool> UploadFile(DropNetInitializer oInitializer, long lViolationID, string sFile)
        {
            bool bSuccess = false;

            string sName = Path.GetFileNameWithoutExtension(sFile);
            CloudFileName.CloudFileNameTypeEnum eFileType = new CloudFileName("/" + Path.GetFileName(sFile)).getFiletype();
            if (eFileType == CloudFileName.CloudFileNameTypeEnum.Unknown)
            {
                eFileType = CloudFileName.CloudFileNameTypeEnum.PhotoViolation;
            }

            oInitializer.FileType = eFileType;
            oInitializer.Date = File.GetLastWriteTime(sFile);
            oInitializer.Sequence = String.Join("", sName.Split('_').Where(p => p != eFileType.ToString()));

            DropNetLoader oLoader = new DropNetLoader(oInitializer);
            if (await oLoader.UploadImageToDropbox(File.ReadAllBytes(sFile)))
            {
                string sPath = oLoader.GenerateFileName().getRemoteAbsolutePath();
                string sDescription = eFileType.ToString().StartsWith("Signature") ? "Violation signature" : "Violation photo";

                bSuccess = await new ViolationModel().SaveDocumentReference(DOCUMENT_SOURCE, sPath, lViolationID, await GetConfigurationValue<long>("SessionID"), sDescription, "");
                if (bSuccess)
                {
                    File.Delete(sFile);
                }
            }

            Logger.Trace("[DropboxBackgroundModel:UploadFile] sFile=" + sFile + " bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }

        /// <summary>
        /// The naming details and Dropbox account of a violation's files; null without a session
        /// or an account.
        /// </summary>
        protected async Task<DropNetInitializer> CreateInitializer(long lViolationID)
        {
            long lSessionID = await GetConfigurationValue<long>("SessionID");

            string sAccessToken = await GetConfigurationValue<string>("DropboxAccessToken");
            IDropboxCredentials oCredentials = String.IsNullOrWhiteSpace(sAccessToken)
                ? DropboxCredentialsFactory.Create(await GetConfigurationValue<string>("DropboxToken"), await GetConfigurationValue<string>("DropboxTokenSecret"), await GetConfigurationValue<string>("DropboxRefreshToken"))
                : DropboxCredentialsFactory.Create(sAccessToken, null, await GetConfigurationValue<string>("DropboxRefreshToken"));

            if ((lSessionID <= 0) || (oCredentials == null))
            {
                return null;
            }

            return new DropNetInitializer
            {
                DropboxCredentials = oCredentials,
                CompanyID = (await GetConfigurationValue<long>("CompanyID")).ToString(),
                SessionID = lSessionID.ToString(),
                ViolationID = lViolationID.ToString(),
                Scheme = m_sScheme
            };
        }

        /// <summary>
        /// Starts the upload loop; false when it is already running.
        /// </summary>
        protected bool Start()
        {
            lock (m_oLock)
            {
                if (m_bRunning)
                {
                    return false;
                }

                m_bRunning = true;
            }

            Task.Run(async () => { await UploadLoop(); });

            return true;
        }

        private async Task UploadLoop()
        {
            Logger.Trace("[DropboxBackgroundModel:UploadLoop] Started");

            while (true)
            {
                CancellationToken oToken;
                lock (m_oLock)
                {
                    if (m_oWakeUp.IsCancellationRequested)
                    {
                        m_oWakeUp.Dispose();
                        m_oWakeUp = new CancellationTokenSource();
                    }
                    oToken = m_oWakeUp.Token;
                }

                bool bEmptied = await UploadPendingFiles();

                TimeSpan oWait;
                lock (m_oLock)
                {
                    oWait = m_bPaused ? Timeout.InfiniteTimeSpan : (bEmptied ? IdleInterval : RetryInterval);
                }

                try
                {
                    await Task.Delay(oWait, oToken);
                }
                catch (TaskCanceledException)
                {
                    Logger.Trace("[DropboxBackgroundModel:UploadLoop] Tickled");
                }
            }
        }

        /// <summary>
        /// The upload folder of a violation's files (by its ID or offline ID); null without a key.
        /// </summary>
        private string GetViolationFolder(string sKey)
        {
            if (String.IsNullOrWhiteSpace(sKey))
            {
                return null;
            }

            return Path.Combine(TinyIoCContainer.Current.Resolve<ILocalFileSystem>().UploadFolderName, sKey);
        }

        private static string GetFreePath(string sFolder, string sFileName)
        {
            string sPath = Path.Combine(sFolder, sFileName);
            for (int i = 2; File.Exists(sPath); i++)
            {
                sPath = Path.Combine(sFolder, Path.GetFileNameWithoutExtension(sFileName) + "-" + i.ToString() + Path.GetExtension(sFileName));
            }

            return sPath;
        }
    }
}
