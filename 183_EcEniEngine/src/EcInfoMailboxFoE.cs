/*
 * Represents an FoE mailbox entry with no settings of its own. It only records its slave, reads
 * nothing from the XML node beyond creating the object, and writes back an empty FoE element.
 */
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine
{
    internal class EcInfoMailboxFoE
    {
        public EcConfigSlave Configuration { get; set; }

        public EcInfoMailboxFoE(EcConfigSlave slave)
        {
            this.Configuration = slave;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("FoE");
            writer.WriteEndElement();
        }

        public static EcInfoMailboxFoE DeserializeXml(EcSerializationInfo serInfo, XPathNavigator foeNode)
        {
            EcInfoMailboxFoE result = new EcInfoMailboxFoE(serInfo.SlaveConfiguration);
            return result;
        }
    }
}
