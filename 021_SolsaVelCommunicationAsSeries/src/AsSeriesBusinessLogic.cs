/*
 * Implements the AS ETN logic shared by the AS series controllers. A factory picks the series
 * subclass, and this base class runs a device check and a hardware scan over one Communication
 * object built from the connector. Scan opens the link and runs CheckDeviceAndGetData, which calls
 * CheckMachineCode first and then reads system data and the label name, prompting the user where
 * versions or labels disagree. Scan then sends a fixed series of packet requests to count racks,
 * list the modules in each slot, read each slot's configuration data and the IO config checksum,
 * and calls series hooks for function cards and RTU mode before reading function card box types.
 * Each request follows the same order: set parameters on the packet factory, Pack, SendAndReceive,
 * Unpack, then read ResponseBlock. IsKeepCommunication decides whether the check methods close the
 * link when they finish, and Scan sets it when it opens the link itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Protocol.Communication;
using SolsaVel.Define.Protocol.HWCONFIG;
using MappingTable = SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
using SolsaVel.ProjectFile.V0008;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;

namespace SolsaVel.Communication.AsSeries
{
    /// <summary>
    /// 使用AS ETN通訊協定的基類
    /// 由於 AS200、AS300 使用相同協定，為降低實作複雜度，將相同的協定實作放在本Class中
    /// </summary>
    public abstract partial class AsSeriesBusinessLogic
    {
        /// <summary>
        /// Series-specific hooks. CheckDeviceAndGetData calls GetSystemData and GetLabelName, and
        /// Scan calls ScanFunctionCard and then ScanRtuWorkingMode after the shared rack and slot
        /// reads; in each of these callers a false result makes the caller return false at once.
        /// </summary>
        public abstract bool GetSystemData(short slaveID, out AsSystemData asSystemData);

        public abstract bool GetLabelName(short slaveID, IParamLabelName asStructure, out string labelName);

        public abstract bool GetFunctionCardInfo(short slaveID, int bid, int sid, out AsStructureScanFunctionCard asStructureScanFunctionCard);

        public abstract bool GetModuleInformation(short slaveID, int bid, int sid, out AsStructureVersionInfo asModuleInfo);

        protected abstract bool GetRemoteIoConfigurationWay(short slaveId, out ushort configurationWay);

        /// <summary>
        /// Transfer hooks for CPU parameters, data exchange lists, IO allocation module enables and
        /// tag data; they take the same ReferenceBool cancellation flag type that Scan polls
        /// between its stages.
        /// </summary>
        protected abstract bool UploadCpuParameters(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled);

        protected abstract bool UploadCpuDataExchangeList(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled);

        protected abstract bool DownloadCpuParameters(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled);

        protected abstract bool DownloadCpuDataExchangeList(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled);

        protected abstract bool UploadModuleEnablesOfIoAllocationSetting(short slaveId, out bool[] enables);

        protected abstract bool UploadTagRawData(short slaveId, out TagRawData tagRawData, ReferenceBool isTaskCanceled);

        protected abstract bool DownloadModuleEnablesOfIoAllocationSetting(short slaveId, AsSeriesModuleEnable moduleEnable);

        protected abstract bool DownloadTagRawData(short slaveId, ReferenceInt accessCode, TagRawData tagRawData, ReferenceBool isTaskCanceled);

        protected abstract bool ScanFunctionCard(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> progressNotify);

        protected abstract bool ScanRtuWorkingMode(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> progressNotify);

        /// <summary>
        /// Callers can read it, but only this class and derived classes can assign it; it starts as
        /// an empty string rather than null.
        /// </summary>
        public string LastErrorMessage { get; protected set; } = string.Empty;

        /// <summary>
        /// Single Communication wrapper created from the connector and used by every check and scan
        /// method here. For each request its AsPacketFactory is first given a Set... call, which
        /// chooses what the following Pack builds, and ResponseBlock is read right after a
        /// successful Unpack, before the next request is set up.
        /// </summary>
        protected internal readonly SolsaVel.Common.Communication.Communication _communication;

        protected AsSeriesBusinessLogic(IConnector connector)
        {
			// Only the connector is stored in the wrapper; each method checks IsConnected and
			// opens the link itself before it talks to the controller.
			_communication = new SolsaVel.Common.Communication.Communication(connector);
        }

        /// <summary>
        /// 當掃描結束後是否保持連線
        /// </summary>
		public bool IsKeepCommunication { get; set; }

        /// <summary>
        /// AS00SCM的指令Slot
        /// 與一般AS Series作法略有差異
        /// 一般AS Series的CPU Slot Info存在Slave Rack Info的第0筆Slot Info
        /// 但AS00SCM的作法與AH增設資料交換模組(Data Exchange Card)類似，是在Master Rack Info裡額外新增一個Slot Info
        /// </summary>
		public static IEnumerable<(ushort index, string name, ProtocolType protocolType, string length, string address)> GetAs00scmDataExchangeList()
		{
			// A new list with the same two FunctionCard entries is built on every call, so a
			// caller's changes never affect later calls; length and address are kept as text, for
			// example "32" and "0x1000" for index 0.
			return new List<(ushort index, string name, ProtocolType protocolType, string length, string address)>()
			{
				(0, "FunctionCard1", ProtocolType.FunctionCard, "32", "0x1000"),
				(1, "FunctionCard2", ProtocolType.FunctionCard, "32", "0x2000")
			};
		}

		/// <summary>
		/// 以工廠模式產生不同系列對應的業務邏輯
		/// </summary>
		/// <param name="businessLogicType">PLC業務邏輯</param>
		/// <param name="connector">PLC連線方式</param>
		/// <returns></returns>
		public static AsSeriesBusinessLogic Create(BusinessLogicType businessLogicType, IConnector connector)
        {
            // Each listed value maps to one concrete class, and the connector is passed through
            // unchanged so the new object builds its own Communication from it.
            switch (businessLogicType)
            {
                case BusinessLogicType.As300:
                    return new As300Series(connector);
                case BusinessLogicType.As200:
                    return new As200Series(connector);
                case BusinessLogicType.As100:
                    return new As100Series(connector);
                case BusinessLogicType.As524cVariant:
                    return new As524cVariant(connector);
                case BusinessLogicType.As00ScmFEN02:
                    return new As00ScmFEN02(connector);
                // The EtherCAT transfers (project, ENI, parameter table) are the common AS ones; the AS300
                // protocol carries them.
                case BusinessLogicType.ConnectToIPC:
                case BusinessLogicType.ProgramAndParameterAndIO:
                    return new As300Series(connector);
                default:
                    // Any value not listed above throws instead of returning null, so callers
                    // never receive a null logic object.
                    throw new ArgumentOutOfRangeException(nameof(businessLogicType));
            }
        }

		/// <summary>
		/// Closes the link whatever IsKeepCommunication holds; use it to end a session kept open by
		/// that flag.
		/// </summary>
		public void CloseCommunication()
        {
            _communication.Close();
        }

        /// <summary>
        /// 檢查硬體是否正確並取回硬體設定
        /// </summary>
        /// <param name="slaveID">從站ID</param>
        /// <param name="asStructure">連線用結構</param>
        /// <param name="asSeriesInfo">掃描結果存放的結構</param>
        /// <param name="compareControllerFwAndDdfVersion">是否需要比對控制器固件版本與DDF版本(Function Registry的CPU version會跳過比對)</param>
        /// <returns></returns>
        public virtual bool CheckDeviceAndGetData(short slaveID, AsStructureGetDeviceDataAndCheck asStructure, ref AsSeriesInfo asSeriesInfo, bool compareControllerFwAndDdfVersion)
        {
            try
            {
                // Opening only when not already connected lets Scan call this method on the link
                // it has already opened, without reopening it.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                #region 檢查機型錯誤

                // The model check runs first, so system data and the label name are never read
                // from a controller of the wrong model.
                if (!CheckMachineCode(slaveID, asStructure))
                {
                    return false;
                }

                #endregion

                #region 取得通訊模組固件資訊

                AsSystemData asSystemData;
                if (!GetSystemData(slaveID, out asSystemData))
                {
                    return false;
                }
                // Stored on the scan result and then used for the firmware version comparison
                // below.
                asSeriesInfo.AsSystemData = asSystemData;

                #region 提示固件版本過舊
                // isNewer is true when the DDF version, given as text, is above the controller's
                // CPU module version, both compared as ushort values; it is computed even when
                // comparison is off but is only used inside the flag check.
                bool isNewer = (ushort)DataConvert.GetDdfVersionFromString(asStructure.CurrentDdfVersion) > asSeriesInfo.AsSystemData.CPUModuleVer;
                if (compareControllerFwAndDdfVersion)
                {
                    if (isNewer)
                    {
                        // Only Yes, the default button, continues; No cancels the whole check.
                        // When the flag is off or the controller is not older, no dialog appears.
                        if (MyRestrictMessageBox.ShowDialog
                            (
                                string.Format
                                (
                                    Language.AsFirmwareOldConfirm,
                                    DataConvert.GetDdfVersionFromLast2Bytes(asSeriesInfo.AsSystemData.CPUModuleVer)
                                ),
                                SolsaVel.Language.Common.Confirm,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question,
                                MessageBoxDefaultButton.Button1
                            ) == DialogResult.No)
                        {
                            return CommunicationFailedOrCancelled(Language.Cancel);
                        }
                    }
                }
                #endregion

                #endregion

                #region 標籤名稱
                
                // The configured label name is required even when label comparison is off: a null
                // or empty value fails the check before any label is read from the controller.
                string defaultCpuLabelName = asStructure.ConfiguredCpuLabelName;

                if (String.IsNullOrEmpty(defaultCpuLabelName))
                {
                    return CommunicationFailedOrCancelled(Language.LabelNameEmpty);
                }

                if (asSeriesInfo.IsNeedToCompareLabelName)
                {
                    string controllerCpuLabelName = string.Empty;

                    // The controller's label is read only when the scan result asks for
                    // comparison; a failed read ends the check with false and without closing the
                    // link.
                    if (!GetLabelName(slaveID, asStructure.AsStructureGetLabelName, out controllerCpuLabelName))
                    {
                        return false;
                    }
                    // Trimmed before the comparison below. An empty controller label or one equal
                    // to the configured name passes without a prompt, while a different one asks
                    // the user, and any answer other than Yes cancels.
                    asSeriesInfo.LabelName = controllerCpuLabelName.Trim();

                    //提示標籤名稱不相同
                    if (!(string.IsNullOrEmpty(asSeriesInfo.LabelName) ||
                          asSeriesInfo.LabelName == defaultCpuLabelName) &&
                         MyRestrictMessageBox.ShowDialog(Language.LabelNameDifferentConfirm,
                             SolsaVel.Language.Common.Confirm,
                             MessageBoxButtons.YesNo,
                             MessageBoxIcon.Question,
                             MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any exception, whether from opening the link or from the series hooks, ends the
                // check with its message as the failure text.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // The link is closed here only on success and only when no caller asked to keep it;
            // Scan sets IsKeepCommunication beforehand when it opened the link itself.
            if (!IsKeepCommunication)
            {
                _communication.Close();
            }
            return true;
        }

        ///<summary>
        /// 比對通道中模組的機型與區網模組與所選機型模組是否一致
        ///</summary>
        /// <param name="slaveID">從站ID</param>
        ///<param name="asStructure">連線用結構</param>
        ///<returns>是否通過檢查</returns>
        public bool CheckMachineCode(short slaveID, AsStructureGetDeviceDataAndCheck asStructure)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                ushort moduleCode;
                // A false result from GetMachineCode returns at once, skipping the close at the
                // end of this method.
                if (!GetMachineCode(slaveID, out moduleCode))
                {
                    return false;
                }

                // CpuCode is hex text with no prefix, so "1A2B" parses to 0x1A2B. Text that is not
                // hex or is above 0xFFFF throws and is reported through the catch below.
                var cpuCode = ushort.Parse(asStructure.CpuCode, System.Globalization.NumberStyles.HexNumber);
                // When the controller's code is a simulator code, the raw CPU code comparison is
                // not used. Instead the file's CPU code is mapped to its simulator, the
                // controller's code is cast directly to the Simulator enum, and the two must
                // match.
                if (MappingTable.Simulators.IsSimulator(moduleCode))
                {
                    //外掛模擬器機種不一致(如: 別的模擬器 or 實際CPU)
                    var pcFileSimulator = MappingTable.Simulators.GetCorrespondingSimulator(cpuCode);
                    var controllerSimulator = (Define.Enum.Simulator)moduleCode;
                    if (pcFileSimulator != controllerSimulator)
                    {
                        var errorMsg = string.Format(Language.SimulatorError, pcFileSimulator.GetDisplayName(), controllerSimulator.GetDisplayName());
                        return CommunicationFailedOrCancelled(errorMsg);
                    }
                }
                else if (moduleCode != cpuCode)
                {
                    //機種不一致
                    var pfFileCpuCodeName = asStructure.ProductInfoName;

                    string controllerCpuCodeName;
                    // Used only to name the controller's model in the message; the mismatch fails
                    // the check whatever this call returns.
                    GetProductName(slaveID, out controllerCpuCodeName);

                    var errorMsg = string.Format
                    (Language.CpuIncorrect,
                        pfFileCpuCodeName,
                        controllerCpuCodeName);

                    //提示機型不符
                    return CommunicationFailedOrCancelled(errorMsg);
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // As in CheckDeviceAndGetData, the link stays open when IsKeepCommunication is set, so
            // the caller can keep using it.
            if (!IsKeepCommunication)
            {
                _communication.Close();
            }
            return true;
        }

        /// <summary>
        /// 掃描架構
        /// </summary>
        /// <param name="slaveID">從站ID</param>
        /// <param name="asStructure">掃描所需參數</param>
        /// <param name="progressNotify">進度回報</param>
        /// <param name="asSeriesScanInfo">掃描結果</param>
        /// <param name="isTaskCanceled">中斷旗標</param>
        /// <param name="compareControllerFwAndDdfVersion">是否需要比對控制器固件版本與DDF版本(Function Registry的CPU version會跳過比對)</param>
        /// <returns></returns>
		public virtual bool Scan(short slaveID, AsStructureScan asStructure, Action<int> progressNotify, out AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            // Assigned before anything else, so the out value is a fresh non-null object even when
            // the scan fails partway; it then holds whatever the completed stages filled in.
            asSeriesScanInfo = new AsSeriesInfo();
            try
            {
                if (!_communication.IsConnected())
                {
                    // Setting the flag before opening stops CheckDeviceAndGetData and
                    // CheckMachineCode from closing the link they share with the requests that
                    // follow. When the link was already open, the flag is left as the caller set
                    // it.
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // The scan result is passed by reference so the device check can store system data
                // and, when asked, the controller's label name in it.
                if (!CheckDeviceAndGetData(slaveID, asStructure, ref asSeriesScanInfo, compareControllerFwAndDdfVersion))
                {
                    return false;
                }

                #region 取得架構個數

                // Cancellation is polled only between stages, so a request loop that is already
                // running finishes before the flag is seen.
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                if (progressNotify != null)
                {
                    // Progress is reported as fixed percentages (5, 10, 15, 20 and 30) at the
                    // start of each shared stage; the later hooks receive the same callback.
                    progressNotify(5);
                }
                // Area code 0000 returns the module count behind the CPU and, in Data, one byte
                // per remote rack holding that rack's module count.
                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0000(slaveID);
                var buffer = _communication.AsPacketFactory.Pack(null, 0x0000);
                var receiveBuffer = _communication.SendAndReceive(buffer);
                if (receiveBuffer.Length == 0 || !_communication.AsPacketFactory.Unpack(receiveBuffer))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                //CPU Rack
                asSeriesScanInfo.MpuModuleAmount = _communication.AsPacketFactory.ResponseBlock.MpuModuleAmount;
                if (asSeriesScanInfo.RackInfoList == null) { asSeriesScanInfo.RackInfoList = new List<AsSeriesRackInfo>(); }
                // The CPU rack is always entry 0 and is created with 1 as its first argument;
                // later requests address each rack by its BID.
                var cpuRackInfo = new AsSeriesRackInfo(1, asSeriesScanInfo.MpuModuleAmount);
                asSeriesScanInfo.RackInfoList.Add(cpuRackInfo);

                //Remote Rack
                var rackCount = _communication.AsPacketFactory.ResponseBlock.Data.Length;
                // Remote racks with zero modules are recorded in RemoteModuleAmount but are not
                // added to RackInfoList. Example: Data = {3, 0, 2} gives RemoteModuleAmount {3, 0,
                // 2} and rack entries created with 2 and 4, so a rack's position in the list no
                // longer follows its number.
                asSeriesScanInfo.RemoteModuleAmount = new byte[rackCount];
                for (int i = 0; i < rackCount; i++)
                {
                    asSeriesScanInfo.RemoteModuleAmount[i] = _communication.AsPacketFactory.ResponseBlock.Data[i];
                    if (asSeriesScanInfo.RemoteModuleAmount[i] > 0)
                    {
                        var moduleRackinfo = new AsSeriesRackInfo(i + 2, asSeriesScanInfo.RemoteModuleAmount[i]);
                        asSeriesScanInfo.RackInfoList.Add(moduleRackinfo);
                    }
                }

                #endregion

                #region 取得各架構內有哪些模組

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                if (progressNotify != null)
                {
                    progressNotify(10);
                }
                for (int index = 0; index < asSeriesScanInfo.RackInfoList.Count; index++)
                {
                    // An empty CPU rack is skipped; every remote rack in the list has modules,
                    // because empty ones were never added.
                    if (index == 0 && asSeriesScanInfo.MpuModuleAmount == 0)
                    {
                        continue;
                    }

                    //一次只能讀 32 個 Module 的 Data
                    //Ex. 如果 CPU 後面要接 40 個 Module，得分兩次讀取，第一次讀 32 個 Module，第二次讀 8 個 Module
                    var readTime = 1;

                    if (index == 0)
                    {
                        // Rounds up. With a batch size of 32 and 40 modules, (40 + 31) / 32 = 2
                        // reads: the first starts at slot 1 with 32 modules and the second starts
                        // at slot 33 with the remaining 8.
                        readTime = (asSeriesScanInfo.MpuModuleAmount + MAX_READ_MODULE_COUNT - 1) / MAX_READ_MODULE_COUNT;
                    }

                    for (var i = 0; i < readTime; i++)
                    {
                        //此批次要讀幾個Module
                        int moduleAmount = 0;

                        //此批次從哪個Module開始讀
                        int moduleSID = 0;

                        if (index == 0)
                        {
                            moduleSID = 1 + (i * MAX_READ_MODULE_COUNT);

                            if (i == (readTime - 1))
                            {
                                moduleAmount = asSeriesScanInfo.RackInfoList[index].ModuleAmount -
                                               (i * MAX_READ_MODULE_COUNT);
                            }
                            else
                            {
                                moduleAmount = MAX_READ_MODULE_COUNT;
                            }
                        }
                        else
                        {
                            // Remote racks are read in a single request that starts at slot 0 with
                            // the rack's full count, while CPU rack slots are numbered from 1.
                            moduleAmount = asSeriesScanInfo.RackInfoList[index].ModuleAmount;
                        }

                        var moduleBID = asSeriesScanInfo.RackInfoList[index].BID;
                        // Area code 0001 requests moduleAmount module records starting at
                        // moduleSID on this rack; the response also carries the rack's power
                        // module ID, which each batch overwrites.
                        _communication.AsPacketFactory.Set4252FuncParamsAreaCode0001(slaveID, moduleBID, moduleSID, moduleAmount);
                        buffer = _communication.AsPacketFactory.Pack(null, 0x0000);
                        receiveBuffer = _communication.SendAndReceive(buffer);
                        if (receiveBuffer.Length == 0 || !_communication.AsPacketFactory.Unpack(receiveBuffer))
                        {
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }

                        asSeriesScanInfo.RackInfoList[index].PowerModuleId = _communication.AsPacketFactory.ResponseBlock.PowerModuleID;
                        // The slot list is created once per rack and each batch appends to it, so
                        // slots stay in SID order across batches.
                        if (asSeriesScanInfo.RackInfoList[index].SlotInfoList == null) { asSeriesScanInfo.RackInfoList[index].SlotInfoList = new List<AsSeriesSlotInfo>(); }
                        for (int j = 0; j < moduleAmount; j++)
                        {
                            var slotInfo = new AsSeriesSlotInfo()
                            {
                                SID = (byte)(moduleSID + j)
                            };

                            //每一個模組皆須以 SLOT_CONFIG_DATA_LENGTH_FOR_SCAN Bytes的長度來解析
                            var slotBuffer = new byte[SLOT_CONFIG_DATA_LENGTH_FOR_SCAN];

                            // Each module's record starts at j times the per-slot length in the
                            // response data. The reads below consume 24 bytes of it: ModuleId 2,
                            // Version 4, four 1-byte X/Y fields, DIn 2+1, DOut 2+1, two buffer
                            // start numbers at 2 each, and the status and error words at 2 each.
                            var offset = j * SLOT_CONFIG_DATA_LENGTH_FOR_SCAN;
                            Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, offset, slotBuffer, 0,
                                slotBuffer.Length);

                            using (var ms = new MemoryStream(slotBuffer))
                            using (var br = new BinaryReader(ms))
                            {
                                if (slotInfo.AsSlotConfigData == null) { slotInfo.AsSlotConfigData = new AsSlotConfigData(); }
                                // BinaryReader reads little-endian, and each multi-byte field is
                                // passed through ReverseBytes; the status and error words are then
                                // converted to their enums with ChangeToEnum.
                                slotInfo.AsSlotConfigData.ModuleId = br.ReadUInt16().ReverseBytes();
                                slotInfo.AsSlotConfigData.Version = br.ReadUInt32().ReverseBytes();
                                slotInfo.AsSlotConfigData.XStartNo = br.ReadByte();
                                slotInfo.AsSlotConfigData.XLength = br.ReadByte();
                                slotInfo.AsSlotConfigData.YStartNo = br.ReadByte();
                                slotInfo.AsSlotConfigData.YLength = br.ReadByte();
                                slotInfo.AsSlotConfigData.DInStartNo = br.ReadUInt16().ReverseBytes();
                                slotInfo.AsSlotConfigData.DInLength = br.ReadByte();
                                slotInfo.AsSlotConfigData.DOutStartNo = br.ReadUInt16().ReverseBytes();
                                slotInfo.AsSlotConfigData.DOutLength = br.ReadByte();
                                slotInfo.AsSlotConfigData.Buffer1DStartNo = br.ReadUInt16().ReverseBytes();
                                slotInfo.AsSlotConfigData.Buffer2DStartNo = br.ReadUInt16().ReverseBytes();
                                slotInfo.AsSlotConfigData.ModuleStatus = br.ReadUInt16().ReverseBytes().ChangeToEnum<Define.Enum.ModuleStatus>();
                                slotInfo.AsSlotConfigData.ModuleErrorCode = br.ReadUInt16().ReverseBytes().ChangeToEnum<Define.Enum.ModuleErrorCode>();

                                asSeriesScanInfo.RackInfoList[index].SlotInfoList.Add(slotInfo);
                            }
                        }
                    }
                }

                #endregion

                #region 讀取各架構內各模組的Slot Configuration Data，以取得模組設定

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                if (progressNotify != null) 
                {
                    progressNotify(15);
                }
                // Area code 0003 is sent once for each slot of each populated rack, so this stage
                // costs one round trip per module.
                for (int index = 0; index < asSeriesScanInfo.RackInfoList.Count; index++)
                {
                    var rackInfo = asSeriesScanInfo.RackInfoList[index];
                    if (rackInfo.ModuleAmount > 0)
                    {
                        for (int j = 0; j < rackInfo.SlotInfoList.Count; j++)
                        {
                            var slotInfo = rackInfo.SlotInfoList[j];
                            _communication.AsPacketFactory.Set4252FuncParamsAreaCode0003(slaveID, rackInfo.BID, slotInfo.SID);
                            buffer = _communication.AsPacketFactory.Pack(null, 0x0000);
                            receiveBuffer = _communication.SendAndReceive(buffer);
                            if ((receiveBuffer.Length == 0) || !_communication.AsPacketFactory.Unpack(receiveBuffer))
                            {
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            }

                            // ConfigDataLength counts 16-bit words: a length of 3 reads 6 bytes
                            // from Data as three ushorts. With a length of 0, ConfigData is not
                            // assigned and only the checksum is stored.
                            slotInfo.ConfigDataLength = _communication.AsPacketFactory.ResponseBlock.ConfigDataLength;
                            // Configuration Data Length = 0 無須讀取 Configuration Data
                            if (slotInfo.ConfigDataLength != 0)
                            {
                                slotInfo.ConfigData = new List<ushort>();
                                using (var ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                                using (var br = new BinaryReader(ms))
                                {
                                    for (int configurationDataIndex = 0; configurationDataIndex < slotInfo.ConfigDataLength; configurationDataIndex++)
                                    {
                                        slotInfo.ConfigData.Add(br.ReadUInt16().ReverseBytes());
                                    }
                                }
                            }

                            // The checksum is stored for every slot, including those with no
                            // configuration data.
                            slotInfo.ConfigDataChecksum = _communication.AsPacketFactory.ResponseBlock.ConfigDataChecksum;
                        }
                    }
                }

                #endregion

                #region 取得上次編譯IO設定的校驗碼與IO配置檔容量

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                if (progressNotify != null)
                {
                    progressNotify(20);
                }
                // Area code 0002 returns the checksum of the last compiled IO settings and the IO
                // configuration quantity, and both are stored directly on the scan result.
                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0002(slaveID);
                buffer = _communication.AsPacketFactory.Pack(null, 0x0000);
                receiveBuffer = _communication.SendAndReceive(buffer);
                if (receiveBuffer.Length == 0 || !_communication.AsPacketFactory.Unpack(receiveBuffer))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                asSeriesScanInfo.IOConfigChecksum = _communication.AsPacketFactory.ResponseBlock.IOConfigChecksum;
                asSeriesScanInfo.IOConfigQuantity = _communication.AsPacketFactory.ResponseBlock.IOConfigQuantity;

                #endregion

                #region 取得CPU模組是否有外掛功能卡

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                if (progressNotify != null)
                {
                    progressNotify(30);
                }
                if (asSeriesScanInfo.CpuSlotInfo == null) { asSeriesScanInfo.CpuSlotInfo = new AsSeriesSlotInfo(); }
				// CPU function card support comes from the project's FunctionCardBoxType, not from
				// the controller; any non-default value sets the flag before ScanFunctionCard
				// runs, so the hook can read it.
				if (asStructure.FunctionCardBoxType != default)
                {
                    asSeriesScanInfo.CpuSlotInfo.IsSupportFunctionCard = true;
                }
                else
                {
                    asSeriesScanInfo.CpuSlotInfo.IsSupportFunctionCard = false;
                }

                // The series hooks run after the shared reads and can use the rack and slot data
                // already collected; a false result returns without reaching the close at the end
                // of Scan.
                if (!ScanFunctionCard(slaveID, asSeriesScanInfo, isTaskCanceled, progressNotify)) { return false; }

                #endregion

                #region 取得CPU模組是否具備RTU可作為工作模式

                if (!ScanRtuWorkingMode(slaveID, asSeriesScanInfo, isTaskCanceled, progressNotify)) { return false; }

                #endregion

                #region 掃描擴充模板是否有FunctionCardBox

                for (var i = 0; i < asSeriesScanInfo.RackInfoList.Count; i++)
                {
                    var rackInfo = asSeriesScanInfo.RackInfoList[i];
                    if (rackInfo.ModuleAmount > 0)
                    {
                        for (var j = 0; j < rackInfo.SlotInfoList.Count; j++)
                        {
                            var slotInfo = rackInfo.SlotInfoList[j];
                            // ModuleId is formatted as four uppercase hex digits, so 0x00A5
                            // becomes "00A5", which is the string form passed to the function card
                            // box lookup.
                            var moduleId = slotInfo.AsSlotConfigData.ModuleId.ToString("X4");
                            slotInfo.IsSupportFunctionCard = MapAsSeries.IsModuleIdSupportFunctionCardBox(moduleId);
                            if (slotInfo.IsSupportFunctionCard)
                            {
                                // 從FREG.FuncParams[4] W1307 地址讀取功能卡類型
                                _communication.AsPacketFactory.Set4254FuncParams(slaveID, rackInfo.BID, slotInfo.SID, 4, 1307, 1);
                                // Reads one word at 1307 of parameter area 4 for this rack and
                                // slot. If Data holds fewer than two bytes, the indexing below
                                // throws and the catch reports it.
                                buffer = _communication.AsPacketFactory.Pack(null, 0x0000);
                                receiveBuffer = _communication.SendAndReceive(buffer);
                                if ((receiveBuffer.Length == 0) || !_communication.AsPacketFactory.Unpack(receiveBuffer))
                                {
                                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                }

                                var data = _communication.AsPacketFactory.ResponseBlock.Data;
                                // The two response bytes form a big-endian word; card 1 takes the
                                // low 3 bits and card 2 the next 8 bits. Example: data =
                                // {0x01, 0x0B} gives 0x010B, so card 1 = 3 and card 2 = 33.
                                var functionCardIdByte = (ushort)(data[0] << 8 | data[1]);
                                slotInfo.FunctionCard1Type = (ushort)(functionCardIdByte & 0x0007);
                                slotInfo.FunctionCard2Type = (ushort)((functionCardIdByte & 0x07F8) >> 0x0003);
                            }
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Reached only on full success. The link is closed even if it was already open on
            // entry, and IsKeepCommunication is reset to false whatever the caller had set.
            _communication.Close();
            IsKeepCommunication = false;

            return true;
        }
    }
}
