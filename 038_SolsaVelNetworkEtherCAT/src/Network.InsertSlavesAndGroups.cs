/*
 * Exports the EtherCAT tag INI file, lists the ports a device may be reattached to, inserts one or
 * many slaves into the topology, and creates, edits and converts hot-connect groups. Both insert
 * paths follow the same sequence: look up the previous node, link the new device through an inner
 * InsertSlave overload, add it and its sub-devices to Slaves, subscribe to their IO mapping
 * events, copy the previous node's group and raise OnECatTagChanged. Group membership is held in
 * each slave's Group object and is matched by group name. A group master whose port A has no
 * ConnectTo counts as non-fixed. Most outcomes come back as MyResult values, and some paths ask
 * the user before going on.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.EtherCAT.Eni;
using SolsaVel.Network.EtherCAT.HotConnect;
using SolsaVel.Network.EtherCAT.IoMapping;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;

namespace SolsaVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        /// <summary>
        /// Generates the ENI first, reorders the slaves to match the ENI slave order, then writes
        /// one numbered INI section per IO mapping that has a symbol, followed by an IOMappingInfo
        /// summary section.
        /// </summary>
        public MyResult OutputTagToFile_ENI_BUILDER(string outputPath)
        {
            Dictionary<uint, NodeInfo_ECAT_DeviceBase> dictionary = new Dictionary<uint, NodeInfo_ECAT_DeviceBase>();
            //依照站號來寫所以要把站號當作Key
            foreach (NodeInfo_ECAT_DeviceBase item in Slaves)
            {
                // If two slaves share a station address, the later one in Slaves replaces the
                // earlier one here.
                dictionary[item.Information.StationAddress] = item;
            }
            //先把ENI檔產生出來
            string tempOutputFilePath = Path.Combine(Path.Combine(SolsaVel.Define.Project.ProjectInfo.PROJECT_DATA_PATH, "ECATTEMP"), "tmp_eni.xml");
            // The slave order is read back from this temporary ENI file, so a failed ENI write is
            // returned unchanged and no INI is written.
            var result = this.OutputEniToFile(tempOutputFilePath);
            if (result.Result == false)
            {
                return result;
            }
            //接著開始讀ENI的Slaves轉換成List
            List<SlaveInfo> sortedSlaves = new List<SlaveInfo>();
            // Fills sortedSlaves in ENI order from the file written just above, so this call
            // depends on that step having succeeded.
            if (EniGenerator.GetSortedSlaves(tempOutputFilePath, ref sortedSlaves) == false)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorGetSlavesFailed);
            }
            //按照Eni的Slaves順序
            List<NodeInfo_ECAT_DeviceBase> resultSlaveList = new List<NodeInfo_ECAT_DeviceBase>();
            foreach (SlaveInfo slaveInfo in sortedSlaves)
            {
                // Each ENI PhysAddr is used as a StationAddress key; a PhysAddr with no matching
                // slave makes the dictionary indexer throw KeyNotFoundException.
                NodeInfo_ECAT_DeviceBase device = dictionary[(uint)slaveInfo.PhysAddr];
                resultSlaveList.Add(device);
            }
            //開始寫輸出檔
            int tagCount = 0;
            // Word index for the "AR" addresses, starting at 33000. Each mapping takes ceil(BitLen
            // / 16) words.
            int indexCount = 33000;
            Ini tagIni = new Ini(outputPath, false, null);
            string unitNameStr = string.Empty;
            if (resultSlaveList.Any())
            {
                unitNameStr = String.Join(",", resultSlaveList.Select(x => $"{x.Information.Name}[{x.Information.StationAddress}]"));
            }
            foreach (NodeInfo_ECAT_DeviceBase device in resultSlaveList)
            {
                foreach (IoMappingInfo iomappingInfo in device.IoMappingImpl.IoMappings)
                {
                    string addr = "AR" + indexCount.ToString();
                    // BOOL and BIT mappings address bit 0 of the current word, for example
                    // "AR33000.0".
                    if (iomappingInfo.DataType.ToString() == "BOOL" || iomappingInfo.DataType.ToString() == "BIT")
                    {
                        addr = addr + ".0";
                    }
                    // Rounds up to whole 16-bit words. For BitLen 1, 1/16 = 0 and the remainder is
                    // not zero, so the index grows by 1 and the next mapping gets AR33001. BitLen
                    // 32 adds 2. BitLen 0 adds nothing, so the next mapping shares the same
                    // address.
                    if (iomappingInfo.BitLen % 16 == 0)
                    {
                        indexCount = indexCount + ((int)(iomappingInfo.BitLen / 16));
                    }
                    else {
                        indexCount = indexCount + ((int)(iomappingInfo.BitLen / 16) + 1);
                    }
                    // The index has already advanced, so a mapping without a symbol still reserves
                    // its words. Only mappings with a symbol get a section, and those sections are
                    // numbered 0, 1, 2 and so on.
                    if (string.IsNullOrWhiteSpace(iomappingInfo.Symbol) == false)
                    {
                        tagIni.WriteString(tagCount.ToString(), "UnitName", iomappingInfo.DeviceName + "["+iomappingInfo.StationAddress +"]".ToString());
                        tagIni.WriteString(tagCount.ToString(), "NodeID", iomappingInfo.StationAddress.ToString());
                        tagIni.WriteString(tagCount.ToString(), "Name", iomappingInfo.Name.ToString());
                        tagIni.WriteString(tagCount.ToString(), "Address", addr);
                        tagIni.WriteString(tagCount.ToString(), "DataType", iomappingInfo.DataType.ToString());
                        tagIni.WriteString(tagCount.ToString(), "Variable", iomappingInfo.Symbol.ToString());
                        tagIni.WriteString(tagCount.ToString(), "Comment", iomappingInfo.Comment.ToString());
                        tagCount++;
                    }
                }
            }
            // IOMappingCount equals the number of numbered sections written above. UnitNameAry
            // lists "Name[StationAddress]" entries in ENI order, and it is empty when there are no
            // slaves.
            tagIni.WriteString("IOMappingInfo", "Edited", "1");
            tagIni.WriteString("IOMappingInfo", "UnitNameAry", unitNameStr);
            tagIni.WriteString("IOMappingInfo", "IOMappingCount", tagCount.ToString());
            tagIni.WriteInteger("IOMappingInfo", "MasterCycleTime", (int)(this.MasterNode.SyncCycleTime));
            tagIni.SaveToFile(encoding: Encoding.Default);
            return MyResult.OK();
        }

        /// <summary>
        /// Lazy iterator, so nothing is looked up until the caller enumerates it. It yields the
        /// master's port B if that port is free, then every free output port of the collected
        /// candidate slaves whose physics type is compatible with the device's port A.
        /// </summary>
        public IEnumerable<ConnectTo> GetAvailableReconnectPortList(Guid nodeId)
        {
            //只有主設備能轉換，子設備則無動作
            NodeInfo_ECAT_DeviceBase fromDevice =
                Slaves.FirstOrDefault(x => (x.Id == nodeId));

            // An unknown id gives null, which fails the type test. Sub-devices fail it too. Both
            // cases yield an empty sequence.
            if ((fromDevice is NodeInfo_ECAT_Device) == false)
            {
                yield break;
            }
            else
            {
                PortEtherCAT fromPort =
                    fromDevice.Ports.FirstOrDefault(x => (x.Port == SolsaVel.ProjectFile.V0008.Port.A));
                if (fromPort != null)
                {
                    // Only a device whose port A is an input can be moved. Otherwise nothing is
                    // yielded.
                    if (fromPort.Input == false)
                    {
                        yield break;
                    }
                    // The candidate list starts from what the helper returns for the master's port
                    // B together with fromDevice.
                    List<NodeInfo_ECAT_DeviceBase> allSlaves = GetAllSlaveConnectedToSpecificPortBeforeSlave(this.MasterNode.PortB, fromDevice);
                    //非固定模式的熱連接群組Master不需提供其他熱連接群組的選擇
                    if (fromDevice.Group == null || fromDevice.Group.IsGroupMaster == false || fromPort.ConnectTo != null)
                    {
                        //列出全部無限群組的Master連接的Slaves還有自身可轉移的Port
                        foreach (var hotConnectMaster in this.NonFixedHotConnectMasters)
                        {
                            // This block runs unless fromDevice is a group master whose port A is
                            // unconnected. In that case each non-fixed hot-connect master becomes
                            // a candidate, plus whatever the helper returns for each of that
                            // master's output ports.
                            allSlaves.Add(hotConnectMaster);
                            hotConnectMaster.Ports.Where(x => (x != null) && (x.Input == false)).ForEach(
                                x =>
                                {
                                    var l = GetAllSlaveConnectedToSpecificPortBeforeSlave(x, fromDevice);
                                    allSlaves.AddRange(l);
                                });
                        }
                    }
                    // The master's port B is offered only while it is free, and it is offered
                    // before any slave port.
                    if (this.MasterNode.PortB.ConnectTo == null)
                    {
                        yield return new ConnectTo(this.MasterNode, SolsaVel.ProjectFile.V0008.Port.B);
                    }
                    //廠商的Device實體類型參照Port，須根據動作Port的實體類型來做搜尋
                    foreach (var slave in allSlaves)
                    {
                        foreach (PortEtherCAT sport in slave.Ports)
                        {
                            // A target port must be an output, must be unconnected, and
                            // EsiExtension.Includes must accept its physics type against port A's
                            // physics type.
                            if (sport.Input == false && EsiExtension.Includes(sport.PhysicsType, fromPort.PhysicsType) && sport.ConnectTo == null)
                            {
                                yield return new ConnectTo(slave, sport.Port);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the previous node by id, which must be a NodeInfo_ECAT_Base. It then builds the
        /// device through CreateDevice and leaves linking, registration and the change event to the
        /// overload.
        /// </summary>
        public MyResult<Guid> InsertSlave(Guid previousNodeId, int newSlaveDeviceId, SolsaVel.ProjectFile.V0008.Port previousPortType)
        {
            //將Id查出Node
            IFieldBusNode previousNode = Nodes.FirstOrDefault(x => (x.Id == previousNodeId));
            NodeInfo_ECAT_Base previousDevice = null;
            // The assignment inside the condition captures the cast result. A missing node and a
            // node of the wrong type produce the same failure message.
            if ((previousNode == null) || ((previousDevice = previousNode as NodeInfo_ECAT_Base) == null))
            {
                return MyResult<Guid>.Failure(string.Format(Message_EtherCAT.ErrorCannotFindNodeByNodeId, previousNodeId));
            }
            var createResult = this.CreateDevice(newSlaveDeviceId);
            if (createResult.Result == false)
            {
                return MyResult<Guid>.Failure(createResult.ErrorMessage);
            }
            var newDevice = createResult.ReturnValue;
            return InsertSlave(newDevice, previousDevice, previousPortType);
        }

        /// <summary>
        /// Inserts a chain of copies of one device. Each copy hangs off the previous copy's
        /// matching output port, and the method returns the id of the last one. Station addresses
        /// are assigned from GetAvailableAddrList only after every link has succeeded.
        /// </summary>
        public MyResult<Guid> InsertMultiSlaves(uint insertSlavesCount, Guid previousNodeId, int newSlaveDeviceId, SolsaVel.ProjectFile.V0008.Port previousPortType)
        {
            IFieldBusNode previousNode = Nodes.FirstOrDefault(x => (x.Id == previousNodeId));
            NodeInfo_ECAT_Base previousDevice = null;
            if ((previousNode == null) || ((previousDevice = previousNode as NodeInfo_ECAT_Base) == null))
            {
                return MyResult<Guid>.Failure(string.Format(Message_EtherCAT.ErrorCannotFindNodeByNodeId, previousNodeId));
            }
            var fromPort = previousDevice.Ports.FirstOrDefault(x => (x.Port == previousPortType));
            if (fromPort == null)
            {
                return MyResult<Guid>.Failure(string.Format(Message_EtherCAT.ErrorCannotFindPortInNode, previousNode.Id));
            }
            var previousPhysicsType = fromPort.PhysicsType;
            //用於不上電情形
            IDevice diaDevice = DiaReader.GetEsiDeviceInfo(newSlaveDeviceId);
            if (diaDevice == null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorCannotFindEsiDeviceIdByDiaDeviceId);
            }
            // Every parent and every sub-device takes one station address. For 3 slaves with 2
            // sub-devices each, the result is 3 × (1 + 2) = 9. The product is computed in 64 bits
            // before it is narrowed to uint.
            uint wantToInsertCount = (uint)((ulong)insertSlavesCount * (ulong)(1 + diaDevice.SubDeviceList.Count()));
            //期望的數量已計算父子SlaveI/O佔用格數
            //計算該Slave尚可容納數量
            var AvaileCountResult = GetAvaileCount(diaDevice);
            if (AvaileCountResult.Result == false)
            {
                return MyResult<Guid>.Failure(AvaileCountResult.ErrorMessage);
            }
            //計算該Slave可容納之Station Address列表
            var AvailableAddrListResult = GetAvailableAddrList(diaDevice);
            if (AvailableAddrListResult.Result == false)
            {
                return MyResult<Guid>.Failure(AvailableAddrListResult.ErrorMessage);
            }
            // When more slaves are requested than the capacity allows, the user decides. Any
            // answer other than Yes returns a failure with an empty message. Yes lowers the count
            // to the capacity, while wantToInsertCount stays as the upper bound for the address
            // loop.
            if (AvaileCountResult.ReturnValue < insertSlavesCount)
            {
                if (AskToContinueInsertDevice(AvailableAddrListResult.ReturnValue.Count, diaDevice) != MyDialogResult.Yes)
                {
                    return MyResult<Guid>.Failure(string.Empty);
                }
                insertSlavesCount = (uint)AvaileCountResult.ReturnValue;
            }
            List<NodeInfo_ECAT_DeviceBase> allSlaveList = new List<NodeInfo_ECAT_DeviceBase>();
            // This object is only a template built with 0 and is never inserted itself. Each pass
            // clones the previous clone, so every inserted device is a separate object.
            NodeInfo_ECAT_Device temp = new NodeInfo_ECAT_Device(newSlaveDeviceId, 0, OverwriteManager);
            Guid lastNodeId = previousNodeId;
            for (int i = 0; i < insertSlavesCount; i++)
            {
                // Only the first insertion passes true to the inner overload; every later one
                // passes false.
                bool isSkipSettingStationAddressFlag = (i == 0);
                temp = temp.Clone();
                var result = InsertSlave(previousDevice, temp, previousPortType, isSkipSettingStationAddressFlag);
                if (result.Result == false)
                {
                    return MyResult<Guid>.Failure(result.ErrorMessage);
                }
                allSlaveList.Add(temp);
                if (temp.SubDevices.Any())
                {
                    foreach (var subDevice in temp.SubDevices)
                    {
                        allSlaveList.Add(subDevice);
                    }
                }
                lastNodeId = result.ReturnValue;
                if (i + 1 < insertSlavesCount)  //後面連接的Port
                {
                    previousDevice = temp;
                    // The next link uses the first non-A port of the device just inserted that has
                    // the same physics type as the original port, so the chain stays on one
                    // medium. If no such port exists, the method fails partway through the chain.
                    var nextPort = previousDevice.Ports.FirstOrDefault(x => (x.Port != SolsaVel.ProjectFile.V0008.Port.A) && (x.PhysicsType == previousPhysicsType));
                    if (nextPort == null)
                    {
                        return MyResult<Guid>.Failure(Message_EtherCAT.ErrorCannotFindConnectPort);
                    }
                    else
                    {
                        previousPortType = nextPort.Port;
                    }
                }
            }
            int count = 0;
            foreach (var device in allSlaveList)
            {
                // Addresses are handed out in list order, with each parent followed by its
                // sub-devices. For example, with the list [5, 6, 7], one parent and two
                // sub-devices get 5, 6 and 7. Having more devices than wantToInsertCount is
                // reported as a failure.
                if (count >= wantToInsertCount)
                {
                    return MyResult<Guid>.Failure(Message_EtherCAT.ErrorQuantityAccumulation);
                }
                var newStationAddress = AvailableAddrListResult.ReturnValue[count];
                device.Information.StationAddress = newStationAddress;
                count++;
            }
            foreach (var device in allSlaveList)
            {
                device.IoMapping.IoMappings.CollectionChanged += new NotifyCollectionChangedEventHandler(this.IoMappings_CollectionChanged);
                device.IoMapping.EveryIoMappingInfoPropertyChanged += this.IoMapping_EveryIoMappingInfoPropertyChanged;
            }
            // All new devices are added to Slaves in one AddRange, after their addresses are set
            // and their event handlers are attached.
            Slaves.AddRange(allSlaveList);
            //群組時熱插拔必備處理
            var preDeviceBase = previousNode as NodeInfo_ECAT_DeviceBase;
            if ((preDeviceBase != null) && (preDeviceBase.Group != null))
            {
                // Every new device, sub-devices included, gets its own member object for the
                // previous node's group name.
                allSlaveList.ForEach(x => { x.Group = SolsaVel.Network.EtherCAT.HotConnect.Group.GetGroupMember(preDeviceBase.Group.GroupName); });
            }
            OnECatTagChanged();
            return MyResult<Guid>.OK(lastNodeId);
        }

        /// <summary>
        /// Requires both nodes to be non-null and calls the inner overload with true. It then
        /// registers the device and each of its sub-devices in Slaves, attaches their IO mapping
        /// handlers, copies the previous node's group and raises OnECatTagChanged.
        /// </summary>
        public MyResult<Guid> InsertSlave(NodeInfo_ECAT_Device newDevice, NodeInfo_ECAT_Base previousNode, SolsaVel.ProjectFile.V0008.Port previousPortType)
        {
            if (previousNode == null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorEmptyPreviousNode);
            }
            if (newDevice == null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorEmptyNewDevice);
            }
            // The inner overload does the linking. Only its node id is kept, and Slaves is left
            // untouched if it fails.
            var result = InsertSlave(previousNode, newDevice, previousPortType, true);
            if (result.Result == false)
            {
                return MyResult<Guid>.Failure(result.ErrorMessage);
            }
            Guid nodeId = result.ReturnValue;

            //加入Slaves，使用到此函式之地方均須調用OnECatTagChanged方法
            Slaves.Add(newDevice);

            newDevice.IoMapping.IoMappings.CollectionChanged += new NotifyCollectionChangedEventHandler(this.IoMappings_CollectionChanged);
            newDevice.IoMapping.EveryIoMappingInfoPropertyChanged += this.IoMapping_EveryIoMappingInfoPropertyChanged;

            foreach (var subdevice in newDevice.SubDevices)
            {
                Slaves.Add(subdevice);
                subdevice.IoMapping.IoMappings.CollectionChanged += new NotifyCollectionChangedEventHandler(this.IoMappings_CollectionChanged);
                subdevice.IoMapping.EveryIoMappingInfoPropertyChanged += this.IoMapping_EveryIoMappingInfoPropertyChanged;
            }
            //群組時熱插拔必備處理
            var preDeviceBase = previousNode as NodeInfo_ECAT_DeviceBase;
            // The device and each of its sub-devices get a fresh member object for the group name.
            // Neither becomes a group master.
            if ((preDeviceBase != null) && (preDeviceBase.Group != null))
            {
                newDevice.Group = SolsaVel.Network.EtherCAT.HotConnect.Group.GetGroupMember(preDeviceBase.Group.GroupName);
                foreach (var subdevice in newDevice.SubDevices)
                {
                    subdevice.Group = SolsaVel.Network.EtherCAT.HotConnect.Group.GetGroupMember(preDeviceBase.Group.GroupName);
                }
            }
            OnECatTagChanged();
            return MyResult<Guid>.OK(nodeId);
        }

        /// <summary>
        /// The group consists of the first count slaves that GetAllSlaveConnectedToSpecificPort
        /// returns for the port that the device's port A connects to. The first of those slaves
        /// becomes the master.
        /// </summary>
        public MyResult AddGroup(string groupName, Guid groupMasterNodeId, uint count, bool isFix = true)
        {
            if (string.IsNullOrWhiteSpace(groupName))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorEmptyGroupName);
            }
            NodeInfo_ECAT_DeviceBase device = this.Slaves.FirstOrDefault(x => (x.Id == groupMasterNodeId));
            if (device == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }
            // Groups can be created only from a device whose port A is an MII port.
            if (device.PortA.IsMII == false)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorOnlyWorkWithMiiInput);
            }
            var connectToParentPort = device.PortA.ConnectTo;
            var parentPort = connectToParentPort.Node.Ports.FirstOrDefault(x => (x.Port == connectToParentPort.Port));
            // The chain is read from index 0. If count is larger than the chain, the call fails
            // and nothing is changed.
            List<NodeInfo_ECAT_DeviceBase> allSlaves = GetAllSlaveConnectedToSpecificPort(parentPort, 0);
            if (allSlaves.Count < count)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorHotConnectMemberCount);
            }
            //該站點須不包含在群組內
            List<NodeInfo_ECAT_DeviceBase> selectedSlaves = allSlaves.Take((int)count).ToList();
            if (selectedSlaves.Any(x => (x.Group != null)))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorAddGroupWithExistGroup);
            }
            //群組名不可以重複
            if (Slaves.Any(x => (x.Group != null && x.Group.GroupName == groupName)))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorDuplicatedGroupName);
            }
            //此時手動可拖曳非固定群組只需要標註GroupMaster
            NodeInfo_ECAT_DeviceBase firstNewMember = null;
            List<NodeInfo_ECAT_DeviceBase> firstGroupMemberGroup = new List<NodeInfo_ECAT_DeviceBase>();
            // When non-fixed mode is requested but CanTurnToNonFixedMode refuses, the method
            // returns OK without creating any group. When it agrees, its out values feed the
            // conversion call below.
            if (isFix == false && (CanTurnToNonFixedMode(allSlaves, selectedSlaves, out firstNewMember, out firstGroupMemberGroup) == false))
            {
                return MyResult.OK();
            }
            //建立群組的預設值
            ushort diaPid = 0x12;
            // The value passed to GetGroupMaster is 0x12 by default. It becomes 0x134 only when
            // IdentificationReg134 is true; a null Info or a null flag keeps the default.
            if (device.DeviceInfo.Info != null)
            {
                if (device.DeviceInfo.Info.IdentificationReg134 != null && device.DeviceInfo.Info.IdentificationReg134.Value)
                {
                    diaPid = 0x134;
                }
            }
            // The first selected slave gets the master object, and every other selected slave gets
            // a member object with the same name.
            selectedSlaves[0].Group = Group.GetGroupMaster(groupName, diaPid, 0);
            foreach (var poorMember in selectedSlaves.Skip(1))
            {
                poorMember.Group = Group.GetGroupMember(groupName);
            }
            //非固定群組需要處理拉上最近群組內離master最近Slave的處理
            if (isFix == false)
            {
                // The non-fixed path returns the conversion's result. OnECatTagChanged below is
                // raised only on the fixed path.
                return TurnFixToNonFixMode(selectedSlaves[0], selectedSlaves, firstNewMember, firstGroupMemberGroup, groupName);
            }
            OnECatTagChanged();
            return MyResult.OK();
        }

        /// <summary>
        /// Resizes an existing group to the first count slaves of its chain. The device must
        /// already belong to a group, because its Group is read without a null check.
        /// </summary>
        public MyResult EditGroup(Guid groupMasterNodeId, uint count)
        {
            var device = this.Slaves.FirstOrDefault(x => (x.Id == groupMasterNodeId));
            if (device == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }
            // A non-fixed master has a null port A ConnectTo: its chain starts at the master itself
            // and goes on through its output ports.
            var connectToParentPort = device.PortA.ConnectTo;
            var parentPort = connectToParentPort?.Node.Ports.FirstOrDefault(x => (x.Port == connectToParentPort.Port));
            var allSlaves = parentPort != null ? GetAllSlaveConnectedToSpecificPort(parentPort, 0)
                : new List<NodeInfo_ECAT_DeviceBase> { device }.Concat(device.Ports.Where(x => (x != null && x.Input == false)).SelectMany(x => GetAllSlaveConnectedToSpecificPort(x, 0))).ToList();
            if (allSlaves.Count < count)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorHotConnectMemberCount);
            }
            //該站點須不包含在其他群組內
            List<NodeInfo_ECAT_DeviceBase> selectedSlaves = allSlaves.Take((int)count).ToList();
            // Slaves that are already in this same group are allowed. Only membership in a
            // different group is rejected.
            if (selectedSlaves.Any(x => (x.Group != null && x.Group.GroupName != device.Group.GroupName)))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorAddGroupWithExistGroup);
            }
            //不需確認群組是否重複，因為是已經存在屬於自己的
            var currentGroupName = device.Group.GroupName;
            // These are the current members, master included, that fall outside the new selection.
            var beRemovedDeviceList = Slaves.Where(x => (x.Group != null && x.Group.GroupName == currentGroupName)).Except(selectedSlaves).ToList();
            bool isNonFixedMode = (device.PortA.ConnectTo == null);     //無限群組情形
            //可能會有刪掉的清單，影響熱插拔的拓樸圖，並詢問是否要刪掉
            ////移除掉不在群組裡的
            if (beRemovedDeviceList.Any())
            {
                if (isNonFixedMode)
                {
                    // If the user declines, the method returns OK with no change to the group or
                    // the topology.
                    if (AskToContinueDeleteDevice() == false)
                    {
                        return MyResult.OK();
                    }
                    // The kept chain must no longer lead to the deleted devices.
                    beRemovedDeviceList.Select(x => x.PortA.ConnectTo.Node.Ports.FirstOrDefault(y => (y.Input == false && y.ConnectTo != null && y.ConnectTo.Node == x))).ForEach(port => { port.ConnectTo = null; });
                    // Removed from Slaves only after their upstream output ports have been
                    // cleared.
                    Slaves.RemoveRange(beRemovedDeviceList);
                }
                else
                {
                    // In fixed mode the devices stay in the network and lose only their group
                    // membership.
                    beRemovedDeviceList.ForEach(x => { x.Group = null; });
                }
            }
            //群組名不可以重複，修改而已，所以可重複使用原群組名稱
            selectedSlaves.Where(x => (x.Group == null)).ForEach(x => { x.Group = Group.GetGroupMember(currentGroupName); });
            // Only selected slaves without a group get new member objects, so the existing master
            // and members keep the objects they already have.
            OnECatTagChanged();
            return MyResult.OK();
        }

        //非固定群組需與固定模式才可以切換
        public MyResult<bool> IsGroupNonFixed(string groupName)
        {
            // The master is found by group name together with IsGroupMaster. Members alone are not
            // enough.
            var device = this.Slaves.FirstOrDefault(x => x.Group != null
                && x.Group.GroupName == groupName && x.Group.IsGroupMaster == true);
            if (device == null)
            {
                return MyResult<bool>.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave + ":" + groupName);
            }
            // Non-fixed means the master's port A has no connection.
            return MyResult<bool>.OK(device.PortA.ConnectTo == null);
        }

        /// <summary>
        /// Converts a fixed group to non-fixed. Only a missing master is reported as a failure.
        /// Being already non-fixed, receiving canNonFix false, or a refusal from
        /// CanTurnToNonFixedMode each return OK with no change.
        /// </summary>
        public MyResult TurnFixToNonFixMode(string groupName, bool canNonFix)
        {
            var device = this.Slaves.FirstOrDefault(x => x.Group != null
                && x.Group.GroupName == groupName && x.Group.IsGroupMaster == true);
            if (device == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave + ":" + groupName);
            }
            //已經是非固定就馬上返回
            if (device.PortA.ConnectTo == null)
            {
                return MyResult.OK();
            }
            //強制的TRUE的話就繼續選判斷是否能為非固定
            if (canNonFix == false)
            {
                return MyResult.OK();   //选取是取消了返回
            }
            var currentGroupList = Slaves.Where(x => x.Group != null && x.Group.GroupName == groupName).ToList();
            var connectToParentPort = device.PortA.ConnectTo;
            var parentPort = connectToParentPort.Node.Ports.FirstOrDefault(x => (x.Port == connectToParentPort.Port));
            // Builds the same chain from the master's parent port that AddGroup uses to pick
            // members.
            var allSlaveInSamePort = GetAllSlaveConnectedToSpecificPort(parentPort, 0);
            NodeInfo_ECAT_DeviceBase newGroupMaster;
            List<NodeInfo_ECAT_DeviceBase> firstGroupMemberGroup;
            if (CanTurnToNonFixedMode(allSlaveInSamePort, currentGroupList, out newGroupMaster, out firstGroupMemberGroup) == false)
            {
                //不符合模式就不轉換且回傳成功才離開
                return MyResult.OK();
            }
            // Hands the master, the current members and the out values from CanTurnToNonFixedMode
            // to the overload that performs the conversion.
            return TurnFixToNonFixMode(device, currentGroupList, newGroupMaster, firstGroupMemberGroup, groupName);
        }
    }
}
