using System.Linq;
using System.Xml.XPath;
using System.Xml;

namespace EcEniEngine
{
    class EcInfoMailboxVoE
    {
        public EcConfigSlave Configuration { get; set; }

        /// <summary>
        /// Keeps only the owning slave; there are no protocol settings to hold.
        /// </summary>
        public EcInfoMailboxVoE(EcConfigSlave slave)
        {
            Configuration = slave;
        }

        /// <summary>
        /// Writes a <code>VoE</code> tag to the passed <see cref="XmlWriter"/>. Since there's currently
        /// no other way for creating a VoE mailbox info with nontrivial content than loading
        /// it from a ENI file, the tag is just written as <code>VoE</code> all the time.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            // An empty element is always written, whatever the instance holds.
            writer.WriteStartElement("VoE");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Deserializes a <code>VoE</code> tag from the passed <see cref="XPathNavigator"/> into a new 
        /// instance of <see cref="EcInfoMailboxVoE"/>. Since there's currently no support for
        /// nontrivial contents of the <code>VoE</code> tag, it is just generated unconditionally.
        /// </summary>
        public static EcInfoMailboxVoE DeserializeXml(EcSerializationInfo serInfo, XPathNavigator foeNode)
        {
            // The node's content is not read, so anything inside the VoE tag is lost when it is
            // written again.
            return new EcInfoMailboxVoE(serInfo.SlaveConfiguration);
        }
    }
}
