/*
 * Represents FoE support of a slave as an empty FoE element. Deserializing only checks its
 * arguments and ties a new object to the slave configuration, and serializing writes the start and
 * end tag with no attributes or children.
 */
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiInfoMailboxFoe
    {
        public EcEsiConfigSlave Configuration { get; set; }

        public EcEsiInfoMailboxFoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("FoE");

            writer.WriteEndElement();
        }
        /// <summary>
        /// The node's content is not read; only its presence is checked.
        /// </summary>
        public static EcEsiInfoMailboxFoe DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator foeNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null!"))
                return null;
            if (Logger.InternalError.AssertArgument(foeNode != null, "DeserializeXml: foeNode is null!"))
                return null;

            var foeInfo = new EcEsiInfoMailboxFoe(serInfo.SlaveConfiguration);

            return foeInfo;
        }
    }
}
