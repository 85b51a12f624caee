using System.Xml;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Status bit area of the process image for the mailbox states, written as its start address
    /// and bit count.
    /// </summary>
    internal class EcDependencyMailboxStates
    {
        /// <summary>
        /// Start address of the process image mailbox states memory
        /// </summary>
        public uint StartAddr { get; set; }

        /// <summary>
        /// Bit size of the process image mailbox states memory
        /// </summary>
        public uint Count { get; set; }

        /// <summary>
        /// Writes the mailbox states element in XML syntax
        /// </summary>
        /// <param name="writer">XML writer</param>
        public void GenerateXml(XmlWriter writer)
        {
            // The values are written with the current culture's integer formatting and no hex
            // prefix.
            writer.WriteStartElement("MailboxStates");
            writer.WriteElementString("StartAddr", StartAddr.ToString());
            writer.WriteElementString("Count", Count.ToString());
            writer.WriteEndElement();
        }
    }
}
