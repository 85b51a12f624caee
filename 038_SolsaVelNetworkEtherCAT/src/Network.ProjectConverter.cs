/*
 * Converts EtherCAT device settings to and from V0008 project-file records, and rebuilds a network
 * from a saved project. The Get helpers copy a device's group, distributed clock, init commands,
 * IO mapping, options and parameters into project records, and the Load helpers apply those
 * records back onto a device. ImplementEcatProject first copies the master settings and creates
 * every saved slave and sub device. A second pass wires their ports by saved Id once all nodes
 * exist. It then registers unlinked group masters, appends the nodes to Slaves, subscribes to
 * their IO mapping events and logs a warning for each slave whose PDO mapping or init commands
 * differ from the description file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using MyResult = SolsaVel.Common.Utility.MyResult;

using SolsaVel.Common.Interface;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network;
using SolsaVel.Network.EtherCAT.HotConnect;
using SolsaVel.Network.EtherCAT.Structure;
using SolsaVel.Network.Structure;


namespace SolsaVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        #region -- Project Converter Internal Helper Function --
        /// <summary>
        /// When the device has no group this returns null, so a saved project records "no group" as
        /// null. LoadProjectGroup treats that null the same way.
        /// </summary>
        private ProjectFile.V0008.ProjectGroup GetProjectGroup(NodeInfo_ECAT_DeviceBase device)
        {
            if (device.Group == null)
                return null;
            return new ProjectFile.V0008.ProjectGroup()
            {
                GroupName = device.Group.GroupName,
                IsGroupMaster = device.Group.IsGroupMaster,
                IdentificationValue = device.Group.IdentificationValue,
                IdentificationOffset = device.Group.IdentificationOffset,
            };
        }
        /// <summary>
        /// A null record leaves device.Group as it already was. A master is rebuilt from its name,
        /// identification offset and identification value. A member is rebuilt from its name alone,
        /// so any identification data in a member's record is not applied.
        /// </summary>
        private void LoadProjectGroup(NodeInfo_ECAT_DeviceBase device, ProjectFile.V0008.ProjectGroup group)
        {
            if (group == null)
                return;
            if (group.IsGroupMaster)
                device.Group = SolsaVel.Network.EtherCAT.HotConnect.Group.GetGroupMaster(group.GroupName, group.IdentificationOffset, group.IdentificationValue);
            else
                device.Group = SolsaVel.Network.EtherCAT.HotConnect.Group.GetGroupMember(group.GroupName);
        }
        /// <summary>
        /// Only the operation mode is saved. DistributedClock is dereferenced without a check, so
        /// it must be non-null on every device passed in.
        /// </summary>
        private ProjectFile.V0008.ProjectDistributedClock GetProjectDistributedClock(NodeInfo_ECAT_DeviceBase device)
        {
            return new ProjectFile.V0008.ProjectDistributedClock()
            {
                OpMode = device.DistributedClock.OpMode,
            };
        }
        /// <summary>
        /// The mode is applied through SetOpMode rather than by assigning the property.
        /// </summary>
        private void LoadProjectDistributedClock(NodeInfo_ECAT_DeviceBase device, ProjectFile.V0008.ProjectDistributedClock projectDistributedClock)
        {
            device.DistributedClock.SetOpMode(projectDistributedClock.OpMode);
        }
        /// <summary>
        /// Copies each init command field by field, in the device's order. A transition is stored
        /// only when its Checked flag is set, so unchecked transitions are simply absent from the
        /// file. For example, a command with three transitions where the first and third are
        /// checked saves two entries.
        /// </summary>
        private List<ProjectFile.V0008.ProjectInitCommand> GetProjectInitCommand(NodeInfo_ECAT_DeviceBase device)
        {
            List<ProjectFile.V0008.ProjectInitCommand> list = new List<ProjectFile.V0008.ProjectInitCommand>();
            foreach (SolsaVel.Network.EtherCAT.InitCommand.InitCommand init in device.InitCommandBehavior.InitCommands)
            {
                ProjectFile.V0008.ProjectInitCommand tempInitCommand = new ProjectFile.V0008.ProjectInitCommand();
                tempInitCommand.Index = init.Index;
                tempInitCommand.SubIndex = init.SubIndex;
                tempInitCommand.Value = init.Value;
                tempInitCommand.CompleteAccess = init.CompleteAccess;
                tempInitCommand.ModifySymbol = init.ModifySymbol;
                tempInitCommand.Comment = init.Comment;
                tempInitCommand.DependingSlot = init.DependingSlot;

                foreach (var transition in init.TransitionList)
                {
                    if (transition.Checked)
                        tempInitCommand.Transitions.Add(transition.Transition);
                }
                list.Add(tempInitCommand);
            }
            return list;
        }
        /// <summary>
        /// The existing commands are cleared first, so loading replaces them rather than appending;
        /// an empty saved list leaves the device with no init commands. Each saved entry is
        /// recreated through CreateInitCmdImplementLoad, which receives the symbol, access mode,
        /// transitions, index, subindex, value, comment and depending slot.
        /// </summary>
        private void LoadInitCommand(NodeInfo_ECAT_DeviceBase device, List<ProjectFile.V0008.ProjectInitCommand> projectInitCommands)
        {
            device.InitCommandBehavior.InitCommands.Clear();
            foreach (ProjectFile.V0008.ProjectInitCommand init in projectInitCommands)
            {
                List<ProjectFile.V0008.Transition> transitionList = new List<ProjectFile.V0008.Transition>();
                // Builds a separate list, so the device never holds the project record's own
                // Transitions list.
                init.Transitions.ForEach((x) => { transitionList.Add(x); });
                device.InitCommandBehavior.CreateInitCmdImplementLoad(init.ModifySymbol, init.CompleteAccess, transitionList, init.Index, init.SubIndex, init.Value, init.Comment, init.DependingSlot);
            }
        }
        /// <summary>
        /// Saves every IO mapping entry on the device. Name is the key that LoadIoMapping later
        /// uses to match entries back.
        /// </summary>
        private List<ProjectFile.V0008.ProjectIoMapping> GetProjectIoMapping(NodeInfo_ECAT_DeviceBase device)
        {
            List<ProjectFile.V0008.ProjectIoMapping> list = new List<ProjectFile.V0008.ProjectIoMapping>();
            foreach (SolsaVel.Network.EtherCAT.IoMapping.IoMappingInfo mapping in device.IoMapping.IoMappings)
            {
                list.Add(new ProjectFile.V0008.ProjectIoMapping()
                {
                    Name = mapping.Name,
                    Comment = mapping.Comment,
                    DataType = mapping.DataType,
                    Offset = mapping.Offset,
                    Symbol = mapping.Symbol,
                });
            }
            return list;
        }
        /// <summary>
        /// Only entries that already exist on the device are updated, matched by Name, and the
        /// first saved entry with that name wins. Saved entries whose name matches nothing are
        /// ignored. Device entries with no saved match keep their current values.
        /// </summary>
        private void LoadIoMapping(NodeInfo_ECAT_DeviceBase device, List<ProjectFile.V0008.ProjectIoMapping> projectIoMapping)
        {
            foreach (var item in device.IoMapping.IoMappings)
            {
                var itemTemp = projectIoMapping.FirstOrDefault(x => x.Name == item.Name);

                if (itemTemp != null)
                {
                    item.Comment = itemTemp.Comment;
                    // On a non-editable mapping the symbol is cleared to empty, whatever the
                    // project holds.
                    item.Symbol = device.IoMapping.IsEditable ? itemTemp.Symbol : string.Empty;
                    item.Offset = itemTemp.Offset;
                    item.DataType = itemTemp.DataType;
                }
            }
        }
        /// <summary>
        /// Snapshots OptionsImpl into a project record. Most values are copied as they are. The
        /// revision-number check and the mailbox mode go through EnumConverter, because the project
        /// file stores them as its own enum types.
        /// </summary>
        private static ProjectFile.V0008.ProjectSlaveOptions GetProjectSlaveOptions(NodeInfo_ECAT_DeviceBase nodeInfo)
        {
            SlaveOptions.SlaveOptionsImpl impl = nodeInfo.OptionsImpl;
            return new ProjectFile.V0008.ProjectSlaveOptions()
            {
                // == StartupChecking ==
                StartupChecking_CheckVendorId = impl.StartupChecking_CheckVendorId,
                StartupChecking_CheckProductCode = impl.StartupChecking_CheckProductCode,
                StartupChecking_CheckRevisionNumber = SlaveOptions.EnumConverter.ConvertRevisionNumberCheckType(impl.StartupChecking_CheckRevisionNumber),
                StartupChecking_CheckSerialNumber = impl.StartupChecking_CheckSerialNumber,
                // == IdentificationChecking ==
                IdentificationChecking_CheckIdentifiation = impl.IdentificationChecking_CheckIdentification,
                IdentificationChecking_CheckIdentifiationValue = impl.IdentificationChecking_CheckIdentificationValue,
                // == ProcessDataMode ==
                ProcessDataMode_DisableLrw = impl.ProcessDataMode_DisableLrw,
                // == OverwriteWatchdog ==
                OverwriteWatchdog_SetMultiplier = impl.OverwriteWatchdog_SetMultiplier,
                OverwriteWatchdog_SetPdiWatchdog = impl.OverwriteWatchdog_SetPdiWatchdog,
                OverwriteWatchdog_SetSmWatchdog = impl.OverwriteWatchdog_SetSmWatchdog,
                OverwriteWatchdog_SetMultiplierValue = impl.OverwriteWatchdog_SetMultiplierValue,
                OverwriteWatchdog_SetPdiWatchdogValue = impl.OverwriteWatchdog_SetPdiWatchdogValue,
                OverwriteWatchdog_SetSmWatchdogValue = impl.OverwriteWatchdog_SetSmWatchdogValue,
                // == DistributedClocks ==
                DistributedClocks_PotentialReferenceClock = impl.DistributedClocks_PotentialReferenceClock,
                // == Timeouts ==
                Timeouts_SdoAccess = impl.Timeouts_SdoAccess,
                Timeouts_InitToPreOp = impl.Timeouts_InitToPreOp,
                Timeouts_PreOpToSafeOp_SafeOpToOp = impl.Timeouts_PreOpToSafeOp_SafeOpToOp,
                Timeouts_BackToPreOp_Init = impl.Timeouts_BackToPreOp_Init,
                Timeouts_OpToSafeOp = impl.Timeouts_OpToSafeOp,
                // == OverwriteMailboxSize ==
                OverwriteMailboxSize_OutputSize = impl.OverwriteMailboxSize_OutputSize,
                OverwriteMailboxSize_InputSize = impl.OverwriteMailboxSize_InputSize,
                OverwriteMailboxSize_OutputSizeValue = impl.OverwriteMailboxSize_OutputSizeValue,
                OverwriteMailboxSize_InputSizeValue = impl.OverwriteMailboxSize_InputSizeValue,
                // == MailboxMode ==
                MailboxMode = SlaveOptions.EnumConverter.ConvertMailboxMode(impl.MailboxMode),
                MailboxMode_CyclicPollingInterval = impl.MailboxMode_CyclicPollingInterval,
            };
        }
        /// <summary>
        /// The whole options record is handed to OptionsImpl.LoadFrom, which does the field
        /// mapping.
        /// </summary>
        private void LoadOptions(NodeInfo_ECAT_DeviceBase nodeInfo, ProjectFile.V0008.ProjectSlaveOptions project)
        {
            nodeInfo.OptionsImpl.LoadFrom(project);
        }
        /// <summary>
        /// Virtual, so a derived network can change how parameters are exported. It flattens each
        /// top-level parameter followed by its sub parameters into one list and skips entries for
        /// which GetProjectParameter returns null. Example: P1 with three sub parameters and P2
        /// with none gives, at most, P1, its three subs, then P2.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected virtual List<ProjectFile.V0008.ProjectParameter> GetProjectParameters(NodeInfo_ECAT_DeviceBase nodeInfo)
        {
            List<ProjectFile.V0008.ProjectParameter> pjParameterList = new List<ProjectFile.V0008.ProjectParameter>();
            foreach (ParameterInfo parameterInfo in nodeInfo.Parameter.ParameterList)
            {
                ProjectFile.V0008.ProjectParameter pjP = GetProjectParameter(parameterInfo);
                if (pjP != null) pjParameterList.Add(pjP);
                foreach (ParameterInfo subInfo in parameterInfo.ParameterSubInfo)
                {
                    ProjectFile.V0008.ProjectParameter pjPSub = GetProjectParameter(subInfo);
                    if (pjPSub != null) pjParameterList.Add(pjPSub);
                }
            }
            return pjParameterList;
        }
        #endregion

        #region -- Project Converter Function --
        /// <summary>
        /// Rebuilds the network from a saved project. When isUpload is true, the network and master
        /// Ids are kept, but the other master settings are still copied. A slave that cannot be
        /// resolved or created is skipped rather than failing the call, and the method ends by
        /// returning MyResult.OK().
        /// </summary>
        public MyResult ImplementEcatProject(ProjectFile.V0008.ProjectEcatNetwork projectEcatNetwork, bool isUpload)
        {
            bool isConistencySuccess = true;

            // Outside an upload, the saved Ids replace the current ones.
            if (!isUpload)
            {
                this.Id = projectEcatNetwork.Id;
                this.MasterNode.Id = projectEcatNetwork.Master.Id;
            }
            this.MasterNode.UserDefinedName = projectEcatNetwork.Master.UserDefinedName;
            this.MasterNode.Comment = projectEcatNetwork.Master.Comment;
            this.MasterNode.SyncCycleTime = projectEcatNetwork.Master.SyncCycleTime;
            this.MasterNode.IsDisableAllSlaves = projectEcatNetwork.Master.IsDisableAllSlaves;
            this.MasterNode.IsMasterModuleExists = projectEcatNetwork.Master.IsMasterModuleExisted;

            // Collects every node created here, sub devices included, so that the second pass can
            // resolve saved links by Id. The master is not in this list.
            List<NodeInfo_ECAT_DeviceBase> allNodeList = new List<NodeInfo_ECAT_DeviceBase>();
            foreach (ProjectFile.V0008.ProjectNodeInfo_ECAT_Device projectSlave in projectEcatNetwork.Slaves)
            {
                // The description is found from vendor id, product code and revision number. A
                // slave with no match, or one CreateDevice rejects, is silently skipped, and links
                // that point at it are later left unconnected.
                MyResult<int> retDiaDeviceId = DiaReader.GetDiaDeviceIdByIDevice(Define.Enum.FileTypeCode.ESI, new DescriptionFile.Structure.ESI.EsiDevice()
                {
                    VendorId = projectSlave.ProjectInformation.VendorId,
                    ProductCode = projectSlave.ProjectInformation.ProductCode,
                    RevisionNo = projectSlave.ProjectInformation.RevisionNo,
                });

                if (!retDiaDeviceId.Result)
                    continue;
                MyResult<NodeInfo_ECAT_Device> r = this.CreateDevice(retDiaDeviceId.ReturnValue);
                if (!r.Result)
                    continue;
                NodeInfo_ECAT_Device device = r.ReturnValue;
                // Slots are restored before any other setting. A slot saved without a module ident
                // is emptied. Otherwise the module is added and given the saved ModuleId.
                if (device.HasSlotsInfo)
                {
                    foreach (ProjectFile.V0008.ProjectEcatSlot slot in projectSlave.Slots)
                    {
                        if (!slot.ModuleIdent.HasValue)
                        {
                            device.RemoveModuleToSlot(slot.Index);
                            continue;
                        }
                        device.AddModuleToSlot(slot.Index, slot.ModuleIdent.Value, true);
                        var slotInfo = device.Slots.SlotInfoList.FirstOrDefault(x => x.Index == slot.Index);
                        if (slotInfo != null)
                            slotInfo.Module.Id = slot.ModuleId.Value;
                    }
                }
                // The saved Id is set here so the port-wiring pass can find this node.
                device.Id = projectSlave.Id;
                device.Information.StationAddress = projectSlave.ProjectInformation.StationAddress;
                device.Comment = projectSlave.Comment;
                device.UserDefinedName = projectSlave.UserDefinedName;
                // PDO mapping loads before IoMapping.ResetToDefault, and the reset runs before
                // LoadIoMapping. This order lets the saved comments, symbols, offsets and data
                // types land on the rebuilt entries instead of being overwritten by defaults.
                LoadPdoMapping(device, projectSlave.ProjectPdoMapping);
                device.IoMapping.ResetToDefault();
                LoadOptions(device, projectSlave.ProjectOptions);
                LoadParameters(device, projectSlave.ProjectParameters);
                LoadInitCommand(device, projectSlave.ProjectInitCommands);
                LoadProjectDistributedClock(device, projectSlave.ProjectDistributedClock);
                LoadIoMapping(device, projectSlave.ProjectIoMapping);
                LoadProjectGroup(device, projectSlave.ProjectGroup);
                // Sub devices are paired with saved entries by position, so the saved list must be
                // in the same order and at least as long as device.SubDevices. Each sub device
                // gets the same load sequence as its parent.
                for (int subDeviceIdx = 0; subDeviceIdx < device.SubDevices.Count(); subDeviceIdx++)
                {
                    NodeInfo_ECAT_SubDevice deviceSubSlave = device.SubDevices.ToList()[subDeviceIdx];
                    ProjectFile.V0008.ProjectNodeInfo_ECAT_SubDevice projectSubDevice = projectSlave.ProjectNodeInfo_ECAT_SubDevices[subDeviceIdx];
                    deviceSubSlave.Id = projectSubDevice.Id;
                    deviceSubSlave.Information.StationAddress = projectSubDevice.ProjectInformation.StationAddress;
                    deviceSubSlave.Comment = projectSubDevice.Comment;
                    deviceSubSlave.UserDefinedName = projectSubDevice.UserDefinedName;
                    LoadPdoMapping(deviceSubSlave, projectSubDevice.ProjectPdoMapping);
                    deviceSubSlave.IoMapping.ResetToDefault();
                    LoadOptions(deviceSubSlave, projectSubDevice.ProjectOptions);
                    LoadParameters(deviceSubSlave, projectSubDevice.ProjectParameters);
                    LoadInitCommand(deviceSubSlave, projectSubDevice.ProjectInitCommands);
                    LoadProjectDistributedClock(deviceSubSlave, projectSubDevice.ProjectDistributedClock);
                    LoadIoMapping(deviceSubSlave, projectSubDevice.ProjectIoMapping);
                    LoadProjectGroup(deviceSubSlave, projectSubDevice.ProjectGroup);
                    allNodeList.Add(deviceSubSlave);
                }
                // The parent is added after its sub devices.
                allNodeList.Add(device);
            }
            // A saved link names the node by id and the port it plugs into on that node.
            void ConnectNodeToPort(NodeInfo_ECAT_DeviceBase node, ProjectFile.V0008.ProjectConnectTo connectTo, ProjectFile.V0008.Port port)
            {
                // Looks up the target among the nodes created in this call. If either the target
                // or this node's port is missing, the link is skipped silently. Only this node's
                // side is set here; the other side is set when the target's own saved port is
                // processed.
                var target = allNodeList.FirstOrDefault(x => x.Id == connectTo.ConnectToGuid);
                var nodePort = node.Ports.FirstOrDefault(x => x.Port == port);
                if (target != null && nodePort != null)
                {
                    nodePort.ConnectTo = new ConnectTo(target, connectTo.Port);
                }
            }
            // Used for port A, which is wired to whatever the saved record names.
            void ConnectNewNode(NodeInfo_ECAT_DeviceBase node, ProjectFile.V0008.ProjectConnectTo connectTo) => ConnectNodeToPort(node, connectTo, ProjectFile.V0008.Port.A);
            // A group master with nothing upstream heads a non-fixed group: it joins the list of those.
            void ClosedLoop(NodeInfo_ECAT_DeviceBase groupMaster) => AddNodeToNonFixMasterList(groupMaster);

            // Wiring is a separate pass run after every node exists, so a link to a slave saved
            // later in the list still resolves.
            foreach (ProjectFile.V0008.ProjectNodeInfo_ECAT_Device projectSlave in projectEcatNetwork.Slaves)
            {
                NodeInfo_ECAT_DeviceBase LastNode1 = allNodeList.FirstOrDefault(x => x.Id == projectSlave.Id);
                if (LastNode1 != null)
                {
                    if (projectSlave.PortA.ConnectTo != null)
                    {
                        // The master is not in allNodeList, so ConnectNodeToPort could not find
                        // it. When master port B names this slave, both sides are wired here
                        // directly: master B goes to the slave's A, and the slave's A goes to
                        // master B. The slave's own saved port A target is then not used.
                        if (projectEcatNetwork.Master.PortB.ConnectTo != null && projectEcatNetwork.Master.PortB.ConnectTo.ConnectToGuid == projectSlave.Id)
                        {
                            this.MasterNode.PortB.ConnectTo = new ConnectTo(LastNode1, ProjectFile.V0008.Port.A);
                            LastNode1.PortA.ConnectTo = new ConnectTo(this.MasterNode, ProjectFile.V0008.Port.B);
                        }
                        else
                        {
                            ProjectFile.V0008.ProjectConnectTo projectPortA = projectSlave.PortA.ConnectTo;
                            ConnectNewNode(LastNode1, projectPortA);
                        }
                    }
                    if (projectSlave.PortB.ConnectTo != null)
                    {
                        ProjectFile.V0008.ProjectConnectTo projectPortB = projectSlave.PortB.ConnectTo;
                        ConnectNodeToPort(LastNode1, projectPortB, ProjectFile.V0008.Port.B);
                    }
                    if (projectSlave.PortC.ConnectTo != null)
                    {
                        ProjectFile.V0008.ProjectConnectTo projectPortC = projectSlave.PortC.ConnectTo;
                        ConnectNodeToPort(LastNode1, projectPortC, ProjectFile.V0008.Port.C);
                    }
                    if (projectSlave.PortD.ConnectTo != null)
                    {
                        ProjectFile.V0008.ProjectConnectTo projectPortD = projectSlave.PortD.ConnectTo;
                        ConnectNodeToPort(LastNode1, projectPortD, ProjectFile.V0008.Port.D);
                    }
                    // Sub devices are wired the same way, except that their port A is never
                    // matched against the master.
                    foreach (ProjectFile.V0008.ProjectNodeInfo_ECAT_SubDevice projectSubDevice in projectSlave.ProjectNodeInfo_ECAT_SubDevices)
                    {
                        // LastNode1 is reused and now points at the sub device; a sub device not
                        // created earlier is skipped.
                        LastNode1 = allNodeList.FirstOrDefault(x => x.Id == projectSubDevice.Id);
                        if (LastNode1 != null)
                        {
                            if (projectSubDevice.PortA.ConnectTo != null)
                            {
                                ProjectFile.V0008.ProjectConnectTo projectPortA = projectSubDevice.PortA.ConnectTo;
                                ConnectNewNode(LastNode1, projectPortA);
                            }
                            if (projectSubDevice.PortB.ConnectTo != null)
                            {
                                ProjectFile.V0008.ProjectConnectTo projectPortB = projectSubDevice.PortB.ConnectTo;
                                ConnectNodeToPort(LastNode1, projectPortB, ProjectFile.V0008.Port.B);
                            }
                            if (projectSubDevice.PortC.ConnectTo != null)
                            {
                                ProjectFile.V0008.ProjectConnectTo projectPortC = projectSubDevice.PortC.ConnectTo;
                                ConnectNodeToPort(LastNode1, projectPortC, ProjectFile.V0008.Port.C);
                            }
                            if (projectSubDevice.PortD.ConnectTo != null)
                            {
                                ProjectFile.V0008.ProjectConnectTo projectPortD = projectSubDevice.PortD.ConnectTo;
                                ConnectNodeToPort(LastNode1, projectPortD, ProjectFile.V0008.Port.D);
                            }
                        }
                    }
                }
            }

            // Runs only after all wiring, because the test reads PortA.ConnectTo. A master wired
            // to anything on port A, including the master node, is not registered.
            allNodeList.Where(x => x.Group != null && x.Group.IsGroupMaster && x.PortA.ConnectTo == null).ToList().ForEach(r => ClosedLoop(r));
            // Appends to Slaves without clearing it, so nodes already in the list stay.
            Slaves.AddRange(allNodeList);
            // Subscribes after the nodes are in Slaves, so that later changes to each node's
            // mapping collection and to its entries raise the network's handlers.
            foreach (NodeInfo_ECAT_DeviceBase no in allNodeList)
            {
                no.IoMapping.IoMappings.CollectionChanged += IoMappings_CollectionChanged;
                no.IoMapping.EveryIoMappingInfoPropertyChanged += IoMapping_EveryIoMappingInfoPropertyChanged;
            }
            // If OverwriteManager is null, that step is skipped. The tag-changed notification is
            // raised either way.
            OverwriteManager?.AfterProjectImplemented();
            OnECatTagChanged();

            // Checks every node in Slaves, including any that were there before this call. The
            // non-short-circuit & runs both consistency checks on each node, and each failing node
            // gets one warning naming it.
            foreach (var no in this.Slaves)
            {
                if (!(isConistencySuccess & no.CheckOriginPdoConsistensy() & no.CheckOriginInitCmdConsistensy()))
                    Log.Write(Define.Enum.Level.Warning, string.Format(Language.Message_EtherCAT.WarningEsiInconsistency, no.Information.Name));
            }

            return MyResult.OK();
        }
        #endregion
    }
}
