using System.Xml.Serialization;

namespace QuameFen.Shared.Common.Protocol.CommLink.Jobs.MobileJobInfoResponseTx
{
    /// <summary>
    /// The &lt;payment&gt; part of MobileJobInfoResponse. No caller reads its fields yet.
    /// </summary>
    [XmlRoot(ElementName = "payment")]
    public class Payment
    {
    }
}
