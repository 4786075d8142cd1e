/*
 * Carries the settings that DropNetLoader reads. The identifiers, date and file type become the
 * arguments of the CloudFileName it builds for uploads and listings, the credentials go to each
 * DropboxStorageProvider it creates, and the scheme prefixes thumbnail paths. Every property only
 * reads or writes its backing field with no checks, so unset strings stay null and Date stays
 * default(DateTime).
 */
using System;
using QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials;
using QuameFen.Shared.CloudStorage.Common.FileSystem;


namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider
{
    public class DropNetInitializer
    {
        private String m_sCompanyID;
        private String m_sSessionID;
        private String m_sMasterJobID;
        private String m_sJobId;
        private DateTime m_dDate;
        private String m_sSequence;
        private String m_sAbbreviation;
        private String m_sViolationID;
        private String m_sTemporaryID;
        private CloudFileName.CloudFileNameTypeEnum m_eFileType;

        private IDropboxCredentials m_DropboxCredentials;
        private String m_sScheme;

        public DropNetInitializer()
        {
        }

        public String CompanyID
        {
            get => m_sCompanyID;
            set => m_sCompanyID = value;
        }

        public String SessionID
        {
            get => m_sSessionID;
            set => m_sSessionID = value;
        }

        public String MasterJobID
        {
            get => m_sMasterJobID;
            set => m_sMasterJobID = value;
        }

        public String JobID
        {
            get => m_sJobId;
            set => m_sJobId = value;
        }

        public DateTime Date
        {
            get => m_dDate;
            set => m_dDate = value;
        }

        public String Sequence
        {
            get => m_sSequence;
            set => m_sSequence = value;
        }

        public String Abbreviation
        {
            get => m_sAbbreviation;
            set => m_sAbbreviation = value;
        }

        public String ViolationID
        {
            get => m_sViolationID;
            set => m_sViolationID = value;
        }
        public String TemporaryID
        {
            get => m_sTemporaryID;
            set => m_sTemporaryID = value;
        }
        /// <summary>
        /// CloudFileName takes this first, then the other identifiers in the order the fields above
        /// are declared.
        /// </summary>
        public CloudFileName.CloudFileNameTypeEnum FileType
        {
            get => m_eFileType;
            set => m_eFileType = value;
        }
        /// <summary>
        /// Handed unchanged to the DropboxStorageProvider constructor before every login attempt.
        /// </summary>
        public IDropboxCredentials DropboxCredentials
        {
            get => m_DropboxCredentials;
            set => m_DropboxCredentials = value; 
        }

        /// <summary>
        /// Concatenated with no separator in front of each remote path whose first character has
        /// been removed, so it must carry any separator the resulting URLs need.
        /// </summary>
        public String Scheme
        {
            get => m_sScheme;
            set => m_sScheme = value;
        }
    }
}
