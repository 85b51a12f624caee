using System;
using System.Collections.Generic;
using System.Xml.XPath;
using EcEniEngine.EniGenerator;
using EcEniEngine.Xml.Esi;
using static EcEniEngine.Xml.Eni.EcEniImport;

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// A slave read from an ENI file by EcEniParser: its identity, its place in the network, its
    /// process data and PDOs, its mailbox init commands, and the slave-to-slave copy links that
    /// EcEniParser works out from the cyclic copy rules.
    /// </summary>
    internal class EcEniParserSlave
    {
        internal class CopyInfo
        {
            public uint SrcBitOffs { get; set; }
            public uint DstBitOffs { get; set; }
            public uint BitSize { get; set; }

            public void Parse(EcEsiSerializationInfo serInfo, XPathNavigator node)
            {
                SrcBitOffs = ParseUInt(serInfo, node, "SrcBitOffs");
                DstBitOffs = ParseUInt(serInfo, node, "DstBitOffs");
                BitSize = ParseUInt(serInfo, node, "BitSize");
            }
        }

        internal class SlaveLink
        {
            public EcEniParserSlave Src { get; private set; }
            public EcEniParserSlave Dst { get; set; }
            public CopyInfo EniCopyInfo { get; set; }
            public CopyInfo RelocatedCopyInfo { get; set; }

            public SlaveLink(EcEniParserSlave slave)
            {
                Src = slave;
            }
        }

        internal class ProcessDataInfo
        {
            public uint BitStart { get; set; }
            public uint BitLength { get; set; }
        }

        internal class PortInfo
        {
            public uint PhysAddr { get; set; }
            public EcPortNumber Port { get; set; }
        }

        internal class HotConnectInfo
        {
            public string GroupName { get; set; }
            public uint GroupMemberCnt { get; set; }
            public ushort IdentificationValue { get; set; }
            public ushort IdentificationAdo { get; set; }
        }

        internal class SlotModulePair
        {
            public uint SlotNr { get; set; }
            public uint ModuleIdent { get; set; }
        }

        public string Name { get; private set; }
        public uint PhysAddr { get; private set; }
        public string Physics { get; private set; }
        public uint VendorId { get; private set; }
        public uint ProductCode { get; private set; }
        public uint? RevisionNo { get; private set; }
        public ushort? Identification { get; private set; }
        public ushort IdentificationAdo { get; private set; }
        public PortInfo PreviousPort { get; private set; }
        public ProcessDataInfo Send { get; private set; }
        public ProcessDataInfo Recv { get; private set; }
        public List<EcInfoPdo> InputPdoList { get; private set; } = new List<EcInfoPdo>();
        public List<EcInfoPdo> OutputPdoList { get; private set; } = new List<EcInfoPdo>();
        public List<EcInfoCoeInitCommand> CoEInitCommands { get; private set; } = new List<EcInfoCoeInitCommand>();
        public List<EcInfoSoeInitCommand> SoEInitCommands { get; private set; } = new List<EcInfoSoeInitCommand>();
        public bool HasDcEnabled { get; private set; }
        public string SelectedDcOpMode { get; private set; }
        public HotConnectInfo HotConnect { get; private set; }
        public List<SlotModulePair> SlotModulePairs { get; private set; }
        public List<SlaveLink> SlaveToSlaveCopyLinks { get; private set; } = new List<SlaveLink>();

        public void Parse(EcEsiSerializationInfo serInfo, XPathNavigator slaveNode, EFormat format)
        {
            XPathNavigator info = slaveNode.SelectSingleNode("Info");
            if (info != null)
            {
                Name = ParseString(info, "Name");
                PhysAddr = ParseUInt(serInfo, info, "PhysAddr");
                Physics = ParseString(info, "Physics");
                VendorId = ParseUInt(serInfo, info, "VendorId");
                ProductCode = ParseUInt(serInfo, info, "ProductCode");
                RevisionNo = info.SelectSingleNode("RevisionNo") != null ? ParseUInt(serInfo, info, "RevisionNo") : null;
                XPathNavigator ident = info.SelectSingleNode("Identification");
                if (ident != null)
                {
                    Identification = (ushort)EcXmlUtility.ParseHexUInt32(ident.GetAttribute("Value", ""), serInfo, ident);
                    IdentificationAdo = (ushort)ParseUInt(serInfo, ident, "Ado");
                }
            }

            XPathNavigator previousPort = slaveNode.SelectSingleNode("PreviousPort");
            if (previousPort != null)
                PreviousPort = new PortInfo
                {
                    PhysAddr = ParseUInt(serInfo, previousPort, "PhysAddr"),
                    Port = EcPortNumber.EPortUndef.Parse(ParseString(previousPort, "Port"))
                };

            XPathNavigator processData = slaveNode.SelectSingleNode("ProcessData");
            if (processData != null)
            {
                Send = ParseProcessData(serInfo, processData.SelectSingleNode("Send"));
                Recv = ParseProcessData(serInfo, processData.SelectSingleNode("Recv"));
                OutputPdoList = EcInfoPdo.DeserializeXml(null, EcEsiInfoPdo.DeserializeXml(serInfo, EcEsiPdoType.EOutput, processData.Select("RxPdo")));
                InputPdoList = EcInfoPdo.DeserializeXml(null, EcEsiInfoPdo.DeserializeXml(serInfo, EcEsiPdoType.EInput, processData.Select("TxPdo")));
            }

            XPathNodeIterator coeCmds = slaveNode.Select("Mailbox/CoE/InitCmds/InitCmd");
            while (coeCmds.MoveNext())
            {
                var cmd = coeCmds.Current;
                CoEInitCommands.Add(new EcInfoCoeInitCommand
                {
                    Fixed = cmd.GetAttribute("Fixed", "") == "1" || cmd.GetAttribute("Fixed", "") == "true",
                    CompleteAccess = cmd.GetAttribute("CompleteAccess", "") == "1" || cmd.GetAttribute("CompleteAccess", "") == "true",
                    Transition = ParseTransitions(cmd),
                    Ccs = ParseUInt(serInfo, cmd, "Ccs"),
                    Index = ParseUInt(serInfo, cmd, "Index"),
                    SubIndex = ParseUInt(serInfo, cmd, "SubIndex"),
                    Data = ParseData(cmd),
                    Comment = ParseString(cmd, "Comment")
                });
            }

            XPathNodeIterator soeCmds = slaveNode.Select("Mailbox/SoE/InitCmds/InitCmd");
            while (soeCmds.MoveNext())
            {
                var cmd = soeCmds.Current;
                SoEInitCommands.Add(new EcInfoSoeInitCommand
                {
                    Fixed = cmd.GetAttribute("Fixed", "") == "1" || cmd.GetAttribute("Fixed", "") == "true",
                    Transition = ParseTransitions(cmd),
                    Chn = ParseUInt(serInfo, cmd, "DriveNo"),
                    Idn = ParseUInt(serInfo, cmd, "IDN"),
                    Data = ParseData(cmd),
                    Comment = ParseString(cmd, "Comment")
                });
            }

            // A disabled DC is written as an element holding PotentialReferenceClock only.
            HasDcEnabled = slaveNode.SelectSingleNode("DC/CycleTime0") != null;

            XPathNavigator hotConnect = slaveNode.SelectSingleNode("HotConnect");
            if (hotConnect != null)
                HotConnect = new HotConnectInfo
                {
                    GroupName = ParseString(hotConnect, "GroupName"),
                    GroupMemberCnt = ParseUInt(serInfo, hotConnect, "GroupMemberCnt"),
                    IdentificationValue = Identification ?? 0,
                    IdentificationAdo = IdentificationAdo
                };
        }

        private static ProcessDataInfo ParseProcessData(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (node == null) return null;
            return new ProcessDataInfo { BitStart = ParseUInt(serInfo, node, "BitStart"), BitLength = ParseUInt(serInfo, node, "BitLength") };
        }

        private static List<EcTransitionType> ParseTransitions(XPathNavigator cmd)
        {
            var transitions = new List<EcTransitionType>();
            XPathNodeIterator it = cmd.Select("Transition");
            while (it.MoveNext())
                transitions.Add(default(EcTransitionType).Parse(it.Current.Value));
            return transitions;
        }

        private static byte[] ParseData(XPathNavigator cmd)
        {
            string data = ParseString(cmd, "Data");
            return string.IsNullOrEmpty(data) ? new byte[0] : EcXmlUtility.ParseHexBinary(data);
        }

        private static string ParseString(XPathNavigator node, string name)
        {
            XPathNavigator child = node.SelectSingleNode(name);
            return child != null ? child.Value : null;
        }

        private static uint ParseUInt(EcEsiSerializationInfo serInfo, XPathNavigator node, string name)
        {
            XPathNavigator child = node.SelectSingleNode(name);
            return child != null ? EcXmlUtility.ParseHexUInt32(child.Value, serInfo, child) : 0;
        }
    }
}
