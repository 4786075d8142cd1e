/*
 * XML names for customer pickup states. XmlEnum makes the serializer read and write None as empty
 * text.
 */
namespace QuameFen.Shared.Common.Enums
{
    public enum CustomerPickupStatusEnum
    {
        [System.Xml.Serialization.XmlEnum("")]
        None,
        [System.Xml.Serialization.XmlEnum("INCIDENT")]
        Incident,
        [System.Xml.Serialization.XmlEnum("DESTINATION")]
        Destination
    }
}
