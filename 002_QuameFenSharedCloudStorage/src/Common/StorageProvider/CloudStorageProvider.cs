/*
 * Defines the base cloud provider: it keeps a numeric provider id given at construction and logs
 * it, and its default members give nothing usable, so auth details are null, isEnabled is false,
 * and PutFile and GetFile report NotImplemented until a subclass overrides them. GetFileResult
 * carries a GetFile outcome together with the file, which is null here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.CloudStorage.Common.Diagnostics;

namespace QuameFen.Shared.CloudStorage.Common.StorageProvider
{
    public class CloudStorageProvider : StorageProvider
    {

        public const int CLOUD_STORAGE_PROVIDER_NONE = 0;
        public const int COMMUNICATION_MODE_NORMAL = 0;
        public const int COMMUNICATION_MODE_WIFI_PREFERRED = 1;


        protected int m_iProviderId;

        /// <summary>
        /// Protected, so only subclasses can create a provider, and each passes its own id here.
        /// </summary>
        protected CloudStorageProvider(int iProviderId)
        {
            m_iProviderId = iProviderId;
            Logger.Trace("[CloudStorageProvider:CloudStorageProvider] m_iProviderId=" + m_iProviderId.ToString());
        }

        public virtual List<String> getAuthenticationDetails()
        {
            return null;
        }

        public int getProviderId()
        {
            return m_iProviderId;
        }

        /// <summary>
        /// Not virtual, so a subclass cannot override this false result, only hide it.
        /// </summary>
        public Boolean isEnabled()
        {
            return false;
        }

        public virtual void onResume()
        {
        }

        public override async Task<StorageResultTypeEnum> PutFile(CloudFile oFile, CloudFileName oFileName)
        {
            return StorageResultTypeEnum.NotImplemented;
        }

        public override async Task<GetFileResult> GetFile(CloudFileName oFileName)
        {
            return new GetFileResult() { Result = StorageResultTypeEnum.NotImplemented, File = null };
        }

    }

    public class GetFileResult
    {
        public StorageResultTypeEnum Result;
        public CloudFile File;
    }
}
