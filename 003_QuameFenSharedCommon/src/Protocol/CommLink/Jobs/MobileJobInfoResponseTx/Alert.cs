using System.Xml.Serialization;

namespace QuameFen.Shared.Common.Protocol.CommLink.Jobs.MobileJobInfoResponseTx
{
    /// <summary>
    /// The &lt;alert&gt; part of MobileJobInfoResponse. No caller reads its fields yet.
    /// </summary>
    [XmlRoot(ElementName = "alert")]
    public class Alert
    {
    }
}
