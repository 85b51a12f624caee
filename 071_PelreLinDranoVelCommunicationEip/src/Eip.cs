/*
 * Reads and writes the EtherNet/IP settings of one device. The device's address, expected identity
 * and instance counts come from the EipNodeEdsInfo passed to the constructor. Every exchange
 * follows the same pattern: OpenCommunication registers a session and performs a forward open,
 * requests go out numbered by a sequence counter that starts at 1 and grows by one per request,
 * and CloseCommunication tears the session down. UploadEtherNetIpParameter dispatches to a Read
 * method that parses fixed byte offsets of each reply into a tree of display items.
 * DownloadEtherNetIpParameter dispatches to a Write method that packs a flat list of strings into
 * request payloads. Failures are collected in LastErrorMessage, which the public entry points
 * clear first and report from.
 */
using System.Collections.Generic;
using EIP = SolsaVel.Common.Communication.Protocol.EIPNET.EIP;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Common.Utility.Extension;
using System.Linq;
using System;
using SolsaVel.Define.Enum;
using SolsaVel.Network.EtherNetIP.Structure;
using System.Text;
using System.Threading;
using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Communication.Eip
{
    public class Eip
    {
        /// <summary>
        /// Holds the target IP address, the expected identity values (vendor, product type, name,
        /// revision) and the instance counts that drive the read loops. WriteIpSetting rewrites its
        /// IpAddress when the device answers at a new address.
        /// </summary>
        private EipNodeEdsInfo _eipNodeEdsInfo;
        /// <summary>
        /// Errors gathered during the current upload or download. Every failure path in the Read
        /// methods adds an entry before returning false, and the entry points return only the text
        /// of the first entry.
        /// </summary>
        public List<(Level level, string str)> LastErrorMessage { get; private set; } = new List<(Level, string)>();

        public Eip(EipNodeEdsInfo eipNodeEdsInfo)
        {
            _eipNodeEdsInfo = eipNodeEdsInfo;
        }

        /// <summary>
        /// Changes the address that every later OpenCommunication call made by this class targets.
        /// </summary>
        public void SetCurrentIpAddress(string ipAddress)
        {
            _eipNodeEdsInfo.IpAddress = ipAddress;
        }

        public string GetCurrentIpAddress()
        {
            return _eipNodeEdsInfo.IpAddress;
        }

        //     UploadEtherNetIpParameter
        #region UploadEtherNetIpParameter
        public MyResult<IEipParameterGroup> UploadEtherNetIpParameter(EipParameterGroupType type)
        {
            // Cleared so that the first entry read on failure belongs to this call.
            LastErrorMessage.Clear();
            EipParameterGroup eipParameterGroup = new EipParameterGroup(type);
            bool success;
            EipCommunication eipCommLib;
            EIP.SessionInfo si;
            // One session serves the whole read. If it cannot be opened, OpenCommunication has
            // already added COM_TIMEOUT, which becomes the failure text.
            if (OpenCommunication(_eipNodeEdsInfo.IpAddress, out eipCommLib, out si) == false)
            {
                return MyResult<IEipParameterGroup>.Failure(LastErrorMessage.FirstOrDefault().str);
            }

            // Sequence numbers start at 1 for this session. Each Read method advances the shared
            // counter through ref, so reads that make several requests stay numbered
            // consecutively.
            int seqCnt = 1;
            switch (type)
            {
                case EipParameterGroupType.ModuleStatus:
                    // Each Read method appends its items to eipParameterGroup and returns false
                    // after adding an error to LastErrorMessage.
                    success = ReadModuleStatus(eipCommLib, si, eipParameterGroup, ref seqCnt);
                    break;
                case EipParameterGroupType.IpSetting:
                    success = ReadIpSetting(eipCommLib, si, eipParameterGroup, ref seqCnt);
                    break;
                case EipParameterGroupType.PortStatus:
                    success = ReadPortStatus(eipCommLib, si, eipParameterGroup, ref seqCnt);
                    break;
                case EipParameterGroupType.Dlr:
                    success = ReadDlr(eipCommLib, si, eipParameterGroup, ref seqCnt);
                    break;
                default:
                    return MyResult<IEipParameterGroup>.Failure("unknown EipParameterGroupType");
            }
            // The session is closed before success is checked, so a failed read still releases it.
            CloseCommunication(eipCommLib, si);

            if (success == false)
            {
                return MyResult<IEipParameterGroup>.Failure(LastErrorMessage.FirstOrDefault().str);
            }

            return MyResult<IEipParameterGroup>.OK(eipParameterGroup);
        }

        /// <summary>
        /// Only IpSetting and Dlr are writable; any other type returns OK without contacting the
        /// device. Each Write method opens its own session or sessions.
        /// </summary>
        public MyResult DownloadEtherNetIpParameter(EipParameterGroupType type, List<string> downloadValue)
        {
            LastErrorMessage.Clear();

            switch (type)
            {
                case EipParameterGroupType.IpSetting:
                    return WriteIpSetting(downloadValue);

                case EipParameterGroupType.Dlr:
                    return WriteDlr(downloadValue);

                default:
                    break;

            }

            return MyResult.OK();
        }


        /// <summary>
        /// Issues one DLR parameter request and maps the fixed-layout reply into three item groups:
        /// network information, diagnostics and supervisor configuration.
        /// </summary>
        bool ReadDlr(EipCommunication eipCommLib,
                        EIP.SessionInfo si,
                        EipParameterGroup eipParameterGroup,
                        ref int seqCnt)
        {
            EIP.EncapsReply encapsReply_get_DlrParam = eipCommLib.GetDLRParam(si, seqCnt);
            seqCnt++;

            if (encapsReply_get_DlrParam == null)
            {
                LastErrorMessage.Add((Level.Error, "Failed to get identity object."));
                return false;
            }
            // The reply begins with a 22-byte encapsulation header. Bytes 22-23 hold the reply
            // service code and bytes 24-25 the status, which must be zero; the DLR attributes
            // start at byte 26.
            var tmp_encapsReply_get_DlrParam_data = encapsReply_get_DlrParam.EncapsData;

            if (tmp_encapsReply_get_DlrParam_data == null)
            {
                LastErrorMessage.Add((Level.Error, "The DLR parameter is empty."));
                return false;
            }

            // tmp_encapsReply_get_DlrParam_data service
            if (tmp_encapsReply_get_DlrParam_data[22] != 0x81 || tmp_encapsReply_get_DlrParam_data[23] != 0x00)
            {
                LastErrorMessage.Add((Level.Error, "Failed to get DLR Parameter"));
                return false;
            }

            // tmp_encapsReply_get_DlrParam_data status
            if (tmp_encapsReply_get_DlrParam_data[24] != 0x00 || tmp_encapsReply_get_DlrParam_data[25] != 0x00)
            {
                LastErrorMessage.Add((Level.Error, "Failed to get DLR parameter status."));
                return false;
            }

            // Bytes 26-28 are single-byte codes turned into display text through the resource
            // table. For example, a topology byte of 1 looks up "Network Topology_1", and "1" is
            // shown if no entry exists. Bytes 29 and 30 stay numeric because they feed the
            // dropdown and the editable fields below.
            string strNwTopo = ReferToEipParameterValues("Network Topology", tmp_encapsReply_get_DlrParam_data[26].ToString());
            string strNwStatus = ReferToEipParameterValues("Network Status", tmp_encapsReply_get_DlrParam_data[27].ToString());
            string strSupervisorStatus = ReferToEipParameterValues("Supervisor Status", tmp_encapsReply_get_DlrParam_data[28].ToString());
            string strEnableSupervisor = tmp_encapsReply_get_DlrParam_data[29].ToString();
            string strSupervisorPrecedence = tmp_encapsReply_get_DlrParam_data[30].ToString();
            // Multi-byte fields are read with BitConverter in host byte order: interval at 31-34,
            // timeout at 35-38, VLAN ID at 39-40 and fault count at 41-42. For bytes 90 01 00 00
            // on a little-endian host the interval is 400.
            string strBeaconInterval = BitConverter.ToInt32(tmp_encapsReply_get_DlrParam_data, 31).ToString();
            string strBeaconTimeout = BitConverter.ToInt32(tmp_encapsReply_get_DlrParam_data, 35).ToString();
            string strVLANId = BitConverter.ToInt16(tmp_encapsReply_get_DlrParam_data, 39).ToString();
            string strFaultCount = BitConverter.ToInt16(tmp_encapsReply_get_DlrParam_data, 41).ToString();

            string Port1Info = "";
            string Port2Info = "";
            {
                // One six-byte buffer is filled from offset 47 for port 1 and refilled from offset
                // 57 for port 2. Each MAC string is built before the next copy overwrites the
                // buffer.
                var tmp_port1_mac_address = new byte[6];

                // Each port entry is a 4-byte IP followed by a 6-byte MAC: port 1 at 43-52, port 2
                // at 53-62. MAC bytes print as colon-separated uppercase hex pairs.
                string strPort1_IP = tmp_encapsReply_get_DlrParam_data.Skip(43).Take(4).ToArray().IpAddressByteToString();
                Buffer.BlockCopy(tmp_encapsReply_get_DlrParam_data, 47, tmp_port1_mac_address, 0, 6);
                string strPort1_MAC = string.Join(":", tmp_port1_mac_address.Select(b => b.ToString("X2")));

                string strPort2_IP = tmp_encapsReply_get_DlrParam_data.Skip(53).Take(4).ToArray().IpAddressByteToString();
                Buffer.BlockCopy(tmp_encapsReply_get_DlrParam_data, 57, tmp_port1_mac_address, 0, 6);
                string strPort2_MAC = string.Join(":", tmp_port1_mac_address.Select(b => b.ToString("X2")));

                Port1Info = $"IP: {strPort1_IP}\nMAC: {strPort1_MAC}";
                Port2Info = $"IP: {strPort2_IP}\nMAC: {strPort2_MAC}";

            }

            // Bytes 63-64 are skipped. The IP at 65-68 and the MAC at 69-74 form the text shown
            // under RING_SUPV.
            string Precedence
                = $"IP: {tmp_encapsReply_get_DlrParam_data.Skip(65).Take(4).ToArray().IpAddressByteToString()}\nMAC: "
                + $"{string.Join(":", tmp_encapsReply_get_DlrParam_data.Skip(69).Take(6).Select(b => b.ToString("X2")))}";

            // Byte 75 is the last byte read from the reply and is shown as a plain number.
            string strLastActiveNodeOnPort
                = tmp_encapsReply_get_DlrParam_data[75].ToString();

            // Items with an empty first argument are identified only by their EIPPara label. The
            // NW_STATUS and FAULT_DET items carry actions that later call ClearRapidFaults and
            // ClearDLRCount. Those methods open their own sessions, because the one used here is
            // closed right after this read.
            EipParameterItem_KeyValue networkInformation = new EipParameterItem_KeyValue("DLR Network Information", EIPPara.DLR_INFO, string.Empty);
            networkInformation._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.NW_TOPO, strNwTopo));
            EipParameterItem_KeyValue netWorkStatus = new EipParameterItem_KeyValue(string.Empty, EIPPara.NW_STATUS, strNwStatus);
            netWorkStatus._actions.Add(new KeyValuePair<string, Func<bool>>(Language.ClearRapidFaults, () => ClearRapidFaults()));
            networkInformation._items.Add(netWorkStatus);
            networkInformation._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.RING_SUPV, Precedence));
            networkInformation._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.A_SUPV_PRE, strLastActiveNodeOnPort));
            eipParameterGroup._items.Add(networkInformation);

            EipParameterItem_KeyValue faultDiagnosis = new EipParameterItem_KeyValue("DLR Network Diagnostics", EIPPara.RING_FAULT, string.Empty);
            EipParameterItem_KeyValue faultCount = new EipParameterItem_KeyValue(string.Empty, EIPPara.FAULT_DET, strFaultCount);
            faultCount._actions.Add(new KeyValuePair<string, Func<bool>>(Language.Clear, () => ClearDLRCount()));
            faultDiagnosis._items.Add(faultCount);
            faultDiagnosis._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.SUPV_STATUS, strSupervisorStatus));
            faultDiagnosis._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.NODE_P1, Port1Info));
            faultDiagnosis._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.NODE_P2, Port2Info));
            eipParameterGroup._items.Add(faultDiagnosis);

            // The five configuration items appear in the same order as the five strings WriteDlr
            // expects: enable flag, precedence, beacon interval, beacon timeout and VLAN ID. The
            // dropdown offers the values "0" and "1", labelled from the resource table.
            var supervisorConfig = new EipParameterItem_KeyValue("Ring Supervisor Configuration Parameters", EIPPara.PARAM, string.Empty);
            var supervisorMode = new EipParameterItem_KeyValue_DropdownMenu("Ring Supervisor", EIPPara.EN_SUP_MODE, strEnableSupervisor, false);
            supervisorMode.Options.Add(new KeyValuePair<string, string>(EipParameterValues.ResourceManager.GetString("Ring Supervisor_0"), "0"));
            supervisorMode.Options.Add(new KeyValuePair<string, string>(EipParameterValues.ResourceManager.GetString("Ring Supervisor_1"), "1"));
            supervisorConfig._items.Add(supervisorMode);
            supervisorConfig._items.Add(new EipParameterItem_KeyValue("Ring Supervisor Precedence", EIPPara.SUPV_PRE, strSupervisorPrecedence, false));

            supervisorConfig._items.Add(new EipParameterItem_KeyValue("Beacon Interval (us)", EIPPara.BC_INTV, strBeaconInterval, false));
            supervisorConfig._items.Add(new EipParameterItem_KeyValue("Beacon Timeout (us)", EIPPara.BC_TIMEOUT, "" + strBeaconTimeout, false));
            supervisorConfig._items.Add(new EipParameterItem_KeyValue("DLR VLAN ID", EIPPara.VALN_ID, strVLANId, false));
            eipParameterGroup._items.Add(supervisorConfig);

            return true;
        }

        /// <summary>
        /// Sends the five supervisor settings in one SetDLRParam request on a fresh session. The
        /// item count is checked after opening, so the wrong-count path closes the session itself
        /// before returning.
        /// </summary>
        MyResult WriteDlr(List<string> downloadValue)
        {
            if (OpenCommunication(_eipNodeEdsInfo.IpAddress, out EipCommunication eipCommLib, out EIP.SessionInfo si) == false)
            {
                return MyResult.Failure("COM_TIMEOUT");
            }

            const int downloadItemCount = 5;
            if (downloadValue.Count != downloadItemCount)
            {
                CloseCommunication(eipCommLib, si);
                return MyResult.Failure($"Fail to packet download items. Items quantity is {downloadValue.Count}");
            }

            int seqCnt = 1;

            try
            {

                // u8 Enable_Supervisor_Mode, u8 Supervisor_Precedence, u32 Beacon_Interval, u32 Beacon_Timeout, u16 VLAN_ID
                string strEnableSupervisor = downloadValue[0];
                string strSupervisorPrecedence = downloadValue[1];
                string strBeaconInterval = downloadValue[2];
                string strBeaconTimeout = downloadValue[3];
                string strVLANId = downloadValue[4];

                // Packs a 12-byte payload: two single bytes, two 4-byte ints and one 2-byte short,
                // in host byte order. For "1","5","400","1960","0" on a little-endian host this
                // yields 01 05 90 01 00 00 A8 07 00 00 00 00. Parse errors and out-of-range values
                // throw, and the finally block still closes the session.
                byte[] tmp_byEnableSupervisor = new byte[2] { byte.Parse(strEnableSupervisor), byte.Parse(strSupervisorPrecedence) };
                byte[] tmp_byBeaconInterval = BitConverter.GetBytes(int.Parse(strBeaconInterval));
                byte[] tmp_byBeaconTimeout = BitConverter.GetBytes(int.Parse(strBeaconTimeout));
                byte[] tmp_byVLANId = BitConverter.GetBytes(short.Parse(strVLANId));
                byte[] tmp_data = tmp_byEnableSupervisor
                                        .Concat(tmp_byBeaconInterval)
                                        .Concat(tmp_byBeaconTimeout)
                                        .Concat(tmp_byVLANId)
                                        .ToArray();

                EIP.EncapsReply set_IP_mode_Reply = eipCommLib.SetDLRParam(si, seqCnt, tmp_data);
                seqCnt++;
                if (set_IP_mode_Reply == null) return MyResult.Failure("COM_TIMEOUT");

                if (set_IP_mode_Reply != null)
                {
                    // The reply's last two bytes are treated as its status; both must be zero for
                    // the write to count as done.
                    if (set_IP_mode_Reply.EncapsData[set_IP_mode_Reply.EncapsData.Length - 1] != 0 || set_IP_mode_Reply.EncapsData[set_IP_mode_Reply.EncapsData.Length - 2] != 0)
                    {
                        return MyResult.Failure("BOP_UPDATE_FAILED");
                    }
                }
            }
            finally
            {
                CloseCommunication(eipCommLib, si);
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Reads two attributes per Ethernet link instance, speed then interface flags, and adds
        /// one port status item per instance. Loop index 0 maps to device instance 1, so instances
        /// 1 through EthernetLinkClassMaxInst are queried. A count of zero adds no items and
        /// returns true.
        /// </summary>
        bool ReadPortStatus(EipCommunication eipCommLib,
                            EIP.SessionInfo si,
                            EipParameterGroup eipParameterGroup,
                            ref int seqCnt)
        {

            for (int instId = 0; instId < _eipNodeEdsInfo.EthernetLinkClassMaxInst; ++instId)
            {
                string strLinkStatus;

                EIP.EncapsReply encapsReply_getInterfaceSpeed = eipCommLib.GetInterfaceSpeed(si, seqCnt, instId + 1);
                seqCnt++;
                if (encapsReply_getInterfaceSpeed == null)
                {
                    LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                    return false;
                }
                var tmp_encapsReply_getInterfaceSpeed_data = encapsReply_getInterfaceSpeed.EncapsData;
                if (tmp_encapsReply_getInterfaceSpeed_data == null)
                {
                    LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                    return false;
                }
                // Both replies must carry service bytes 0x8E, 0x00 at 22-23 and a zero status at
                // 24-25 before their data at byte 26 is read.
                if (tmp_encapsReply_getInterfaceSpeed_data[22] != 0x8E || tmp_encapsReply_getInterfaceSpeed_data[23] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Fail get interface speed service."));
                    return false;
                }
                if (tmp_encapsReply_getInterfaceSpeed_data[24] != 0x00 || tmp_encapsReply_getInterfaceSpeed_data[25] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface speed status."));
                    return false;
                }

                // Speed is a 4-byte integer at offset 26, shown with a Mbps suffix; for example,
                // 100 gives "100 Mbps".
                int intLinkSpeed = BitConverter.ToInt32(tmp_encapsReply_getInterfaceSpeed_data, 26);
                strLinkStatus = intLinkSpeed.ToString() + " Mbps";



                // The flag request takes the next sequence number. The null-conditional access
                // treats a missing reply and missing data the same way.
                EIP.EncapsReply encapsReply_getInterfaceFlag = eipCommLib.GetInterfaceFlag(si, seqCnt, instId + 1);
                seqCnt++;
                var tmp_encapsReply_getInterfaceFlag_data = encapsReply_getInterfaceFlag?.EncapsData;
                if (tmp_encapsReply_getInterfaceFlag_data == null)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface flag data."));
                    return false;
                }
                if (tmp_encapsReply_getInterfaceFlag_data[22] != 0x8E || tmp_encapsReply_getInterfaceFlag_data[23] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface flag service."));
                    return false;
                }
                if (tmp_encapsReply_getInterfaceFlag_data[24] != 0x00 || tmp_encapsReply_getInterfaceFlag_data[25] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface flag status."));
                    return false;
                }

                // Bit 0 of the first flag byte is the link state. When it is 0, the duplex,
                // negotiation, fault and even the speed text are replaced by "-", so a down link
                // shows only its link status.
                int intLinkStatus = tmp_encapsReply_getInterfaceFlag_data[26].GetBitFromByte(0);
                string strLinkStatus2;
                string strDuplex;
                string strNegotiationStatus;
                string strHardwareFault;
                if (intLinkStatus == 0)
                {
                    strDuplex = "-";
                    strNegotiationStatus = "-";
                    strHardwareFault = "-";
                    strLinkStatus = "-";

                    strLinkStatus2 = ReferToEipParameterValues("Link Status", intLinkStatus.ToString());

                }
                else
                {
                    strLinkStatus2 = ReferToEipParameterValues("Link Status", intLinkStatus.ToString());

                    // For an active link, bit 1 gives duplex, the range returned by
                    // GetBitFromByteRange(2, 3) gives negotiation status, and bit 6 gives hardware
                    // fault. Each is turned into text through ReferToEipParameterValues.
                    strDuplex = ReferToEipParameterValues("Half/Full Duplex", tmp_encapsReply_getInterfaceFlag_data[26].GetBitFromByte(1).ToString());
                    strNegotiationStatus = ReferToEipParameterValues("Negotiation Status", tmp_encapsReply_getInterfaceFlag_data[26].GetBitFromByteRange(2, 3).ToString());
                    strHardwareFault = ReferToEipParameterValues("Hardware Fault", tmp_encapsReply_getInterfaceFlag_data[26].GetBitFromByte(6).ToString());
                }

                // The item key uses the zero-based index (PortStatus_0), while the displayed port
                // number is one-based.
                eipParameterGroup._items.Add(new EipParameterItem_PortStatus("PortStatus_" + instId.ToString(), (instId + 1).ToString(), strLinkStatus2, strLinkStatus, strDuplex, strNegotiationStatus, strHardwareFault));
            }
            return true;
        }

        /// <summary>
        /// For each TCP/IP interface instance (index 0 maps to instance 1), sends three requests in
        /// order: IP mode, interface configuration and host name. It then builds one port group per
        /// instance. Any failed check aborts the whole read with false.
        /// </summary>
        bool ReadIpSetting(EipCommunication eipCommLib,
                            EIP.SessionInfo si,
                            EipParameterGroup eipParameterGroup,
                            ref int seqCnt)
        {
            for (int instId = 0; instId < _eipNodeEdsInfo.TcpIpInterfaceClassMaxInst; ++instId)
            {
                string strLinkConfiguredMode, strLinkIpAddress, strLinkSubnetMask, strLinkGatewayAddress, strLinkDnsName;

                EIP.EncapsReply encapsReply_getLinkConfiguredMode = eipCommLib.GetIPMode(si, seqCnt, instId + 1);
                seqCnt++;
                if (encapsReply_getLinkConfiguredMode == null)
                {
                    LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                    return false;
                }
                var tmp_encapsReply_getLinkConfiguredMode_data = encapsReply_getLinkConfiguredMode.EncapsData;
                if (tmp_encapsReply_getLinkConfiguredMode_data == null)
                {
                    LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                    return false;
                }
                if (tmp_encapsReply_getLinkConfiguredMode_data[22] != 0x8E || tmp_encapsReply_getLinkConfiguredMode_data[23] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to Get IP status service"));
                    return false;
                }

                if (tmp_encapsReply_getLinkConfiguredMode_data[24] != 0x00 || tmp_encapsReply_getLinkConfiguredMode_data[25] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to Get IP status status"));
                    return false;
                }

                // The configured mode is a 2-byte value at offset 26, kept as its number so the
                // dropdown can match it against its options "0", "1" and "2".
                strLinkConfiguredMode = BitConverter.ToInt16(tmp_encapsReply_getLinkConfiguredMode_data, 26).ToString();
                // getLinkCurrentConfigured
                EIP.EncapsReply encapsReply_getLinkCurrentConfigured = eipCommLib.GetInterfaceConfig(si, seqCnt, instId + 1);
                seqCnt++;
                var tmp_encapsReply_getLinkCurrentConfigured_data = encapsReply_getLinkCurrentConfigured?.EncapsData;
                if (tmp_encapsReply_getLinkCurrentConfigured_data == null)
                {
                    LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                    return false;
                }
                if (tmp_encapsReply_getLinkCurrentConfigured_data[22] != 0x8E || tmp_encapsReply_getLinkCurrentConfigured_data[23] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface config service"));
                    return false;
                }

                if (tmp_encapsReply_getLinkCurrentConfigured_data[24] != 0x00 || tmp_encapsReply_getLinkCurrentConfigured_data[25] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface config status"));
                    return false;
                }

                // IP address, subnet mask and gateway are consecutive 4-byte fields at 26, 30 and
                // 34, each formatted by IpAddressByteToString.
                strLinkIpAddress = tmp_encapsReply_getLinkCurrentConfigured_data.Skip(26).Take(4).ToArray().IpAddressByteToString();
                strLinkSubnetMask = tmp_encapsReply_getLinkCurrentConfigured_data.Skip(30).Take(4).ToArray().IpAddressByteToString();
                strLinkGatewayAddress = tmp_encapsReply_getLinkCurrentConfigured_data.Skip(34).Take(4).ToArray().IpAddressByteToString();

                EIP.EncapsReply encapsReply_getLinkDNSName = eipCommLib.GetHostName(si, seqCnt, instId + 1);
                seqCnt++;
                var tmp_encapsReply_getLinkDNSName_data = encapsReply_getLinkDNSName?.EncapsData;
                if (tmp_encapsReply_getLinkDNSName_data == null)
                {
                    LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                    return false;
                }
                if (tmp_encapsReply_getLinkDNSName_data[22] != 0x8E || tmp_encapsReply_getLinkDNSName_data[23] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get host name service"));
                    return false;
                }

                if (tmp_encapsReply_getLinkDNSName_data[24] != 0x00 || tmp_encapsReply_getLinkDNSName_data[25] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get host name status"));
                    return false;
                }

                strLinkDnsName = string.Empty;
                {
                    {
                        // The host name is a 2-byte length at offset 26 followed by that many
                        // bytes from offset 28. Lengths above 32 are rejected, and a length of 0
                        // yields an empty name.
                        int tmp_linkModeIdLen = BitConverter.ToInt16(tmp_encapsReply_getLinkDNSName_data, 26);
                        if (tmp_linkModeIdLen > 32)
                        {
                            LastErrorMessage.Add((Level.Error, "Host name length is greater than 32 char."));
                            return false;
                        }
                        strLinkDnsName = Encoding.Default.GetString(tmp_encapsReply_getLinkDNSName_data, 28, tmp_linkModeIdLen);
                    }

                    var e = new EipParameterItem_KeyValue_DropdownMenu("IP Configured", EIPPara.IPCONFIG, strLinkConfiguredMode, false);
                    e.Options.Add(new KeyValuePair<string, string>(EipParameterValues.ResourceManager.GetString("IP Configured_0"), "0"));
                    e.Options.Add(new KeyValuePair<string, string>(EipParameterValues.ResourceManager.GetString("IP Configured_1"), "1"));
                    e.Options.Add(new KeyValuePair<string, string>(EipParameterValues.ResourceManager.GetString("IP Configured_2"), "2"));

                    // The port group's items follow the per-port order WriteIpSetting reads: mode,
                    // IP, mask, gateway, host name. The label uses the one-based port number.
                    var port_x = new EipParameterItem_KeyValue($"Port{instId}", $"{EIPPara.PORT} {instId + 1}", string.Empty);
                    port_x._items.Add(e);
                    port_x._items.Add(new EipParameterItem_KeyValue_IpAddress("IP Address", EIPPara.IPADDR, strLinkIpAddress));
                    port_x._items.Add(new EipParameterItem_KeyValue_IpAddress("Subnet Mask", EIPPara.SUBMASK, strLinkSubnetMask));
                    port_x._items.Add(new EipParameterItem_KeyValue_IpAddress("Gateway Address", EIPPara.GADDR, strLinkGatewayAddress));
                    port_x._items.Add(new EipParameterItem_KeyValue("Host Name", EIPPara.HOSTNAME, strLinkDnsName, false));
                    eipParameterGroup._items.Add(port_x);
                }
            }
            return true;
        }
        /// <summary>
        /// Writes host name, IP mode and address settings for each port in turn, one session per
        /// port. Afterwards it makes sure the stored IpAddress points at an address the device
        /// answers on, because the written settings can move the device to a new address.
        /// </summary>
        MyResult WriteIpSetting(List<string> downloadValue)
        {
            int seqCnt = 1;

            var new_ipAddress_list = new HashSet<string>();

            // Description	SIZE	Remark
            // u8					IP_Configured
            // char[32]		Host_Name           STRING 					Ascii string, at least one character long.
            // ipaddr			IP_Address
            // ipaddr			Subnet_Mask
            // ipaddr			Gateway_Address
            const int downloadItemCount = 5;
            // The list is flat, five strings per port: mode, IP, mask, gateway, host name. With
            // PortListCount 2 it must hold 10 entries, and the second port uses indexes 5 to 9.
            if (downloadValue.Count != _eipNodeEdsInfo.PortListCount * downloadItemCount)
            {
                return MyResult.Failure($"Fail to packet download items. Items quantity is {downloadValue.Count}");
            }


            for (int i = 0; i < _eipNodeEdsInfo.PortListCount; ++i)
            {
                string strIpConfigured = downloadValue[i * downloadItemCount];
                string strIpAddress = downloadValue[i * downloadItemCount + 1];
                string strSubnetMask = downloadValue[i * downloadItemCount + 2];
                string strGateway = downloadValue[i * downloadItemCount + 3];
                string strDnsName = downloadValue[i * downloadItemCount + 4];

                // The mode string is parsed to a 4-byte int; for example, "2" becomes 02 00 00 00
                // on a little-endian host.
                byte[] tmp_ipConfigured = BitConverter.GetBytes(int.Parse(strIpConfigured));

                // Trying to find IP address that can open
                EipCommunication eipCommLib;
                EIP.SessionInfo si;
                // If the stored address no longer answers, the addresses written for earlier ports
                // are tried instead, and the first that opens becomes the stored address. For the
                // first port that set is still empty, so only the stored address can succeed.
                if (OpenCommunication(_eipNodeEdsInfo.IpAddress, out eipCommLib, out si) == false)
                {
                    if (OpenCommunication(new_ipAddress_list, out string public_reconnect_ipAddress, out eipCommLib, out si))
                    {
                        _eipNodeEdsInfo.IpAddress = public_reconnect_ipAddress;
                    }
                    else
                    {
                        return MyResult.Failure("COM_TIMEOUT");
                    }
                }

          
                try
                {

                    // The host name payload is a 2-byte length followed by the name's bytes,
                    // padded with one zero byte to an even length. The prefix keeps the unpadded
                    // count, so "abc" becomes 03 00 61 62 63 00.
                    byte[] tmp_byteDnsName = Encoding.Default.GetBytes(strDnsName);
                    byte[] tmp_byte_2_header_length = BitConverter.GetBytes((short)tmp_byteDnsName.Length);
                    if (tmp_byteDnsName.Length % 2 != 0)
                    {
                        byte[] tmp_byte_2_fill_bottom = new byte[1] { 0 };
                        tmp_byteDnsName = tmp_byteDnsName.Concat(tmp_byte_2_fill_bottom).ToArray();
                    }

                    byte[] tmp_IP_data_reset_dnsName = tmp_byte_2_header_length.Concat(tmp_byteDnsName).ToArray();
                    EIP.EncapsReply set_LinkDnsName_Reply = eipCommLib.SetHostName(si, seqCnt, i + 1, tmp_IP_data_reset_dnsName);
                    seqCnt++;
                    if (set_LinkDnsName_Reply == null) return MyResult.Failure("COM_TIMEOUT");

                    // The order is host name, then IP mode, then address configuration, each with
                    // the next sequence number. seqCnt is not reset between ports.
                    EIP.EncapsReply mod_IP_mode_Reply = eipCommLib.SetIPMode(si, seqCnt, i + 1, tmp_ipConfigured);
                    seqCnt++;
                    if (mod_IP_mode_Reply == null) return MyResult.Failure("COM_TIMEOUT");

                    // A 22-byte zeroed buffer receives the IP at 0, the mask at 4 and the gateway
                    // at 8; the remaining bytes are sent as zeros.
                    byte[] tmp_byte_4_IPAddr = new byte[4 * 5 + 2]; // The max buffer size
                    Array.Clear(tmp_byte_4_IPAddr, 0, tmp_byte_4_IPAddr.Length);
                    StringExtension.IpStringToByteArray(strIpAddress, tmp_byte_4_IPAddr, 0);
                    StringExtension.IpStringToByteArray(strSubnetMask, tmp_byte_4_IPAddr, 4);
                    StringExtension.IpStringToByteArray(strGateway, tmp_byte_4_IPAddr, 8);
                    EIP.EncapsReply mod_IP_addr_Reply = eipCommLib.SetInterfaceConfig(si, seqCnt, i + 1, tmp_byte_4_IPAddr);
                    seqCnt++;
                    // Only a non-null reply is checked, and its last two bytes must both be zero.
                    if (mod_IP_addr_Reply != null)
                    {
                        if (mod_IP_addr_Reply.EncapsData[mod_IP_addr_Reply.EncapsData.Length - 1] != 0 || mod_IP_addr_Reply.EncapsData[mod_IP_addr_Reply.EncapsData.Length - 2] != 0)
                        {
                            return MyResult.Failure("BOP_UPDATE_FAILED");
                        }
                    }
                    // The written address is remembered so later ports and the final reconnect can
                    // find the device if it moves there.
                    new_ipAddress_list.Add(strIpAddress);
                    CloseCommunication(eipCommLib, si);
                }
                finally
                {
                    CloseCommunication(eipCommLib, si);
                }
            }

            // If the stored address is not among the addresses just written, the device is looked
            // for at the new ones. This runs up to five rounds, 500 ms apart, each trying every
            // written address, and the first that opens replaces the stored address. After five
            // failed rounds, which include 2.5 s of sleeping, the result is COM_CONNECT_FAIL.
            if (new_ipAddress_list.Contains(_eipNodeEdsInfo.IpAddress) == false)
            {
                for (int i = 0; i < 5; ++i)
                {
                    if (OpenCommunication(new_ipAddress_list, out string public_reconnect_ipAddress, out EipCommunication eipCommLib, out EIP.SessionInfo si))
                    {
                        _eipNodeEdsInfo.IpAddress = public_reconnect_ipAddress;
                        CloseCommunication(eipCommLib, si);
                        return MyResult.OK();
                    }
                    Thread.Sleep(500);
                }
                return MyResult.Failure("COM_CONNECT_FAIL");
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Reads the identity object and builds two groups: product identity, and module status
        /// including whether the device matches the EDS identity. Once the header is stripped, the
        /// offsets below are relative: service at 0-1, status at 2-3, data from 4.
        /// </summary>
        bool ReadModuleStatus(EipCommunication eipCommLib,
                                EIP.SessionInfo si,
                                EipParameterGroup eipParameterGroup,
                                ref int seqCnt)
        {
            EIP.EncapsReply encapsReply_getIdentityObject = eipCommLib.GetIdentityObject(si, seqCnt);
            seqCnt++;

            if (encapsReply_getIdentityObject == null)
            {
                LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                return false;
            }
            var tmp_device_get_IdentityObject_data = encapsReply_getIdentityObject.EncapsData;

            if (tmp_device_get_IdentityObject_data == null)
            {
                LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                return false;
            }

            tmp_device_get_IdentityObject_data = tmp_device_get_IdentityObject_data.Skip(22).ToArray(); //remove 22 byte Encapsulation header
            if (tmp_device_get_IdentityObject_data[0] != 0x81 || tmp_device_get_IdentityObject_data[1] != 0x00)
            {
                LastErrorMessage.Add((Level.Error, "Service code isn't 0x8100"));
                return false;
            }

            if (tmp_device_get_IdentityObject_data[2] != 0x00 || tmp_device_get_IdentityObject_data[3] != 0x00)
            {
                // A non-zero status word is decoded by EipCommunication.ReadStatus, and its name
                // and description become the error text.
                var errInfo = EipCommunication.ReadStatus(BitConverter.ToUInt16(tmp_device_get_IdentityObject_data, 2));
                LastErrorMessage.Add((Level.Error, errInfo.Name + " | " + errInfo.Description));
                return false;
            }

            // The vendor ID at 4-5 is zero-padded to four digits to form the resource key; for
            // example, 1 becomes "0001". If no name is found, the padded number itself is shown.
            string Vendor_ID = BitConverter.ToInt16(tmp_device_get_IdentityObject_data, 4).ToString().PadLeft(4, '0');
            string strProdVendor = EipVendorNames.ResourceManager.GetString(Vendor_ID) ?? Vendor_ID;
            int intVendorId = BitConverter.ToInt16(tmp_device_get_IdentityObject_data, 4);

            // The product type at 6-7 is looked up as "Product Type_0x" plus at least two hex
            // digits; for example, 12 gives the key "Product Type_0x0C".
            string strProdType = ReferToEipParameterValues("Product Type", "0x" + BitConverter.ToInt16(tmp_device_get_IdentityObject_data, 6).ToString("X2"));
            int intProductType = BitConverter.ToInt16(tmp_device_get_IdentityObject_data, 6);
            // Bytes 8-9 are not used. The revision is major byte 10 and minor byte 11 joined with
            // a dot, so 2 and 3 give "2.3".
            string strRevision = tmp_device_get_IdentityObject_data[10].ToString() + "." + tmp_device_get_IdentityObject_data[11].ToString();

            // Owned is bit 0 and Configured is bit 2 of the status byte at offset 12.
            string strOwned = ReferToEipParameterValues("Owned", tmp_device_get_IdentityObject_data[12].GetBitFromByte(0).ToString());
            string strConfigured = ReferToEipParameterValues("Configured", tmp_device_get_IdentityObject_data[12].GetBitFromByte(2).ToString());
            // Bits are read from the 16-bit status word in bytes 12 and 13. Bits 4-7 hold the
            // internal state, and bits 8-11 (bits 0-3 of byte 13) hold the fault pairs formatted
            // as 2-digit binary keys.
            string strInternalSt = ReferToEipParameterValues("Internal State", tmp_device_get_IdentityObject_data[12].GetBitFromByteRange(4, 4).ToString());
            // For example, a two-bit value of 1 becomes the key "Minor Fault_01".
            string strMinorFault = ReferToEipParameterValues("Minor Fault", tmp_device_get_IdentityObject_data[13].GetBitFromByteRange(0, 2).IntToBinString(2));
            string strMajorFault = ReferToEipParameterValues("Major Fault", tmp_device_get_IdentityObject_data[13].GetBitFromByteRange(2, 2).IntToBinString(2));
            string strProdName = string.Empty;
            // Byte 18 is the name length and the name starts at byte 19; bytes 14-17 are skipped.
            // Lengths over 32 fail, 0 leaves the name empty, and a reply shorter than the stated
            // length yields only the bytes present.
            int tmp_productNameLen = tmp_device_get_IdentityObject_data[18];
            if (tmp_productNameLen > 32)
            {
                LastErrorMessage.Add((Level.Error, "The length of product's name is greater than 32 characters."));
                return false;
            }
            if (tmp_productNameLen > 0)
            {
                if (tmp_device_get_IdentityObject_data.Length >= 19 + tmp_productNameLen)
                {
                    strProdName = Encoding.Default.GetString(tmp_device_get_IdentityObject_data, 19, tmp_productNameLen);
                }
                else
                {
                    strProdName = Encoding.Default.GetString(tmp_device_get_IdentityObject_data, 19, tmp_device_get_IdentityObject_data.Length - 19);
                }
            }

            // ModIdentStatus
            string strModIdent = string.Empty;
            // The module counts as matched only when vendor ID, product type, product name and the
            // "major.minor" revision built from the EDS values all equal what the device reported.
            // For example, EDS MajRev 2 and MinRev 3 must meet revision bytes 2 and 3.
            string strRevision2 = $"{_eipNodeEdsInfo.MajRev.ToString()}.{_eipNodeEdsInfo.MinRev.ToString()}";
            if (_eipNodeEdsInfo.VendCode.Equals(intVendorId)
                && _eipNodeEdsInfo.ProdType.Equals(intProductType)
                && _eipNodeEdsInfo.ProdName.Equals(strProdName)
                && strRevision2.Equals(strRevision))
            {
                strModIdent = EIPPara.MATCHED;
            }
            else
            {
                strModIdent = EIPPara.NONMACHED;
            }



            EipParameterItem_KeyValue EtherVendInfo = new EipParameterItem_KeyValue(string.Empty, EIPPara.INDENTI, string.Empty);
            EtherVendInfo._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.PROD_VENDOR, strProdVendor));
            EtherVendInfo._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.PROD_TYPE, strProdType));
            EtherVendInfo._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.PROD_NAME, strProdName));
            EtherVendInfo._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.REVISION, strRevision));
            eipParameterGroup._items.Add(EtherVendInfo);

            EipParameterItem_KeyValue module_status = new EipParameterItem_KeyValue(string.Empty, EIPPara.STATUS, string.Empty);
            module_status._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.MAJFAULT, strMajorFault));
            module_status._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.MINFAULT, strMinorFault));
            module_status._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.INTERSTATE, strInternalSt));
            module_status._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.CONFIGURED, strConfigured));
            module_status._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.OWNED, strOwned));
            module_status._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.MOD_IDENT, strModIdent));
            eipParameterGroup._items.Add(module_status);
            return true;
        }


        /// <summary>
        /// Looks up "{section}_{key}" in the resource table; for example, "Link Status" and "1"
        /// give "Link Status_1". When the entry is missing or the lookup throws, the raw key is
        /// returned, so a value is always shown.
        /// </summary>
        string ReferToEipParameterValues(string section, string key)
        {
            try
            {
                return EipParameterValues.ResourceManager.GetString($"{section}_{key}") ?? key;
            }
            catch (Exception)
            {
                return key;
            }
        }
        #endregion
        #region Eip Operation

        /// <summary>
        /// Creates a new EipCommunication and session on each call, registers the session with the
        /// address, then performs a forward open with argument 0. If either step fails, it adds
        /// COM_TIMEOUT and returns false.
        /// </summary>
        public bool OpenCommunication(string ipAddress, out EipCommunication eipCommLib, out EIP.SessionInfo si)
        {
            si = new EIP.SessionInfo();
            eipCommLib = new EipCommunication();
            if (eipCommLib.RegisterSession(ref si, ipAddress) == false)
            {
                LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                return false;
            }


            if (eipCommLib.ForwardOpen(ref si, 0) == false)
            {
                LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tries the addresses in enumeration order and stops at the first that opens, returning it
        /// in newIpAddress. An empty sequence returns false with all outputs null. After failed
        /// attempts, the outputs hold the last attempt's objects and newIpAddress stays null.
        /// </summary>
        public bool OpenCommunication(IEnumerable<string> ipAddresses,
                                    out string newIpAddress,
                                    out EipCommunication eipCommLib,
                                    out EIP.SessionInfo si)
        {
            if (ipAddresses == null) throw new ArgumentNullException(nameof(ipAddresses));

            newIpAddress = null;
            si = null;
            eipCommLib = null;
            foreach (var ipAddress in ipAddresses)
            {
                if (OpenCommunication(ipAddress, out eipCommLib, out si))
                {
                    newIpAddress = ipAddress;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Reverses OpenCommunication: the forward close is sent before the session is
        /// unregistered.
        /// </summary>
        public void CloseCommunication(EipCommunication eipCommLib, EIP.SessionInfo si)
        {
            eipCommLib.ForwardClose(ref si);
            eipCommLib.UnregisterSession(ref si);
        }

        /// <summary>
        /// Action bound to the DLR network status item. It opens its own session to the stored
        /// address, sends one clear request with sequence number 1 and closes the session in
        /// finally. Only a missing reply counts as failure.
        /// </summary>
        public bool ClearRapidFaults()
        {
            OpenCommunication(_eipNodeEdsInfo.IpAddress, out EipCommunication eipCommLib, out EIP.SessionInfo si);

            int seqCnt = 1;
            try
            {
                EIP.EncapsReply encapsReply = eipCommLib.ClearDLRRapidFault(si, seqCnt);
                seqCnt++;
                if (encapsReply == null)
                {
                    LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                    return false;
                }
            }
            finally
            {
                CloseCommunication(eipCommLib, si);
            }
            return true;
        }

        /// <summary>
        /// Action bound to the DLR fault count item. It works like ClearRapidFaults but also
        /// requires the reply's last two bytes to be zero.
        /// </summary>
        public bool ClearDLRCount()
        {
            OpenCommunication(_eipNodeEdsInfo.IpAddress, out EipCommunication eipCommLib, out EIP.SessionInfo si);

            int seqCnt = 1;

            try
            {
                EIP.EncapsReply encapsReply = eipCommLib.ClearDLRCount(si, seqCnt);
                seqCnt++;
                if (encapsReply == null)
                {
                    LastErrorMessage.Add((Level.Error, "COM_TIMEOUT"));
                    return false;
                }
                if (encapsReply != null)
                {
                    if (encapsReply.EncapsData[encapsReply.EncapsData.Length - 1] != 0 || encapsReply.EncapsData[encapsReply.EncapsData.Length - 2] != 0)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                CloseCommunication(eipCommLib, si);
            }
            return true;
        }
        #endregion
    }
}
