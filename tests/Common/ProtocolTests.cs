/*
 * Round-trips the protocol classes in two ways. MobileJobInfoResponse goes through XmlSerializer,
 * and the written text is checked for its wire element names. An enum holder goes through the
 * ToJson and ToDebugJson extensions, and Json.NET must read both results back.
 */
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;
using QuameFen.Shared.Common.Enums;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Common.Protocol.CommLink.Common;
using QuameFen.Shared.Common.Protocol.CommLink.Jobs.MobileJobInfoResponseTx;
using Xunit;

namespace QuameFen.Tests.Common
{
    /// <summary>The protocol classes read back what they write, in XML (the wire form) and in JSON (their text form).</summary>
    public class ProtocolTests
    {
        /// <summary>
        /// Writes to a string, hands that text out through sXml for inspection, then reads the same
        /// text back, so any write/read name mismatch shows up as a lost value.
        /// </summary>
        private static T XmlRoundTrip<T>(T oValue, out string sXml)
        {
            var oSerializer = new XmlSerializer(typeof(T));
            var oWriter = new StringWriter();
            oSerializer.Serialize(oWriter, oValue);
            sXml = oWriter.ToString();
            return (T)oSerializer.Deserialize(new StringReader(sXml));
        }

        [Fact]
        public void JobInfoResponse_XmlRoundTrip_UsesTheWireNames()
        {
            var oResponse = new MobileJobInfoResponse
            {
                Context = new Context { JobID = "J1", SessionID = "S1", PVer = "2" },
                Call    = new Call(),
                Alert   = new Alert(),
            };

            var oRead = XmlRoundTrip(oResponse, out string sXml);

            Assert.Contains("<mobileJobInfoResponse", sXml);
            // The context's JobID is written under the wire name threadID.
            Assert.Contains("<threadID>J1</threadID>", sXml);
            Assert.Equal("J1", oRead.Context.JobID);
            Assert.Equal("S1", oRead.Context.SessionID);
            Assert.Equal("2", oRead.Context.PVer);
            Assert.NotNull(oRead.Call);
            Assert.NotNull(oRead.Alert);
            // Vehicle was never set and stays null after the trip, while the empty Call and Alert
            // come back as objects.
            Assert.Null(oRead.Vehicle);
        }

        /// <summary>
        /// Minimal public holder so Json.NET can write and read a lone enum property.
        /// </summary>
        public class StatusHolder
        {
            public JobStatusEnum Status { get; set; }
        }

        [Fact]
        public void Json_EnumsAsNames_OrInDebugAsNumbersWithTheirNames_BothReadBack()
        {
            var oHolder = new StatusHolder { Status = JobStatusEnum.ARRIVED };

            string sJson = oHolder.ToJson();
            string sDebug = oHolder.ToDebugJson();

            Assert.Contains("\"ARRIVED\"", sJson);
            // The debug form writes the number, 1003 for ARRIVED, plus a comment naming the
            // member; Json.NET skips the comment and reads the number.
            Assert.Contains("1003", sDebug);
            Assert.Contains("/* Enum = JobStatusEnum.ARRIVED */", sDebug);
            Assert.Equal(JobStatusEnum.ARRIVED, JsonConvert.DeserializeObject<StatusHolder>(sJson).Status);
            Assert.Equal(JobStatusEnum.ARRIVED, JsonConvert.DeserializeObject<StatusHolder>(sDebug).Status);
            // A null object gives a marker text rather than JSON null.
            Assert.Equal("NULL!!", ((object)null).ToJson());
        }
    }
}
