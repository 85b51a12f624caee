/*
 * Wraps the information for one AoE init command and writes it as an InitCmd XML element. A
 * Timeout is kept separately from the wrapped information and is added to the output.
 * GetInformation returns the wrapped information through the IEcDependencyInitCommand interface.
 */
using System;
using System.Xml;

namespace EcEniEngine
{
    internal class EcDependencyAoEInitCommand : IEcDependencyInitCommand
    {
        public EcInfoAoEInitCommand Information
        {
            get;
            set;
        }

        public UInt32 Timeout
        {
            get;
            set;
        }

        public EcDependencyAoEInitCommand(EcInfoAoEInitCommand info)
        {
            Information = info;
        }

        public void GenerateXml(XmlWriter writer)
        {
            writer.WriteStartElement("InitCmd");

            EcXmlUtility.WriteOptionalBoolAttr(writer, "Fixed", Information.Fixed);

            // Writes one Transition element per entry, in the order the information lists them.
            foreach (EcTransitionType type in Information.Transition)
            {
                writer.WriteElementString("Transition", EcTransitionTypeHelper.GetName(type));
            }

            // A null or empty comment writes no element. Other comments are written as CDATA, so
            // their text is not escaped.
            if (!String.IsNullOrEmpty(Information.Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Information.Comment);
                writer.WriteEndElement();
            }

            // Timeout is always written as a decimal number, even when it is zero.
            writer.WriteElementString("Timeout", Timeout.ToString());

            // Data is optional and written hex-encoded. When Data is null, the element is left
            // out.
            if (Information.Data != null)
            {
                writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Information.Data));
            }

            writer.WriteEndElement();
        }


        public IEcInfoInitCommand GetInformation()
        {
            return Information;
        }
    }
}
