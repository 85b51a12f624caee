using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine {
    /// <summary>
    /// DC Support <a name="ref_info_dc"/>
    /// used for operation mode selection
    /// <seealso href="ESI Specification">Classic ESI Specification</seealso>
    /// </summary>
    internal class EcInfoDc {
        /// <summary>
        /// Backing field so that every assignment through SelectedOpMode also runs Update;
        /// assigning the field directly would skip the dependency refresh.
        /// </summary>
        private EcInfoDcOpMode _selectedOpMode;

        /// <summary>
        /// Constructor for the element \ref info_dc "Dc"
        /// </summary>
        public EcInfoDc(EcInfoSlave slave) {
            InformationSlave = slave;
        }

        /// <summary>
        /// Retrieves the backreference to EcInfoSlave
        /// </summary>
        public EcInfoSlave InformationSlave { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public Boolean UnknownFrmw { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public Boolean Unknown64Bit { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public Boolean ExternalRefClock { get; set; }

        /// <summary>
        /// Workaround for proper mapping <a name="ref_info_dc_loopfilter"/>
        /// Marks a slave as DC sub slave, can not act as DC master. Therefore not available as Reference Clock, overrules EcInfoDc::PotentialRefClock.
        /// </summary>
        public Nullable<Boolean> TimeLoopControlOnly { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public Nullable<Boolean> PotentialRefClock { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public Boolean ActivatedAsPotentialRefClock { get; set; }

        /// <summary>
        /// List of the \ref info_dc_op_mode "DcOpMode" elements
        /// </summary>
        public List<EcInfoDcOpMode> OpModes { get; set; }

        /// <summary>
        /// Workaround for proper mapping, currently selected EcInfoDcOpMode
        /// </summary>
        public EcInfoDcOpMode SelectedOpMode {
            get { return _selectedOpMode; }
            // Every assignment, including setting null or the same mode again, triggers Update so
            // the dependency DC manager sees the new selection.
            set {
                _selectedOpMode = value;
                Update();
            }
        }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public Boolean DcEnabled() {
            // DC counts as enabled only when a mode is selected and that mode enables sync output;
            // with no op modes this is always false.
            return SelectedOpMode != null && SelectedOpMode.SyncOutEnabled;
        }

        /// <summary>
        /// mark dire depency managers
        /// </summary>
        public void Update() {
            // Requires InformationSlave and its Configuration to be set; only the dependency
            // objects are null-checked here.
            EcDependencySlave dependency = InformationSlave.Configuration.Dependency;
            if (dependency != null && dependency.Dc != null) {
                dependency.Dc.Update();
            }
        }

        /// <summary>
        /// deserializes operation mode information from xml, invokes deserialization of 'EcInfoDcOpMode'
        /// </summary>
        /// <param name="serInfo">serialization info</param>
        /// <param name="dcNode">xml element referencing 'DC'</param>
        /// <param name="slave">slave info-object</param>
        /// <returns>deserialized object</returns>
        public static EcInfoDc DeserializeXml(EcSerializationInfo serInfo, XPathNavigator dcNode, EcInfoSlave slave) {
            // A missing 'Dc' element yields null rather than an empty object, so callers must
            // handle a null DC description.
            if (dcNode == null) {
                return null;
            }

            EcInfoDc dcInfo = new EcInfoDc(slave);

            // 'UnknownFRMW'
            string attrUnknownFrmw = dcNode.GetAttribute("UnknownFRMW", "");
            if (attrUnknownFrmw != string.Empty) {
                dcInfo.UnknownFrmw = EcXmlUtility.ParseBoolean(serInfo, attrUnknownFrmw);
            }

            // 'Unknown64Bit'
            string attrUnknown64Bit = dcNode.GetAttribute("Unknown64Bit", "");
            if (attrUnknown64Bit != string.Empty) {
                dcInfo.Unknown64Bit = EcXmlUtility.ParseBoolean(serInfo, attrUnknown64Bit);
            }

            // 'ExternalRefClock'
            string attrExternalRefClock = dcNode.GetAttribute("ExternalRefClock", "");
            if (attrExternalRefClock != string.Empty) {
                dcInfo.ExternalRefClock = EcXmlUtility.ParseBoolean(serInfo, attrExternalRefClock);
            }

            // 'TimeLoopControlOnly'
            string attrTimeLoopControlOnly = dcNode.GetAttribute("TimeLoopControlOnly", "");
            if (attrTimeLoopControlOnly != string.Empty) {
                dcInfo.TimeLoopControlOnly = EcXmlUtility.ParseBoolean(serInfo, attrTimeLoopControlOnly);
            }

            // 'PotentialReferenceClock'
            string attrPotentialRefClock = dcNode.GetAttribute("PotentialReferenceClock", "");
            if (attrPotentialRefClock != string.Empty) {
                dcInfo.PotentialRefClock = EcXmlUtility.ParseBoolean(serInfo, attrPotentialRefClock);
            }

            // OpModes is created only here, so an instance built through the constructor alone has
            // a null list.
            dcInfo.OpModes = new List<EcInfoDcOpMode>();

            // 'OpMode'[]
            XPathNodeIterator opModeIt = dcNode.Select("OpMode");
            while (opModeIt.MoveNext()) {
                EcInfoDcOpMode opMode = EcInfoDcOpMode.DeserializeXml(serInfo, opModeIt.Current, dcInfo);
                dcInfo.OpModes.Add(opMode);
            }

            // preselect first available opmode
            dcInfo.SelectedOpMode = null;
            if (dcInfo.OpModes.Count > 0) {
                dcInfo.SelectedOpMode = dcInfo.OpModes[0];
            }

            // Only custom files store a chosen mode index; for other file types the first op mode
            // stays selected.
            if (serInfo.FileType == EcSerializationInfo.EFileType.ECustom) {
                XPathNavigator customIndex = dcNode.SelectSingleNode("SelectedOpModeIndex");
                if (customIndex != null) {
                    // The index is not range-checked: a negative, non-numeric or too large value
                    // throws instead of reporting an ESI error.
                    uint index = UInt32.Parse(customIndex.Value);
                    dcInfo.SelectedOpMode = dcInfo.OpModes[(int) index];
                }
            }

            return dcInfo;
        }

        /// <summary>
        /// Serializes range to xml.
        /// </summary>
        /// <param name="writer">xml writer instance</param>
        public void SerializeToXml(XmlWriter writer) {
            // Without DC support only PotentialReferenceClock is written, so op modes and the
            // selection are dropped on write.
            if (!InformationSlave.DcSupported) {
                writer.WriteStartElement("Dc");
                EcXmlUtility.WriteOptionalBoolAttr(writer, "PotentialReferenceClock", PotentialRefClock);
                writer.WriteEndElement();    
            } else {
                writer.WriteStartElement("Dc");

                EcXmlUtility.WriteOptionalBoolAttr(writer, "UnknownFRMW", UnknownFrmw);
                EcXmlUtility.WriteOptionalBoolAttr(writer, "Unknown64Bit", Unknown64Bit);
                EcXmlUtility.WriteOptionalBoolAttr(writer, "ExternalRefClock", ExternalRefClock);
                EcXmlUtility.WriteOptionalBoolAttr(writer, "PotentialReferenceClock", PotentialRefClock);
                EcXmlUtility.WriteOptionalBoolAttr2(writer, "TimeLoopControlOnly", TimeLoopControlOnly);

                // The index of the selected mode is found by reference comparison while writing;
                // with no match it stays 0 but is written only when a mode is selected.
                uint selNxIndex = 0, nxi = 0;
                foreach (EcInfoDcOpMode mode in OpModes) {
                    if (mode == SelectedOpMode) {
                        selNxIndex = nxi;
                    }

                    mode.SerializeToXml(writer);

                    nxi++;
                }

                if (SelectedOpMode != null) {
                    // Written as a child element after all op modes; the custom-file reader looks
                    // for it under 'Dc' by this name.
                    writer.WriteElementString("SelectedOpModeIndex", selNxIndex.ToString());
                }

                writer.WriteEndElement();
            }
        }
    }
}
