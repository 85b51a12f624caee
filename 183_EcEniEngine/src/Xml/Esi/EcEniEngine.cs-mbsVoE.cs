/*
 * Represents VoE support of a slave as an empty VoE element. Serializing writes just the start and
 * end tag, and deserializing creates an object bound to the slave configuration from serInfo.
 */
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiInfoMailboxVoe
    {
        public EcEsiConfigSlave Configuration { get; set; }

        public EcEsiInfoMailboxVoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null."))
                return;

            writer.WriteStartElement("VoE");
            writer.WriteEndElement();
        }
        /// <summary>
        /// Only serInfo is checked; the node's content is not read.
        /// </summary>
        public static EcEsiInfoMailboxVoe DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator foeNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null!"))
                return null;

            var voeInfo = new EcEsiInfoMailboxVoe(serInfo.SlaveConfiguration);

            return voeInfo;
        }
    }
}
