/*
 * Models a node whose racks are virtual: construction creates one rack holding the main module for
 * the given device id, and the rest of the class maps between that live rack list and the project
 * file model. Parser resets the shared auto sync id, builds the rack and main module, and
 * AddRackInfo stores the rack, raises AddedRackNotify, then attaches the module.
 * LoadNodeProjectAndReturnMessage pushes saved rack ranges and main-module settings into the live
 * objects. GetProjectNode and GetProjectVirtualRackInfoList turn the live racks back into project
 * objects. The legacy-load and file-save overrides report success without reading or writing
 * anything.
 */
using SolsaVel.Common;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using MoreLinq.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.Structure
{
    public class NodeInfo_QUAMEVIK : NodeInfoBase
    {
        #region Construct & Copy

        /// <summary>
        /// RackInfoList has to exist before Parser runs, because Parser adds the first rack to it.
        /// </summary>
        public NodeInfo_QUAMEVIK(Guid selfId, int deviceId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice, ConnectorSetting masterNodeConnectorSetting)
            : base(selfId, deviceId, messageBoxService, isMasterNode, hostDevice, masterNodeConnectorSetting)
        {
            this.RackInfoList = new List<VirtualRack>();

            Parser(deviceId);
        }

        /// <summary>
        /// The clone gets its own list object, filled by CopyRackInfoList from the source's racks.
        /// Parser is not run here, so no AddedRackNotify event is raised for the copy.
        /// </summary>
        private NodeInfo_QUAMEVIK(NodeInfo_QUAMEVIK nodeInfo)
            : base(nodeInfo)
        {
            this.RackInfoList = new List<VirtualRack>();

            this.CopyRackInfoList(nodeInfo.RackInfoList, this.RackInfoList);
        }

        #endregion Construct & Copy

        /// <summary>
        /// Getter only: the list object is set in the constructors and is then changed in place,
        /// never replaced.
        /// </summary>
        public List<VirtualRack> RackInfoList { get; }

        /// <summary>
        /// 複製
        /// </summary>
        /// <returns></returns>
        public override NodeInfoBase Clone()
        {
            return new NodeInfo_QUAMEVIK(this);
        }

        /// <summary>
        /// Racks and modules stay in place. Only the copy/cut source is reset, and, when the flag
        /// is set, the main module's hardware parameters go back to their defaults if it has a
        /// hardware configuration.
        /// </summary>
        public override void ClearAllModule(bool isClearCpuParameter)
        {
            this.CopyCutSource = new CopyCutSource();

            if (isClearCpuParameter)
            {
                ModuleInfo mainModuleInfo = this.GetMainModuleInfo();

                if (mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.SetDefaultParameter();
                }
            }
        }

        public override IEnumerable<RackInfo> GetRackInfoList()
        {
            return this.RackInfoList;
        }

        public override MyResult LoadLegacyHwProject(string filePath, IspSoftIniInfo ispIniInfo)
        {
            // Current no Need
            return MyResult.OK();
        }

        /// <summary>
        /// Like LoadLegacyHwProject and the Save overrides below, this returns OK without touching
        /// the file, so callers always see success.
        /// </summary>
        public override MyResult LoadLegacyRtu(string filePath)
        {
            return MyResult.OK();
        }

        public override MyResult<bool> SaveDlhwFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        public override MyResult<bool> SaveExFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        public override MyResult<bool> SaveIniFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        public override MyResult<bool> SaveHwFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        public override MyResult<bool> SaveParaFile(string path)
        {
            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// Project racks are matched to live racks by their position in each list, not by Guid, so
        /// the project must not list more racks than this node holds. No message is ever added, so
        /// the returned list stays empty.
        /// </summary>
        public override List<string> LoadNodeProjectAndReturnMessage(ProjectNode nodeProject, string originalProjectStructVersion, Func<IDdfParameterValue, bool> confirmLoadModuleParam)
        {
            this.Id = nodeProject.Guid;
            this.Remark = nodeProject.Remark;

            List<string> returnMessageList = new List<string>();

            foreach (var projectRack in nodeProject.VirtualRackInfoList)
            {
                int projectRackIndex = nodeProject.VirtualRackInfoList.IndexOf(projectRack);
                // Example: the project rack at index 0 maps to the single rack that Parser
                // created, whatever Guid the project stored for it.
                Guid rackId = this.GetRackInfoList().ToList()[projectRackIndex].Id;
                VirtualRack rackInfo = this.GetRackInfoByRackId(rackId);
                rackInfo.DeviceRangeStartAddressTypeD = projectRack.DeviveRangeStartAddressTypeD;
                rackInfo.DeviceRangeStartAddressTypeY = projectRack.DeviveRangeStartAddressTypeY;
                rackInfo.DeviceRangeStartAddressTypeX = projectRack.DeviveRangeStartAddressTypeX;

                foreach (var projectModule in projectRack.ModuleInfoList)
                {
                    // Only main-module entries are applied; every other saved module is skipped.
                    if (!projectModule.ProjectHardwareConfiguration.IsMainModule)
                    {
                        continue;
                    }

                    // The target comes from the node, not from the current rack, so every
                    // main-module entry writes into the same module.
                    ModuleBase mainModuleBase = this.GetMainModuleBase();

                    if (mainModuleBase == null)
                    {
                        continue;
                    }

                    this.SetDeviceRange(projectModule, mainModuleBase);

                    mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = projectModule.ProjectHardwareConfiguration.Comment;

                    // The DDF version is switched before SetParameter and SetDataExchange, so
                    // those two steps work against the version recorded in the project.
                    mainModuleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(projectModule.ProjectHardwareConfiguration.DdfVersion);

                    this.SetParameter(projectModule, mainModuleBase, confirmLoadModuleParam);

                    this.SetDataExchange(projectModule, mainModuleBase);

                    // The identifiers are copied last, so the live module takes on the saved
                    // module's identity.
                    mainModuleBase.Id = projectModule.Guid;
                    mainModuleBase.SyncId.Value = projectModule.SyncId.Value;
                }
            }

            return returnMessageList;
        }

        /// <summary>
        /// Returns empty text for Guid.Empty or an unknown rack; any found rack gets the same fixed
        /// interface text.
        /// </summary>
        public override string GetRackName(Guid rackId)
        {
            VirtualRack rack = this.GetRackInfoByRackId(rackId);

            if (rack == null)
            {
                return string.Empty;
            }

            return UserInterface.BluetoothGateway;
        }

        /// <summary>
        /// rackId must name a rack in RackInfoList. A main-module group uses ShowName as it is; any
        /// other rack gets its list index appended, e.g. ShowName "X" at index 2 gives "X_2".
        /// </summary>
        public override string GetNodeName(Guid rackId)
        {
            VirtualRack rack = this.GetRackInfoByRackId(rackId);

            int rackIndex = this.RackInfoList.IndexOf(rack);

            string name;

            if (rack.IsMainModuleGroup())
            {
                name = rack.ShowName;
            }
            else
            {
                name = $"{rack.ShowName}_{rackIndex}";
            }

            return name;
        }

        /// <summary>
        /// IsNeedRack is written as false for this node type, whatever the rack list holds.
        /// </summary>
        public override ProjectNode GetProjectNode()
        {
            List<ProjectVirtualRack> rackInfoList = this.GetProjectVirtualRackInfoList();

            return new ProjectNode
            {
                Guid = this.Id,
                IsMaster = this.IsMaster,
                IsNeedRack = false,
                Name = this.Name,
                Remark = this.Remark,
                HostDevice = this.HostDevice,
                VirtualRackInfoList = rackInfoList
            };
        }

        /// <summary>
        /// Guid.Empty returns null straight away; otherwise the first rack with a matching Id is
        /// returned, or null if none matches.
        /// </summary>
        public VirtualRack GetRackInfoByRackId(Guid rackId)
        {
            if (rackId == Guid.Empty)
            {
                return null;
            }

            return this.RackInfoList.FirstOrDefault(x => x.Id == rackId);
        }

        /// <summary>
        /// Builds one project rack per live rack, in list order. LoadNodeProjectAndReturnMessage
        /// relies on this order when it matches racks by index.
        /// </summary>
        public List<ProjectVirtualRack> GetProjectVirtualRackInfoList()
        {
            List<ProjectVirtualRack> result = new List<ProjectVirtualRack>();

            foreach (var rackInfo in this.RackInfoList)
            {
                List<ProjectModule> projectModuleInfoList = new List<ProjectModule>();

                foreach (var modelInfo in rackInfo.GetModuleInfoList())
                {
                    ProjectModule projectModule = modelInfo.Modulebase.GetProjectModule();

                    projectModuleInfoList.Add(projectModule);
                }

                ProjectVirtualRack projectRack = new ProjectVirtualRack
                {
                    Guid = rackInfo.Id,
                    Name = rackInfo.Name,
                    Position = rackInfo.Position,
                    ModuleInfoList = projectModuleInfoList,
                };

                result.Add(projectRack);
            }

            return result;
        }

        /// <summary>
        /// The shared _AutoSyncId is set to -1 before the rack is built, and the new rack receives
        /// that same object. The module is created as the main module, not as a group master.
        /// </summary>
        private void Parser(int diaDeviceId)
        {
            this._AutoSyncId.Value = -1;

            VirtualRack rackInfo = new VirtualRack(diaDeviceId, this._AutoSyncId);

            ModuleInfo moduleInfo = this.CreateModuleInfo(diaDeviceId, true, false, this.IsMaster);

            this.AddRackInfo(rackInfo, moduleInfo);
        }

        /// <summary>
        /// The notification fires after the rack is in the list but before its first module is
        /// attached, so handlers see a rack with no module yet.
        /// </summary>
        private Guid AddRackInfo(VirtualRack rackInfo, ModuleInfo moduleInfo)
        {
            this.RackInfoList.Add(rackInfo);

            this.AddedRackNotify.Invoke(new AddedRackEventArgs
            {
                RackId = rackInfo.Id
            });

            rackInfo.AddFirstModule(moduleInfo);

            return rackInfo.Id;
        }

        /// <summary>
        /// The local GetModuleInfo builds the module and loads its field bus with the ObledexConfig
        /// protocol. When a hardware configuration exists, it subscribes Compile to slot changes.
        /// </summary>
        private ModuleInfo CreateModuleInfo(int deviceId, bool isMainModule, bool isGroupMaster, bool isMasterNode, string deviceName = "")
        {
            ModuleInfo GetModuleInfo(int localDeviceId)
            {
                ModuleInfo moduleInfo = new ModuleInfo(localDeviceId, isMasterNode, isMainModule, isGroupMaster, this.HostDevice);

                moduleInfo.LoadFieldBus(ProtocolType.ObledexConfig);

                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeSlotChangedNotify(this, this.Compile);
                }

                return moduleInfo;
            }

            // Main modules skip this check. Otherwise, when the device has no DDF and the main
            // module has a hardware configuration, an error is logged and a fallback device id,
            // looked up by a fixed machine code and series, is used instead.
            if (!isMainModule && !DiaReader.HasDdf(deviceId) && this.GetMainModuleBase().FieldBus.HardwareConfiguration != null)
            {
                if (string.IsNullOrWhiteSpace(deviceName))
                {
                    Common.Logger.Log.Write(Define.Enum.Level.Error, string.Format(Message.UnknownDeviceType));
                }
                else
                {
                    Common.Logger.Log.Write(Define.Enum.Level.Error, string.Format(Message.NotSupportDevice, deviceName));
                }

                deviceId = DiaReader.GetDiaDeviceIdByMachineCode("0000", "AS");

                return GetModuleInfo(deviceId);
            }

            return GetModuleInfo(deviceId);
        }

        /// <summary>
        /// Left and Right map to the module's neighbours; any other direction yields null.
        /// </summary>
        private ModuleInfo GetModuleInfoByDirection(ModuleInfo mainModuleInfo, AppendDirection direction)
        {
            switch (direction)
            {
                case AppendDirection.Left:
                    return mainModuleInfo.Left;

                case AppendDirection.Right:
                    return mainModuleInfo.Right;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Walks the neighbour chain recursively in one direction. A null start leaves the list
        /// untouched, and a null list is created first, so callers may pass null. Example: main
        /// module M with right neighbours A then B, neither a group master, yields M, A, B.
        /// </summary>
        private bool GetModuleInfoListByDirection(ModuleInfo mainModuleInfo, AppendDirection direction, ref List<ModuleInfo> resultList)
        {
            bool result = true;

            if (mainModuleInfo == null)
            {
                return result;
            }

            if (resultList == null)
            {
                resultList = new List<ModuleInfo>();
            }

            if (mainModuleInfo.IsMainModule || mainModuleInfo.IsGroupMaster)
            {
                resultList.Add(mainModuleInfo);
            }

            ModuleInfo left = this.GetModuleInfoByDirection(mainModuleInfo, direction);

            if (left != null)
            {
                resultList.Add(left);
                result = this.GetModuleInfoListByDirection(left, direction, ref resultList);
            }

            return result;
        }
    }
}
