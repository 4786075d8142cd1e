using System.Xml.Serialization;

namespace QuameFen.Shared.Common.Protocol.CommLink.Jobs.MobileJobInfoResponseTx
{
    /// <summary>
    /// The &lt;pricing&gt; part of MobileJobInfoResponse. No caller reads its fields yet.
    /// </summary>
    [XmlRoot(ElementName = "pricing")]
    public class Pricing
    {
    }
}
