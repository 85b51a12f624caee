using System;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine {
    /// <summary>
    /// Slave mailbox information
    /// </summary>
    internal class EcInfoMailbox {
        /// <summary>
        /// back reference to the configuration information EcConfigSlave
        /// </summary>
        public EcConfigSlave Configuration { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public Nullable<Boolean> DataLinkLayer { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public Boolean MboxStateSupported {
            get {
                // Mailbox state support is derived from the FMMU list, not stored; it is true when
                // any FMMU has type MBoxState.
                int index = EcInfoFmmu.LookupFirstOf(Configuration.Information.Fmmus, EcFmmuType.EMboxstate);
                return(!(index == -1));
            }
        }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public EcInfoMailboxAoE AoE { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public EcInfoMailboxEoE EoE { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary> 
        public EcInfoMailboxCoE CoE { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public EcInfoMailboxFoE FoE { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public EcInfoMailboxSoE SoE { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public EcInfoMailboxVoE VoE { get; set; }

        /// <summary>
        /// Constructor for element \ref info_eeprom_mailbox "Mailbox"
        /// </summary>
        public EcInfoMailbox(EcConfigSlave slave) {
            Configuration = slave;
        }

        /// <summary>
        /// deserializes mailbox information from xml
        /// </summary>
        /// <param name="serInfo">serialization info</param>
        /// <param name="mboxNode">xml element referencing 'Mailbox'</param>
        /// <returns>deserialized object</returns>
        public static EcInfoMailbox DeserializeXml(EcSerializationInfo serInfo, XPathNavigator mboxNode) {
            if (mboxNode == null) {
                return null;
            }

            // The back reference comes from serInfo, so the slave configuration must be set before
            // the mailbox is parsed.
            EcInfoMailbox mbox = new EcInfoMailbox(serInfo.SlaveConfiguration);

            // 'DataLinkLayer'
            string attrDataLinkLayer = mboxNode.GetAttribute("DataLinkLayer", "");
            if (attrDataLinkLayer != string.Empty) {
                mbox.DataLinkLayer = EcXmlUtility.ParseBoolean(serInfo, attrDataLinkLayer);
            }

            // 'AoE'
            XPathNavigator aoeNode = mboxNode.SelectSingleNode("AoE");
            if (aoeNode != null) {
                mbox.AoE = EcInfoMailboxAoE.DeserializeXml(serInfo, aoeNode);
            }

            // 'EoE'
            XPathNavigator eoeNode = mboxNode.SelectSingleNode("EoE");
            if (eoeNode != null) {
                mbox.EoE = EcInfoMailboxEoE.DeserializeXml(serInfo, eoeNode);
            }

            // 'CoE'
            XPathNavigator coeNode = mboxNode.SelectSingleNode("CoE");
            if (coeNode != null) {
                mbox.CoE = EcInfoMailboxCoE.DeserializeXml(serInfo, coeNode);
            }

            // 'FoE'
            XPathNavigator foeNode = mboxNode.SelectSingleNode("FoE");
            if (foeNode != null) {
                mbox.FoE = EcInfoMailboxFoE.DeserializeXml(serInfo, foeNode);
            }

            // 'SoE'
            XPathNavigator soeNode = mboxNode.SelectSingleNode("SoE");
            if (soeNode != null) {
                mbox.SoE = EcInfoMailboxSoE.DeserializeXml(serInfo, soeNode);
            }

            // 'AoE'
            XPathNavigator aoe2Node = mboxNode.SelectSingleNode("AoE");
            // AoE is read a second time from the same first 'AoE' element, and this result
            // replaces the earlier one.
            if (aoe2Node != null) {
                mbox.AoE = EcInfoMailboxAoE.DeserializeXml(serInfo, aoe2Node);
            }

            // 'VoE'
            XPathNavigator voeNode = mboxNode.SelectSingleNode("VoE");
            if (voeNode != null) {
                mbox.VoE = EcInfoMailboxVoE.DeserializeXml(serInfo, voeNode);
            }

            return mbox;
        }

        /// <summary>
        /// Serializes range to xml.
        /// </summary>
        /// <param name="writer">xml writer instance</param>
        public void SerializeToXml(XmlWriter writer) {
            writer.WriteStartElement("Mailbox");

            EcXmlUtility.WriteOptionalBoolAttr(writer, "DataLinkLayer", DataLinkLayer);

            // Protocols are written in the order EoE, CoE, FoE, SoE, AoE, VoE; only the ones
            // present are written.
            if (EoE != null) {
                EoE.SerializeToXml(writer);
            }

            if (CoE != null) {
                CoE.SerializeToXml(writer);
            }

            if (FoE != null) {
                FoE.SerializeToXml(writer);
            }

            if (SoE != null) {
                SoE.SerializeToXml(writer);
            }

            if (AoE != null) {
                AoE.SerializeToXml(writer);
            }

            if (VoE != null) {
                VoE.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }
    }
}
