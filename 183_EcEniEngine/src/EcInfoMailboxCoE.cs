using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine {
    /// <summary>
    /// Indicates CoE mailbox support and CoE configuration <seealso href="ESI Specification">Classic ESI Specification</seealso>
    /// </summary>
    internal class EcInfoMailboxCoE {
        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public EcConfigSlave Configuration { get; set; }

        /// <summary>
        /// SDO service
        /// </summary>
        public Boolean SdoInfo { get; set; }

        /// <summary>
        /// PDO assignment, "InfoType AssignPDO"
        /// </summary>
        public Boolean PdoAssign { get; set; }

        /// <summary>
        /// PDO mapping, "InfoType MappingPDO"
        /// </summary>
        public Boolean PdoConfig { get; set; }

        /// <summary>
        /// PDO configuration upload
        /// </summary>
        public Boolean PdoUpload { get; set; }

        /// <summary>
        /// SDO complete access
        /// </summary>
        public Boolean CompleteAccess { get; set; }

        /// <summary>
        ///  <a name="ref_cat_coe_edsfile"/>
        /// </summary>
        public String EdsFile { get; set; }

        /// <summary>
        /// Segmented SDO download
        /// </summary>
        public Boolean SegmentedSdo { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public Boolean DiagHistory { get; set; }

        /// <summary>
        /// CoE init commands
        /// </summary>
        public List<EcInfoCoEInitCommand> CoEInitCommands { get; set; }

        /// <summary>
        /// Constructor for the element \ref info_eeprom_mailbox_coe "CoE"
        /// </summary>
        public EcInfoMailboxCoE(EcConfigSlave slave) {
            Configuration = slave;
            CoEInitCommands = new List<EcInfoCoEInitCommand>();
        }

        /// <summary>
        /// deserializes category information from xml, invokes deserialization of 'InitCmd'
        /// </summary>
        /// <param name="serInfo">serialization info</param>
        /// <param name="coeNode">xml element referencing 'CoE'</param>
        /// <returns>deserialized object</returns>
        public static EcInfoMailboxCoE DeserializeXml(EcSerializationInfo serInfo, XPathNavigator coeNode) {
            // Uses the slave configuration currently held by serInfo; it must be set before CoE is
            // parsed.
            EcConfigSlave slave = serInfo.SlaveConfiguration;
            EcInfoMailboxCoE coe = new EcInfoMailboxCoE(slave);

            // 'SdoInfo'
            string attrSdoInfo = coeNode.GetAttribute("SdoInfo", "");
            if (attrSdoInfo != string.Empty) {
                coe.SdoInfo = EcXmlUtility.ParseBoolean(serInfo, attrSdoInfo);
            }

            // 'PdoAssign'
            string attrPdoAssign = coeNode.GetAttribute("PdoAssign", "");
            if (attrPdoAssign != string.Empty) {
                coe.PdoAssign = EcXmlUtility.ParseBoolean(serInfo, attrPdoAssign);
            }

            // 'PdoConfig'
            string attrPdoConfig = coeNode.GetAttribute("PdoConfig", "");
            if (attrPdoConfig != string.Empty) {
                coe.PdoConfig = EcXmlUtility.ParseBoolean(serInfo, attrPdoConfig);
            }

            // 'PdoUpload'
            string attrPdoUpload = coeNode.GetAttribute("PdoUpload", "");
            if (attrPdoUpload != string.Empty) {
                coe.PdoUpload = EcXmlUtility.ParseBoolean(serInfo, attrPdoUpload);
            }

            // 'CompleteAccess'
            string attrCompleteAccess = coeNode.GetAttribute("CompleteAccess", "");
            if (attrCompleteAccess != string.Empty) {
                coe.CompleteAccess = EcXmlUtility.ParseBoolean(serInfo, attrCompleteAccess);
            }

            // 'EdsFile'
            string attrEdsFile = coeNode.GetAttribute("EdsFile", "");
            if (attrEdsFile != string.Empty) {
                // An EDS file reference also replaces the slave profiles with one profile built
                // from the EDS object dictionary.
                coe.EdsFile = attrEdsFile;

                // automatically transform eds file into object dictionary, see Information/Profile/ProfileNo, definition 1
                if (slave.Id.DeviceData != null) {
                    EcEsiReference odReference = slave.Id.DeviceData.LookupObjectDictionaryReference(attrEdsFile);
                    if (odReference != null) {
                        if (odReference.EdsOd != null) {
                            // Any previously parsed profiles are discarded, so the order in which
                            // Information and CoE are deserialized matters.
                            slave.Information.Profiles = new List<EcInfoProfile>();
                            slave.Information.Profiles.Add(new EcInfoProfile { ObjectDictionary = odReference.EdsOd });
                        }
                    }
                }
            }

            // 'SegmentedSdo'
            string attrSegmentedSdo = coeNode.GetAttribute("SegmentedSdo", "");
            if (attrSegmentedSdo != string.Empty) {
                coe.SegmentedSdo = EcXmlUtility.ParseBoolean(serInfo, attrSegmentedSdo);
            }

            // 'DiagHistory'
            string attrDiagHistory = coeNode.GetAttribute("DiagHistory", "");
            if (attrDiagHistory != string.Empty) {
                coe.DiagHistory = EcXmlUtility.ParseBoolean(serInfo, attrDiagHistory);
            }

            // 'InitCmd'[]
            XPathNodeIterator initCmdIt = coeNode.Select("InitCmd");
            while (initCmdIt.MoveNext()) {
                // Init commands keep document order, and the list order is the order they are
                // written back.
                EcInfoCoEInitCommand command = EcInfoCoEInitCommand.DeserializeXml(serInfo, initCmdIt.Current);
                coe.CoEInitCommands.Add(command);
            }

            return coe;
        }

        /// <summary>
        /// Serializes range to xml.
        /// </summary>
        /// <param name="writer">xml writer instance</param>
        public void SerializeToXml(XmlWriter writer) {
            writer.WriteStartElement("CoE");

            EcXmlUtility.WriteOptionalBoolAttr(writer, "SdoInfo", SdoInfo);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "PdoAssign", PdoAssign);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "PdoConfig", PdoConfig);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "PdoUpload", PdoUpload);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "CompleteAccess", CompleteAccess);

            if (EdsFile != null) {
                writer.WriteAttributeString("EdsFile", EdsFile);
            }

            EcXmlUtility.WriteOptionalBoolAttr(writer, "SegmentedSdo", SegmentedSdo);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DiagHistory", DiagHistory);

            foreach (EcInfoCoEInitCommand command in CoEInitCommands) {
                command.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }
    }
}
