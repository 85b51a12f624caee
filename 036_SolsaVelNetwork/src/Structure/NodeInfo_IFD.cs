/*
 * Turns a node holding one virtual rack with a single main module into the AS-series
 * hardware-configuration download structure, and moves the main module's settings to and from the
 * project file. The constructor builds the rack and main module through Parser and AddRackInfo.
 * IfdPacketHWCONFIGDownload walks the racks through base-class lookups and the Left/Right module
 * chains to fill counts, per-slot data, a CRC checksum, module-enable bits and a weighted IO table
 * code. The code and checksum are filled last because they read the rack list built before them.
 * LoadNodeProjectAndReturnMessage matches project racks to RackInfoList by position, which is the
 * same order GetProjectVirtualRackInfoList writes them in.
 */
#region Varialble and Function Using
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
#endregion

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// NodeInfo_IFD
    /// </summary>
    public class NodeInfo_IFD : NodeInfoBase 
    {
        #region Field

        #endregion

        #region NodeInfo Interface

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="selfId">Node的Id</param>
        /// <param name="deviceId">Node自己的DiaDevice Id</param>
        /// <param name="messageBoxService">用於顯示MessageBox的服務，PLC.Common不能用外部專案的Dll，因此用Delegate的方式解決</param>
        /// <param name="isMasterNode">是否為主站(DC Master)</param>
        /// <param name="hostDevice">宿主設備</param>
        /// <param name="masterNodeConnectorSetting">主站的連線設定</param>
        public NodeInfo_IFD(Guid selfId, int deviceId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice, ConnectorSetting masterNodeConnectorSetting) : base(selfId, deviceId, messageBoxService, isMasterNode, hostDevice, masterNodeConnectorSetting)
        {
            // The list must exist before Parser runs, because AddRackInfo appends the new rack to
            // it.
            this.RackInfoList = new List<VirtualRack>();
            // Parser creates the node's only rack, with the main module as its first module, and
            // raises AddedRackNotify on the way.
            this.Parser(deviceId);
        }

        /// <summary>
        /// Copy constructor used by Clone. The base copies the shared node state, and the clone
        /// gets its own list instance, filled by CopyRackInfoList from the source node's racks.
        /// </summary>
        private NodeInfo_IFD(NodeInfo_IFD nodeInfo) : base(nodeInfo)
        {
            RackInfoList = new List<VirtualRack>();
            CopyRackInfoList(nodeInfo.RackInfoList, RackInfoList);
        }

        /// <summary>
        /// 取得Node每個Rack的實體
        /// </summary>
        /// <returns></returns>
        public List<VirtualRack> RackInfoList { get; }

        /// <summary>
        /// Node Clone一份自身
        /// </summary>
        /// <returns>Clone結果</returns>
        public override NodeInfoBase Clone()
        {
            // Returns the copy as NodeInfoBase, so callers holding the base type can clone without
            // knowing the concrete node kind.
            return new NodeInfo_IFD(this);
        }

        /// <summary>
        /// 清除該Node全部的modulebase資訊(並且新增Node時需使用的主模組)
        /// PS 用於clear node
        /// </summary>
        public override void ClearAllModule(bool isClearCpuParameter)
        {
            // Resets the copy/cut source every time. The racks and modules in RackInfoList are
            // left in place.
            CopyCutSource = new CopyCutSource();
            if (isClearCpuParameter)
            {
                //直接設DefaultParameter
                var moduleInfo = GetMainModuleInfo();
                // A module can have no hardware configuration, as the checks in CreateModuleInfo
                // also show. The default reset is skipped in that case.
                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.SetDefaultParameter();
                }
            }
        }

        /// <summary>
        /// Exposes the VirtualRack list as RackInfo items. LoadNodeProjectAndReturnMessage indexes
        /// this sequence by position to pair project racks with live racks.
        /// </summary>
        public override IEnumerable<RackInfo> GetRackInfoList()
        {
            return RackInfoList;
        }

        /// <summary>
        /// 讀取舊版hw檔(V007(PLC and PLN))
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>回朔訊息</returns>
        public override MyResult LoadLegacyHwProject(string filePath, Common.Interface.ProjectConverter.IspSoftIniInfo ispIniInfo)
        {
            return MyResult.OK();
        }

        /// <summary>
        /// Legacy Remote Terminal Unit
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>回朔訊息</returns>
        public override MyResult LoadLegacyRtu(string filePath)
        {
            return MyResult.OK();
        }

        /// <summary>
        /// 以dlhw的檔案存檔
        /// </summary>
        /// <param name="path">路徑</param>
        /// <returns>結果訊息</returns>
        public override MyResult<bool> SaveDlhwFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// 以Ex的檔案存檔()
        /// </summary>
        /// <param name="path">路徑</param>
        /// <returns>結果訊息</returns>
        public override MyResult<bool> SaveExFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// 以Ini的檔案存檔
        /// </summary>
        /// <param name="path">路徑</param>
        /// <returns>結果訊息</returns>
        public override MyResult<bool> SaveIniFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// 以Hw的檔案存檔
        /// </summary>
        /// <param name="path">路徑</param>
        /// <returns>結果訊息</returns>
        public override MyResult<bool> SaveHwFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// 以Para的檔案存檔
        /// </summary>
        /// <param name="path">路徑</param>
        /// <returns>結果訊息</returns>
        public override MyResult<bool> SaveParaFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// 給IFD解析AsSeriesInfo用
        /// </summary>
        /// <returns></returns>
        public AsSeriesInfo IfdPacketHWCONFIGDownload()
        {
            // Builds every field from the current rack and module tree. Nothing is cached, so each
            // call reflects the latest configuration.
            var asSeriesInfo = new AsSeriesInfo();
            // The first rack id is treated as the main rack. First() throws
            // InvalidOperationException if the node has no racks.
            var rackList = GetAllRackId();
            var moduleIdList = GetAllModuleIdByRackId(rackList.First());
            // Counts the modules in the main rack whose product type is the unknown AS type, so
            // they can be left out of the module amounts below.
            var unknowDeviceCount = moduleIdList.Count(x => GetModuleBase(rackList.First(), x).FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AS_00_UNKNOWN);

            asSeriesInfo.LabelName = GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
            // Main-rack module count minus the main module minus unknown modules. For example, 5
            // modules with 1 unknown gives 3. Convert.ToByte throws OverflowException if the
            // result is above 255 or below 0.
            asSeriesInfo.MpuModuleAmount = Convert.ToByte(moduleIdList.Count() - 1 - unknowDeviceCount);
            asSeriesInfo.RemoteModuleAmount = CreateRemoteModuleAmount(rackList);
            // Same formula over all modules of all racks, but the unknown count subtracted here
            // was taken from the main rack only. The cast to ushort does no range check.
            asSeriesInfo.IOConfigQuantity = (ushort)(GetAllModuleId().Count - 1 - unknowDeviceCount);
            asSeriesInfo.RackInfoList = CreateRackInfoList(rackList);
            // Must follow RackInfoList, because the checksum is computed from the slot checksums
            // just placed there.
            asSeriesInfo.IOConfigChecksum = CalculateAllModuleCheckSum(asSeriesInfo.RackInfoList);
            // The main module gets its own slot info here. CreateRackInfoList leaves it out of the
            // rack slot lists.
            asSeriesInfo.CpuSlotInfo = CreateAsSeriesSlotInfo(GetMainModuleBase());
            asSeriesInfo.ModuleEnable = GetModuleConfigurationEnable(GetMainModuleBase(), rackList);
            // Must come last: CalculateIOTableCode reads both RackInfoList and ModuleEnable from
            // the partly filled asSeriesInfo.
            asSeriesInfo.IOTableCode = (uint)CalculateIOTableCode(asSeriesInfo);
            return asSeriesInfo;
        }

        /// <summary>
        /// 載入節點中所有的專案內容並回傳訊息
        /// </summary>
        /// <param name="nodeProject">專案中的單一節點(NodeProject)內容</param>
        /// <param name="originalProjectStructVersion">原始專案的結構版本</param>
        /// <param name="confirmLoadModuleParam">確認載入 Module 參數的委派方法（回傳 true 則真的載入）</param>
        /// <returns>回傳訊息</returns>
        public override List<string> LoadNodeProjectAndReturnMessage(ProjectNode nodeProject, string originalProjectStructVersion, Func<IDdfParameterValue, bool> confirmLoadModuleParam)
        {
            // The node takes the project's Guid and remark before any rack is touched.
            Id = nodeProject.Guid;
            Remark = nodeProject.Remark;
            // No message is added anywhere in this method, so the returned list is empty.
            var retMessage = new List<string>();

            foreach (var projectRack in nodeProject.VirtualRackInfoList)
            {
                // Project racks are paired with live racks by position, not by Guid. If the
                // project lists more racks than RackInfoList holds, ToList()[index] throws
                // ArgumentOutOfRangeException.
                var index = nodeProject.VirtualRackInfoList.IndexOf(projectRack);
                var rackId = GetRackInfoList().ToList()[index].Id;
                var rackInfo = GetRackInfoByRackId(rackId);

                // The three device-range start addresses are copied onto the live rack before any
                // module data is applied.
                rackInfo.DeviceRangeStartAddressTypeD = projectRack.DeviveRangeStartAddressTypeD;
                rackInfo.DeviceRangeStartAddressTypeY = projectRack.DeviveRangeStartAddressTypeY;
                rackInfo.DeviceRangeStartAddressTypeX = projectRack.DeviveRangeStartAddressTypeX;

                foreach (var projectModule in projectRack.ModuleInfoList)
                {
                    // Only main-module entries are applied. Every other project module in the rack
                    // is ignored by this loop.
                    if (projectModule.ProjectHardwareConfiguration.IsMainModule)
                    {
                        var moduleBase = GetMainModuleBase();
                        if (moduleBase != null)
                        {
                            // The device range, comment, DDF version, parameters and data exchange
                            // are applied in that order. The DDF version changes before
                            // SetParameter, so parameters are applied against the version the
                            // project was saved with.
                            SetDeviceRange(projectModule, moduleBase);
                            //硬體下的註解
                            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = projectModule.ProjectHardwareConfiguration.Comment;
                            //變更DDFVersion
                            moduleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(projectModule.ProjectHardwareConfiguration.DdfVersion);
                            //設定參數
                            SetParameter(projectModule, moduleBase, confirmLoadModuleParam);
                            //設定資料交換
                            SetDataExchange(projectModule, moduleBase);

                            // Ids are overwritten last, so the live main module ends up with the
                            // project's identity and sync id.
                            moduleBase.Id = projectModule.Guid;
                            moduleBase.SyncId.Value = projectModule.SyncId.Value;
                        }
                    }
                }
            }

            return retMessage;
        }

        /// <summary>
        /// 取得Rack Name
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns></returns>
        public override string GetRackName(Guid rackId)
        {
            // Any rack this node knows gets the Bluetooth gateway label from the UserInterface
            // resources. An unknown rack or Guid.Empty gets an empty string.
            return GetRackInfoByRackId(rackId) == null ? string.Empty: UserInterface.BluetoothGateway;
        }

        /// <summary>
        /// 取得Node Name
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns></returns>
        public override string GetNodeName(Guid rackId)
        {
            string showName;
            // GetRackInfoByRackId returns null for an unknown id, and the IsMainModuleGroup call
            // below would then throw NullReferenceException.
            VirtualRack rack = GetRackInfoByRackId(rackId);
            int rackIndex = RackInfoList.IndexOf(rack);
            if (rack.IsMainModuleGroup())
            {
                showName = rack.ShowName;
            }
            else
            {
                // A rack that is not a main-module group gets its position in RackInfoList as a
                // suffix. For example, ShowName "GW" at index 2 gives "GW_2".
                showName = string.Format("{0}_{1}", rack.ShowName, rackIndex);
            }

            return showName;
        }

        /// <summary>
        /// 取得projectNode內容(for 專案檔用)
        /// </summary>
        /// <returns>Node存入專案檔的內容</returns>
        public override ProjectNode GetProjectNode()
        {
            // Racks are serialized in RackInfoList order. Loading relies on that order, because it
            // pairs racks by index.
            var virtualRackInfoList = GetProjectVirtualRackInfoList();
            return new ProjectNode()
            {
                Guid = Id,
                IsMaster = IsMaster,
                IsNeedRack = false,//這個參數目前沒用1.0.8
                Name = Name,
                Remark = Remark,
                HostDevice = HostDevice,
                VirtualRackInfoList = virtualRackInfoList
            };
        }
        #endregion

        #region Public Function
        /// <summary>
        /// 取得RackInfo
        /// </summary>  
        /// <param name="rackId"></param>
        /// <returns></returns>
        public VirtualRack GetRackInfoByRackId(Guid rackId)
        {
            // Guid.Empty is rejected up front. Any other id that matches no rack also yields null
            // through FirstOrDefault.
            if (rackId == Guid.Empty)
            {
                return null;
            }
            return RackInfoList.FirstOrDefault(x => x.Id == rackId);
        }

        /// <summary>
        /// PortJsonFile用
        /// </summary>
        /// <returns></returns>
        public List<ProjectVirtualRack> GetProjectVirtualRackInfoList()
        {
            // Produces one ProjectVirtualRack per live rack, in list order. Each module is
            // converted by its own GetProjectModule, in the rack's module order.
            var projectRackInfoList = new List<ProjectVirtualRack>();
            foreach (var item in RackInfoList)
            {
                var projectModules = new List<ProjectModule>();
                foreach (var moduleInfo in item.GetModuleInfoList())
                {
                    var projectModule = moduleInfo.Modulebase.GetProjectModule();
                    projectModules.Add(projectModule);
                }
                var projectVirtualRack = new ProjectVirtualRack()
                {
                    Guid = item.Id,
                    Name = item.Name,
                    Position = item.Position,
                    ModuleInfoList = projectModules
                };
                projectRackInfoList.Add(projectVirtualRack);
            }
            return projectRackInfoList;
        }

        #endregion

        #region Private Function
        private void Parser(int diaDeviceId)
        {
            // The shared auto sync id holder is reset to -1 before the rack is created, and that
            // same object is handed to the new VirtualRack.
            this._AutoSyncId.Value = -1;
            var rackInfo = new VirtualRack(diaDeviceId, this._AutoSyncId);
            // The node's module is created as the main module, not a group master, and takes the
            // node's master flag.
            var moduleInfo = CreateModuleInfo(diaDeviceId, true, false, this.IsMaster);
            AddRackInfo(rackInfo, moduleInfo);
        }

        private Guid AddRackInfo(VirtualRack rackInfo, ModuleInfo moduleInfo)
        {
            // The rack is added before the notification, so handlers can already find it through
            // GetRackInfoByRackId. Its first module is attached only after the handlers run.
            this.RackInfoList.Add(rackInfo);

            //開放讓外頭新增Rack Mapping，新增DC Slave會用到
            AddedRackNotify.Invoke(new AddedRackEventArgs()
            {
                RackId = rackInfo.Id
            });
            rackInfo.AddFirstModule(moduleInfo);
            return rackInfo.Id;
        }

        /// <summary>
        /// 產生ModuleInfo
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="isMainModule"></param>
        /// <param name="isGroupMaster"></param>
        /// <param name="isMasterNode"></param>
        /// <returns></returns>
        private ModuleInfo CreateModuleInfo(int deviceId, bool isMainModule, bool isGroupMaster, bool isMasterNode, string deviceName = "")
        {
            // Every module is built the same way: ModuleInfo for the device id, field bus loaded
            // as ObledexConfig, and Compile subscribed to slot changes when a hardware
            // configuration exists.
            ModuleInfo GetModuleInfo(int localDeviceId)
            {
                var moduleInfo = new ModuleInfo(localDeviceId, isMasterNode, isMainModule, isGroupMaster, this.HostDevice);
                moduleInfo.LoadFieldBus(ProtocolType.ObledexConfig);
                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeSlotChangedNotify(this, Compile);
                }
                return moduleInfo;
            }

            #region 不支援的模組，以通訊模組代替
            //不支援的模組，以通訊模組代替
            if (!isMainModule && !DiaReader.HasDdf(deviceId) && GetMainModuleBase().FieldBus.HardwareConfiguration != null)
            {

                // Reached only for a non-main module with no DDF while the main module has a
                // hardware configuration. Because && short-circuits, GetMainModuleBase is never
                // evaluated while Parser builds the main module. The log message names the device
                // when a name was given.
                if (string.IsNullOrWhiteSpace(deviceName))
                {
                    Log.Write(Level.Error, string.Format(Message.UnknownDeviceType));
                }
                else
                {
                    Log.Write(Level.Error, string.Format(Message.NotSupportDevice, deviceName));
                }
                //用通訊模組代替
                deviceId = DiaReader.GetDiaDeviceIdByMachineCode("0000", "AS");
                return GetModuleInfo(deviceId);
            }
            #endregion

            return GetModuleInfo(deviceId);
        }

        private byte[] CreateRemoteModuleAmount(IEnumerable<Guid> rackList)
        {
            // One byte per remote rack position, sized by the main module's maximum remote module
            // count.
            var result = new byte[GetMainModuleBase().FieldBus.HardwareConfiguration.RtuBehavior.GetMaxRemoteModuleCount()];
            Array.Clear(result, 0, result.Length);

            // Starts at 1 so the main rack is skipped. Rack i fills position i-1. For example,
            // racks [main, A with 3 modules, B with 4] give [3, 4, 0, ...]. If there are more
            // remote racks than the array holds, the write throws IndexOutOfRangeException.
            for (int i = 1; i < rackList.Count(); i++)
            {
                var rackId = rackList.ToArray()[i];
                List<Guid> moduleIdList = GetAllModuleIdByRackId(rackId);
                // Convert.ToByte throws OverflowException when a rack holds more than 255 modules.
                result[i - 1] = Convert.ToByte(moduleIdList.Count);
            }

            return result;
        }

        /// <summary>
        /// Produces one AsSeriesRackInfo per rack that has a BID. Racks where GetBidByRackId fails
        /// are left out of the result without notice.
        /// </summary>
        private List<AsSeriesRackInfo> CreateRackInfoList(IEnumerable<Guid> rackList)
        {
            var asSeriesRackInfoList = new List<AsSeriesRackInfo>();

            foreach (var rackId in rackList)
            {
                bool isMainModule = IsMainModuleRack(rackId);
                var bidResult = GetBidByRackId(rackId);
                if (bidResult.Result)
                {
                    var bid = bidResult.ReturnValue;

                    // Both chains start with the rack's head module, the main module or group
                    // master, followed by the modules found by walking that direction.
                    var leftModules = GetModuleBaseListByDirection(rackId, AppendDirection.Left);
                    var rightModules = GetModuleBaseListByDirection(rackId, AppendDirection.Right);

                    int slotCount = 0;
                    if (isMainModule)
                    {
                        // In the main rack the head is the main module, which is sent separately
                        // as CpuSlotInfo, so it is not counted. For example, a main module plus 3
                        // right modules gives a list of 4 and slotCount 3. Other racks count every
                        // entry, head included.
                        slotCount = rightModules.Count() - 1;
                    }
                    else
                    {
                        slotCount = rightModules.Count();
                    }
                    var asSeriesRackInfo = new AsSeriesRackInfo(bid, slotCount);

                    //PowerModuleId
                    if (leftModules.Any(x => !x.IsMainModule && !x.IsGroupMaster))
                    {
                        // The first left module that is neither main module nor group master
                        // counts as the power module. Its machine module code is parsed as hex
                        // into a UInt16.
                        asSeriesRackInfo.PowerModuleId = leftModules.FirstOrDefault(x => !x.IsGroupMaster && !x.IsMainModule).FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        // Zero marks a rack with no module on its left side other than the head.
                        asSeriesRackInfo.PowerModuleId = 0;
                    }

                    //取得slot資訊
                    var asSeriesSlotInfoList = new List<AsSeriesSlotInfo>();
                    foreach (var item in rightModules)
                    {
                        //isMainModule的ASSeriesSlotinfo已經先加到AsSeriesRackInfo了，避免重複加，因此這裡忽略
                        if (item.IsMainModule)
                        {
                            continue;
                        }
                        asSeriesSlotInfoList.Add(CreateAsSeriesSlotInfo(item));
                    }

                    asSeriesRackInfo.SlotInfoList = asSeriesSlotInfoList;
                    asSeriesRackInfoList.Add(asSeriesRackInfo);
                }
            }
            return asSeriesRackInfoList;
        }

        /// <summary>
        /// Gathers each slot's parameter checksum, byte-swapped, in rack-then-slot order, and takes
        /// a CRC over the resulting bytes. Reordering slots changes the result. The main module has
        /// no entry in SlotInfoList, so it is not included.
        /// </summary>
        private ushort CalculateAllModuleCheckSum(List<AsSeriesRackInfo> asSeriesRackInfos)
        {
            List<ushort> dataList = new List<ushort>();
            foreach (var rackInfo in asSeriesRackInfos)
            {
                foreach (var slotInfo in rackInfo.SlotInfoList)
                {
                    dataList.Add(slotInfo.ConfigDataChecksum.ReverseBytes());
                }
            }
            ushort totalChecksum = (ushort)DataConvert.CalculateCRCCheckSum(DataConvert.ConvertWordListToByteList(dataList));
            return totalChecksum;
        }

        /// <summary>
        /// 產生AsSeriesSlotInfo
        /// </summary>
        /// <param name="moduleBase"></param>
        /// <returns></returns>
        private AsSeriesSlotInfo CreateAsSeriesSlotInfo(ModuleBase moduleBase)
        {
            var asSeriesSlotInfo = new AsSeriesSlotInfo();

            //SID
            GetModuleLocation(moduleBase, out _, out int sid);
            asSeriesSlotInfo.SID = Convert.ToByte(sid);

            //如果是主站把Param，DataExchange的部分先設為Unknown
            if (moduleBase.IsMainModule)
            {
                //參數
                asSeriesSlotInfo.ConfigDataChecksum = 0;
                // The main module sends no config data block. Its CPU parameters go in
                // ParameterInfoList instead.
                asSeriesSlotInfo.ConfigDataLength = 0;
                //功能卡
                asSeriesSlotInfo.IsSupportFunctionCard = false;
                asSeriesSlotInfo.FunctionCard1Type = 0;
                asSeriesSlotInfo.FunctionCard2Type = 0;
                asSeriesSlotInfo.FcopmMode = 0;
                //CPU參數
                asSeriesSlotInfo.ParameterInfoList = CreateAsParameterInfoList(moduleBase);

                //CPU的DeviceRange要讀GUI上的設定(他不能有DeviceRange參數)

                //資料交換
                asSeriesSlotInfo.DataExchangeList = CreateDataExchangeList(moduleBase);
            }
            else
            {
                // The module's full parameter word list becomes the config data. The checksum is a
                // CRC over those words as bytes, and the length is the word count.
                var parameterList = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetAllParameter(true);

                //參數
                asSeriesSlotInfo.ConfigDataChecksum = (ushort)DataConvert.CalculateCRCCheckSum(DataConvert.ConvertWordListToByteList(parameterList));
                asSeriesSlotInfo.ConfigData = parameterList;
                asSeriesSlotInfo.ConfigDataLength = (ushort)parameterList.Count;

                //功能卡
                asSeriesSlotInfo.IsSupportFunctionCard = ((IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).FunctionCardBox.Type != FunctionCardBoxType.None;
                asSeriesSlotInfo.FunctionCard1Type = ((IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).GetFunctionCard(FunctionCardBoxSlot.Slot0);
                asSeriesSlotInfo.FunctionCard2Type = ((IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).GetFunctionCard(FunctionCardBoxSlot.Slot1);
                asSeriesSlotInfo.FcopmMode = ((IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).GetCanPortWorkingMode();

                //DeviceRange
                asSeriesSlotInfo.AsSlotConfigData = moduleBase.GetAsDeviceRange();

                //資料交換
                if (moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDataExchange)
                {
                    // Data exchange is built only when the hardware declares support. Otherwise
                    // DataExchangeList keeps whatever the AsSeriesSlotInfo constructor set.
                    asSeriesSlotInfo.DataExchangeList = CreateDataExchangeList(moduleBase);
                }
            }

            if (moduleBase.FieldBus.HardwareConfiguration is As04Sil)
            {
                // For As04Sil hardware the two buffer start numbers are taken from the
                // process-data input and output start values, cast to ushort without a range
                // check.
                var hwConfig = moduleBase.FieldBus.HardwareConfiguration as As04Sil;
                asSeriesSlotInfo.AsSlotConfigData.Buffer1DStartNo = (ushort)hwConfig.ProcessDataDeviceRange.InputStartValue;
                asSeriesSlotInfo.AsSlotConfigData.Buffer2DStartNo = (ushort)hwConfig.ProcessDataDeviceRange.OutputStartValue;
            }
            return asSeriesSlotInfo;
        }

        private AsSeriesModuleEnable GetModuleConfigurationEnable(ModuleBase mainModuleBase, IEnumerable<Guid> rackList)
        {
            var result = new AsSeriesModuleEnable();
            // A main module whose hardware has no module-enable support sends
            // HasModuleConfigurationEnable = false with no bit list.
            if (!(mainModuleBase.FieldBus.HardwareConfiguration is IModuleEnable))
            {
                result.HasModuleConfigurationEnable = false;
                return result;
            }

            var moduleEnable = mainModuleBase.FieldBus.HardwareConfiguration as IModuleEnable;
            if (moduleEnable != null)
            {
                // Power-on IO allocation set to Off or LatestSetting also disables the enable
                // list. Any other mode goes on to collect bits.
                if (moduleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.Off ||
                    moduleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.LatestSetting)
                {
                    result.HasModuleConfigurationEnable = false;
                    return result;
                }
            }

            var enableList = new List<bool>();

            //先找第一個Rack，matser rack
            foreach (var rackId in rackList)
            {
                // Only the main-module rack contributes. Remote racks add no enable bits.
                if (!IsMainModuleRack(rackId))
                {
                    continue;
                }
                var rightModuleList = GetModuleBaseListByDirection(rackId, AppendDirection.Right);
                foreach (var moduleBase in rightModuleList)
                {
                    // The head module is part of the right chain and adds a bit too if it has an
                    // Enabled value. Modules without a value add nothing, so later bits move up
                    // one position.
                    if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled.HasValue)
                    {
                        enableList.Add(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled.Value);
                    }
                }
            }
            result.HasModuleConfigurationEnable = true;
            result.ModuleConfigurationEnable = enableList.ToArray();
            return result;
        }

        private int CalculateIOTableCode(AsSeriesInfo asSeriesInfo)
        {
            // value is the weight of the current counted module. It starts at 1 and rises by one
            // for each slot that reaches the end of the loop body, so the same settings weigh more
            // on later modules.
            var result = 0;
            var value = 1;

            foreach (var rackInfo in asSeriesInfo.RackInfoList)
            {
                foreach (var slotInfo in rackInfo.SlotInfoList)
                {
                    // Slots whose device-range ModuleId is 0, or whose BID/SID resolves to no
                    // module, add nothing and do not advance the weight.
                    if (slotInfo.AsSlotConfigData.ModuleId == 0)
                    {
                        continue;
                    }
                    var moduleBase = GetModuleByLocation(rackInfo.BID, slotInfo.SID);
                    if (moduleBase == null)
                    {
                        continue;
                    }
                    //資料類型:D2、D(2)、B、W
                    DataType inputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                    DataType outputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;

                    //時間戳、Buffer記憶體設定(需除2)   1.0.10版，ALDe的Tag修正為Word_Count/2了，因此此處不用除2了
                    ushort inputWordCountFillSize = (ushort)(moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize);
                    ushort outputWordCountFillSize = (ushort)(moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize);

                    //bid - 1(安全模組要特別扣一，不然會出錯)
                    result += value * (rackInfo.BID - 1);

                    //主模組要指示對到自己
                    if (slotInfo.SID == 0)
                    {
                        result += value;
                    }
                    else
                    {
                        //主模組的指示
                        result += value * 2;
                        //功能模組
                        result += value * (slotInfo.SID - 1);
                    }

                    //硬體設定tag名稱
                    string machineCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                    //沒辦法改500G所以採用7碼就好
                    result += value * machineCode.Substring(machineCode.Length - 7, 7).ConvertHexStringToInt32();
                    //等於DDF版本
                    result += value * (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion);

                    #region 輸入(IN)
                    //PDO.I位置
                    result += value * (int)inputDataType;
                    //PDO.I開始位置
                    result += value * (int)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                    //PDO.I時間戳、Buffer記憶體設定(需除2)：(OD 6010 Input Control)最後一個設定
                    result += value * inputWordCountFillSize;
                    #endregion

                    #region 輸出(OUT)
                    //PDO.Q位置
                    result += value * (int)outputDataType;
                    //PDO.Q開始位置
                    result += value * (int)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                    //PDO.Q時間戳、Buffer記憶體設定(需除2)：(OD 6020 Output Control)最後一個設定
                    result += value * outputWordCountFillSize;
                    #endregion

                    #region 參數
                    //FE參數設定
                    int index = 1;
                    //參數是用Param_N排序(由小到大)
                    foreach (var eachParameter in moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.OrderBy(x => x.Param_N))
                    {
                        int parameterValue = int.Parse(eachParameter.Value, System.Globalization.NumberStyles.HexNumber);
                        result += value * index * (int)parameterValue;
                        index++;
                    }
                    #endregion

                    #region IOLink模式
                    if (moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink)
                    {
                        // IO-Link capable modules add their master's total device checksum. The
                        // cast requires the hardware configuration to implement IIoLinkInfo.
                        var ioLinkMaster = ((IIoLinkInfo)moduleBase.FieldBus.HardwareConfiguration).IoLinkMaster;
                        result += value * ioLinkMaster.TotalDeviceChecksum;
                    }
                    #endregion
                    value++;
                }
            }

            //I/O 配置啟動功能(bit order 已經轉換過了)
            if(asSeriesInfo.ModuleEnable.HasModuleConfigurationEnable)
            {
                // Packs up to 32 enable flags into one int, with flag 0 as the lowest bit. For
                // example, [true, false, true] adds 5, unweighted. Array.Copy throws
                // ArgumentException if there are more than 32 flags.
                bool[] bits = new bool[32];
                Array.Copy(asSeriesInfo.ModuleEnable.ModuleConfigurationEnable, 0, bits, 0, asSeriesInfo.ModuleEnable.ModuleConfigurationEnable.Length);
                BitArray Bit_Array = new BitArray(bits);
                int[] IntegerArray = new int[1];
                Bit_Array.CopyTo(IntegerArray, 0);
                result += IntegerArray[0];
            }
            return result;
        }

        private IEnumerable<ModuleInfo> GetModuleInfoListByDirection(Guid rackId, AppendDirection direction)
        {
            // Starts from the rack's head module. For an unknown rack, or one with no head, the
            // head is null, the walk adds nothing and an empty list is returned.
            var moduleInfo = GetRackMainModuleInfo(rackId);
            var result = new List<ModuleInfo>();
            if (GetModuleInfoListByDirection(moduleInfo, direction, ref result))
            {
                return result;
            }
            return null;
        }

        private ModuleInfo GetModuleInfoByDirection(ModuleInfo mainModuleInfo, AppendDirection direction)
        {
            switch (direction)
            {
                case AppendDirection.Left:

                    // Follows the module's Left or Right neighbour. Any other direction value
                    // yields null, which ends the walk.
                    return mainModuleInfo.Left;
                case AppendDirection.Right:

                    return mainModuleInfo.Right;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Recursive walk. The head is added only if it is a main module or group master, then each
        /// neighbour is added before recursing into it. From main M with right neighbours N1 and N2
        /// the list is [M, N1, N2]. Recursion depth equals the chain length. Every path returns
        /// true.
        /// </summary>
        private bool GetModuleInfoListByDirection(ModuleInfo mainModuleInfo, AppendDirection direction, ref List<ModuleInfo> resultList)
        {
            var result = true;
            if (mainModuleInfo == null)
            {
                return result;
            }

            // Allows a caller to pass a null list. The ref parameter then hands the new list back.
            if (resultList == null)
            {
                resultList = new List<ModuleInfo>();
            }

            if (mainModuleInfo.IsMainModule || mainModuleInfo.IsGroupMaster)
            {
                resultList.Add(mainModuleInfo);
            }

            var nextModuleInfo = GetModuleInfoByDirection(mainModuleInfo, direction);
            if (nextModuleInfo != null)
            {
                resultList.Add(nextModuleInfo);
                result = GetModuleInfoListByDirection(nextModuleInfo, direction, ref resultList);
            }

            return result;
        }

        private IEnumerable<ModuleBase> GetModuleBaseListByDirection(Guid rackId, AppendDirection direction)
        {
            // The module chain is collected once, eagerly. Select only projects the collected
            // ModuleInfo items to their ModuleBase lazily.
            return GetModuleInfoListByDirection(rackId, direction).Select(x => x.Modulebase);
        }

        private ModuleInfo GetRackMainModuleInfo(Guid rackId)
        {
            // The head lookup prefers a main module and falls back to a group master. A rack with
            // neither, or an unknown rack id, yields null.
            var rackInfo = GetRackInfoByRackId(rackId);
            if (rackInfo == null)
            {
                return null;
            }

            var all = rackInfo.GetModuleInfoList();
            var result = all.FirstOrDefault(x => x.IsMainModule);
            if (result != null)
            {
                return result;
            }
            result = all.FirstOrDefault(x => x.IsGroupMaster);
            if (result != null)
            {
                return result;
            }
            return null;
        }

        private List<ParameterInfo> CreateAsParameterInfoList(ModuleBase moduleBase)
        {
            // AS CPUs supply their parameter list directly, and AH CPUs supply an AS-format list.
            // Any other hardware gets an empty list, so the main module still sends a valid, empty
            // parameter block.
            var asController = moduleBase.FieldBus.HardwareConfiguration as IAsCpuParameter;
            if (asController != null)
            {
                return asController.GetCpuParameterInfoList();
            }
            var ahController = moduleBase.FieldBus.HardwareConfiguration as IAhCpuParameter;
            if (ahController != null)
            {
                return ahController.GetAsCpuParameterInfoList();
            }
            return new List<ParameterInfo>();
        }

        /// <summary>
        /// 產生AsSeriesSlotInfo的DataExchange
        /// </summary>
        /// <param name="moduleBase"></param>
        /// <returns></returns>
        private List<AsDataExchange> CreateDataExchangeList(ModuleBase moduleBase)
        {
            var dataExchangeList = new List<AsDataExchange>();

            foreach (var dataExchangeTable in moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList)
            {
                var dataExchange = new AsDataExchange();
                // Each Modbus table is matched to a data-exchange menu entry by its id as a byte.
                // A table with no matching entry is skipped entirely. Convert.ToByte throws
                // OverflowException for ids above 255.
                var dataExchangeMenu = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior
                    .GetDataExchangeMenu()
                    .FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)); ;

                if (dataExchangeMenu == null)
                {
                    continue;
                }

                dataExchange.ProtocolType = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior
                    .GetDataExchangeMenu()
                    .FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.ProtocolType;

                //ID
                dataExchange.Id = Convert.ToByte(dataExchangeTable.Id);

                //NAME
                dataExchange.Name = dataExchangeTable.Name;

                //OPMODE
                dataExchange.OpMode = (byte)dataExchangeTable.DataExchangeMode;

                //AUTOSCAN
                dataExchange.AutoScanEnable = Convert.ToByte(dataExchangeTable.AutoScanFirstTime);

                //Connections
                dataExchange.Connections = Convert.ToUInt16(
                    moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior
                    .GetDataExchangeMenu()
                    .FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id))
                    .DataExchange.MaxConnections);

                //BeginAddress
                dataExchange.BeginAddress = dataExchangeMenu.DataExchange.Address.ConvertHexStringToUInt16();

                #region DataExchangeItemList
                foreach (var ddfDataExchangeInfo in dataExchangeTable.DdfDataExchangeInfoList)
                {
                    var dataExchangeItem = new AsDataExchangeItem
                    {
                        Enabled = ddfDataExchangeInfo.IsEnabled ? (ushort)1 : (ushort)0,
                        StationId = (ushort)ddfDataExchangeInfo.SlaveAddress
                    };

                    //RemoteIp(只有管理者有)
                    if (dataExchange.ProtocolType == ProtocolType.EtherNetIp)
                    {
                        // A remote IP is filled only for EtherNet/IP exchanges, matching the
                        // serializer, which writes RemoteIp only in that mode.
                        dataExchangeItem.RemoteIp = ddfDataExchangeInfo.IpAddress.IpStringToByteArray();
                    }

                    //RemoteDeviceType
                    dataExchangeItem.RemoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeByteArrayByEnum(ddfDataExchangeInfo.RemoteDeviceType);

                    //RequestPacketInterval
                    dataExchangeItem.RequestPacketInterval = (ushort)ddfDataExchangeInfo.UpdateCycle;

                    //Timeout
                    dataExchangeItem.Timeout = (ushort)ddfDataExchangeInfo.ConnectionTimeout;

                    //InAddress、OutAddress、ReadAddress、ReadQuantity、ReadFunctionCode、WriteAddress、WriteQuantity、WriteFunctionCode
                    var dataExchangeInfoRowRead = ddfDataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Read);
                    var dataExchangeInfoRowWrite = ddfDataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Write);

                    //AddressType
                    var readRegisterType = dataExchangeInfoRowRead.RemoteStartAddressType;
                    var writeRegisterType = dataExchangeInfoRowWrite.RemoteStartAddressType;
                    // The register-type address code is set only for Modbus slave devices. Every
                    // other remote device type sends 0.
                    if (ddfDataExchangeInfo.RemoteDeviceType == DeviceType.ModbusSlave)
                    {
                        dataExchangeItem.AddressType = DdfMappingTable.GetAddressTypeByRemoteDeviceType(readRegisterType, writeRegisterType);
                    }
                    else
                    {
                        dataExchangeItem.AddressType = 0;
                    }

                    uint readAddress, writeAddress;

                    if (moduleBase.IsMainModule)
                    {
                        // Main-module exchanges use the local start addresses as they are.
                        dataExchangeItem.InAddress = dataExchangeInfoRowRead.LocalStartAddressInteger;
                        dataExchangeItem.OutAddress = dataExchangeInfoRowWrite.LocalStartAddressInteger;
                    }
                    else
                    {
                        // For a function-card module, the physical port owning this exchange id is
                        // found, then the function-card slot on that port. Missing matches make
                        // the property reads below throw NullReferenceException.
                        var physicalPort = moduleBase.FieldBus.HardwareConfiguration.GetPhysicalPorts().FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == dataExchangeTable.Id));
                        var functionCardSlot = ((IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);

                        int portId = functionCardSlot.PhysicalPortId;
                        int? boxAport = ((IFunctionCardBehavior)moduleBase.FieldBus.HardwareConfiguration).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.FunctionCardSlot1);
                        // Addresses become offsets from the card's input start. The card on slot
                        // 1's port uses input base 0 and output base 256, the other card 512 and
                        // 768. For example, with InputStartValue 100, a local read start of 110
                        // gives InAddress 10 or 522.
                        if (portId == boxAport)
                        {
                            dataExchangeItem.InAddress = dataExchangeInfoRowRead.LocalStartAddressInteger - functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                            dataExchangeItem.OutAddress = dataExchangeInfoRowWrite.LocalStartAddressInteger - (functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH) + 256;
                        }
                        else
                        {
                            dataExchangeItem.InAddress = dataExchangeInfoRowRead.LocalStartAddressInteger - functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + 512;
                            dataExchangeItem.OutAddress = dataExchangeInfoRowWrite.LocalStartAddressInteger - (functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH) + 768;
                        }
                    }

                    // Remote read and write addresses are combined from integer and decimal-point
                    // parts by device and register type. Quantity and function code are copied
                    // from the same row.
                    DdfMappingTable.GetTotalAddress(ddfDataExchangeInfo.RemoteDeviceType, readRegisterType, dataExchangeInfoRowRead.RemoteStartAddressInteger, dataExchangeInfoRowRead.RemoteStartAddressDecimalPoint, out readAddress);
                    dataExchangeItem.ReadAddress = readAddress;
                    dataExchangeItem.ReadQuantity = dataExchangeInfoRowRead.Quantity;
                    dataExchangeItem.ReadFunctionCode = dataExchangeInfoRowRead.FunctionCode;

                    DdfMappingTable.GetTotalAddress(ddfDataExchangeInfo.RemoteDeviceType, writeRegisterType, dataExchangeInfoRowWrite.RemoteStartAddressInteger, dataExchangeInfoRowWrite.RemoteStartAddressDecimalPoint, out writeAddress);
                    dataExchangeItem.WriteAddress = writeAddress;
                    dataExchangeItem.WriteQuantity = dataExchangeInfoRowWrite.Quantity;
                    dataExchangeItem.WriteFunctionCode = dataExchangeInfoRowWrite.FunctionCode;

                    //加到List裡頭
                    dataExchange.DataExchangeItemList.Add(dataExchangeItem);
                }

                //有幾個Connection(機器顯示幾個就幾個，32-這幾個)

                //Scanner為FEN02需特別處理Connection
                if (dataExchange.Name.Contains("FEN02", StringComparison.InvariantCultureIgnoreCase))
                {
                    dataExchange.DataExchangeItemList.AddRange(CreateDefaultConnection(dataExchange.ProtocolType, dataExchange.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count, true));
                }
                //Scanner非FEN02需特別處理Connection
                else
                {
                    dataExchange.DataExchangeItemList.AddRange(CreateDefaultConnection(dataExchange.ProtocolType, dataExchange.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count, false));
                }
                #endregion

                //Checksum
                dataExchange.Checksum = DataConvert.CalculateLRCCheckSum(CreateDataExchangeByteArray(dataExchange).ByteArraySwap());
                dataExchangeList.Add(dataExchange);
            }
            return dataExchangeList;
        }

        /// <summary>
        /// Builds defaultConnection default-constructed items. A count of zero or less gives an
        /// empty list.
        /// </summary>
        private List<AsDataExchangeItem> CreateDefaultConnection(ProtocolType protocolType, int defaultConnection, bool isFEN02)
        {
            var asDataExchangeItemList = new List<AsDataExchangeItem>();

            for (int i = 0; i < defaultConnection; i++)
            {
                var asDataExchangeItem = new AsDataExchangeItem();

                asDataExchangeItemList.Add(asDataExchangeItem);
            }

            return asDataExchangeItemList;
        }

        private byte[] CreateDataExchangeByteArray(AsDataExchange asDataExchange)
        {
            var isEthernetMode = (asDataExchange.ProtocolType == ProtocolType.EtherNetIp);
            using (var memoryStream = new MemoryStream())
            {

                using (var writer = new BinaryWriter(memoryStream))
                {
                    // Writes exactly Connections items. Configured items beyond that count are
                    // left out of the bytes and the checksum.
                    for (int i = 0; i < asDataExchange.Connections; i++)
                    {
                        var dataExchangeItem = asDataExchange.DataExchangeItemList[i];
                        // Multi-byte fields go through ReverseBytes before BinaryWriter writes
                        // them. BinaryWriter itself writes little-endian.
                        writer.Write(dataExchangeItem.Enabled.ReverseBytes());
                        writer.Write(dataExchangeItem.StationId.ReverseBytes());
                        //網路才需要
                        if (isEthernetMode)
                        {
                            writer.Write(dataExchangeItem.RemoteIp);
                        }
                        writer.Write(dataExchangeItem.RemoteDeviceType);
                        writer.Write(dataExchangeItem.RemoteDeviceFirmwareVersion);
                        writer.Write(dataExchangeItem.Reserved1.ReverseBytes());
                        writer.Write(dataExchangeItem.Reserved2);
                        writer.Write(dataExchangeItem.AddressType);
                        writer.Write(dataExchangeItem.OutAddress.ReverseBytes());
                        writer.Write(dataExchangeItem.WriteAddress.ReverseBytes());
                        writer.Write(dataExchangeItem.InAddress.ReverseBytes());
                        writer.Write(dataExchangeItem.ReadAddress.ReverseBytes());
                        writer.Write(dataExchangeItem.WriteQuantity.ReverseBytes());
                        writer.Write(dataExchangeItem.ReadQuantity.ReverseBytes());

                        writer.Write(dataExchangeItem.WriteFunctionCode.ReverseBytes());
                        writer.Write(dataExchangeItem.ReadFunctionCode.ReverseBytes());
                        writer.Write(dataExchangeItem.RequestPacketInterval.ReverseBytes());
                        writer.Write(dataExchangeItem.Timeout.ReverseBytes());
                    }
                    // Table trailer: OpMode, then Reserved for EtherNet/IP or AutoScanEnable for
                    // the other protocols, so the two layouts differ only in that byte and in
                    // RemoteIp.
                    writer.Write(asDataExchange.OpMode);
                    if (isEthernetMode)
                    {//Node
                        writer.Write(asDataExchange.Reserved);
                    }
                    else
                    {//Port
                        writer.Write(asDataExchange.AutoScanEnable);
                    }
                    // Read while both using blocks are still open, so the array holds every byte
                    // written above.
                    return memoryStream.ToArray();
                }
            }
        }
        #endregion
    }
}
