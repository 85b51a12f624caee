/*
 * Reads a CoE mailbox description from an XPath node into an EcEsiInfoMailboxCoe and writes it
 * back out as a CoE element with an XmlWriter. Each attribute that is present is parsed into a
 * property. An EdsFile reference can replace the owning slave's profile list with an object
 * dictionary found through the slave's device data. Every InitCmd child is handed to
 * EcEsiInfoCoeInitCommand, which parses and writes it. Both levels share the
 * EcEsiSerializationInfo passed in, which supplies the slave configuration and goes to the parse
 * helpers with each value, and writing follows the same shape as reading: attributes first, then
 * the init commands in list order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    // 5.6.3.1 CoE
    public class EcEsiInfoMailboxCoe
    {
        /// <summary>
        /// Owning slave configuration; DeserializeXml takes it from serInfo.SlaveConfiguration and
        /// may change that slave's profiles.
        /// </summary>
        public EcEsiConfigSlave Configuration { get; set; }

        // attributes
        public bool? SdoInfo { get; set; }
        /// <summary>
        /// These nullable flags stay null when their attribute is absent, so a missing attribute
        /// stays distinct from an explicit false; SerializeToXml writes them through
        /// WriteOptionalBoolAttr2.
        /// </summary>
        public bool? PdoAssign { get; set; }
        public bool? PdoConfig { get; set; }
        public bool? PdoUpload { get; set; }
        public bool? CompleteAccess { get; set; }
        public string EdsFile { get; set; }
        public bool? SegmentedSdo { get; set; }
        public bool? DiagHistory { get; set; }
        /// <summary>
        /// These two are plain bools, so an absent attribute leaves them false, and they are
        /// written with WriteOptionalBoolAttr rather than the nullable variant.
        /// </summary>
        public bool SdoUploadWithMaxLength { get; set; }
        public bool TimeDistribution { get; set; }

        // elements
        public List<EcEsiInfoCoeInitCommand> CoEInitCommands { get; set; }

        /// <summary>
        /// Starts with an empty init command list so DeserializeXml and callers can append without
        /// a null check.
        /// </summary>
        public EcEsiInfoMailboxCoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
            this.CoEInitCommands = new List<EcEsiInfoCoeInitCommand>();
        }

        public static EcEsiInfoMailboxCoe DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator coeNode)
        {
            // When the argument check returns true for either parameter, the method returns null
            // before reading anything, so callers get null rather than a partly filled object.
            if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null."))
                return null;
            if (Logger.InternalError.AssertArgument(coeNode != null, "DeserializeXml: coeNode is null."))
                return null;

            var slave = serInfo.SlaveConfiguration;
            var coeInfo = new EcEsiInfoMailboxCoe(slave);

            // attributes
            var attrValue = coeNode.GetAttribute("SdoInfo", "");
            // XPathNavigator.GetAttribute returns an empty string for a missing attribute, so each
            // block sets its property only when the attribute is present.
            if (attrValue != string.Empty)
            {
                coeInfo.SdoInfo = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }

            attrValue = coeNode.GetAttribute("PdoAssign", "");
            if (attrValue != string.Empty)
            {
                coeInfo.PdoAssign = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }

            attrValue = coeNode.GetAttribute("PdoConfig", "");
            if (attrValue != string.Empty)
            {
                coeInfo.PdoConfig = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }

            attrValue = coeNode.GetAttribute("PdoUpload", "");
            if (attrValue != string.Empty)
            {
                coeInfo.PdoUpload = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }

            attrValue = coeNode.GetAttribute("CompleteAccess", "");
            if (attrValue != string.Empty)
            {
                coeInfo.CompleteAccess = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }

            attrValue = coeNode.GetAttribute("EdsFile", "");
            if (attrValue != string.Empty)
            {
                coeInfo.EdsFile = attrValue;
                // The object dictionary lookup needs the slave's device data; without it only the
                // file name is kept.
                if (slave.Id.DeviceData != null)
                {
                    var objDictRef = slave.Id.DeviceData.LookupObjectDictionaryReference(attrValue);
                    // Only a found reference that carries an EDS object dictionary changes the
                    // slave. Its whole Profiles list is then replaced by a single profile wrapping
                    // that dictionary, and any profiles set before are dropped.
                    if (objDictRef != null && objDictRef.EdsOd != null)
                    {
                        slave.Information.Profiles = new List<EcEsiInfoProfile>()
                            {
                                new EcEsiInfoProfile()
                                {
                                    ObjectDictionary = objDictRef.EdsOd
                                }
                            };
                    }
                }
            }

            attrValue = coeNode.GetAttribute("SegmentedSdo", "");
            if (attrValue != string.Empty)
            {
                coeInfo.SegmentedSdo = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }

            attrValue = coeNode.GetAttribute("DiagHistory", "");
            if (attrValue != string.Empty)
            {
                coeInfo.DiagHistory = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }

            attrValue = coeNode.GetAttribute("SdoUploadWithMaxLength", "");
            if (attrValue != string.Empty)
            {
                coeInfo.SdoUploadWithMaxLength = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }

            attrValue = coeNode.GetAttribute("TimeDistribution", "");
            if (attrValue != string.Empty)
            {
                coeInfo.TimeDistribution = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }

            // InitCmd[]
            var initCmdNodeIt = coeNode.Select("InitCmd");
            // Each InitCmd child becomes one command, appended in document order.
            while (initCmdNodeIt.MoveNext())
            {
                var initCmd = EcEsiInfoCoeInitCommand.DeserializeXml(serInfo, initCmdNodeIt.Current);
                coeInfo.CoEInitCommands.Add(initCmd);
            }

            return coeInfo;
        }

        /// <summary>
        /// Returns without writing when the argument check on writer returns true; otherwise emits
        /// one CoE element.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("CoE");

            // attributes
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "SdoInfo", this.SdoInfo);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "PdoAssign", this.PdoAssign);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "PdoConfig", this.PdoConfig);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "PdoUpload", this.PdoUpload);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "CompleteAccess", this.CompleteAccess);

            // EdsFile is written only when set, matching DeserializeXml, which leaves it null for
            // a missing attribute.
            if (this.EdsFile != null)
                writer.WriteAttributeString("EdsFile", this.EdsFile);

            EcXmlUtility.WriteOptionalBoolAttr2(writer, "SegmentedSdo", this.SegmentedSdo);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "DiagHistory", this.DiagHistory);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "SdoUploadWithMaxLength", this.SdoUploadWithMaxLength);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "TimeDistribution", this.TimeDistribution);

            // all elements

            foreach (var coeInitCommands in this.CoEInitCommands)
            {
                // Each command writes its own InitCmd element inside the open CoE element, so the
                // end tag below must come after this loop.
                coeInitCommands.SerializeToXml(writer);
            }

            writer.WriteEndElement(); //"CoE"
        }
    }

    /// <summary>
    /// SDO write access. Service data objects (SDO) enable the representation of data objects within EtherCAT devices 
    /// using a meta model that is defined in the equivalent specification.
    /// </summary>
    public class EcEsiInfoCoeInitCommand
    {
        /// <summary>
        /// Marker value uint.MaxValue. It is the default MdpSlotNo, and it is also the parsed value
        /// at which Index, SubIndex and Ccs are reported as ESI errors.
        /// </summary>
        public const uint InvalidSlot = uint.MaxValue;

        public bool Fixed { get; set; }
        public bool CompleteAccess { get; set; }
        public uint Ccs { get; set; }
        public List<EcEsiTransitionType> Transition { get; set; }
        public uint Index { get; set; }
        public bool DependOnSlot { get; set; }
        public bool DependOnSlotGroup { get; set; }
        public uint SubIndex { get; set; }
        public byte[] Data { get; set; }
        public string Comment { get; set; }
        public uint MdpSlotNo { get; set; }

        /// <summary>
        /// Defaults are an empty transition list, a Ccs of 1 and MdpSlotNo at InvalidSlot; Index,
        /// SubIndex, the flags, Data and Comment keep their type defaults until set.
        /// </summary>
        public EcEsiInfoCoeInitCommand()
        {
            this.Transition = new List<EcEsiTransitionType>();
            this.Ccs = 1; // [B] Write SDO, normal
            this.MdpSlotNo = InvalidSlot;
        }

        /// <summary>
        /// MemberwiseClone would share the Transition list and the Data array, so both are copied
        /// here to let the clone be edited without touching this command. Comment can be shared
        /// because strings are immutable.
        /// </summary>
        internal EcEsiInfoCoeInitCommand Clone()
        {
            var result = (EcEsiInfoCoeInitCommand)this.MemberwiseClone();
            result.Transition = new List<EcEsiTransitionType>(this.Transition);
            result.Data = this.Data != null ? (byte[])this.Data.Clone() : null;
            return result;
        }

        /// <summary>
        /// Appends one command per node the iterator yields to the caller's list, keeping the
        /// list's existing entries.
        /// </summary>
        internal static void DeserializeXml(EcEsiSerializationInfo serInfo, List<EcEsiInfoCoeInitCommand> coeInitCmds, XPathNodeIterator coeInitCmdNodeIt)
        {
            while (coeInitCmdNodeIt.MoveNext())
            {
                coeInitCmds.Add(DeserializeXml(serInfo, coeInitCmdNodeIt.Current));
            }
        }
        /// <summary>
        /// Builds a command from an InitCmd node by reading the optional attributes, then the
        /// Transition, Index, SubIndex, Data, Comment and Ccs children. Optional parts that are
        /// absent keep the constructor defaults.
        /// </summary>
        internal static EcEsiInfoCoeInitCommand DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator initCmdNode)
        {
            var initCmd = new EcEsiInfoCoeInitCommand();
            var attrValue = initCmdNode.GetAttribute("CompleteAccess", "");
            if (attrValue != string.Empty)
            {
                initCmd.CompleteAccess = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }
            attrValue = initCmdNode.GetAttribute("Fixed", "");
            if (attrValue != string.Empty)
            {
                initCmd.Fixed = EcXmlUtility.ParseBoolean(attrValue);
            }
            // Without this attribute MdpSlotNo stays at InvalidSlot.
            attrValue = initCmdNode.GetAttribute("MdpSlotNo", "");
            if (attrValue != string.Empty)
            {
                initCmd.MdpSlotNo = EcXmlUtility.ParseUint(attrValue);
            }

            // Every Transition child adds one entry, in document order. The text is parsed with
            // EUndef passed in alongside it, and the result is appended whatever it is.
            var transitionNodeIt = initCmdNode.Select("Transition");
            while (transitionNodeIt.MoveNext())
            {
                Debug.Assert(transitionNodeIt.Current != null, "transitionNodeIt.Current != null");
                var transition = EcEsiTransitionType.EUndef;
                transition = EcEsiTransitionTypeHelper.Parse(transition, transitionNodeIt.Current.Value);
                initCmd.Transition.Add(transition);
            }
            var indexNode = initCmdNode.SelectSingleNode("Index");
            // Index is expected in every InitCmd; this Debug.Assert only checks that in debug
            // builds.
            Debug.Assert(indexNode != null);
            initCmd.Index = EcXmlUtility.ParseHexInt(serInfo, indexNode);
            // A parsed Index equal to uint.MaxValue is reported against the node under the given
            // path name. The value stays in Index and parsing goes on.
            if (initCmd.Index == InvalidSlot)
            {
                EcXmlUtility.ReportEsiError(serInfo, indexNode, "Mailbox.CoE.InitCmd.Index");
            }
            // DependOnSlot and DependOnSlotGroup are attributes of the Index element, not of
            // InitCmd, and SerializeToXml writes them back there.
            attrValue = indexNode.GetAttribute("DependOnSlot", "");
            if (attrValue != string.Empty)
            {
                initCmd.DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }
            attrValue = indexNode.GetAttribute("DependOnSlotGroup", "");
            if (attrValue != string.Empty)
            {
                initCmd.DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }
            var subIndexNode = initCmdNode.SelectSingleNode("SubIndex");
            // SubIndex is optional and stays 0 when absent; a parsed uint.MaxValue is reported in
            // the same way as for Index.
            if (subIndexNode != null)
            {
                initCmd.SubIndex = EcXmlUtility.ParseHexInt(serInfo, subIndexNode);
                if (initCmd.SubIndex == InvalidSlot)
                {
                    EcXmlUtility.ReportEsiError(serInfo, subIndexNode, "Mailbox.CoE.InitCmd.SubIndex");
                }
            }
            var dataNode = initCmdNode.SelectSingleNode("Data");
            // Data stays null when the element is missing.
            if (dataNode != null)
                initCmd.Data = EcXmlUtility.ParseHexBinary(dataNode.Value);
            var commentNode = initCmdNode.SelectSingleNode("Comment");
            if (commentNode != null)
            {
                initCmd.Comment = commentNode.Value;
            }
            var ccsNode = initCmdNode.SelectSingleNode("Ccs");
            // Without a Ccs element the constructor's value of 1 remains.
            if (ccsNode != null)
            {
                initCmd.Ccs = EcXmlUtility.ParseHexInt(serInfo, ccsNode);
                if (initCmd.Ccs == InvalidSlot)
                {
                    EcXmlUtility.ReportEsiError(serInfo, ccsNode, "Mailbox.CoE.InitCmd.Ccs");
                }
            }

            return initCmd;
        }

        /// <summary>
        /// Writes the command as one InitCmd element, with children in this order: Transition
        /// entries, Index, SubIndex, Ccs, Data, then an optional Comment.
        /// </summary>
        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("InitCmd");

            EcXmlUtility.WriteOptionalBoolAttr(writer, "CompleteAccess", this.CompleteAccess);
            // Fixed and MdpSlotNo are always written, so an unset slot number goes out as
            // 4294967295, the decimal text of InvalidSlot.
            writer.WriteAttributeString("Fixed", XmlConvert.ToString(this.Fixed));
            writer.WriteAttributeString("MdpSlotNo", this.MdpSlotNo.ToString());

            foreach (var transition in this.Transition)
            {
                writer.WriteElementString("Transition", EcEsiTransitionTypeHelper.GetName(transition));
            }

            writer.WriteStartElement("Index");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlot", this.DependOnSlot);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlotGroup", this.DependOnSlotGroup);
            // Index is formatted with ToHexDec, while SubIndex and Ccs below use plain
            // uint.ToString.
            writer.WriteValue(this.Index.ToHexDec());
            writer.WriteEndElement();

            writer.WriteElementString("SubIndex", this.SubIndex.ToString());
            writer.WriteElementString("Ccs", this.Ccs.ToString());
            writer.WriteElementString("Data", this.Data.ToHexBinary());
            // Comment is written only when non-empty, inside a CDATA section so its characters are
            // not escaped as markup.
            if (!String.IsNullOrEmpty(this.Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(this.Comment);
                writer.WriteEndElement();
            }

            writer.WriteEndElement(); //"InitCmd"
        }
    }
}
