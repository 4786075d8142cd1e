/*
 * XML shapes for the context block, under root "context": job id, session id and protocol version,
 * all kept as strings. The two classes differ only in the casing of the id element names, so each
 * one reads only the casing it declares.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace QuameFen.Shared.Common.Protocol.CommLink.Common
{
    #region context
    /// <summary>
    /// Id elements here use upper-case "ID".
    /// </summary>
    [XmlRoot(ElementName = "context")]
    public class Context
    {
        #region threadId/jobId
        /// <summary>
        /// JobID is carried in the element named "threadID". The constant lets other code refer to
        /// the element name without repeating the text.
        /// </summary>
        public const string C_JOB_ID_ELEMENT = "threadID";
        [XmlElement(ElementName = C_JOB_ID_ELEMENT)]
        public string JobID { get; set; }

        #endregion jobId

        #region sessionId
        public const string C_SESSION_ID_ELEMENT = "sessionID";
        [XmlElement(ElementName = C_SESSION_ID_ELEMENT)]
        public string SessionID { get; set; }

        #endregion sessionId

        #region pVer
        public const string C_PROTOCOL_VERSION_ELEMENT = "pVer";
        [XmlElement(ElementName = C_PROTOCOL_VERSION_ELEMENT)]
        public string PVer { get; set; }

        #endregion pVer

    }
    #endregion context

    #region context for API V2
    /// <summary>
    /// Same fields as Context, but with camel-case "Id" element names.
    /// </summary>
    [XmlRoot(ElementName = "context")]
    public class ContextV2
    {
        #region threadId/jobId
        /// <summary>
        /// The only casing this class reads is "threadId". A "threadID" element would be skipped
        /// and leave JobID null.
        /// </summary>
        public const string C_JOB_ID_ELEMENT = "threadId";
        [XmlElement(ElementName = C_JOB_ID_ELEMENT)]
        public string JobID { get; set; }

        #endregion jobId

        #region sessionId
        /// <summary>
        /// Same rule as the job id: only "sessionId" fills SessionID.
        /// </summary>
        public const string C_SESSION_ID_ELEMENT = "sessionId";
        [XmlElement(ElementName = C_SESSION_ID_ELEMENT)]
        public string SessionID { get; set; }

        #endregion sessionId

        #region pVer
        /// <summary>
        /// Same name as in Context, so pVer reads the same way in both.
        /// </summary>
        public const string C_PROTOCOL_VERSION_ELEMENT = "pVer";
        [XmlElement(ElementName = C_PROTOCOL_VERSION_ELEMENT)]
        public string PVer { get; set; }

        #endregion pVer

    }
    #endregion context
}
