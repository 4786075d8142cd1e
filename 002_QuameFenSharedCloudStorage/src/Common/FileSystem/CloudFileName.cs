using System;
using System.Collections.Generic;
using QuameFen.Shared.CloudStorage.Common.Utilities;

namespace QuameFen.Shared.CloudStorage.Common.FileSystem
{
    /// <summary>
    /// A file in the cloud account: the folder it lives in plus its file name. Names made from job
    /// details look like "/12/Violations/345/PV_PhotoViolation_S9_20240131081500_2.jpg": the folder
    /// is the company, then the violation (or, while offline, its temporary ID) or the master job
    /// and job; the name holds the abbreviation, the file type, the session, the date and the
    /// sequence, each left out when blank. The file type is read back from the name, so a listed
    /// file keeps its type.
    /// </summary>
    public class CloudFileName : CloudFolderName
    {
        public enum CloudFileNameTypeEnum
        {
            Unknown,
            Photo,
            PhotoBillOfLading,
            PhotoViolation,
            PhotoDriver,
            SignatureConsent,
            SignaturePerformed,
            SignatureComplete,
            SignatureProblems,
            SignatureCreditCardAuthorization,
            SignatureCreditCardCapture,
            SignatureCreditCardSale,
            SignatureLotDischarge,
            SignatureViolationApproved
        }

        public const String FILE_EXTENSION = ".jpg";

        protected String m_sFileName;
        protected CloudFileNameTypeEnum m_eFileType;

        public CloudFileName( CloudFileNameTypeEnum eFileType
                            , String sCompanyID
                            , String sSessionID
                            , String sMasterJobID
                            , String sJobID
                            , DateTime dDate
                            , String sSequence
                            , String sAbbreviation
                            , String sViolationID
                            , String sTemporaryID)
        {
            m_eFileType = eFileType;

            //Folder
            List<String> oFolders = new List<String>();
            AddPart(oFolders, sCompanyID);
            if (!String.IsNullOrWhiteSpace(sViolationID))
            {
                oFolders.Add("Violations");
                oFolders.Add(sViolationID.Trim());
            }
            else if (!String.IsNullOrWhiteSpace(sTemporaryID))
            {
                oFolders.Add("Offline");
                oFolders.Add(sTemporaryID.Trim());
            }
            else if (!String.IsNullOrWhiteSpace(sMasterJobID) || !String.IsNullOrWhiteSpace(sJobID))
            {
                oFolders.Add("Jobs");
                AddPart(oFolders, sMasterJobID);
                AddPart(oFolders, sJobID);
            }
            m_sRemotePath = "/" + String.Join("/", oFolders) + (oFolders.Count > 0 ? "/" : "");

            //File name
            List<String> oParts = new List<String>();
            AddPart(oParts, sAbbreviation);
            oParts.Add(eFileType.ToString());
            AddPart(oParts, sSessionID);
            oParts.Add(Utils.dateToString(dDate, true, (char)0, (char)0, (char)0));
            AddPart(oParts, sSequence);
            m_sFileName = String.Join("_", oParts) + FILE_EXTENSION;
        }

        /// <summary>
        /// From an absolute remote path such as a listing returns: everything up to the last "/" is
        /// the folder, the rest the file name.
        /// </summary>
        public CloudFileName(String sRemoteAbsolutePath)
        {
            int iSlash = sRemoteAbsolutePath.LastIndexOf('/');
            m_sRemotePath = sRemoteAbsolutePath.Substring(0, iSlash + 1);
            m_sFileName   = sRemoteAbsolutePath.Substring(iSlash + 1);

            //File type - the part of the name that is a type's name
            m_eFileType = CloudFileNameTypeEnum.Unknown;
            int iDot = m_sFileName.IndexOf('.');
            foreach (String sPart in (iDot >= 0 ? m_sFileName.Substring(0, iDot) : m_sFileName).Split('_'))
            {
                if ((sPart != CloudFileNameTypeEnum.Unknown.ToString())
                 && Enum.IsDefined(typeof(CloudFileNameTypeEnum), sPart))
                {
                    m_eFileType = (CloudFileNameTypeEnum)Enum.Parse(typeof(CloudFileNameTypeEnum), sPart);
                    break;
                }
            }
        }

        public String FileName => m_sFileName;

        public String getFilename()
        {
            return m_sFileName;
        }

        public CloudFileNameTypeEnum getFiletype()
        {
            return m_eFileType;
        }

        public String getRemoteAbsolutePath()
        {
            return m_sRemotePath + m_sFileName;
        }

        public override String ToString()
        {
            return getRemoteAbsolutePath();
        }

        // Blank parts are left out; the others lose the characters a path or name cannot hold.
        protected static void AddPart(List<String> oParts, String sPart)
        {
            if (!String.IsNullOrWhiteSpace(sPart))
            {
                oParts.Add(sPart.Trim().Replace("/", "").Replace("_", "").Replace(".", ""));
            }
        }
    }
}
