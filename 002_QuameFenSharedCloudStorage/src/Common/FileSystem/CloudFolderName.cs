using System;

namespace QuameFen.Shared.CloudStorage.Common.FileSystem
{
    /// <summary>
    /// A folder in the cloud account, as a remote path that starts and ends with "/", for example
    /// "/12/Violations/345/".
    /// </summary>
    public class CloudFolderName
    {
        protected String m_sRemotePath;

        protected CloudFolderName()
        {
        }

        public CloudFolderName(String sRemotePath)
        {
            m_sRemotePath = sRemotePath;
        }

        public String getRemotePath()
        {
            return m_sRemotePath;
        }

        public override String ToString()
        {
            return m_sRemotePath;
        }
    }
}
