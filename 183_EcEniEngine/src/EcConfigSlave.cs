/*
 * Holds per-slave engine settings read from and written to XML: the previous-port connection,
 * slave group options with optional pinned process data offsets and a hot connect group, and
 * slave-to-slave copy links. Each class pairs a SerializeXml that writes elements with a
 * DeserializeXml that selects the same element names. During reading, a missing tag is reported
 * through EcXmlUtility.ReportEsiError and the property keeps its previous value. Reading then
 * carries on with the remaining tags unless the missing one is the last that class reads. A slave
 * group creates its hot connect group during deserialization and passes itself to it as the
 * parent.
 */
#region Header
using DraneZa;
using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
#endregion Header

namespace EcEniEngine
{
    /// <summary>Port connection</summary>
    internal class EcConfigPortConnection
    {
        /// <summary>Station address of the slave</summary>
        public UInt32 PhysAddr { get; set; }

        /// <summary>EtherCAT port</summary>
        internal EcPortNumber Port { get; set; }

        /// <summary>
        /// For example, PhysAddr 1001 with EPortB gives "1001, Port B"; a port outside A to D shows
        /// as "Undef".
        /// </summary>
        public override string ToString()
        {
            return PhysAddr.ToString() + ", Port " + EcPortNumberHelper.GetName(Port);
        }

        #region Element PreviousPort

        /// <summary>Serialize to Xml</summary>
        /// <param name="writer">Xml writer</param>
        public void SerializeXml(XmlWriter writer)
        {
            // The element names written here are the ones DeserializeXml selects, so the two must
            // change together.
            writer.WriteStartElement("PreviousPort");
            writer.WriteElementString("StationAddress", PhysAddr.ToString());
            writer.WriteElementString("Port", EcPortNumberHelper.GetName(Port));
            writer.WriteEndElement();
        }

        /// <summary>Deserialize from Xml</summary>
        /// <param name="serInfo">Serialization information</param>
        /// <param name="portNode">Xml Node</param>
        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator portNode)
        {
            // A missing StationAddress is reported but does not stop the method; Port is still
            // read below.
            XPathNavigator staAdr_Node = portNode.SelectSingleNode("StationAddress");
            if (staAdr_Node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, portNode, "Expected tag Device/Slave/Engine/Settings/PreviousPort/StationAddress");
            }
            else
            {
                PhysAddr = EcXmlUtility.ParseUint(serInfo, staAdr_Node);
            }

            XPathNavigator port_Node = portNode.SelectSingleNode("Port");
            if (port_Node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, portNode, "Expected tag Device/Slave/Engine/Settings/PreviousPort/Port");
                return;
            }

            // Parse ignores the current Port value and maps only "A" to "D". Any other text,
            // including the "Undef" that GetName writes, gives EPortUndef.
            Port = EcPortNumberHelper.Parse(Port, port_Node.Value);
        }

        #endregion Element PreviousPort
    }

    /// <summary>Slave group specific engine configuration entry</summary>
    internal class EcConfigSlaveGroupSettings
    {
        /// <summary>Parent settings</summary>
        public EcConfigSlaveSettings SlaveSettings { get; set; }

        /// <summary>Number of slaves in this group</summary>
        public UInt32 GroupMemberCnt { get; set; }

        /// <summary>if true allows pinning of group process data start addresses</summary>
        public bool PinGroup { get; set; }

        /// <summary>If true allows to use separate in/out start addresses</summary>
        public bool UseSeperateInOutOffset { get; set; }

        /// <summary>Custom offset in process data image</summary>
        public UInt32 PdiOffset { get; set; }

        /// <summary>Detailed custom in offset in process data image</summary>
        public UInt32? PdiInOffset { get; set; }

        /// <summary>Detailed custom out offset in process data image</summary>
        public UInt32? PdiOutOffset { get; set; }

        /// <summary>Start a new cyclic task before start of this slave</summary>
        public bool BeginNewCyclicTask { get; set; }

        /// <summary>Start a new datagram (LWP/LRD/LRW) at this slave.</summary>
        public bool BeginNewDatagram { get; set; }

        /// <summary>Hot connect group settings</summary>
        public EcConfigHotConnectGroupSettings HotConnectGroupSettings { get; set; }

        /// <summary>Master Sync Unit Id</summary>
        public UInt16 MsuId { get; set; }

        /// <summary>Task Id</summary>
        public UInt16 TaskId { get; set; }

        /// <summary>Task name</summary>
        public string Name { get; set; }

        /// <summary>Constructor</summary>
        /// <param name="slaveSettings">Parent settings</param>
        public EcConfigSlaveGroupSettings(EcConfigSlaveSettings slaveSettings)
        {
            SlaveSettings = slaveSettings;
            // Reset is called from the constructor to set defaults. It leaves MsuId, TaskId, Name
            // and BeginNewCyclicTask at whatever they hold.
            Reset();
        }

        /// <summary>Reset settings</summary>
        public void Reset()
        {
            GroupMemberCnt = 0;
            PdiOffset = 0;
            PdiInOffset = null;
            PdiOutOffset = null;
            PinGroup = false;
            // Separate in/out offsets are the default but both are null, so a pinned group with
            // these defaults writes an empty PdOffset element.
            UseSeperateInOutOffset = true;
            BeginNewDatagram = true;
            HotConnectGroupSettings = null;
        }

        #region Element SlaveGroup

        /// <summary>Serialize to Xml</summary>
        /// <param name="writer">Xml writer</param>
        internal void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement("SlaveGroup");
            writer.WriteElementString("GroupMemberCnt", GroupMemberCnt.ToString());

            // PinGroup/PdOffset is written only for a pinned group. It holds either InOffset and
            // OutOffset, each only when non-null, or a single Offset.
            if (PinGroup)
            {
                writer.WriteStartElement("PinGroup");
                writer.WriteStartElement("PdOffset");
                if (UseSeperateInOutOffset)
                {
                    if (PdiInOffset != null)
                    {
                        writer.WriteElementString("InOffset", PdiInOffset.ToString());
                    }

                    if (PdiOutOffset != null)
                    {
                        writer.WriteElementString("OutOffset", PdiOutOffset.ToString());
                    }
                }
                else
                {
                    writer.WriteElementString("Offset", PdiOffset.ToString());
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            // NewDatagram is always written, as lowercase "true" or "false", because
            // DeserializeXml reports it as a required tag.
            writer.WriteElementString("NewDatagram", BeginNewDatagram ? "true" : "false");

            if (HotConnectGroupSettings != null)
            {
                // The hot connect group writes its own HotConnectGroup element nested inside
                // SlaveGroup.
                HotConnectGroupSettings.SerializeXml(writer);
            }

            writer.WriteEndElement();
        }


        /// <summary>Deserialize from Xml</summary>
        /// <param name="serInfo">Serialization information</param>
        /// <param name="groupNode">Xml Node</param>
        internal void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator groupNode)
        {
            XPathNavigator grpMembCnt_Node = groupNode.SelectSingleNode("GroupMemberCnt");
            if (grpMembCnt_Node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, groupNode, "Expected tag Device/Slave/Engine/Settings/SlaveGroup/GroupMemberCnt");
            }
            else
            {
                // GroupMemberCnt is required on reading; when absent it is reported and keeps its
                // previous value.
                GroupMemberCnt = EcXmlUtility.ParseUint(serInfo, grpMembCnt_Node);
            }

            XPathNavigator pinGrp_Node = groupNode.SelectSingleNode("PinGroup");
            if (pinGrp_Node != null)
            {
                // The mere presence of PinGroup pins the group. Without the element, PinGroup
                // keeps its previous value, false after Reset.
                PinGroup = true;
                XPathNavigator pdOff_Node = pinGrp_Node.SelectSingleNode("PdOffset");
                if (pdOff_Node == null)
                {
                    EcXmlUtility.ReportEsiError(serInfo, pinGrp_Node, "Expected tag Device/Slave/Engine/Settings/SlaveGroup/PinGroup/PdOffset");
                }
                else
                {
                    XPathNavigator off_Node = pdOff_Node.SelectSingleNode("Offset");
                    XPathNavigator inOff_Node = pdOff_Node.SelectSingleNode("InOffset");
                    XPathNavigator outOff_Node = pdOff_Node.SelectSingleNode("OutOffset");

                    if (off_Node != null)
                    {
                        PdiOffset = EcXmlUtility.ParseUint(serInfo, off_Node);
                    }

                    // The mode is decided by which children exist. Only Offset=64 gives a shared
                    // offset of 64. Any InOffset or OutOffset turns separate offsets back on. An
                    // empty PdOffset ends with separate offsets off and PdiOffset unchanged.
                    UseSeperateInOutOffset = false;

                    if (inOff_Node != null)
                    {
                        UseSeperateInOutOffset = true;
                        PdiInOffset = EcXmlUtility.ParseUint(serInfo, inOff_Node);
                    }

                    if (outOff_Node != null)
                    {
                        UseSeperateInOutOffset = true;
                        PdiOutOffset = EcXmlUtility.ParseUint(serInfo, outOff_Node);
                    }
                }
            }

            XPathNavigator newDgramOff_Node = groupNode.SelectSingleNode("NewDatagram");

            if (newDgramOff_Node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, groupNode, "Expected tag Device/Slave/Engine/Settings/SlaveGroup/NewDatagram");
            }
            else
            {
                // ParseBoolean gets the node's text rather than the node.
                BeginNewDatagram = EcXmlUtility.ParseBoolean(serInfo, newDgramOff_Node.Value);
            }

            XPathNavigator hotConnGrp_Node = groupNode.SelectSingleNode("HotConnectGroup");

            if (hotConnGrp_Node != null)
            {
                // The new hot connect group gets this group as its parent before reading its own
                // values.
                HotConnectGroupSettings = new EcConfigHotConnectGroupSettings(this);
                HotConnectGroupSettings.DeserializeXml(serInfo, hotConnGrp_Node);
            }
        }
        #endregion Element SlaveGroup
    }

    /// <summary>Hot connect group specific engine configuration entry</summary>
    internal class EcConfigHotConnectGroupSettings
    {
        // Public properties

        /// <summary>Parent slave group</summary>
        public EcConfigSlaveGroupSettings GroupSettings { get; protected set; }

        /// <summary>Identification value if address is 0, 65535 or unknown</summary>
        public UInt16 IdentificationValue { get; set; }

        // Public Methods

        /// <summary>Constructor</summary>
        /// <param name="groupSettings">Slave group settings</param>
        public EcConfigHotConnectGroupSettings(EcConfigSlaveGroupSettings groupSettings)
        {
            // The parent is fixed at construction; GroupSettings has only a protected setter.
            GroupSettings = groupSettings;
        }
        #region Element HotConnectGroup

        internal void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement("HotConnectGroup");
            // IdentificationValue is always written, and on reading its absence is reported and
            // leaves the value unchanged.
            writer.WriteElementString("IdentificationValue", IdentificationValue.ToString());
            writer.WriteEndElement();
        }

        internal void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator hcNode)
        {
            XPathNavigator iv_Node = hcNode.SelectSingleNode("IdentificationValue");
            if (iv_Node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, hcNode, "Expected tag Device/Slave/Engine/Settings/SlaveGroup/HotConnectGroup/IdentificationValue");
                return;
            }
            // ParseUint returns a 32-bit value that is narrowed to UInt16 here.
            IdentificationValue = (UInt16)EcXmlUtility.ParseUint(serInfo, iv_Node);
        }

        #endregion
    }

    /// <summary>Slave to slave process data copy link</summary>
    internal class EcConfigSlaveToSlaveCopyLink
    {
        // Public properties

        /// <summary>Source slave</summary>
        public EcConfigSlave Src { get; private set; }

        /// <summary>Destination slave</summary>
        public UInt32 DstSlavePhysAddr { get; set; }

        /// <summary>Source bit offset</summary>
        public UInt32 SrcBitOffs { get; set; }

        /// <summary>Destination bit offset</summary>
        public UInt32 DstBitOffs { get; set; }

        /// <summary>Copy size in bits</summary>
        public UInt32 BitSize { get; set; }

        /// <summary>true to map the link onto the global process data image</summary>
        public Boolean ReadOnly { get; set; }

        // Public Methods

        /// <summary>Constructor</summary>
        /// <param name="src">Source slave</param>
        public EcConfigSlaveToSlaveCopyLink(EcConfigSlave src)
        {
            // Src is set only through the constructor and is not written by SerializeXml; the XML
            // holds only the destination address, offsets, size and ReadOnly.
            Src = src;
        }

        public override string ToString()
        {
            // For example, source offset 16, destination offset 32 and size 8 give "Src 16, Dst
            // 32, Size 8".
            return "Src " + SrcBitOffs + ", Dst " + DstBitOffs + ", Size " + BitSize;
        }
        #region Element CopyLinks

        /// <summary>Serialize to Xml</summary>
        /// <param name="writer">Xml writer</param>
        public void SerializeXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "SerializeXml: serInfo is null!"))
            {
                return;
            }
            // LinkTo holds the destination station address. ReadOnly is written through
            // Boolean.ToString, so it appears as "True" or "False".
            writer.WriteStartElement("CopyLink");
            writer.WriteElementString("LinkTo", DstSlavePhysAddr.ToString());
            writer.WriteElementString("SrcBitOffs", SrcBitOffs.ToString());
            writer.WriteElementString("DstBitOffs", DstBitOffs.ToString());
            writer.WriteElementString("BitSize", BitSize.ToString());
            writer.WriteElementString("ReadOnly", ReadOnly.ToString());
            writer.WriteEndElement();
        }

        /// <summary>Deserialize from Xml</summary>
        /// <param name="serInfo">Serialization information</param>
        /// <param name="settingsNode">Xml Settings Node</param>
        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator settingsNode)
        {
            // Both arguments are checked one at a time, and either failing check returns with no
            // property changed.
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null!"))
            {
                return;
            }

            if (DraneZa.Logger.InternalError.AssertArgument(settingsNode != null, "DeserializeXml: settingsNode is null!"))
            {
                return;
            }

            // Each tag is read on its own, so a missing LinkTo, offset or size is reported and the
            // remaining tags are still parsed.
            XPathNavigator lTo_Node = settingsNode.SelectSingleNode("LinkTo");
            if (lTo_Node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/CopyLinks/CopyLink/LinkTo");
            }
            else
            {
                DstSlavePhysAddr = EcXmlUtility.ParseUint(serInfo, lTo_Node);
            }

            XPathNavigator sOffs_Node = settingsNode.SelectSingleNode("SrcBitOffs");
            if (sOffs_Node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/CopyLinks/CopyLink/SrcBitOffs");
            }
            else
            {
                SrcBitOffs = EcXmlUtility.ParseUint(serInfo, sOffs_Node);
            }

            XPathNavigator dOffs_Node = settingsNode.SelectSingleNode("DstBitOffs");
            if (dOffs_Node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/CopyLinks/CopyLink/DstBitOffs");
            }
            else
            {
                DstBitOffs = EcXmlUtility.ParseUint(serInfo, dOffs_Node);
            }

            XPathNavigator size_Node = settingsNode.SelectSingleNode("BitSize");
            if (size_Node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/CopyLinks/CopyLink/BitSize");
            }
            else
            {
                BitSize = EcXmlUtility.ParseUint(serInfo, size_Node);
            }

            XPathNavigator read_Node = settingsNode.SelectSingleNode("ReadOnly");
            if (read_Node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/CopyLinks/CopyLink/ReadOnly");
                // ReadOnly is the last tag, so this return only skips its own assignment.
                return;
            }
            ReadOnly = EcXmlUtility.ParseBoolean(serInfo, read_Node.Value);
        }

        #endregion Element CopyLinks
    }
}
