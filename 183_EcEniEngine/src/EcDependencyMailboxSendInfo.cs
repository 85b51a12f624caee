/*
 * Describes a slave's send mailbox area, or its bootstrap counterpart, and writes Start and Length
 * as decimal numbers inside a Send element.
 */
using System.Xml;

namespace EcEniEngine
{
    internal class EcDependencyMailboxSendInfo
    {
        public uint        Start         { get; set; }
        public uint        Length        { get; set; }

        public void GenerateXml(XmlWriter writer)
        {
            writer.WriteStartElement("Send");
            writer.WriteElementString("Start", Start.ToString());
            writer.WriteElementString("Length", Length.ToString());
            writer.WriteEndElement();
        }
    }
}
