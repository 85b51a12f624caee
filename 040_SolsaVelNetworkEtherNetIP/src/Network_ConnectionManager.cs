/*
 * Scans for EtherNet/IP devices from the PC and uploads an AS-series CPU's EtherNet/IP data
 * exchange table into this network. A scan first resolves a local IPv4 address from the master
 * node's connector data source and checks it. It then runs five scan passes and merges their
 * results. An upload builds an AS-series business logic from the connector setting and reads the
 * exchange entries from the CPU. It maps each entry to a description-file ID, and for remote I/O
 * entries it also reads the module hardware configuration and, over Modbus TCP, the group master's
 * parameters. Results gather in three instance lists that each upload resets first. The returned
 * callback hands them to ImplementUploadResult only when it is invoked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherNetIP
{
    public partial class Network : NetworkBusType
    {
        /// <summary>
        /// Returns the devices found from the PC's own network interface together with warning
        /// texts. Failure results carry a user-facing message for the address lookup, the address
        /// check or cancellation.
        /// </summary>
        public MyResult<(HashSet<ScanListEIPNode> deviceList, IList<string> warnings)> ScanUsingComputer(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Developer mode only: shows the connector's driver and interface settings before
            // scanning starts.
            if (ProjectInfo.IsDeveloperMode)
            {
                var dataSource = MasterNode.ConnectorSetting.DataSource as CommgrConnectorSource;
                if (dataSource != null)
                {
                    MyRestrictMessageBox.ShowDialog(
                        $"DriverId: {dataSource.DriverId}" + Environment.NewLine +
                        $"DriverName: {dataSource.DriverName}" + Environment.NewLine +
                        $"EthCardName: {dataSource.EthCardName}" + Environment.NewLine +
                        $"LocalIP: {dataSource.LocalIp}" + Environment.NewLine +
                        $"InterfaceType: {dataSource.ConInterface}");
                }
            }

            // The scan needs a local address. Failures such as an missing adapter name or a
            // non-Ethernet interface are passed straight to the caller.
            var getIpResult = GetLocalIpForScan();
            var warnings = new List<string>();
            if (getIpResult.Result == false)
            {
                if (ProjectInfo.IsDeveloperMode)
                {
                    MyRestrictMessageBox.ShowDialog("GetLocalIpForScan Fail");
                }
                return MyResult<(HashSet<ScanListEIPNode> deviceList, IList<string> warnings)>.Failure(getIpResult.ErrorMessage);
            }

            // Rejects an address that resolved but fails CheckIPWork, and reports it as a network
            // setting error instead.
            if (EthernetCardInfo.CheckIPWork(getIpResult.ReturnValue.IPAddress) == false)
            {
                if (ProjectInfo.IsDeveloperMode)
                {
                    MyRestrictMessageBox.ShowDialog("CheckIPWork Fail");
                }
                return MyResult<(HashSet<ScanListEIPNode> deviceList, IList<string> warnings)>.Failure(Message.NetworkSettingError);
            }

            // Devices that the comparer treats as equal are kept once, so a device answering in
            // several passes appears only once in the result.
            var dev = new SortedSet<ScanListEIPNode>(new ByIpAddressComparer());
            // Five passes reduce missed replies. Progress reports 0, 20, 40, 60 and 80 after the
            // passes, then 100 after the loop.
            for (int i = 0; i < 5; i++)
            {
                // Cancellation is only checked before a pass starts, so a pass already running
                // always completes.
                if (isTaskCanceled.Value)
                {
                    return MyResult<(HashSet<ScanListEIPNode> deviceList, IList<string> warnings)>.Failure(Language.Common.Cancel);
                }
                var eipComm = new EipCommunication();
                eipComm.EtherNetScan(getIpResult.ReturnValue.IPAddress).ForEach(n =>
                {
                    dev.Add(n);
                });

                if (progressNotify != null)
                {
                    progressNotify(20 * i);
                }
            }

            var list = new HashSet<ScanListEIPNode>(dev);

            if (progressNotify != null)
            {
                progressNotify(100);
            }

            // An empty scan is still a success: the caller gets an empty set plus a single
            // warning.
            if (list.Any() == false)
            {
                warnings.Add("No device is detected.");
                return MyResult<(HashSet<ScanListEIPNode> deviceList, IList<string> warnings)>.OK((list, warnings));
            }
            return MyResult<(HashSet<ScanListEIPNode> deviceList, IList<string> warnings)>.OK((list, warnings));
        }

        /// <summary>
        /// Chooses the scan source by connector type. A Commgr source is used only when its
        /// interface is Ethernet and gives no subnet mask (null). A TCP source is looked up by
        /// adapter. Any other source, or a Commgr source on another interface, fails.
        /// </summary>
        private MyResult<(string IPAddress, string SubnetMask)> GetLocalIpForScan()
        {
            var connectorSetting = this.MasterNode.ConnectorSetting;
            // check and use data source
            if (connectorSetting.DataSource is CommgrConnectorSource ds)
            {
                // use as is
                if (ds.ConInterface == (int)CommgrConnectorSource.Interface.Ethernet)
                {
                    return MyResult<(string, string)>.OK((ds.LocalIp, null));
                }
            }
            else if (connectorSetting.DataSource is TcpConnectorSource ds2)
            {
                // find IP address from adapter name
                var adapterName = ds2.NetworkAdapterName;
                if (string.IsNullOrWhiteSpace(adapterName))
                {
                    return MyResult<(string, string)>.Failure(Message.EIP_Scan_AdapterNotSpecified);
                }
                // The adapter is matched on its Description text, not on its Name, so the setting
                // must hold the description exactly.
                var adapterRef = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(x => x.Description == adapterName);
                if (adapterRef == null)
                {
                    return MyResult<(string, string)>.Failure(string.Format(Message.EIP_Scan_CannotFindAdapter, adapterName));
                }
                // Takes the first unicast address that is IPv4 and not loopback. An adapter with
                // only IPv6 addresses therefore fails below.
                var adapterInfo = adapterRef.GetIPProperties().UnicastAddresses.FirstOrDefault(x => !IPAddress.IsLoopback(x.Address) && x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
                if (adapterInfo == null)
                {
                    return MyResult<(string, string)>.Failure("The selected network adapter has no IPv4 address");
                }
                var ip = adapterInfo.Address.ToString();
                var mask = adapterInfo.IPv4Mask.ToString();
                return MyResult<(string, string)>.OK((ip, mask));
            }
            return MyResult<(string, string)>
                .Failure("Please select an Ethernet interface to perform scanning");
        }
        
        /// <summary>
        /// Upload the data exchange table from the CPU.
        /// </summary>
        /// <param name="implementResult">Callback to save upload.</param>
        public MyResult<string> UploadFromCpu(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled)
        {
            // Only AS-type master nodes can upload. Any other node type gets a failure and a null
            // callback.
            if (this.MasterNode.NodeInfoBase is NodeInfo_AS)
            {
                return UploadDataExchangeTable_ObledexAsSeriesCpu(progressNotify, out implementResult, isTaskCanceled);
            }
            implementResult = null;
            return MyResult<string>.Failure("Undefined behavior");
        }

        private MyResult<string> UploadDataExchangeTable_ObledexAsSeriesCpu(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled)
        {
            // Cleared before any check so that a failed or cancelled upload never leaves results
            // from an earlier upload in the fields.
            implementResult = null;
            _uploadConnectionTable = null;
            _asRtuModuleParamUpload = null;
            _asRtuScmParamUpload = null;

            if (isTaskCanceled.Value)
            {
                return MyResult<string>.Failure(Language.Common.Cancel);
            }
            // check setting
            var asBizLogicResult = this.GetAsBusinessLogic(out var connectorSetting, out var businessLogic, isTaskCanceled);
            if (asBizLogicResult.Result == false)
            {
                return MyResult<string>.Failure(asBizLogicResult.ErrorMessage);
            }

            // Product type, machine code (parsed from a hex string) and the maximum connection
            // count from the EDS info all go into the CPU request below.
            var masterModule = this.MasterNode.NodeInfoBase.GetMainModuleBase();
            string prodType = masterModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType;
            ushort machineCode = ConvertExtension.ConvertHexStringToUInt16(masterModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode);
            int maxConnectionSupported = EdsReader.GetMaxConnection(masterModule.FieldBus.EtherNetIp.EdsInfo);
            if (businessLogic.UploadCpuEipDataExchangeData((short)connectorSetting.SlaveID, prodType, machineCode, (ushort)maxConnectionSupported, isTaskCanceled, out var uploadItem, out var dataExchangeMatrix) == false)
            {
                return MyResult<string>.Failure(businessLogic.LastErrorMessage);
            }

            // The lists are created only after the CPU read succeeds.
            // ProcessDataExchangeUpload_AsCpu and its two helper uploads append to them.
            _uploadConnectionTable = new List<(int? SlaveIndex, DataExFwPacketAS AsDetail)>();
            _asRtuModuleParamUpload = new List<(ushort RtuIndex, AsSeriesInfo ModuleParam)>();
            _asRtuScmParamUpload = new List<(uint HostIp, AsSeriesInfo AsScmParam)>();
            if (progressNotify != null)
            {
                // 50 marks the end of the CPU read; the per-item processing reports the range from
                // 50 to 100.
                progressNotify(50);
            }
            var processResult = ProcessDataExchangeUpload_AsCpu(uploadItem, progressNotify, isTaskCanceled);
            if (processResult.Result == false)
            {
                return processResult;
            }

            if (progressNotify != null)
            {
                progressNotify(100);
            }
            // The lambda reads the fields when it is invoked, not when it is created, so another
            // upload started before the callback runs replaces the data it saves.
            implementResult = () => this.ImplementUploadResult(this._uploadConnectionTable, this._asRtuModuleParamUpload, this._asRtuScmParamUpload, dataExchangeMatrix);

            // return { success } or { failed } + { warning }
            return string.IsNullOrWhiteSpace(processResult.ReturnValue) ? MyResult<string>.OK(Language.Common.Finished) : processResult;
        }

        /// <summary>
        /// Reads the hardware configuration of the remote I/O at item.RtuIndex through the CPU
        /// connection. The structure built from the master's main module tells the read what to
        /// expect. On success the parameters are stored under that index.
        /// </summary>
        private MyResult UploadAsEipRtuHwconfig_AsCpu(DataExFwPacketAS item, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // check setting
            var asBizLogicResult = this.GetAsBusinessLogic(out var connectorSetting, out var businessLogic, isTaskCanceled);
            if (asBizLogicResult.Result == false)
            {
                return asBizLogicResult;
            }

            var hardwareNode = this.MasterNode.NodeInfoBase;
            // The cast yields null for a non-AS node; this method is only reached on the AS upload
            // path.
            var asHelp = GetNodeOperatorAS(hardwareNode as NodeInfo_AS);
            var uploadStructure = asHelp.GetAsStructureDeviceDataAndCheck(asHelp.GetMainModuleBase());
            if (businessLogic.UploadAsEipRtuHwconfig((short)connectorSetting.SlaveID, uploadStructure,
                item.RtuIndex, progressNotify, out var paramUploaded, isTaskCanceled) == false)
            {
                return MyResult.Failure(businessLogic.LastErrorMessage);
            }

            this._asRtuModuleParamUpload.Add((item.RtuIndex, paramUploaded));
            return MyResult.OK();
        }

        /// <summary>
        /// Connects directly to the group master at hostIp over Modbus TCP on port 502 rather than
        /// through the CPU. The three flags choose which named parameter groups from its DDF to
        /// read. On success the filled AsSeriesInfo is stored with hostIp.
        /// </summary>
        private MyResult UploadAsEipRtuGroupMasterParameter(uint hostIp, string labelName, bool uploadRtuSetting,
            bool uploadEthBasic, bool uploadEthAdv, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            if (isTaskCanceled.Value)
            {
                return MyResult.Failure(Language.Common.Cancel);
            }
            // The packed uint address is turned into dotted text for the TCP connection.
            var hostIpText = IntExtension.ToIpAddressString(hostIp);
            var modBus = ModbusMaster.GetModbusTCP(0, hostIpText, 502, 1000, 3);
            // The cast yields null if the factory returns a different logic type; that case is
            // reported as an internal error.
            var scmX = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As00ScmFEN02, modBus) as SolsaVel.Communication.AsSeries.As00ScmFEN02;
            if (scmX == null)
            {
                return MyResult.Failure("Internal error");
            }

            var scmDdfResult = DiaReader.GetDiaDeviceIdByProdCode("0x000002000401");
            if (scmDdfResult.Result == false)
            {
                return MyResult.Failure("Cannot get DDF ID of AS00SCM-A");
            }
            // The hardware configuration from the DDF ID supplies the parameter group definitions
            // and their default values for the upload structure.
            var slaveHw = HardwareConfigurationFactory.CreateHardwareConfiguration(scmDdfResult.ReturnValue, false, false, Define.Enum.RoughProductSeries.Unknown);
            var paramList = new List<IParamRW>();
            // Each requested group must exist in the DDF by exact name. One missing name fails the
            // whole call before anything is read.
            if (uploadRtuSetting)
            {
                var x = (from y in slaveHw.DdfInfo.UserDefine.PLC.ParamRWList where y.Name == "RTU_Setting" select y).FirstOrDefault();
                if (x == null)
                {
                    return MyResult.Failure("Internal error (DDF)");
                }
                paramList.Add(x);
            }
            if (uploadEthBasic)
            {
                var x = (from y in slaveHw.DdfInfo.UserDefine.PLC.ParamRWList where y.Name == "RTU_Ethernet_Basic" select y).FirstOrDefault();
                if (x == null)
                {
                    return MyResult.Failure("Internal error (DDF)");
                }
                paramList.Add(x);
            }
            if (uploadEthAdv)
            {
                var x = (from y in slaveHw.DdfInfo.UserDefine.PLC.ParamRWList where y.Name == "RTU_Ethernet_Advance" select y).FirstOrDefault();
                if (x == null)
                {
                    return MyResult.Failure("Internal error (DDF)");
                }
                paramList.Add(x);
            }
            var param = new AsSeriesInfo();
            var uploadStructure = new AsStructureUpload(slaveHw.DdfInfo.UserDefine.PLC.MachineCode.CpuCode, slaveHw.ProductInfo.Name, slaveHw.CurrentDdfVersion,
                string.Empty, 0, null, null, paramList, null, slaveHw.ParameterBehavior.DdfParameterValueList);

            // The failure message names the module, the entry's label and the device logic's last
            // error, so the caller can list it as a warning.
            if (scmX.UploadAsEipRtuScmParameters(0, uploadStructure, param, isTaskCanceled) == false)
            {
                return MyResult.Failure(string.Format(
                        Message.CannotUploadModuleParameterFromEipRtu_Format,
                        "AS00SCM-A",
                        labelName,
                        scmX.LastErrorMessage));
            }
            this._asRtuScmParamUpload.Add((hostIp, param));
            return MyResult.OK();
        }

        /// <summary>
        /// Walks the uploaded entries in order and builds the connection table. Remote I/O entries
        /// also get their extra uploads. The success value is a warning text: missing description
        /// files and group-master failures. Hardware-config failures and cancellation end the call
        /// with a failure.
        /// </summary>
        private MyResult<string> ProcessDataExchangeUpload_AsCpu(IList<DataExFwPacketAS> uploadItem,
            Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var notFoundEds = new List<DataExFwPacketAS>();
            var warningComment = new List<string>();
            // No entries gives an empty warning text, which the caller reports as "Finished".
            if (uploadItem.Any() == false)
            {
                return MyResult<string>.OK(string.Empty);
            }

            var masterModule = this.MasterNode.CommunicationModuleBaseList.FirstOrDefault(x => x.IsMainModule);
            if (masterModule == null)
            {
                return MyResult<string>.Failure("Internal error occurred.");
            }
            if (masterModule.FieldBus.EtherNetIp == null)
            {
                return MyResult<string>.Failure("Internal error");
            }
            this.GetNodeBasicInfoList();
            for (int i = 0; i < uploadItem.Count; i++)
            {
                DataExFwPacketAS item = uploadItem[i];
                // Clears bit 7 of the major version before the lookup, so for example 0x83 becomes
                // 0x03.
                var diaDdfVer = (byte) (item.MajorVersion & (~0x80));
                var scannedData = (item.Vendor, item.DeviceType, item.ProductCode, diaDdfVer, (byte) item.MinorVersion);
                // An entry whose identity is all zero is skipped entirely and never enters the
                // connection table.
                if (scannedData == (0, 0, 0, 0, 0))
                {
                    continue;
                }
                var diaDdiResult = DiaReader.GetDiaDeviceIdByEipIdentity(item.Vendor, item.DeviceType, item.ProductCode, diaDdfVer, (byte) item.MinorVersion);
                int diaDdfId = diaDdiResult.ReturnValue;
                // An unknown identity still enters the table, with ID -1, and is also listed in
                // the warnings.
                if (diaDdiResult.Result == false)
                {
                    notFoundEds.Add(item);
                    diaDdfId = -1;
                }

                // Only entries whose RtuIndex differs from 0xFFFF get the remote I/O uploads.
                if (item.RtuIndex != 0xFFFF)
                {
                    // A hardware-config failure aborts the whole processing. A group-master
                    // failure below only adds a warning.
                    var n = this.UploadAsEipRtuHwconfig_AsCpu(item, null, isTaskCanceled);
                    if (n.Result == false)
                    {
                        return MyResult<string>.Failure(n.ErrorMessage);
                    }
                    var result = this.UploadAsEipRtuGroupMasterParameter(item.HostIp, item.LabelName, true, true, true, null, isTaskCanceled);
                    if (result.Result == false)
                    {
                        // A failure caused by cancellation is reported as Cancel instead of being
                        // turned into a warning.
                        if (isTaskCanceled.Value)
                        {
                            return MyResult<string>.Failure(Language.Common.Cancel);
                        }
                        warningComment.Add(string.Format(result.ErrorMessage));
                    }
                }
                // Spreads items over 50 to 100. For example, i = 2 of 4 gives 50 + 50 × 0.5 = 75;
                // the last item stays below 100, which is sent after the loop.
                int currentProgress = (int)(50 + 50 * ((float)i / uploadItem.Count));
                if (progressNotify != null)
                {
                    progressNotify(currentProgress);
                }
                this._uploadConnectionTable.Add((diaDdfId, item));
            }
            if (progressNotify != null)
            {
                progressNotify(100);
            }
            var warningMessage = new StringBuilder();
            // Adds one line per missing description file, formatted with the five identity values,
            // the major version again with bit 7 cleared.
            foreach (var item in notFoundEds)
            {
                var diaDdfVer = (byte)(item.MajorVersion & (~0x80));
                var paramList = new List<object>() { item.Vendor, item.DeviceType, item.ProductCode, diaDdfVer, item.MinorVersion };
                var s = string.Format(Message.EipEdsFileNotFound, paramList.ToArray());
                warningMessage.Append(s + "\r\n");
            }
            // Group-master warnings follow any EDS lines after a blank gap, under one header line,
            // with one line per warning.
            if (warningComment.Any())
            {
                if (warningMessage.Length > 0)
                {
                    warningMessage.Append("\r\n\r\n");
                }
                warningMessage.Append(string.Format(Message.Eip_UploadWarning_ScmParam, "AS00SCM-A")).Append("\r\n");
                foreach (var x in warningComment)
                {
                    warningMessage.Append(x).Append("\r\n");
                }
            }
            return MyResult<string>.OK(warningMessage.ToString());
        }

        /// <summary>
        /// Copies the D, X and Y start addresses from the project's first virtual rack onto the
        /// first rack of the matching connected remote I/O slave. It returns silently when no
        /// connected slave has that Id.
        /// </summary>
        public void LoadAsRtuDeviceRangeFromProjectNode(ProjectNodeInfo_EIP_AsRtu projectNode_AsRtu)
        {
            var targetNode = this.GetConnectedToMasterNodeAsRtuSlaves().FirstOrDefault(x => x.Id == projectNode_AsRtu.Id);
            if (targetNode == null)
            {
                return;
            }
            var asRtu = targetNode.NodeInfoShell as NodeInfo_AS;
            // First() expects the slave to have at least one rack and throws otherwise.
            var firstRack = asRtu.RackInfoList.First();
            var rackId = firstRack.Id;
            var projectRack = projectNode_AsRtu.ProjectNode.VirtualRackInfoList.FirstOrDefault();
            asRtu.DeviceRangeRule.ForceResetStartValue(rackId, Define.Enum.DataType.D, projectRack.DeviveRangeStartAddressTypeD, Define.Enum.DeviceRangeInOut.Dummy);
            asRtu.DeviceRangeRule.ForceResetStartValue(rackId, Define.Enum.DataType.X, projectRack.DeviveRangeStartAddressTypeX, Define.Enum.DeviceRangeInOut.Dummy);
            asRtu.DeviceRangeRule.ForceResetStartValue(rackId, Define.Enum.DataType.Y, projectRack.DeviveRangeStartAddressTypeY, Define.Enum.DeviceRangeInOut.Dummy);
        }

        /// <summary>
        /// A new operator is built on every call; all of them share this network's message box
        /// service.
        /// </summary>
        internal NodeOperatorAS GetNodeOperatorAS(NodeInfo_AS node)
        {
            return new NodeOperatorAS(node, this.MessageBoxService);
        }

        internal NodeOperatorAsRtu GetNodeOperatorAsRtu(NodeInfo_EIP_AsRtu node)
        {
            return new NodeOperatorAsRtu(node.NodeInfoShell, this.MessageBoxService);
        }
        /// <summary>
        /// Checks the master node's connector setting. When it is invalid, both out values are null
        /// and a failure is returned. Otherwise the As300 business logic is created over the
        /// setting's connector.
        /// </summary>
        private MyResult GetAsBusinessLogic(out ConnectorSetting connectorSetting, out AsSeriesBusinessLogic businessLogic, ReferenceBool isTaskCanceled)
        {
            connectorSetting = this.MasterNode.ConnectorSetting;
            var isValidConnectorSetting = connectorSetting.IsSettingValid();
            if (isValidConnectorSetting.Item1 == false)
            {
                connectorSetting = null;
                businessLogic = null;
                return MyResult.Failure(Message.InvalidCommunicationSetting);
            }
            businessLogic = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As300, connectorSetting.GetConnector());
            return MyResult.OK();
        }
    }
}
