/*
 * Holds the master's mailbox-state start address and slave count, written as a MailboxStates
 * element; EcDependencyEni.Update fills it only when a slave needs mailbox-state polling.
 */
using System.Xml;

namespace EcEniEngine
{
    internal class EcDependencyMailboxStates
    {
        public uint StartAddr { get; set; }
        public uint Count { get; set; }

        public void GenerateXml(XmlWriter writer)
        {
            writer.WriteStartElement("MailboxStates");
            writer.WriteElementString("StartAddr", StartAddr.ToString());
            writer.WriteElementString("Count", Count.ToString());
            writer.WriteEndElement();
        }
    }
}
