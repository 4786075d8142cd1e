/*
 * Describes the XML reply with a job's information under root "mobileJobInfoResponse", plus the
 * coded enums used by its parts. Each enum member carries a RangerEnumValue code.
 * GetRangerEnumValueFromCode turns incoming code text into a member, and GetCode turns a member
 * back into its code. In every enum, Unknown comes first with an empty code.
 */
using QuameFen.Shared.Common.Protocol.CommLink.Common;
using System.Xml.Serialization;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Common.Attributes;

namespace QuameFen.Shared.Common.Protocol.CommLink.Jobs.MobileJobInfoResponseTx
{
    public enum CallType
    {
        /// <summary>
        /// As the first member, Unknown is zero, so default(CallType) is Unknown.
        /// GetRangerEnumValueFromCode therefore gives Unknown for empty text, null, or any code not
        /// listed.
        /// </summary>
        [RangerEnumValue(Code = "")]
        Unknown,
        [RangerEnumValue(Code = "C")]
        Normal,
        [RangerEnumValue(Code = "S")]
        Service,
        [RangerEnumValue(Code = "M")]
        MultiTask,
        [RangerEnumValue(Code = "T")]
        Transport,
        /// <summary>
        /// Codes may be longer than one letter. "TL" must match in full and in upper case.
        /// </summary>
        [RangerEnumValue(Code = "TL")]
        TransportLite,
        [RangerEnumValue(Code = "WL")]
        WreckerLite
    }

    public enum QuoteMode
    {
        [RangerEnumValue(Code = "")]
        Unknown,
        [RangerEnumValue(Code = "S")]
        Simple
    }


    public enum MileageCalculation
    {
        [RangerEnumValue(Code = "")]
        Unknown,
        /// <summary>
        /// Codes are compared as whole strings. "GEO" maps to Geocode, while "G" falls back to
        /// Unknown.
        /// </summary>
        [RangerEnumValue(Code = "GEO")]
        Geocode,
        [RangerEnumValue(Code = "ODO")]
        Odometer
    }


    public enum QuickClearMode
    {
        [RangerEnumValue(Code = "")]
        Unknown,
        /// <summary>
        /// Codes are single letters matched with exact case. "a" would not give Above.
        /// </summary>
        [RangerEnumValue(Code = "A")]
        Above,
        [RangerEnumValue(Code = "B")]
        Below,
        [RangerEnumValue(Code = "H")]
        Hidden
    }


    public enum TransactionType
    {
        [RangerEnumValue(Code = "")]
        Unknown,
        /// <summary>
        /// These codes are digit strings matched as text, not numbers. "1" gives NewMotorClub,
        /// while "01" gives Unknown.
        /// </summary>
        [RangerEnumValue(Code = "1")]
        NewMotorClub,
        [RangerEnumValue(Code = "2")]
        AssignedCall,
        [RangerEnumValue(Code = "3")]
        ChangeDispatcher,
        [RangerEnumValue(Code = "4")]
        CSRCall,
        [RangerEnumValue(Code = "5")]
        UpdatedCall,
        [RangerEnumValue(Code = "6")]
        ClericalMode
    }

    /// <summary>
    /// Each section is a child element, and a section left null is left out of the written XML.
    /// </summary>
    [XmlRoot(ElementName = "mobileJobInfoResponse")]
    public class MobileJobInfoResponse : Response
    {
        #region XML Accessors

        #region context
        /// <summary>
        /// Uses the Context class with "threadID" and "sessionID" element names, not the camel-case
        /// ContextV2 names.
        /// </summary>
        [XmlElement(ElementName = "context")]
        public Context Context { get; set; }

        #endregion context

        #region call
        [XmlElement(ElementName = "call")]
        public Call Call { get; set; }

        #endregion call

        #region vehicle
        [XmlElement(ElementName = "vehicle")]
        public Vehicle Vehicle { get; set; }

        #endregion Vehicle

        #region Incident Address
        [XmlElement(ElementName = "incidentAddress")]
        public IncidentAddress IncidentAddress { get; set; }

        #endregion incidentAddress

        #region Destination Address
        [XmlElement(ElementName = "destinationAddress")]
        public DestinationAddress DestinationAddress { get; set; }

        #endregion destinationAddress


        #region Pricing
        [XmlElement(ElementName = "pricing")]
        public Pricing Pricing { get; set; }

        #endregion pricing

        #region payment
        [XmlElement(ElementName = "payment")]
        public Payment Payment { get; set; }

        #endregion payment

        #region alert
        [XmlElement(ElementName = "alert")]
        public Alert Alert { get; set; }

        #endregion alert
        #endregion

    }
}
