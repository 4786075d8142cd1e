/*
 * Wraps Dropbox operations for one DropNetInitializer. GenerateFileName turns the initializer's
 * fields into a CloudFileName, and the thumbnail, listing and upload methods pass that name to a
 * DropboxStorageProvider. Each operation obtains a new provider through GetDropboxProvider, which
 * logs in first, so every call makes a fresh login. When login fails or throws, a call yields
 * null, an empty list or false. GetThumbnailList and GetThumbnail keep their last result in fields
 * and return it again when no initializer is set.
 */
using System;
using System.Collections.Generic;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.CloudStorage.Common.StorageProvider;
using QuameFen.Shared.CloudStorage.Common.Diagnostics;
using System.Threading.Tasks;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider
{
    public class DropNetLoader
    {
        protected String m_sImageFilePath;
        protected List<String> m_lDownloadFileList = new List<String>();
        protected List<CloudFileName> m_oCloudFileListing;

        protected DropNetInitializer m_oDropBoxInitializer;
        /// <summary>
        /// Last result of GetThumbnailList, returned again when the initializer is null.
        /// </summary>
        protected List<byte[]> m_oThumbnailListing;

        protected List<byte[]> m_oDownloadThumbnailList;

        /// <summary>
        /// Last result of GetThumbnail, kept the same way.
        /// </summary>
        protected byte[] m_oThumbnail;


        /// <summary>
        /// The initializer is stored by reference, so later changes to its properties change the
        /// names and credentials used by subsequent calls.
        /// </summary>
        public DropNetLoader(DropNetInitializer oDropNetInitializer)
        {
            Logger.Trace("[DropNetLoader:DropNetLoader]");
            m_oDropBoxInitializer = oDropNetInitializer;
        }


        /// <summary>
        /// Lists the files under the generated name and turns each remote path into a scheme URL.
        /// The result is empty, never null, when there is no initializer or the listing fails.
        /// </summary>
        public async Task<List<String>> GetThumbnailSchemaURLs()
        {
            List<String> oSchemaList = new List<string>();
            Logger.Trace("[DropNetLoader:GetThumbnailSchemaURLs]");

            if (m_oDropBoxInitializer != null)
            {
                // The generated file name is passed where a folder is expected, and the listing is
                // not recursive.
                List<CloudFileName> oThumbnailList = await GetFileListFromDropbox(GenerateFileName(), false).ConfigureAwait(false);

                if(oThumbnailList != null)
                {
                    foreach(CloudFileName oFileName in oThumbnailList)
                    {
                        // Removing the first character drops the leading slash, so a scheme 'S'
                        // and a remote path '/a/b.jpg' give 'Sa/b.jpg'; the path is not otherwise
                        // changed.
                        oSchemaList.Add(m_oDropBoxInitializer.Scheme + oFileName.getRemoteAbsolutePath().Substring(1)); //Remove the first slash
                    }
                }
            }

            DumpURLs(oSchemaList, "GetThumbnailSchemaURLs SCHEMA ->");


            Logger.Trace("[DropNetLoader:GetThumbnailSchemaURLs] Done");
            return oSchemaList;
        }

        /// <summary>
        /// bDirectDownload defaults to true and is passed straight through to the provider.
        /// </summary>
        public async Task<List<String>> GetThumbnailShareURLs(Boolean bDirectDownload = true)
        {
            List<String> oShareList = new List<String>();
            Logger.Trace("[DropNetLoader:GetThumbnailShareURLs]");

            if (m_oDropBoxInitializer != null)
            {
                List<string> oSharedList = await GetFileURLsFromDropbox(GenerateFileName(), false, bDirectDownload).ConfigureAwait(false);

                // A null result keeps the empty list, so callers never receive null from this
                // method.
                if (oSharedList != null)
                {
                    oShareList = oSharedList;
                }
            }

            DumpURLs(oShareList, "GetThumbnailShareURLs SHARE ->");

            Logger.Trace("[DropNetLoader:GetThumbnailShareURLs] Done");
            return oShareList;
        }


        /// <summary>
        /// Traces each URL with its zero-based index, or a single line saying the list is empty or
        /// null.
        /// </summary>
        protected void DumpURLs(List<String> oURLs, String sLabel)
        {
            if (oURLs != null)
            {
                if (oURLs.Count > 0)
                {
                    int iInc = 0;
                    foreach (String sURL in oURLs)
                    {
                        Logger.Trace("[DropNetLoader:DumpURLs] " + sLabel + " sURLs(" + iInc.ToString() + "}=" + sURL);
                        iInc++;
                    }
                }
                else
                {
                    Logger.Trace("[DropNetLoader:DumpURLs] " + sLabel + " is EMPTY");
                }
            }
            else
            {
                Logger.Trace("[DropNetLoader:DumpURLs] " + sLabel + " is NULL");
            }
        }



        public async Task<List<byte[]>> GetThumbnailList()
        {
            Logger.Trace("[DropNetLoader:GetThumbnailList]");
            // Without an initializer no request is made and the stored listing is returned, which
            // is null if nothing has been stored yet.
            if (m_oDropBoxInitializer != null)
            {
                List<byte[]> oThumbnailList = await GetThumbnailsFromDropbox(GenerateFileName(), false).ConfigureAwait(false);
                // The cache is overwritten with whatever came back, including an empty list after
                // a failed login.
                m_oThumbnailListing = oThumbnailList;
            }

            return m_oThumbnailListing;
        }

        /// <summary>
        /// Fetches one thumbnail at the requested size for an explicitly given name rather than the
        /// generated one, and caches the result in m_oThumbnail as GetThumbnailList does.
        /// </summary>
        public async Task<byte[]> GetThumbnail(CloudFileName oCloudFileName, DropboxThumbnailSize eThumbnailSize)
        {
            Logger.Trace("[DropNetLoader:GetThumbnail]");
            if (m_oDropBoxInitializer != null)
            {
                byte[] oByte = await GetThumbnailFromDropbox(oCloudFileName, eThumbnailSize, false).ConfigureAwait(false);
                m_oThumbnail = oByte;
            }

            return m_oThumbnail;
        }




        /// <summary>
        /// A null image returns false without contacting Dropbox. Otherwise the bytes are wrapped
        /// in a CloudFile and stored under the generated name, which needs a non-null initializer.
        /// </summary>
        public async Task<Boolean> UploadImageToDropbox(byte[] oImage)
        {
            Boolean bSuccess = false;
            Logger.Trace("[DropNetLoader:UploadImageToDropbox]");

            if (oImage != null)
            {
                Logger.Trace("[DropNetLoader:UploadImageToDropbox] Image Upload");
                CloudFile oFile = new CloudFile(oImage);
                bSuccess = await UploadFileToDropbox(oFile, GenerateFileName()).ConfigureAwait(false);
            }
            else
            {
                Logger.Trace("[DropNetLoader:UploadImageToDropbox] No Image");
            }

            Logger.Trace("[DropNetLoader:UploadImageToDropbox] bSuccess=" + bSuccess.ToString());
            return bSuccess;
        }


        /// <summary>
        /// Requires a non-null initializer, because every argument is read from it directly.
        /// </summary>
        public CloudFileName GenerateFileName()
        {

            return new CloudFileName(m_oDropBoxInitializer.FileType,
                                        m_oDropBoxInitializer.CompanyID,
                                        m_oDropBoxInitializer.SessionID,
                                        m_oDropBoxInitializer.MasterJobID,
                                        m_oDropBoxInitializer.JobID,
                                        m_oDropBoxInitializer.Date,
                                        m_oDropBoxInitializer.Sequence,
                                        m_oDropBoxInitializer.Abbreviation,
                                        m_oDropBoxInitializer.ViolationID,
                                        m_oDropBoxInitializer.TemporaryID);


        }

        public String GenerateFileNameOnly()
        {
            CloudFileName oCloudFileName = null;
            oCloudFileName = new CloudFileName(m_oDropBoxInitializer.FileType,
                                        m_oDropBoxInitializer.CompanyID,
                                        m_oDropBoxInitializer.SessionID,
                                        m_oDropBoxInitializer.MasterJobID,
                                        m_oDropBoxInitializer.JobID,
                                        m_oDropBoxInitializer.Date,
                                        m_oDropBoxInitializer.Sequence,
                                        m_oDropBoxInitializer.Abbreviation,
                                        m_oDropBoxInitializer.ViolationID,
                                        m_oDropBoxInitializer.TemporaryID);

            // Returns the generated name up to its first '.', so a name 'a.b.jpg' gives 'a'. The
            // name must contain a '.', since IndexOf returns -1 otherwise and Substring rejects a
            // negative length.
            return oCloudFileName.FileName.Substring(0, oCloudFileName.FileName.IndexOf("."));
        }


        /// <summary>
        /// Builds a provider from the initializer's credentials (null when there is no initializer)
        /// and returns it only if Login reports true. A false login or any exception yields null,
        /// and the exception is traced.
        /// </summary>
        public async Task<DropboxStorageProvider> GetDropboxProvider()
        {
            Boolean bSuccess = false;
            DropboxStorageProvider oProvider = null;

            try
            {
                oProvider = new DropboxStorageProvider(m_oDropBoxInitializer?.DropboxCredentials, null);
                bSuccess = await oProvider.Login().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Trace(String.Format("[DropNetLoader:GetDropboxProvider] EXCEPTION E={0}", e));
            }

            Logger.Trace(String.Format("[DropNetLoader:GetDropboxProvider] success={0}", bSuccess));

            return (bSuccess ? oProvider : null);
        }

        /// <summary>
        /// Returns null when no provider could be obtained, unlike the URL and thumbnail lists,
        /// which start empty.
        /// </summary>
        public async Task<List<CloudFileName>> GetFileListFromDropbox(CloudFolderName oCloudFolderName, Boolean bRecursive)
        {
            List<CloudFileName> oCloudFileList = null;
            Logger.Trace("[DropNetLoader:GetFileListFromDropbox] oCloudFolderName=" + oCloudFolderName?.ToString());

            DropboxStorageProvider oProvider = await GetDropboxProvider().ConfigureAwait(false);
            if (oProvider != null)
            {
                oCloudFileList = await oProvider.ListFiles(oCloudFolderName, bRecursive).ConfigureAwait(false);
            }
            
            Logger.Trace("[DropNetLoader:GetFileListFromDropbox] oCloudFileList=" + oCloudFileList?.ToString());
            return oCloudFileList;
        }

        public async Task<List<String>> GetFileURLsFromDropbox(CloudFolderName oCloudFolderName, Boolean bRecursive, Boolean bDirectDownload = true)
        {
            List<String> oURLs = new List<string>();
            Logger.Trace("[DropNetLoader:GetFileListFromDropbox] oCloudFolderName=" + oCloudFolderName?.ToString());

            DropboxStorageProvider oProvider = await GetDropboxProvider().ConfigureAwait(false);
            if (oProvider != null)
            {
                // Whether the links are direct downloads is left to ListShareURLs through
                // bDirectDownload.
                oURLs = await oProvider.ListShareURLs(oCloudFolderName, bRecursive, bDirectDownload).ConfigureAwait(false);
            }

            Logger.Trace("[DropNetLoader:GetFileURLFromDropbox] oURLs=" + oURLs?.ToString());
            return oURLs;
        }


        public async Task<List<byte[]>> GetThumbnailsFromDropbox(CloudFolderName oCloudFolderName, Boolean bRecursive)
        {
            // Starts empty, so a failed login still returns a list, not null.
            List<byte[]> oThumbnails = new List<byte[]>();
            Logger.Trace("[DropNetLoader:GetFileListFromDropbox] oCloudFolderName=" + oCloudFolderName?.ToString());

            DropboxStorageProvider oProvider = await GetDropboxProvider().ConfigureAwait(false);
            if (oProvider != null)
            {
                oThumbnails = await oProvider.ListFileThumbnails(oCloudFolderName, bRecursive).ConfigureAwait(false);
            }

            Logger.Trace("[DropNetLoader:GetFileURLFromDropbox] oThumbnails=" + oThumbnails.ToString());
            return oThumbnails;
        }

        /// <summary>
        /// Returns null when no provider could be obtained.
        /// </summary>
        public async Task<byte[]> GetThumbnailFromDropbox(CloudFileName oCloudFileName, DropboxThumbnailSize eThumbnailSize, Boolean bRecursive)
        {
            byte[] bThumbnail = null;
            Logger.Trace("[DropNetLoader:GetThumbnailFromDropbox] oCloudFileName=" + oCloudFileName?.ToString());

            DropboxStorageProvider oProvider = await GetDropboxProvider().ConfigureAwait(false);
            if (oProvider != null)
            {
                bThumbnail = await oProvider.GetFileThumbnail(oCloudFileName, eThumbnailSize).ConfigureAwait(false);
            }

            Logger.Trace("[DropNetLoader:GetThumbnailFromDropbox] oThumbnails=" + bThumbnail?.ToString());
            return bThumbnail;
        }


        /// <summary>
        /// Logs in, then stores oFile under oCloudFileName with PutFile. A failed login returns
        /// false without attempting the upload.
        /// </summary>
        protected async Task<Boolean> UploadFileToDropbox(CloudFile oFile, CloudFileName oCloudFileName)
        {
            Boolean bSuccess = false;
            Logger.Trace("[DropNetLoader:UploadFileToDropbox] oFile=" + oFile?.ToString());
            Logger.Trace("[DropNetLoader:UploadFileToDropbox] oCloudFileName=" + oCloudFileName?.ToString());

            DropboxStorageProvider oProvider = await GetDropboxProvider().ConfigureAwait(false);
            if (oProvider != null)
            {
                // Only StorageResultTypeEnum.Success counts as success. Every other result maps to
                // false.
                StorageResultTypeEnum eResult = await oProvider.PutFile(oFile, oCloudFileName).ConfigureAwait(false);
                if (eResult == StorageResultTypeEnum.Success)
                {
                    bSuccess = true;
                }

                Logger.Trace("[DropNetLoader:UploadFileToDropbox] eResult=" + eResult.ToString());
            }

            Logger.Trace("[DropNetLoader:UploadFileToDropbox] bSuccess=" + bSuccess.ToString());
            return bSuccess;
        }
    }
}
