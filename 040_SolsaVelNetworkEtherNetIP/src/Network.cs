/*
 * Downloads a master CPU's EtherNet/IP configuration from the project and checks it against a
 * connected device, when the master node is an AS-series CPU. The public entry points dispatch on
 * the master node type, then obtain an AsSeriesBusinessLogic through GetAsBusinessLogic and run a
 * device sequence in a fixed order: a pre step, then data transfers, then a post step. The data
 * exchange table download packs each table row into a DataExFwPacketAS through
 * PackDataExchangeTable and PacketDataExchangeInfo, after sending the hardware configuration of
 * each AS remote station. CompareVerifyCode uses the same packing to compute the verify code
 * locally and compare it with the one read from the device.
 */
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Communication.Qip;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Operator;
using SolsaVel.Network.ProjectConverter;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SolsaVel.Network.EtherNetIP
{
    public partial class Network : NetworkBusType
    {
        private readonly IReadOnlyList<uint> _completeIpList;

        private bool _isOnlineMode;

        /// <summary>
        /// Pairs an optional slot id with a raw connection table row, and starts as null.
        /// </summary>
        private List<(int? SlotId, DataExFwPacketAS RowInfo)> _uploadConnectionTable = null;

        /// <summary>
        /// 待上傳 參數備份
        /// </summary>
        private List<(ushort ModuleID, AsSeriesInfo DataInfo)> _asRtuModuleParamUpload = null;

        /// <summary>
        /// 待上傳 rms 參數備份
        /// </summary>
        private List<(uint ModuleID, AsSeriesInfo DataInfo)> _asRtuScmParamUpload = null;

        /// <summary>
        /// Returns a failure for any master other than NodeInfo_AS, so callers can always handle a
        /// failed result rather than an exception. On success the returned list holds warnings, or
        /// null when there are none.
        /// </summary>
        public MyResult<IList<string>> DownloadToCpu(int portId, Action<int> progressNotify, ReferenceBool isTaskCanceled, bool isOnlineDownload)
        {
            if (MasterNode.NodeInfoBase is NodeInfo_AS)
            {
                return DownloadDataExchangeTable_ObledexAsSeriesCpu(portId, progressNotify, isTaskCanceled, isOnlineDownload);
            }
            else
            {
                return MyResult<IList<string>>.Failure("Undefined behavior");
            }
        }

        /// <summary>
        /// Uses the same master-type dispatch as DownloadToCpu, here for the parameter backup
        /// download.
        /// </summary>
        public MyResult<IList<string>> DownloadParamBackupToCpu(uint ipAddress, Action<int> progressNotify, ReferenceBool isTaskCanceled, ParameterBackupRestore_Qip paramBackupRestoreSetting)
        {
            if (MasterNode.NodeInfoBase is NodeInfo_AS)
            {
                return DownloadParamBackupToPlc(ipAddress, progressNotify, isTaskCanceled, paramBackupRestoreSetting);
            }
            else
            {
                return MyResult<IList<string>>.Failure("Undefined behavior");
            }
        }

        /// <summary>
        /// 比對 硬體識別碼
        /// </summary>
        /// <returns></returns>
        public MyResult CompareVerifyCode(IDataExchangeTable table, EipOnlineInfo eipOnlineInfo, ReferenceBool isTaskCanceled)
        {
            // The result of the connection setup is checked before logic is used.
            MyResult result = GetAsBusinessLogic(out ConnectorSetting connectorSetting, out AsSeriesBusinessLogic logic, isTaskCanceled);
            if (!result.Result)
            {
                return MyResult.Failure(result.ErrorMessage);
            }
            // The layout lengths depend on whether the device reported a nonzero version, and the
            // same flag is passed to PacketFwPacketAndGetVerifyCode, so both calls assume the same
            // layout.
            var cpuEipDataexchangetableParm = logic.GetCpuEipDataExchangeTableLength(eipOnlineInfo.Version != 0);
            int DataexchangeinfoRowLegnth = cpuEipDataexchangetableParm.cFG_DATA_LENGTH;
            int DataExchangeInfoLength = cpuEipDataexchangetableParm.tOTAL_LENGTH;
            ushort ConnectionTableLength = cpuEipDataexchangetableParm.cONN_PARA_SIZE;

            // Packs the table exactly as a download would, using the connection count reported
            // online, so the computed code matches what the device would hold for the same table.
            MyResult<List<DataExFwPacketAS>> packResult = PackDataExchangeTable(eipOnlineInfo.MaxConnection, table);
            if (!packResult.Result)
            {
                return MyResult.Failure(packResult.ErrorMessage);
            }

            //封包 硬體識別碼
            MyResult<(List<uint> BitList, List<byte[]> ConanWordList)> VerifyCodeResult = logic.PacketFwPacketAndGetVerifyCode(packResult.ReturnValue, eipOnlineInfo.Version != 0, DataexchangeinfoRowLegnth, ConnectionTableLength, DataExchangeInfoLength);
            if (!VerifyCodeResult.Result)
            {
                return MyResult.Failure(VerifyCodeResult.ErrorMessage);
            }

            List<uint> bitList = VerifyCodeResult.ReturnValue.BitList;

            // Compares word by word over the locally computed list, so eipOnlineInfo.VerifyCode
            // needs at least as many entries as bitList. Any single mismatch ends the check.
            for (int i = 0; i < bitList.Count; i++)
            {
                if (bitList[i] != eipOnlineInfo.VerifyCode[i])
                {
                    return MyResult.Failure(result.ErrorMessage);
                }
            }

            return MyResult.OK();

        }

        /// <summary>
        /// Runs the backup sequence in order: PreParamBackupDownload, a support check against the
        /// device information area, formatting and download of the backup data, and then
        /// PostParamBackup. Any step that fails returns at once with that step's message.
        /// </summary>
        private MyResult<IList<string>> DownloadParamBackupToPlc(uint ipAddress, Action<int> progressNotify, ReferenceBool isTaskCanceled, ParameterBackupRestore_Qip paramBackupRestoreSetting)
        {
            if (!(MasterNode.NodeInfoBase is NodeInfo_AS nodeInfoAS))
            {
                return MyResult<IList<string>>.Failure("AH 為主站時，RTU 是否要出現在下載清單的規則會有點不同，請參考 EIP Builder 然後照做");
            }

            ModuleBase mainModule = nodeInfoAS.GetMainModuleBase();

            MyResult result = GetAsBusinessLogic(out ConnectorSetting connectorSetting, out AsSeriesBusinessLogic asBusinessLogic, isTaskCanceled);
            if (!result.Result)
            {
                return MyResult<IList<string>>.Failure(result.ErrorMessage);
            }
            string modType = mainModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType;
            ushort prodCode = mainModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode.ConvertHexStringToUInt16();


            // Filled in by PreParamBackupDownload and handed back to PostParamBackup, so the post
            // step works from the run/stop state that the pre step recorded.
            ReferenceBool isRunStop = new ReferenceBool();
            if (!asBusinessLogic.PreParamBackupDownload((short)connectorSetting.SlaveID, modType, prodCode, progressNotify, isTaskCanceled, isRunStop))
            {
                return MyResult<IList<string>>.Failure(asBusinessLogic.LastErrorMessage);
            }

            if (asBusinessLogic.CheckPlcSupportParamBackup((short)connectorSetting.SlaveID,
                (int)ParamBackupRestoreCommunication.ReadDeviceInformationStartAddress, ParamBackupRestoreCommunication.CheckCPUInformationReadCount, progressNotify, isTaskCanceled))
            {
                // Builds the backup settings first, then formats them for the given IP address
                // into the list of byte blocks that is sent to the PLC.
                ParamBackupInfo paramBackupInfo = GetParamBackupInfo(paramBackupRestoreSetting);
                MyResult<List<byte[]>> paramBackupResponse = FormatParamBackupData(ipAddress, paramBackupInfo);
                if (paramBackupResponse.Result)
                {
                    if (!asBusinessLogic.DownloadParamBackupToPlc(paramBackupResponse.ReturnValue, progressNotify, isTaskCanceled))
                    {
                        return MyResult<IList<string>>.Failure(asBusinessLogic.LastErrorMessage);
                    }
                }
                else
                {
                    return MyResult<IList<string>>.Failure("Fail to packet parameter data to Plc.");
                }
            }
            else
            {
                return MyResult<IList<string>>.Failure(asBusinessLogic.LastErrorMessage);
            }

            if (!asBusinessLogic.PostParamBackup((short)connectorSetting.SlaveID, isRunStop))
            {
                return MyResult<IList<string>>.Failure("Failed To post run stop");
            }

            // Reports 100 only after the post step has succeeded, so a failure never shows as
            // complete.
            if (progressNotify != null)
            {
                progressNotify.Invoke(100);
            }

            return MyResult<IList<string>>.OK(null);
        }

        /// <summary>
        /// 下載 資料交換表
        /// </summary>
        /// <returns></returns>
        private MyResult<IList<string>> DownloadDataExchangeTable_ObledexAsSeriesCpu(int portId, Action<int> progressNotify, ReferenceBool isTaskCanceled, bool isOnlineDownload)
        {
            List<string> errorMessageList = new List<string>();
            List<string> lcErrorMessageList = new List<string>();

            string cpuName = string.Empty;
            if (!(MasterNode.NodeInfoBase is NodeInfo_AS nodeInfoAS))
            {
                cpuName = "AH 為主站時，RTU 是否要出現在下載清單的規則會有點不同，請參考 EIP Builder 然後照做";
                return MyResult<IList<string>>.Failure(cpuName);
            }

            ModuleBase cpuMainModuleBase = nodeInfoAS.GetMainModuleBase();

            // Stops before any device communication when the network has no connections.
            if (!((IEnumerable<ConnectionInfo>)base.Connections).Any())
            {
                return MyResult<IList<string>>.Failure(cpuName);
            }

            IDataExchangeTable table = cpuMainModuleBase.FieldBus.EtherNetIp.DataExchangeBehavior
                                   .DataExchangeTableList.FirstOrDefault(x => x.PortId == portId);
            if (table == null)
            {
                return MyResult<IList<string>>.Failure("Cannot find data exchange table specified.");
            }

            // Exceeding the PPS boundary only adds a warning message, and the download continues.
            if (CalculatePps(MasterNode.NodeInfoBase, table) > (decimal)DataExchangeInfo.AsPpsWaringBoundary)
            {
                errorMessageList.Add(Message.Eip_Download_PpsOverLimitWarning);
            }

            //取用 通訊 設定
            MyResult result = GetAsBusinessLogic(out ConnectorSetting connectorSetting, out AsSeriesBusinessLogic asBusinessLogic, isTaskCanceled);
            if (!result.Result)
            {
                return MyResult<IList<string>>.Failure(result.ErrorMessage);
            }

            string modType = cpuMainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType;
            ushort prodCode = cpuMainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode.ConvertHexStringToUInt16();

            // Set by PreEipDownload and read later to decide whether the access code and
            // PostHwDownload step are needed.
            ReferenceBool rsHasUseMsgOPObject = new ReferenceBool();

            // Selects the rows whose remote side is an AS remote station, keeping table order.
            // Their position in this list later sets the slot number used for each station's
            // hardware configuration.
            List<IDataExchangeInfo> scannerList = new List<IDataExchangeInfo>(table.DataExchangeInfoList
                .Where(x => x.RemoteRowType == DataExchangeRemoteRowType.AsRtu));
            if (!asBusinessLogic.PreEipDownload((short)connectorSetting.SlaveID, modType, prodCode, scannerList.Any(), progressNotify, isTaskCanceled, rsHasUseMsgOPObject))
            {
                return MyResult<IList<string>>.Failure(asBusinessLogic.LastErrorMessage);
            }

            if (isTaskCanceled.Value)
            {
                return MyResult<IList<string>>.Failure(Language.Common.Cancel);
            }

            progressNotify?.Invoke(15);
            // First pass of the remote station hardware download. It reports through
            // islcModuleNotReady whether any LC module was not ready, which triggers the second
            // pass below.
            MyResult<string> downloadLinkConfigResult = DownloadEipRtuHwconfig((short)connectorSetting.SlaveID, asBusinessLogic, scannerList, true, progressNotify, isTaskCanceled, lcErrorMessageList, out bool islcModuleNotReady);
            if (!downloadLinkConfigResult.Result)
            {
                return MyResult<IList<string>>.Failure(downloadLinkConfigResult.ErrorMessage);
            }

            progressNotify?.Invoke(20);

            MyResult<string> tableResult = DownloadEipDataExchangeTable((short)connectorSetting.SlaveID, portId, table, asBusinessLogic, progressNotify, isTaskCanceled);

            if (!tableResult.Result)
            {
                return MyResult<IList<string>>.Failure(tableResult.ErrorMessage);
            }

            // When an LC module was not ready, waits 2000 ms, clears the first pass's LC messages
            // and repeats both the hardware configuration and the table download with isFirstTime
            // set to false. The table is sent again because the hardware configuration was re-sent
            // before it.
            if (islcModuleNotReady)
            {
                System.Threading.Thread.Sleep(2000);
                lcErrorMessageList.Clear();
                MyResult<string> downloadRtuConfigResult_second = DownloadEipRtuHwconfig((short)connectorSetting.SlaveID, asBusinessLogic, scannerList, false, progressNotify, isTaskCanceled, lcErrorMessageList, out bool isRtuModuleNotReady_second);
                if (!downloadRtuConfigResult_second.Result)
                {
                    return MyResult<IList<string>>.Failure(downloadRtuConfigResult_second.ErrorMessage);
                }

                MyResult<string> tableResult_second = DownloadEipDataExchangeTable((short)connectorSetting.SlaveID, portId, table, asBusinessLogic, progressNotify, isTaskCanceled);
                if (!tableResult_second.Result)
                {
                    return MyResult<IList<string>>.Failure(tableResult_second.ErrorMessage);
                }
            }

            if (rsHasUseMsgOPObject.Value)
            {
                // Reads the access code from the device and passes it to PostHwDownload together
                // with the flag set by the pre step.
                ReferenceInt accessCode = new ReferenceInt();
                ushort code = 0;
                asBusinessLogic.GetAccessCode((short)connectorSetting.SlaveID, out code);
                accessCode.Value = code;
                if (!asBusinessLogic.PostHwDownload((short)connectorSetting.SlaveID, rsHasUseMsgOPObject, accessCode))
                {
                    return MyResult<IList<string>>.Failure("Failed To post run stop");
                }
            }

            // Appends the LC messages after the earlier warnings so that both reach the caller in
            // one list. OK(null) means there was nothing to report.
            if (errorMessageList.Any() || lcErrorMessageList.Any())
            {
                errorMessageList.AddRange(lcErrorMessageList);
                return MyResult<IList<string>>.OK(errorMessageList);
            }
            else
            {
                return MyResult<IList<string>>.OK(null);
            }

            // Packs the table's rows (up to the master's connection count) and downloads them
            // with the project's tags.
            MyResult<string> DownloadEipDataExchangeTable(short slaveId, int tablePortId, IDataExchangeTable downloadTable, AsSeriesBusinessLogic logic, Action<int> progress, ReferenceBool isCanceled)
            {
                // The slot count comes from the CPU's EDS maximum connection count, so unused
                // slots are packed as empty placeholder rows. This local function captures
                // cpuMainModuleBase and isOnlineDownload from the enclosing method.
                var packResult = PackDataExchangeTable(EdsReader.GetMaxConnection(cpuMainModuleBase.FieldBus.EtherNetIp.EdsInfo), downloadTable);
                if (!packResult.Result)
                {
                    return MyResult<string>.Failure(packResult.ErrorMessage);
                }
                if (!logic.DownloadCpuEipDataExchangeData(slaveId, packResult.ReturnValue, GetTagRawData(), progress, isCanceled, isOnlineDownload))
                {
                    return MyResult<string>.Failure(logic.LastErrorMessage);
                }
                return MyResult<string>.OK(string.Empty);
            }
        }

        /// <summary>
        /// Sends one hardware configuration per AS remote station row through the scanner CPU's
        /// logic. When no logic is passed in, it builds one itself. Rows whose node is not an
        /// NodeInfo_EIP_AsRtu are skipped, and a station without CPU slot information stops the
        /// whole call with a failure.
        /// </summary>
        private MyResult<string> DownloadEipRtuHwconfig(short slaveId, AsSeriesBusinessLogic scannerAsBusinessLogic, IReadOnlyList<IDataExchangeInfo> asRtuDataExchangeList, bool isFirstTime, Action<int> progressNotify, ReferenceBool isTaskCanceled, IList<string> lcErrorMessageList, out bool islcModuleNotReady)
        {
            islcModuleNotReady = false;

            if (scannerAsBusinessLogic is null)
            {
                //取用 通訊 設定
                MyResult result = GetAsBusinessLogic(out ConnectorSetting connectorSetting, out AsSeriesBusinessLogic asBusinessLogic, isTaskCanceled);
                if (!result.Result)
                {
                    return MyResult<string>.Failure(result.ErrorMessage);
                }

                scannerAsBusinessLogic = asBusinessLogic;
            }

            // Fetches the connection list for the remote stations once. The local function below
            // captures it for every station's LC module setup.
            MyResult atuResult = GetAsRtuBusinessLogic(out var atuConnectionList, isTaskCanceled);
            if (!atuResult.Result)
            {
                return MyResult<string>.Failure(atuResult.ErrorMessage);
            }

            for (int i = 0; i < asRtuDataExchangeList.Count(); i++)
            {
                // Resolves the row's building block to its node id, so the row can be matched
                // against the network's nodes.
                Guid asRtuId = asRtuDataExchangeList.ToList()[i].BuildingBlock.NodeId;

                NodeInfo_EIP_AsRtu nodeInfoAsRtu = base.Nodes.FirstOrDefault(x => x.Id == asRtuId) as NodeInfo_EIP_AsRtu;
                if (nodeInfoAsRtu is null)
                {
                    continue;
                }

                NodeOperatorAsRtu nodeOperatorAsRu = GetNodeOperatorAsRtu(nodeInfoAsRtu);
                // Sets up the station's LC modules before its hardware configuration is packed.
                // Any not-ready module sets islcModuleNotReady and adds to lcErrorMessageList.
                PutChildModuleHandle(asRtuId, nodeOperatorAsRu, nodeInfoAsRtu, ref islcModuleNotReady, ref lcErrorMessageList);

                AsSeriesInfo hwconfigInfo = nodeOperatorAsRu.AsRtuPacketHWCONFIGDownload();
                if (hwconfigInfo.CpuSlotInfo is null)
                {
                    return MyResult<string>.Failure("cannot find Cpu slot information.");
                }

                // The slot number follows the row's position in the list, starting at 2. For
                // example, the third row (i = 2) goes to slot 4. A skipped row still uses up its
                // number.
                int enipSlotId = i + 2;

                if (!scannerAsBusinessLogic.DownloadEipAsRtuHwconfig(slaveId, enipSlotId, hwconfigInfo, progressNotify, isTaskCanceled))
                {
                    return MyResult<string>.Failure(scannerAsBusinessLogic.LastErrorMessage);
                }
            }

            return MyResult<string>.OK(string.Empty);

            // Sets up the LC modules of one remote station (see ConfigureLcModules).
            void PutChildModuleHandle(Guid rtuId, NodeOperatorAsRtu rtuOperator, NodeInfo_EIP_AsRtu rtuNode, ref bool isNotReady, ref IList<string> messages)
            {
                ConfigureLcModules(rtuId, rtuOperator, rtuNode, atuConnectionList, messages, isFirstTime, ref isNotReady);
            }
        }

        /// <summary>
        /// Produces exactly maxConnectionCount packets, indexed from 0. Table rows fill the first
        /// positions and the rest are placeholders with a null ConnectionTableLength. For example,
        /// with 4 connections and 2 rows, indexes 0 and 1 are packed and 2 and 3 are placeholders.
        /// A row that fails to pack fails the whole table.
        /// </summary>
        private MyResult<List<DataExFwPacketAS>> PackDataExchangeTable(int maxConnectionCount, IDataExchangeTable table)
        {
            List<DataExFwPacketAS> dataExchangeInfoList = new List<DataExFwPacketAS>();
            // Counts AS remote station rows only. For rows [AsRtu, Tag, AsRtu] the remote stations
            // get RtuIndex 0 and 1, and the Tag row gets 0xFFFF.
            UInt16 asRtuIndex = 0;
            for (byte i = 0; i < maxConnectionCount; i++)
            {
                DataExFwPacketAS packetInfo = null;
                if (i < table.DataExchangeInfoList.Count)
                {
                    var dataExchangeInfo = table.DataExchangeInfoList[i];
                    MyResult<DataExFwPacketAS> packetInfoResult = PacketDataExchangeInfo(i, asRtuIndex, dataExchangeInfo);
                    if (!packetInfoResult.Result)
                    {
                        return MyResult<List<DataExFwPacketAS>>.Failure(packetInfoResult.ErrorMessage);
                    }

                    packetInfo = packetInfoResult.ReturnValue;

                    if (dataExchangeInfo.RemoteRowType == DataExchangeRemoteRowType.AsRtu)
                    {
                        asRtuIndex++;
                    }
                }
                else
                {
                    packetInfo = new DataExFwPacketAS() { ConnectionTableIndex = i, ConnectionTableLength = null };
                }

                dataExchangeInfoList.Add(packetInfo);
            }

            return MyResult<List<DataExFwPacketAS>>.OK(dataExchangeInfoList);
        }

        /// <summary>
        /// Collects the tag data of all nodes through the AS master's delegates. For any other
        /// master it returns an empty TagRawData with default values.
        /// </summary>
        private TagRawData GetTagRawData()
        {
            TagRawData tagRawData = new TagRawData();

            if (MasterNode.NodeInfoBase is NodeInfo_AS asNode)
            {
                tagRawData.TotalTagRawData = asNode.GetAllNodeRecentTagRawData.Invoke();
                tagRawData.IsAllTagEmpty = asNode.IsAllNodeTagEmpty.Invoke();
            }

            return tagRawData;
        }

        /// <summary>
        /// Maps one data exchange row onto the firmware packet. It copies values from the row and
        /// its EDS, while the status, verify code, length, priority and fault state are set to
        /// fixed values. A failure to pack the config data is the only failure this method returns.
        /// </summary>
        private MyResult<DataExFwPacketAS> PacketDataExchangeInfo(byte index, UInt16 rtuIndex, IDataExchangeInfo info)
        {
            DataExFwPacketAS packetInfo = new DataExFwPacketAS();
            packetInfo.TableStatus = 1;
            packetInfo.ConnectionTableIndex = index;
            packetInfo.VerifyCode = 0;
            packetInfo.ConnectionTableLength = 0;

            MyResult<List<byte>> packetResult = info.PacketConfigData();
            if (packetResult.Result)
            {
                packetInfo.ConfigData = packetResult.ReturnValue.ToArray();
            }
            else
            {
                return MyResult<DataExFwPacketAS>.Failure(packetResult.ErrorMessage);
            }
            if (info.IsEnabled)
            {
                packetInfo.Enable = 1;
            }
            else
            {
                packetInfo.Enable = 0;
            }
            packetInfo.HostIp = info.AdapterIpAddress;
            packetInfo.O2tInst = (UInt16)info.OutputInstance.Value;
            // One RPI value sets both directions, so the O2T and T2O RPIs are always equal.
            packetInfo.O2tRpiUsec = (UInt32)info.Rpi.Value;
            packetInfo.O2tPriority = 8;
            packetInfo.O2tOwner = EdsReader.GetOwner(info.SelectConnection);
            packetInfo.T2oInst = (UInt16)info.InputInstance.Value;
            packetInfo.T2oRpiUsec = (UInt32)info.Rpi.Value;
            packetInfo.T2oCnxnType = (UInt16)info.Multicast;
            packetInfo.T2oPriority = 8;
            packetInfo.T2oOwner = EdsReader.GetOwner(info.SelectConnection);
            packetInfo.Vendor = info.EdsInfo.Basic.Device.VendCode;
            packetInfo.DeviceType = info.EdsInfo.Basic.Device.ProdType;
            packetInfo.ProductCode = info.EdsInfo.Basic.Device.ProdCode;
            packetInfo.MajorVersion = EdsReader.GetMajorDownloadValue(info.EdsInfo, info.EdsCompareRule);
            packetInfo.MinorVersion = (ushort)info.EdsInfo.Basic.Device.MinRev;
            packetInfo.ConfigInst = (UInt16)info.ConfigInstance.Value;
            packetInfo.ConfigSize = (UInt16)info.ConfigSize.Value;
            packetInfo.PortUsed = (UInt16)info.PortSegmentEnable;
            packetInfo.PortAddress = (UInt16)info.LinkAddress;
            packetInfo.PortPort = (UInt16)info.PortNumber;
            packetInfo.RpiTimeout = (UInt16)info.Timeout;
            packetInfo.TriggerMode = EdsReader.GetTriggerModeDownloadValue(info.TriggerMode);
            packetInfo.ElectronicKey = (Byte)info.EdsCompareRule;
            packetInfo.FaultState = 0;
            // Each Input row sets the T2O fields and every other row type sets the O2T fields.
            // When a row type occurs more than once, the last row of it wins.
            foreach (var dataInfo in info.Rows)
            {
                if (dataInfo.RowType == DataExchangeInfoRowTypeOptions.Input)
                {
                    packetInfo.T2oSize = (UInt16)dataInfo.Quantity.Value;
                    packetInfo.T2oRunIdle32Used = (UInt16)dataInfo.TransferFormat;
                    packetInfo.T2oMasterDevice = (UInt16)dataInfo.LocalStartAddressType;
                    packetInfo.T2oMasterInstOther = (UInt16)dataInfo.LocalStartAddressInteger;
                }
                else
                {
                    packetInfo.O2tSize = (UInt16)dataInfo.Quantity.Value;
                    packetInfo.O2tRunIdle32Used = (UInt16)dataInfo.TransferFormat;
                    packetInfo.O2tMasterDevice = (UInt16)dataInfo.LocalStartAddressType;
                    packetInfo.O2tMasterInstOther = (UInt16)dataInfo.LocalStartAddressInteger;
                }
            }

            packetInfo.LabelName = info.AdapterUserDefineName;

            if (info.RemoteRowType == DataExchangeRemoteRowType.AsRtu)
            {
                packetInfo.RtuIndex = rtuIndex;
            }
            else
            {
                packetInfo.RtuIndex = 0xFFFF;
            }

            if (info.RemoteRowType == DataExchangeRemoteRowType.Tag)
            {
                packetInfo.ConnectionMode = 1;
            }
            else
            {
                packetInfo.ConnectionMode = 0;
            }
            if (info.RemoteRowType == DataExchangeRemoteRowType.Tag)
            {
                // For a Tag row the name comes from its Input row. An empty name is sent as a
                // single zero byte, and any other name is encoded with the platform's default
                // encoding.
                IDataExchangeInfoRow_TAG handInfoRow = info.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Input) as IDataExchangeInfoRow_TAG;
                if (string.IsNullOrEmpty(handInfoRow.UserDefineTagName))
                {
                    packetInfo.TagName = new byte[1];
                }
                else
                {
                    packetInfo.TagName = (Encoding.Default).GetBytes(handInfoRow.UserDefineTagName);
                }
            }
            else
            {
                // For any row that is not a Tag row, the field carries the connection path instead
                // of a name.
                packetInfo.TagName = info.GetConnectionPath();
            }

            int direction = (int)EdsReader.GetDirection(info.SelectConnection);
            int classes = EdsReader.GetClasses(info.SelectConnection);

            // The direction value 1 becomes 128, the top bit of the byte, and the class value is
            // added to it. For example, direction 1 with class 3 gives a TransportType of 131, and
            // direction 0 with class 3 gives 3.
            if (direction == 1)
            {
                direction = 128;
            }

            packetInfo.TransportType = (byte)(direction + classes);

            //RTU 架構
            if (info.RemoteRowType == DataExchangeRemoteRowType.AsRtu)
            {
                packetInfo.RtuOptimizeConnection = 1;
            }
            else
            {
                packetInfo.RtuOptimizeConnection = 0;
            }


            return MyResult<DataExFwPacketAS>.OK(packetInfo);
        }

        /// <summary>
        /// Estimates the packets per second: each row with a nonzero RPI adds 2 divided by its RPI
        /// in seconds. The scan-time term is then added and the total is rounded to 2 decimals.
        /// </summary>
        private decimal CalculatePps(NodeInfoBase nodeInfo, IDataExchangeTable dataExchangeTable)
        {
            decimal total = 0;
            foreach (IDataExchangeInfo info in dataExchangeTable.DataExchangeInfoList)
            {
                if (info.Rpi.Value != 0)
                {
                    decimal rpi = info.Rpi.Value / 1000000;
                    total += (2 / rpi);
                }
            }

            // An AS master also adds one per started group of 8 rows. For example, 10 rows give
            // (10 + 7) / 8 = 2, plus AssumeScanTime converted to an integer.
            if (nodeInfo is NodeInfo_AS)
            {
                int bitLength = (dataExchangeTable.DataExchangeInfoList.Count + 7) / 8;
                bitLength += Convert.ToInt32(dataExchangeTable.AssumeScanTime);
                total += bitLength;
            }
            else
            {
                total += Convert.ToInt32(dataExchangeTable.AssumeScanTime);
            }

            total = Math.Round(total, 2);
            return total;
        }

    }
}
