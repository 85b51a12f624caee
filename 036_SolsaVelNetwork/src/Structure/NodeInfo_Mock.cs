/*
 * Implements a node whose hardware is one virtual rack created from a device id, with the main
 * module's settings read from and written to a project node. The constructor builds the rack
 * through Parser, and Clone copies the racks through a private constructor. Project loading
 * matches saved racks to current ones by position and applies only main-module entries.
 * GetProjectNode and GetProjectVirtualRackInfoList turn the racks back into project objects. The
 * legacy load and file save overrides report success without reading or writing anything, and
 * CreateModuleInfo and the direction helpers build modules and walk their Left/Right neighbours.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define.Enum;
using System.Collections.Generic;
using System.Linq;
using System;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;

namespace SolsaVel.Network.Structure
{
    public class NodeInfo_Mock
        : NodeInfoBase
    {
        #region property

        /// <summary>
        /// RackInfoList
        /// </summary>
        public List<VirtualRack> RackInfoList { get; }

        #endregion property

        public NodeInfo_Mock(Guid selfId, int deviceId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice, ConnectorSetting masterNodeConnectorSetting)
            : base(selfId, deviceId, messageBoxService, isMasterNode, hostDevice, masterNodeConnectorSetting)
        {
            // The list must exist before Parser runs, since Parser adds to it.
            RackInfoList = new List<VirtualRack>();
            // Parser constructs the node's rack and adds it to RackInfoList.
            Parser(deviceId);
        }

        private NodeInfo_Mock(NodeInfo_Mock nodeInfo)
            : base(nodeInfo)
        {
            // The copy gets its own list, filled by CopyRackInfoList from the source node's racks.
            // Adding or removing racks on the clone therefore leaves the source's list untouched.
            RackInfoList = new List<VirtualRack>();
            CopyRackInfoList(nodeInfo.RackInfoList, RackInfoList);
        }

        /// <inheritdoc/>
        public override NodeInfoBase Clone()
        {
            var result = new NodeInfo_Mock(this);
            return result;
        }

        /// <inheritdoc/>
        public override void ClearAllModule(bool isClearCpuParameter)
        {
            // Only the copy/cut source is reset here, plus the main module's parameters when the
            // flag asks for it. The rack and its modules stay in place.
            CopyCutSource = new();

            if (isClearCpuParameter)
            {
                var mainModuleInfo = GetMainModuleInfo();
                // Without a hardware configuration there is no parameter set to reset, so the flag
                // then has no effect.
                if (mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration is not null)
                {
                    mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.SetDefaultParameter();
                }
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<RackInfo> GetRackInfoList()
            => RackInfoList;

        /// <inheritdoc/>
        public override MyResult LoadLegacyHwProject(string filePath, IspSoftIniInfo ispIniInfo)
            => MyResult.OK();

        /// <inheritdoc/>
        public override MyResult LoadLegacyRtu(string filePath)
            => MyResult.OK();

        /// <inheritdoc/>
        public override MyResult<bool> SaveDlhwFile(string path)
            => MyResult<bool>.OK(true);

        /// <inheritdoc/>
        public override MyResult<bool> SaveExFile(string path)
            => MyResult<bool>.OK(true);

        /// <inheritdoc/>
        public override MyResult<bool> SaveIniFile(string path)
            => MyResult<bool>.OK(true);

        /// <inheritdoc/>
        public override MyResult<bool> SaveHwFile(string path)
            => MyResult<bool>.OK(true);

        /// <inheritdoc/>
        public override MyResult<bool> SaveParaFile(string path)
            => MyResult<bool>.OK(true);

        /// <inheritdoc/>
        public override List<string> LoadNodeProjectAndReturnMessage(ProjectNode nodeProject, string originalProjectStructVersion, Func<IDdfParameterValue, bool> confirmLoadModuleParam)
        {
            // The node takes the saved Guid and remark before any rack is processed. The result
            // list is returned empty, since nothing is added to it here.
            Id = nodeProject.Guid;
            Remark = nodeProject.Remark;

            var result = new List<string>();
            // Saved racks are matched to current racks by position, not by Guid. A project with
            // more racks than this node has its extra racks skipped.
            foreach (var rackInfo in nodeProject.VirtualRackInfoList)
            {
                var rackInfoIndex = nodeProject.VirtualRackInfoList.IndexOf(rackInfo);
                // The current rack list is rebuilt on each pass. The index comes from IndexOf, so
                // it is the position of the first equal entry in the saved list.
                var currentRackList = GetRackInfoList().ToList();
                if (rackInfoIndex >= currentRackList.Count)
                {
                    continue;
                }
                var currentRackId = currentRackList[rackInfoIndex].Id;

                var currentVirtualRack = GetRackInfoByRackId(currentRackId);
                currentVirtualRack.DeviceRangeStartAddressTypeD = rackInfo.DeviveRangeStartAddressTypeD;
                currentVirtualRack.DeviceRangeStartAddressTypeY = rackInfo.DeviveRangeStartAddressTypeY;
                currentVirtualRack.DeviceRangeStartAddressTypeX = rackInfo.DeviveRangeStartAddressTypeX;

                foreach (var item in rackInfo.ModuleInfoList)
                {
                    // Only entries flagged as the main module are applied, and other saved modules
                    // in the rack are skipped. The main module is also skipped when
                    // GetMainModuleBase returns null.
                    if (item.ProjectHardwareConfiguration.IsMainModule is true)
                    {
                        var mainModuleBase = GetMainModuleBase();
                        if (mainModuleBase is not null)
                        {
                            // The DDF version is changed before SetParameter, the same order
                            // LoadDdfParameterValue uses, so parameters are set after the saved
                            // version is active. Id and SyncId are copied last so the module takes
                            // on the saved identity.
                            SetDeviceRange(item, mainModuleBase);
                            mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = item.ProjectHardwareConfiguration.Comment;
                            mainModuleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(item.ProjectHardwareConfiguration.DdfVersion);
                            SetParameter(item, mainModuleBase, confirmLoadModuleParam);
                            SetDataExchange(item, mainModuleBase);
                            mainModuleBase.Id = item.Guid;
                            mainModuleBase.SyncId.Value = item.SyncId.Value;
                        }
                    }
                }
            }
            return result;
        }

        /// <inheritdoc/>
        public override string GetRackName(Guid rackId)
        {
            // A default Guid or an unknown id yields an empty name. Any known rack gets the same
            // localized gateway name, whatever its position.
            var rackInfo = GetRackInfoByRackId(rackId);
            if (rackInfo == null)
            {
                return string.Empty;
            }

            return SolsaVel.Language.UserInterface.BluetoothGateway;
        }

        /// <inheritdoc/>
        public override string GetNodeName(Guid rackId)
        {
            var rackInfo = GetRackInfoByRackId(rackId);
            string result;
            // The index is the rack's position in RackInfoList, and it appears only in names of
            // racks that are not the main-module group. For example, ShowName "Rack" at index 1
            // gives "Rack_1".
            var rackInfoIndex = RackInfoList.IndexOf(rackInfo);
            if (rackInfo.IsMainModuleGroup())
            {
                result = rackInfo.ShowName;
            }
            else
            {
                result = $"{rackInfo.ShowName}_{rackInfoIndex}";
            }

            return result;
        }

        /// <inheritdoc/>
        public override ProjectNode GetProjectNode()
        {
            // IsNeedRack is always false for this node, and the racks are written through
            // GetProjectVirtualRackInfoList.
            var virtualRackInfoList = GetProjectVirtualRackInfoList();
            return new()
            {
                Guid = Id,
                IsMaster = IsMaster,
                IsNeedRack = false,
                Name = Name,
                Remark = Remark,
                HostDevice = HostDevice,
                VirtualRackInfoList = virtualRackInfoList
            };
        }

        /// <summary>
        /// 根據機架ID來取得該機架
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns></returns>
        public VirtualRack GetRackInfoByRackId(Guid rackId)
        {
            // Guid.Empty is rejected up front, so callers get null both for it and for ids not
            // found in RackInfoList.
            if (rackId == default)
            {
                return null;
            }

            return RackInfoList.FirstOrDefault(x => x.Id == rackId);
        }

        /// <summary>
        /// 取得虛擬機架專案
        /// </summary>
        /// <returns></returns>
        public List<ProjectVirtualRack> GetProjectVirtualRackInfoList()
        {
            List<ProjectVirtualRack> result = new List<ProjectVirtualRack>();
            // Produces one ProjectVirtualRack per rack, in list order. Each rack's modules keep
            // the order GetModuleInfoList returns, and each is converted by its own
            // GetProjectModule.
            foreach (var virtualRackItem in this.RackInfoList)
            {
                var resultItem = new ProjectVirtualRack();
                List<ProjectModule> ModuleInfoList = new List<ProjectModule>();
                foreach (var moduleInfo in virtualRackItem.GetModuleInfoList())
                {
                    var projectModule = moduleInfo.Modulebase.GetProjectModule();
                    ModuleInfoList.Add(projectModule);
                }
                resultItem.Guid = virtualRackItem.Id;
                resultItem.Name = virtualRackItem.Name;
                resultItem.Position = virtualRackItem.Position;
                resultItem.ModuleInfoList = ModuleInfoList;
                result.Add(resultItem);
            }
            return result;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="diaDeviceId"></param>
        private void Parser(int diaDeviceId)
        {
            // The shared _AutoSyncId is reset to -1 before the rack is built and is then passed to
            // the new rack.
            _AutoSyncId.Value = -1;
            RackInfoList.Add(new VirtualRack(diaDeviceId, _AutoSyncId));
        }

        /// <summary>
        /// 創建新的機架
        /// </summary>
        /// <param name="rackInfo"></param>
        /// <param name="moduleInfo"></param>
        /// <returns></returns>
        private Guid AddRackInfo(VirtualRack rackInfo, ModuleInfo moduleInfo)
        {
            RackInfoList.Add(rackInfo);
            // Subscribers are notified after the rack joins RackInfoList but before its first
            // module is added, so a handler sees the rack with no modules yet.
            AddedRackNotify.Invoke(new AddedRackEventArgs()
            {
                RackId = rackInfo.Id,
            });
            rackInfo.AddFirstModule(moduleInfo);
            return rackInfo.Id;
        }

        /// <summary>
        /// 創建模塊
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="isMainModule"></param>
        /// <param name="isMasterNode"></param>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        private ModuleInfo CreateModuleInfo(int deviceId, bool isMainModule, bool isGroupMaster, bool isMasterNode, string deviceName = "")
        {
            ModuleInfo result;
            // Every branch below builds its module through this local function. It loads the
            // ObledexConfig field bus and, when that yields a hardware configuration, subscribes
            // Compile to its slot-change notifications with this node as the subscriber.
            ModuleInfo GetModuleInfo(int localDeviceId)
            {
                ModuleInfo moduleInfo = new(localDeviceId, isMasterNode, isMainModule, isGroupMaster, HostDevice);
                moduleInfo.LoadFieldBus(ProtocolType.ObledexConfig);

                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration is not null)
                {
                    moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeSlotChangedNotify(this, Compile);
                }
                return moduleInfo;
            }

            // Main modules, and devices the DIA reader has a DDF for, keep the requested id.
            // Otherwise, if the main module has a hardware configuration, a warning is logged: an
            // unknown type when no name is given, or an unsupported device when one is. The id
            // DiaReader returns for the fixed machine code and series arguments is then used
            // instead, and in the remaining case the requested id is kept.
            if (isMainModule)
            {
                result = GetModuleInfo(deviceId);
            }
            else if (DescriptionFile.Manager.DiaReader.HasDdf(deviceId))
            {
                result = GetModuleInfo(deviceId);
            }
            else if (GetMainModuleBase().FieldBus.HardwareConfiguration is not null)
            {
                if (string.IsNullOrWhiteSpace(deviceName))
                {
                    Common.Logger.Log.Write(Define.Enum.Level.Warn, string.Format(Language.Message.UnknownDeviceType));
                }
                else
                {
                    Common.Logger.Log.Write(Define.Enum.Level.Warn, string.Format(Language.Message.NotSupportDevice, deviceName));
                }
                var diaDeviceId = DescriptionFile.Manager.DiaReader.GetDiaDeviceIdByMachineCode("0000", "AS");
                result = GetModuleInfo(diaDeviceId);
            }
            else
            {
                result = GetModuleInfo(deviceId);
            }

            return result;
        }

        /// <summary>
        /// 取得方向兩端模塊
        /// </summary>
        /// <param name="mainModuleInfo"></param>
        /// <returns></returns>
        private ModuleInfo GetModuleInfoByDirection(ModuleInfo mainModuleInfo, Define.Enum.AppendDirection direction)
        {
            // Only Left and Right have neighbours. Any other direction gives null, which ends a
            // walk in GetModuleInfoListByDirection.
            switch (direction)
            {
                case Define.Enum.AppendDirection.Left:
                    return mainModuleInfo.Left;
                case Define.Enum.AppendDirection.Right:
                    return mainModuleInfo.Right;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 取得方向兩端模塊列表
        /// </summary>
        /// <param name="mainModuleInfo"></param>
        /// <returns></returns>
        private bool GetModuleInfoListByDirection(ModuleInfo mainModuleInfo, Define.Enum.AppendDirection direction, ref List<ModuleInfo> resultList)
        {
            // Every path returns true. A null start returns at once without creating the list;
            // otherwise a null resultList is replaced, and the caller sees the new list through
            // ref.
            bool result = true;
            if (mainModuleInfo == null)
            {
                return result;
            }

            if (resultList == null)
            {
                resultList = new List<ModuleInfo>();
            }

            // The start module is added only when it is a main module or a group master. Each
            // neighbour found is added and then used as the next start, so the walk follows Left
            // or Right links until one is null.
            if ((mainModuleInfo.IsMainModule || mainModuleInfo.IsGroupMaster))
            {
                resultList.Add(mainModuleInfo);
            }

            var moduleInfo = GetModuleInfoByDirection(mainModuleInfo, direction);
            if (moduleInfo != null)
            {
                resultList.Add(moduleInfo);
                result = GetModuleInfoListByDirection(moduleInfo, direction, ref resultList);
            }
            return result;
        }
    }
}
