/*
 * Wraps one SoE init command from the information layer and adds the values the engine sets: fixed
 * flag, timeout, op code, element flags, attribute and a disable switch. GetInformation exposes
 * the wrapped object through IEcDependencyInitCommand. GenerateXml writes a single InitCmd
 * element, taking transitions, comment, channel, IDN and data from the wrapped object and the rest
 * from this one.
 */
#region Header

using System;
using System.Xml;

#endregion Header

namespace EcEniEngine
{
    /// <summary>Init command entry with properties.</summary>
    internal class EcDependencySoEInitCommand : IEcDependencyInitCommand
    {
        /// <summary>Information object of this object</summary>
        public EcInfoSoEInitCommand Information { get; set; }

        /// <summary>Is this a fixed SoE init command?</summary>
        public bool Fixed { get; set; }

        /// <summary>Timeout in ms</summary>
        public uint Timeout { get; set; }

        /// <summary>SoE Op code</summary>
        public EcSoeOpCode OpCode { get; set; }

        /// <summary>Data Elements Flags in Soe Op Code Service</summary>
        public EcSoeElementFlags Elements { get; set; }

        /// <summary>SoE Attribute</summary>
        public UInt32 Attribute { get; set; }

        /// <summary>Disable this init command</summary>
        public Boolean Disabled { get; set; }

        /// <summary>Constructor</summary>
        /// <param name="info">Information object of this object</param>
        public EcDependencySoEInitCommand(EcInfoSoEInitCommand info)
        {
            Information = info;
        }

        public IEcInfoInitCommand GetInformation()
        {
            return Information;
        }

        /// <summary>Serialize to Xml</summary>
        /// <param name="writer">Xml writer</param>
        public void GenerateXml(XmlWriter writer)
        {
            writer.WriteStartElement("InitCmd");
            // The Fixed attribute goes through WriteOptionalBoolAttr, so whether it appears for
            // false depends on that helper.
            EcXmlUtility.WriteOptionalBoolAttr(writer, "Fixed", Fixed);

            // One Transition element is written per listed transition, in list order.
            foreach (EcTransitionType transition in Information.Transition)
            {
                writer.WriteElementString("Transition", EcTransitionTypeHelper.GetName(transition));
            }

            if (!string.IsNullOrEmpty(Information.Comment))
            {
                writer.WriteStartElement("Comment");
                // The comment is written as CDATA, so markup characters in it need no escaping.
                writer.WriteCData(Information.Comment);
                writer.WriteEndElement();
            }

            writer.WriteElementString("Timeout", Timeout.ToString());
            // OpCode and Elements are written as their numeric values, not their names.
            writer.WriteElementString("OpCode", ((UInt32)OpCode).ToString());
            // The channel number is written under the DriveNo element name.
            writer.WriteElementString("DriveNo", Information.Chn.ToString());
            writer.WriteElementString("IDN", Information.Idn.ToString());
            writer.WriteElementString("Elements", ((UInt32)Elements).ToString());
            writer.WriteElementString("Attribute", Attribute.ToString());

            if (Information.Data != null)
            {
                // Data is written as hex only when present; a null array leaves the element out.
                writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Information.Data));
            }
            if (Disabled)
            {
                // Disabled appears only when set, with the value "1".
                writer.WriteElementString("Disabled", "1");
            }
            writer.WriteEndElement();
        }
    }
}
