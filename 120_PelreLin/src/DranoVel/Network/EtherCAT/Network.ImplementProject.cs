/*
 * Rebuilds the live EtherCAT node tree from a saved project and converts some node settings back
 * into project form. Loading runs in two passes: every slave and its sub-devices are first created
 * from their ESI identity and filled with saved slots, mappings, options, parameters, init
 * commands, clock mode and group into a local list; links are then resolved by id against that
 * list, because a link can name a node that is created later. Group nodes left without a port A
 * link are then chained behind master port C. The new nodes are added to Slaves, their IO mapping
 * events are hooked, and ESI consistency warnings are raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Network.EtherCAT.HotConnect;
using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
using PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Logger;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure.ESI;
using System.Net.NetworkInformation;
using MoreLinq;
using SolsaVel.Network.EtherCAT.Structure;
using DraneZa;
using System.ComponentModel.DataAnnotations;
using PelreLin.DIAStudio.UIFramework.Commands;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        /// <summary>
        /// Builds an ESI identity (vendor, product code, revision) for each saved slave and checks
        /// they can all be loaded. A failing result is returned unchanged; otherwise OK.
        /// </summary>
        public MyResult ValidateEcatProject(ProjectEcatNetwork projectEcatNetwork)
        {
            MyResult myResult = ValidateSlavesInProjectCanBeLoad(projectEcatNetwork.Slaves.Select(info => new EsiDevice
            {
                VendorId = info.ProjectInformation.VendorId,
                ProductCode = info.ProjectInformation.ProductCode,
                RevisionNo = info.ProjectInformation.RevisionNo
            }));
            if (!myResult) return myResult;
            return MyResult.OK();
        }

        public MyResult ImplementEcatProject(ProjectEcatNetwork projectEcatNetwork, bool isUpload)
        {
            // The flag stays true for the whole load, and the finally block clears it even when
            // loading throws.
            _loadingProject = true;
            try
            {
                return ActualImplementEcatProject(projectEcatNetwork, isUpload);
            }
            finally
            {
                _loadingProject = false;
            }
        }

        /// <summary>
        /// Returns OK whenever it completes. A slave whose ESI identity cannot be resolved, or
        /// whose device cannot be created, is skipped without any message. Links that point at a
        /// skipped slave then find no target and are dropped.
        /// </summary>
        private MyResult ActualImplementEcatProject(ProjectEcatNetwork projectEcatNetwork, bool isUpload)
        {
            MasterNode.Comment = projectEcatNetwork.Master.Comment;
            MasterNode.SyncCycleTime = projectEcatNetwork.Master.SyncCycleTime;
            MasterNode.IsDisableAllSlaves = projectEcatNetwork.Master.IsDisableAllSlaves;
            MasterNode.IsMasterModuleExists = projectEcatNetwork.Master.IsMasterModuleExisted;

            // Collects both devices and sub-devices; each device's sub-devices are added before
            // the device itself. The second pass resolves links only against this list.
            List<NodeInfo_ECAT_DeviceBase> allNodeList = new List<NodeInfo_ECAT_DeviceBase>();

            foreach (ProjectNodeInfo_ECAT_Device slave in projectEcatNetwork.Slaves)
            {
                MyResult<int> createDeviceResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice
                {
                    VendorId = slave.ProjectInformation.VendorId,
                    ProductCode = slave.ProjectInformation.ProductCode,
                    RevisionNo = slave.ProjectInformation.RevisionNo,
                });
                if (!createDeviceResult.Result)
                {
                    continue;
                }
                // The saved sub-device station addresses go in with the device, so the created
                // device comes back with its sub-devices already in place.
                MyResult<NodeInfo_ECAT_Device> deviceResult = CreateDeviceForProject(createDeviceResult.ReturnValue,
                    slave.ProjectInformation.StationAddress,
                    slave.ProjectNodeInfo_ECAT_SubDevices.Select(x => x.ProjectInformation.StationAddress),
                    slave.Id,
                    out var cannotFoundModules);
                if (!deviceResult.Result)
                {
                    continue;
                }
                NodeInfo_ECAT_Device device = deviceResult.ReturnValue;
                // Being outside the allow list only logs a warning. The device is still loaded.
                if (!CheckSlaveInAllowList(device).Result)
                {
                    Log.Warn(string.Format(UIFrameworkManager.LanguageManager.GetString("ECAT_SLAVE_NOT_IN_ALLOW_LIST"), device.Information.Name));
                }
                if (device.HasSlotsInfo)
                {
                    foreach (ProjectEcatSlot slot in slave.Slots)
                    {
                        // A slot saved without a module ident means an empty slot, so any module
                        // there is removed. Otherwise the module is placed and its saved module id
                        // is restored. If no slot with that index exists, the id is not restored.
                        if (slot.ModuleIdent == null)
                        {
                            device.RemoveModuleToSlot(slot.Index);
                        }
                        else
                        {
                            device.AddModuleToSlot(slot.Index, slot.ModuleIdent.Value, true);
                            var temp = device.Slots.SlotInfoList.FirstOrDefault(x => x.Index == slot.Index);
                            if (temp != null)
                                temp.Module.Id = slot.ModuleId.Value;
                        }
                    }
                }
                // Restoring the saved id is what lets the link pass and the group pass find this
                // node by id.
                device.Id = slave.Id;
                device.Information.StationAddress = slave.ProjectInformation.StationAddress;
                device.Comment = slave.Comment;
                device.UserDefinedName = slave.UserDefinedName;

                // The order matters: PDO mapping is loaded first, the IO mapping is then reset to
                // its defaults, and only after options, parameters, init commands and clock mode
                // does the saved IO mapping go on top of those defaults.
                LoadPdoMapping(device, slave.ProjectPdoMapping);
                device.IoMapping.ResetToDefault();
                LoadOptions(device, slave.ProjectOptions);
                LoadParameters(device, slave.ProjectParameters);
                LoadInitCommand(device, slave.ProjectInitCommands);
                LoadProjectDistributedClock(device, slave.ProjectDistributedClock);
                LoadIoMapping(device, slave.ProjectIoMapping);


                LoadProjectGroup(device, slave.ProjectGroup);

                // Sub-devices are paired with saved entries by position: index i of the created
                // device matches index i of the saved list. The saved list must therefore hold at
                // least as many entries as the device has sub-devices, or indexing it throws.
                for (int i = 0; i < device.SubDevices.Count(); i++)
                {
                    NodeInfo_ECAT_SubDevice subDevice = device.SubDevices.ToList()[i];
                    ProjectNodeInfo_ECAT_SubDevice projectSubDevice = slave.ProjectNodeInfo_ECAT_SubDevices[i];
                    subDevice.Id = projectSubDevice.Id;
                    subDevice.Information.StationAddress = projectSubDevice.ProjectInformation.StationAddress;
                    subDevice.Comment = projectSubDevice.Comment;
                    subDevice.UserDefinedName = projectSubDevice.UserDefinedName;

                    LoadPdoMapping(subDevice, projectSubDevice.ProjectPdoMapping);
                    subDevice.IoMapping.ResetToDefault();
                    LoadOptions(subDevice, projectSubDevice.ProjectOptions);
                    LoadParameters(subDevice, projectSubDevice.ProjectParameters);
                    LoadInitCommand(subDevice, projectSubDevice.ProjectInitCommands);
                    LoadProjectDistributedClock(subDevice, projectSubDevice.ProjectDistributedClock);
                    LoadIoMapping(subDevice, projectSubDevice.ProjectIoMapping);
                    LoadProjectGroup(subDevice, projectSubDevice.ProjectGroup);
                    allNodeList.Add(subDevice);
                }
                allNodeList.Add(device);
            }

            // A saved link names the node (a slave, or the master) by id and the port it plugs into on that node.
            void ConnnectPort(NodeInfo_ECAT_DeviceBase node, ProjectConnectTo connectTo, Port port)
            {
                // The target is looked up among the created nodes first, then compared with the
                // master's id. Only this node's side of the link is set. The other side is set
                // when the target's own saved links are processed.
                NodeInfo_ECAT_Base target = allNodeList.FirstOrDefault(x => x.Id == connectTo.ConnectToGuid);
                if (target == null && MasterNode.Id == connectTo.ConnectToGuid)
                    target = MasterNode;
                var nodePort = node.Ports.FirstOrDefault(x => x.Port == port);
                // If the target was skipped or this node has no such port, the link is dropped
                // silently.
                if (target != null && nodePort != null)
                    nodePort.ConnectTo = new ConnectTo(target, connectTo.Port);
            }
            // Shorthand for linking port A.
            void ConnectPort_A(NodeInfo_ECAT_DeviceBase node, ProjectConnectTo connectTo) => ConnnectPort(node, connectTo, Port.A);

            // Second pass. It runs only after every node exists, so links in either direction can
            // be resolved.
            foreach (ProjectNodeInfo_ECAT_Device projectSlave in projectEcatNetwork.Slaves)
            {
                NodeInfo_ECAT_DeviceBase slaveDevice = allNodeList.FirstOrDefault(x => x.Id == projectSlave.Id);
                if (slaveDevice != null)
                {
                    if (projectSlave.PortA.ConnectTo != null)
                    {
                        // The master's own saved links are not walked. When the master's port B is
                        // saved as pointing at this slave, both ends are set here: master B to
                        // slave A, and slave A to master B. The port recorded in the slave's port
                        // A link is not used in this case.
                        if (projectEcatNetwork.Master.PortB.ConnectTo != null && projectEcatNetwork.Master.PortB.ConnectTo.ConnectToGuid == projectSlave.Id)
                        {
                            MasterNode.PortB.ConnectTo = new ConnectTo(slaveDevice, Port.A);
                            slaveDevice.PortA.ConnectTo = new ConnectTo(MasterNode, Port.B);
                        }
                        else
                        {
                            ProjectConnectTo connectTo = projectSlave.PortA.ConnectTo;
                            ConnectPort_A(slaveDevice, connectTo);
                        }
                    }
                    if (projectSlave.PortB.ConnectTo != null)
                    {
                        ProjectConnectTo connectTo = projectSlave.PortB.ConnectTo;
                        ConnnectPort(slaveDevice, connectTo, Port.B);
                    }
                    if (projectSlave.PortC.ConnectTo != null)
                    {
                        ProjectConnectTo connectTo = projectSlave.PortC.ConnectTo;
                        ConnnectPort(slaveDevice, connectTo, Port.C);
                    }
                    if (projectSlave.PortD.ConnectTo != null)
                    {
                        ProjectConnectTo connectTo = projectSlave.PortD.ConnectTo;
                        ConnnectPort(slaveDevice, connectTo, Port.D);
                    }
                    foreach (ProjectNodeInfo_ECAT_SubDevice projectSubDevice in projectSlave.ProjectNodeInfo_ECAT_SubDevices)
                    {
                        // The same variable is reused for each sub-device once the parent's ports
                        // are done.
                        slaveDevice = allNodeList.FirstOrDefault(x => x.Id == projectSubDevice.Id);
                        if (slaveDevice != null)
                        {
                            if (projectSubDevice.PortA.ConnectTo != null)
                            {
                                ProjectConnectTo connectTo = projectSubDevice.PortA.ConnectTo;
                                ConnectPort_A(slaveDevice, connectTo);
                            }
                            if (projectSubDevice.PortB.ConnectTo != null)
                            {
                                ProjectConnectTo connectTo = projectSubDevice.PortB.ConnectTo;
                                ConnnectPort(slaveDevice, connectTo, Port.B);
                            }
                            if (projectSubDevice.PortC.ConnectTo != null)
                            {
                                ProjectConnectTo connectTo = projectSubDevice.PortC.ConnectTo;
                                ConnnectPort(slaveDevice, connectTo, Port.C);
                            }
                            if (projectSubDevice.PortD.ConnectTo != null)
                            {
                                ProjectConnectTo connectTo = projectSubDevice.PortD.ConnectTo;
                                ConnnectPort(slaveDevice, connectTo, Port.D);
                            }
                        }
                    }
                }
            }

            //同一個Group是同時要處理的，所以用Master為主來搜尋
            allNodeList.Where(x => x.Group != null && x.Group.IsGroupMaster && x.PortA.ConnectTo == null).ToList().ForEach(x =>
            {
                // The group includes the group master itself, because it also matches this filter,
                // so group[0] always exists. Example: members whose IdentificationValue is 5, 2
                // and 9 are sorted to 2, 5, 9. Node 2 links its port B with master port C and gets
                // ConnectOrder 1. Node 2's port C links to node 5's port B (order 2), and node 5's
                // C links to node 9's B (order 3).
                List<NodeInfo_ECAT_DeviceBase> group = allNodeList.Where(y => y.Group != null && y.Group.GroupName == x.Group.GroupName && y.PortA.ConnectTo == null).ToList();
                // Existing child lists are cleared before the chain is rebuilt with new links.
                group.ForEach(z => z.Children.Clear());

                group = group.OrderBy(y => y.Group.IdentificationValue).ToList();
                group[0].PortB.ConnectTo = new ConnectTo(MasterNode, Port.C);
                MasterNode.PortC.ConnectTo = new ConnectTo(group[0], Port.B);
                group[0].Group.ConnectOrder = 1;

                for (int i = 1; i < group.Count(); i++)
                {
                    group[i - 1].PortC.ConnectTo = new ConnectTo(group[i], Port.B);
                    group[i].PortB.ConnectTo = new ConnectTo(group[i - 1], Port.C);
                    group[i].Group.ConnectOrder = i + 1;
                }
            });

            // Nodes join Slaves only after all links and group chains are set.
            Slaves.AddRange(allNodeList);

            foreach (NodeInfo_ECAT_DeviceBase device in allNodeList)
            {
                // Each loaded node's IO mapping collection changes and property changes are routed
                // to the network's handlers.
                device.IoMapping.IoMappings.CollectionChanged += IoMappings_CollectionChanged;
                device.IoMapping.EveryIoMappingInfoPropertyChanged += IoMapping_EveryIoMappingInfoPropertyChanged;
            }

            // Runs only when an overwrite manager is set, and only after all nodes are in Slaves.
            OverwriteManager?.AfterProjectImplemented();

            OnECatTagChanged();
            // Walks every node in Slaves, not just those loaded here. Invalid devices are not
            // checked.
            foreach (NodeInfo_ECAT_DeviceBase device in this.Slaves)
            {
                bool isConsistensy = true;
                if (device.IsValidDevice)
                {
                    // The &= operator does not short-circuit, so both checks always run. A device
                    // that fails either one gets a single warning.
                    isConsistensy &= device.CheckOriginPdoConsistensy();
                    isConsistensy &= device.CheckOriginInitCmdConsistensy();
                    if (!isConsistensy)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Warning, string.Format(Message_EtherCAT.WarningEsiInconsistency, device.Information.Name)));
                    }
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Inverse of LoadProjectGroup. A node without a group saves null.
        /// </summary>
        private ProjectGroup GetProjectGroup(NodeInfo_ECAT_DeviceBase device)
        {
            if(device.Group == null)
            {
                return null;
            }
            ProjectGroup projectGroup = new ProjectGroup
            {
                GroupName = device.Group.GroupName,
                IsGroupMaster = device.Group.IsGroupMaster,
                IdentificationValue = device.Group.IdentificationValue,
                IdentificationOffset = device.Group.IdentificationOffset
            };
            return projectGroup;
        }

        /// <summary>
        /// A null group leaves the device's group unchanged. A group master is rebuilt with its
        /// name, offset and identification value. A member is rebuilt from its name alone, so its
        /// saved offset and value are not applied here.
        /// </summary>
        private void LoadProjectGroup(NodeInfo_ECAT_DeviceBase device, ProjectGroup group)
        {
            if(group == null)
            {
                return;
            }
            if (group.IsGroupMaster)
            {
                device.Group = Group.GetGroupMaster(group.GroupName, group.IdentificationOffset, group.IdentificationValue);
            }
            else
            {
                device.Group = Group.GetGroupMember(group.GroupName);
            }
        }


        /// <summary>
        /// Only the operation mode of the distributed clock is saved, and it is the only part
        /// restored on load.
        /// </summary>
        private ProjectDistributedClock GetProjectDistributedClock(NodeInfo_ECAT_DeviceBase device)
        {
            ProjectDistributedClock projectDistributedClock = new ProjectDistributedClock
            {
                OpMode = device.DistributedClock.OpMode,
            };
            return projectDistributedClock;
        }
        private void LoadProjectDistributedClock(NodeInfo_ECAT_DeviceBase device, ProjectDistributedClock projectDistributedClock)
        {
            device.DistributedClock.SetOpMode(projectDistributedClock.OpMode);
        }

        /// <summary>
        /// Copies each init command's fields. Of its transitions, only the checked ones are stored,
        /// so the list of unchecked transitions is not saved.
        /// </summary>
        private List<ProjectInitCommand> GetProjectInitCommand(NodeInfo_ECAT_DeviceBase device)
        {
            List<ProjectInitCommand> initCommandList = new List<ProjectInitCommand>();
            foreach (var initCommand in device.InitCommandBehavior.InitCommands)
            {
                ProjectInitCommand projectInitCommand = new ProjectInitCommand();
                projectInitCommand.Index = initCommand.Index;
                projectInitCommand.SubIndex = initCommand.SubIndex;
                projectInitCommand.Value = initCommand.Value;

                projectInitCommand.CompleteAccess = initCommand.CompleteAccess;
                projectInitCommand.ModifySymbol = initCommand.ModifySymbol;
                projectInitCommand.Comment = initCommand.Comment;
                projectInitCommand.DependingSlot = initCommand.DependingSlot;

                foreach (var item in initCommand.TransitionList)
                {
                    if (item.Checked)
                    {
                        projectInitCommand.Transitions.Add(item.Transition);
                    }
                }
                initCommandList.Add(projectInitCommand);
            }
            return initCommandList;
        }
        private void LoadInitCommand(NodeInfo_ECAT_DeviceBase device, List<ProjectInitCommand> projectInitCommands)
        {
            // Existing commands are cleared, so the result holds only the module-driven reset
            // commands plus the saved commands.
            device.InitCommandBehavior.InitCommands.Clear();

            //此作法寫法有隱憂，搞不好使用者會直接把Project檔修改成沒有INIT的裝置
            //主要是怕User不懂InitCommand是幹嘛用的直接刪除，結果造成裝置沒有Init
            //但缺點是使用者也沒辦法刪除init
            ResetMdpInitCommand(device, projectInitCommands);

            foreach (var item in projectInitCommands)
            {
                // The saved transitions are copied into a new list, so the device does not hold
                // the project object's list.
                List<Transition> transitionList = new List<Transition>();
                item.Transitions.ForEach(x => transitionList.Add(x));

                device.InitCommandBehavior.CreateInitCmdImplementLoad(item.ModifySymbol, item.CompleteAccess, transitionList,
                    item.Index,
                    item.SubIndex,
                    item.Value,
                    item.Comment,
                    item.DependingSlot);
            }
        }
    }
}
