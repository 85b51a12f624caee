/*
 * Describes a slave's receive mailbox area and writes it as a Recv element. Start and Length are
 * always written; PollTime and StatusBitAddr appear only when non-null, which
 * EcDependencyMailbox.Update and EcDependencyEni.Update decide by mailbox-state mode.
 */
using System.Xml;

namespace EcEniEngine
{
    internal class EcDependencyMailboxRecvInfo
    {
        public uint Start { get; set; }
        public uint Length { get; set; }
        public uint? PollTime { get; set; }

        public uint? StatusBitAddr { get; set; }

        public void GenerateXml(XmlWriter writer)
        {
            writer.WriteStartElement("Recv");
            writer.WriteElementString("Start", Start.ToString());
            writer.WriteElementString("Length", Length.ToString());

            if (PollTime != null)
                writer.WriteElementString("PollTime", PollTime.ToString());
            if (StatusBitAddr != null)
                writer.WriteElementString("StatusBitAddr", StatusBitAddr.ToString());

            writer.WriteEndElement();
        }
    }
}
