/*
 * Defines a storage back end as a class of virtual operations whose defaults report NotImplemented
 * or return null, so a concrete provider overrides only what it supports. The one concrete
 * operation, emptyFolder, is built on the virtual ListFiles and DeleteFile, so it works through
 * whatever a subclass provides. GetSpaceUsageResult carries used and allocated amounts and derives
 * the free amount and the percentages from them on each read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using QuameFen.Shared.CloudStorage.Common.Diagnostics;
using QuameFen.Shared.CloudStorage.Common.FileSystem;

namespace QuameFen.Shared.CloudStorage.Common.StorageProvider
{
    /// <summary>
    /// A default instance has both counts at zero and is therefore not valid.
    /// </summary>
    public class GetSpaceUsageResult
    {
        public UInt64 Used;
        public UInt64 Allocated;
        /// <summary>
        /// Computed on each read from the two fields, so Allocated 100 and Used 30 give 70.
        /// </summary>
        public UInt64 Available => Allocated - Used;

        public double? PercentUsed
        {
            get
            {
                double? dPercentUsed = null;

                // Guarded by IsValid, so a zero Allocated yields null instead of a division by
                // zero. For example, Used 25 of Allocated 200 gives 12.5.
                if (IsValid() == true)
                {
                    dPercentUsed = ((double)this.Used / (double)this.Allocated * 100);
                }

                return dPercentUsed;
            }
        }

        public double? PercentAvailable
        {
            get
            {
                double? dPercentAvailable = null;

                if (IsValid() == true)
                {
                    // Uses the same guard. Used 25 of Allocated 200 leaves Available 175, which
                    // gives 87.5, the complement of PercentUsed.
                    dPercentAvailable = ((double)this.Available / (double)this.Allocated * 100);
                }

                return dPercentAvailable;
            }
        }

        public bool IsValid() => (Allocated != 0);
    }


    // ------------------------------------------------
    // StorageProvider Abstract Base Class
    // ------------------------------------------------

    public class StorageProvider
    {
        // ------------------------------------------------
        // Constructors
        // ------------------------------------------------

        // Protected to force child to use factory pattern to construct.
        protected StorageProvider()
        {
            Logger.Trace($"[StorageProvider:StorageProvider]");
        }

        // ------------------------------------------------
        // Public Methods
        // ------------------------------------------------

        public virtual LoginResultTypeEnum RequestLogin(bool bForceAuthentication)
        {
            // Default for providers without a login step; the flag is ignored here.
            return LoginResultTypeEnum.NotImplemented;
        }

        public virtual StorageResultTypeEnum RenameFolder(string sNewFolderName, string sCurrentFolderName)
        {
            return StorageResultTypeEnum.NotImplemented;
        }

        public virtual async Task<StorageResultTypeEnum> CreateFolder(CloudFolderName oCloudFolderName)
        {
            return StorageResultTypeEnum.NotImplemented;
        }

        public virtual async Task<StorageResultTypeEnum> DeleteFolder(CloudFolderName oCloudFolderName)
        {
            return StorageResultTypeEnum.NotImplemented;
        }

        /// <summary>
        /// Deletes every file the provider lists for the folder and keeps going past failures
        /// rather than stopping at the first one. For example, three files where the second delete
        /// fails give iNumDeleted 2 and ErrorGeneral. A null name gives ErrorValidation without any
        /// provider call. A null listing, which this base ListFiles returns, counts as an empty
        /// folder and yields Success.
        /// </summary>
        public async Task<StorageResultTypeEnum> emptyFolder(CloudFileName oFolderName)
        {
            StorageResultTypeEnum eResult = StorageResultTypeEnum.Success;
            int iNumDeleted = 0;

            if (oFolderName != null)
            {
                // A CloudFileName is a CloudFolderName, so the folder of the given name is listed.
                List<CloudFileName> oFileName = await ListFiles(oFolderName).ConfigureAwait(false);
                if (oFileName != null)
                {
                    for (int i = 0; i < oFileName.Count; i++)
                    {
                        // Each delete is awaited before the next starts, so deletions run one at a
                        // time in list order.
                        if (await DeleteFile(oFileName[i]).ConfigureAwait(false) == StorageResultTypeEnum.Success)
                        {
                            iNumDeleted++;
                        }
                        else
                        {
                            eResult = StorageResultTypeEnum.ErrorGeneral;
                        }
                    }
                }
            }
            else
            {
                eResult = StorageResultTypeEnum.ErrorValidation;
            }

            Logger.Trace($"[StorageProvider:emptyFolder] iNumDeleted={iNumDeleted.ToString()}");
            Logger.Trace($"[StorageProvider:emptyFolder] eResult={eResult.ToString()}");

            return eResult;
        }

        public virtual async Task<List<CloudFileName>> ListFiles(CloudFolderName oCloudFolderName)
        {
            // A null return means no listing, and emptyFolder treats it as nothing to delete.
            return null;
        }

        public virtual async Task<List<CloudFileName>> ListFiles(CloudFolderName oCloudFolderName, bool bRecursive)
        {
            return null;
        }

        public virtual async Task<byte[]> GetFileThumbnail(CloudFileName oCloudFileName)
        {
            return null;
        }

        public virtual async Task<List<byte[]>> ListFileThumbnails(CloudFolderName oCloudFolderName, bool bRecursive)
        {
            return null;
        }

        /// <summary>
        /// emptyFolder counts only Success from this as a deletion, so the default NotImplemented
        /// turns any non-empty listing into ErrorGeneral.
        /// </summary>
        public virtual async Task<StorageResultTypeEnum> DeleteFile(CloudFileName oFilename)
        {
            return StorageResultTypeEnum.NotImplemented;
        }

        public virtual async Task<StorageResultTypeEnum> PutFile(CloudFile oFile, CloudFileName oFileName)
        {
            return StorageResultTypeEnum.NotImplemented;
        }

        public virtual async Task<GetFileResult> GetFile(CloudFileName oFileName)
        {
            // The status travels in Result, and File is left null alongside NotImplemented.
            GetFileResult oResult = new GetFileResult { Result = StorageResultTypeEnum.NotImplemented, File = null };
            return oResult;
        }

        public virtual async Task<GetSpaceUsageResult> GetSpaceUsage()
        {
            // Both counts are zero, so IsValid is false and both percentage properties return
            // null.
            return new GetSpaceUsageResult();
        }
    }
}
