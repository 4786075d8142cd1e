/*
 * XML shape of a GPS record. Every reading is kept as raw text, so values round-trip exactly as
 * received with no number parsing. IGps lists the members and their element names. Gps implements
 * it and owns the name constants, which both the interface and the class attributes refer to, so
 * each name is defined once. Time holds the raw time text, and TimeAsString gives a normalized
 * read-only view of it.
 */
using System;
using Newtonsoft.Json;
using System.Xml.Serialization;


namespace QuameFen.Shared.Common.Protocol.CommLink.Common
{
    /// <summary>
    /// The interface attributes reuse the Gps constants. When Gps itself is serialized, the
    /// attributes on the class decide the element names, so a renamed constant changes both places
    /// together.
    /// </summary>
    public interface IGps
    {
        #region gps

        #region sessionId
        /// <summary>
        /// The element name is the same constant the class uses, "sessionID".
        /// </summary>
        [XmlElement(ElementName = Gps.C_SESSION_ID_ELEMENT)]
        string SessionID { get; set; }

        #endregion sessionId

        #region previousSessionId
        [XmlElement(ElementName = Gps.C_PREVIOUS_SESSION_ID_ELEMENT)]
        string PreviousSessionID { get; set; }

        #endregion previousSessionId

        #region Latitude
        [XmlElement(ElementName = Gps.C_LATITUDE_ELEMENT)]
        string Latitude { get; set; }

        #endregion Latitude

        #region Longitude
        [XmlElement(ElementName = Gps.C_LONGITUDE_ELEMENT)]
        string Longitude { get; set; }

        #endregion Longitude

        #region Speed
        [XmlElement(ElementName = Gps.C_SPEED_ELEMENT)]
        string Speed { get; set; }

        #endregion Longitude

        /// <summary>
        /// Here Time is marked ignored and TimeAsString carries the time element. On the Gps class
        /// it is the other way round, and those class attributes apply when a Gps is serialized.
        /// </summary>
        [XmlIgnore]
        string Time { get; set; }

        #region Timestamp
        /// <summary>
        /// The element named by Gps.C_TIME_ELEMENT, shared with the class so the name cannot drift.
        /// </summary>
        [XmlElement(ElementName = Gps.C_TIME_ELEMENT)]
        string TimeAsString { get; set; }

        #endregion Timestamp

        #region Quality
        [XmlElement(ElementName = Gps.C_QUALITY_ELEMENT)]
        string Quality { get; set; }

        #endregion quality

        #region Altitude
        [XmlElement(ElementName = Gps.C_ALTITUDE_ELEMENT)]
        string Altitude { get; set; }

        #endregion Altitude

        #region Direction
        [XmlElement(ElementName = Gps.C_DIRECTION_ELEMENT)]
        string Direction { get; set; }

        #endregion Direction

        #region HorizontalUncert
        [XmlElement(ElementName = Gps.C_HORIZONTAL_UNCERT_ELEMENT)]
        string HorizontalUncert { get; set; }

        #endregion HorizontalUncert

        #region VerticalUncert
        [XmlElement(ElementName = Gps.C_VERTICAL_UNCERT_ELEMENT)]
        string VerticalUncert { get; set; }

        #endregion VerticalUncert

        #region SpeedUncert
        [XmlElement(ElementName = Gps.C_SPEED_UNCERT_ELEMENT)]
        string SpeedUncert { get; set; }

        #endregion SpeedUncert

        #region Sats
        /// <summary>
        /// Kept as text like the other readings, so a non-numeric value is stored as sent.
        /// </summary>
        [XmlElement(ElementName = Gps.C_SATS_ELEMENT)]
        string Sats { get; set; }

        #endregion Sats

        #region Assist
        [XmlElement(ElementName = Gps.C_ASSIST_ELEMENT)]
        string Assist { get; set; }

        #endregion Assist

        #region CellLatitude
        [XmlElement(ElementName = Gps.C_CELL_LATITUDE_ELEMENT)]
        string CellLatitude { get; set; }

        #endregion CellLatitude

        #region CellLongitude
        [XmlElement(ElementName = Gps.C_CELL_LONGITUDE_ELEMENT)]
        string CellLongitude { get; set; }

        #endregion CellLongitude

        #region PreviousDist
        [XmlElement(ElementName = Gps.C_PREVIOUS_DIST_ELEMENT)]
        string PreviousDist { get; set; }

        #endregion PreviousDist

        #region BaselineDist
        [XmlElement(ElementName = Gps.C_BASELINE_DIST_ELEMENT)]
        string BaselineDist { get; set; }

        #endregion BaselineDist

        #region CellDist
        [XmlElement(ElementName = Gps.C_CELL_DIST_ELEMENT)]
        string CellDist { get; set; }

        #endregion CellDist

        #region ConnectionTime
        [XmlElement(ElementName = Gps.C_CONNECTION_TIME_ELEMENT)]
        string ConnectionTime { get; set; }

        #endregion ConnectionTime

        #region Validation
        [XmlElement(ElementName = Gps.C_VALIDATION_ELEMENT)]
        string Validation { get; set; }

        #endregion Validation

        #region Source
        [XmlElement(ElementName = Gps.C_SOURCE_ELEMENT)]
        string Source { get; set; }

        #endregion Source

        #endregion gps
    }

    /// <summary>
    /// Root element "gps". Each property maps to one child element named by the constant just above
    /// it.
    /// </summary>
    [XmlRoot(ElementName = "gps")]
    public class Gps : IGps
    {
        #region XML Accessors
        #region gps

        #region sessionId
        /// <summary>
        /// Constants are public so IGps and other code can use the same element names.
        /// </summary>
        public const string C_SESSION_ID_ELEMENT = "sessionID";
        [XmlElement(ElementName = C_SESSION_ID_ELEMENT)]
        public string SessionID { get; set; }

        #endregion sessionId

        #region previousSessionId
        public const string C_PREVIOUS_SESSION_ID_ELEMENT = "previousSessionID";
        [XmlElement(ElementName = C_PREVIOUS_SESSION_ID_ELEMENT)]
        public string PreviousSessionID { get; set; }

        #endregion previousSessionId

        #region Latitude
        /// <summary>
        /// Coordinates stay strings. Any check or conversion to numbers is left to the caller.
        /// </summary>
        public const string C_LATITUDE_ELEMENT = "latitude";
        [XmlElement(ElementName = C_LATITUDE_ELEMENT)]
        public string Latitude { get; set; }

        #endregion Latitude

        #region Longitude
        public const string C_LONGITUDE_ELEMENT = "longitude";
        [XmlElement(ElementName = C_LONGITUDE_ELEMENT)]
        public string Longitude { get; set; }

        #endregion Longitude

        #region Speed
        public const string C_SPEED_ELEMENT = "speed";
        [XmlElement(ElementName = C_SPEED_ELEMENT)]
        public string Speed { get; set; }

        #endregion Longitude
        /// <summary>
        /// Element name for the time value. Gps and IGps both refer to it.
        /// </summary>
        public const string C_TIME_ELEMENT = "time";

        /// <summary>
        /// Takes the time text from XML as received and writes it back unchanged.
        /// </summary>
        [XmlElement(ElementName = C_TIME_ELEMENT)]
        public string Time { get; set; }

        #region Timestamp
        /// <summary>
        /// Ignored by the serializer. It is a view that turns Time into sortable text when Time can
        /// be parsed.
        /// </summary>
        [XmlIgnore]
        public string TimeAsString
        {
            get {
                var dateTimeValue = Time;

                DateTime dateTime;
                // Parsing uses the current culture, so the same text may parse differently on
                // machines with different culture settings.
                if (DateTime.TryParse(Time, out dateTime))
                {
                  // The "s" pattern gives yyyy-MM-ddTHH:mm:ss, with no fraction and no time zone.
                  dateTimeValue = dateTime.ToString("s");
                }
                // Unparseable text, including null, is returned unchanged, so a null Time gives
                // null.
                return dateTimeValue;
             }
            // Assignments are discarded, so the value always comes from Time.
            set { }
        }

        #endregion Timestamp

        #region Quality
        public const string C_QUALITY_ELEMENT = "quality";
        [XmlElement(ElementName = C_QUALITY_ELEMENT)]
        public string Quality { get; set; }

        #endregion quality

        #region Altitude
        public const string C_ALTITUDE_ELEMENT = "altitude";
        [XmlElement(ElementName = C_ALTITUDE_ELEMENT)]
        public string Altitude { get; set; }

        #endregion Altitude

        #region Direction
        public const string C_DIRECTION_ELEMENT = "direction";
        [XmlElement(ElementName = C_DIRECTION_ELEMENT)]
        public string Direction { get; set; }

        #endregion Direction

        #region HorizontalUncert
        public const string C_HORIZONTAL_UNCERT_ELEMENT = "horizontalUncert";
        [XmlElement(ElementName = C_HORIZONTAL_UNCERT_ELEMENT)]
        public string HorizontalUncert { get; set; }

        #endregion HorizontalUncert

        #region VerticalUncert
        public const string C_VERTICAL_UNCERT_ELEMENT = "verticalUncert";
        [XmlElement(ElementName = C_VERTICAL_UNCERT_ELEMENT)]
        public string VerticalUncert { get; set; }

        #endregion VerticalUncert

        #region SpeedUncert
        public const string C_SPEED_UNCERT_ELEMENT = "speedUncert";
        [XmlElement(ElementName = C_SPEED_UNCERT_ELEMENT)]
        public string SpeedUncert { get; set; }

        #endregion SpeedUncert

        #region Sats
        public const string C_SATS_ELEMENT = "sats";
        [XmlElement(ElementName = C_SATS_ELEMENT)]
        public string Sats { get; set; }

        #endregion Sats

        #region Assist
        public const string C_ASSIST_ELEMENT = "assist";
        [XmlElement(ElementName = C_ASSIST_ELEMENT)]
        public string Assist { get; set; }

        #endregion Assist

        #region CellLatitude
        /// <summary>
        /// Stored as received, apart from the latitude and longitude fields above.
        /// </summary>
        public const string C_CELL_LATITUDE_ELEMENT = "cellLatitude";
        [XmlElement(ElementName = C_CELL_LATITUDE_ELEMENT)]
        public string CellLatitude { get; set; }

        #endregion CellLatitude

        #region CellLongitude
        public const string C_CELL_LONGITUDE_ELEMENT = "cellLongitude";
        [XmlElement(ElementName = C_CELL_LONGITUDE_ELEMENT)]
        public string CellLongitude { get; set; }

        #endregion CellLongitude

        #region PreviousDist
        /// <summary>
        /// Distance fields are text too, so any unit or format is whatever the sender used.
        /// </summary>
        public const string C_PREVIOUS_DIST_ELEMENT = "previousDist";
        [XmlElement(ElementName = C_PREVIOUS_DIST_ELEMENT)]
        public string PreviousDist { get; set; }

        #endregion PreviousDist

        #region BaselineDist
        public const string C_BASELINE_DIST_ELEMENT = "baselineDist";
        [XmlElement(ElementName = C_BASELINE_DIST_ELEMENT)]
        public string BaselineDist { get; set; }

        #endregion BaselineDist

        #region CellDist
        public const string C_CELL_DIST_ELEMENT = "cellDist";
        [XmlElement(ElementName = C_CELL_DIST_ELEMENT)]
        public string CellDist { get; set; }

        #endregion CellDist

        #region ConnectionTime
        /// <summary>
        /// Text, like the rest. No time parsing is done here, unlike TimeAsString.
        /// </summary>
        public const string C_CONNECTION_TIME_ELEMENT = "connectionTime";
        [XmlElement(ElementName = C_CONNECTION_TIME_ELEMENT)]
        public string ConnectionTime { get; set; }

        #endregion ConnectionTime

        #region Validation
        public const string C_VALIDATION_ELEMENT = "validation";
        [XmlElement(ElementName = C_VALIDATION_ELEMENT)]
        public string Validation { get; set; }

        #endregion Validation

        #region Source
        public const string C_SOURCE_ELEMENT = "source";
        [XmlElement(ElementName = C_SOURCE_ELEMENT)]
        public string Source { get; set; }

        #endregion Source

        #endregion gps

        #endregion XML
    }
}
