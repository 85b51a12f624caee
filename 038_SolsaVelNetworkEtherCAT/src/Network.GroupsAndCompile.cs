/*
 * Manages hot-connect groups of EtherCAT slaves and prepares the slave list for compiling. Group
 * membership lives on each node as a Group object with a GroupName, and one member is flagged
 * IsGroupMaster. A master whose PortA has a ConnectTo is handled as a fixed group, and one without
 * as a non-fixed group. The group methods filter Slaves by name and then clear Group, rename it,
 * delete the members, or walk their port links. InsertSlave splices a device into the port chain,
 * and GetECatDataFlow plus AppendECatTagData turn the topology into an ordered list and
 * consecutive 16-bit IO word addresses.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Network.EtherCAT.HotConnect;
using SolsaVel.Network.EtherCAT.IoMapping;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
namespace SolsaVel.Network.EtherCAT
{
    /// <summary>
    /// 納入ProjectTree的Network
    /// </summary>
    public partial class Network : NetworkBase
    {
        /// <summary>
        /// 把Master_Fix轉變成非Fix的模式
        /// </summary>
        /// <param name="groupMasterNodeId">要轉成Fix模式的節點ID</param>
        /// <param name="canNonFix">如果在非Fix模式，是否保持資料流</param>
        /// <returns>轉換結果</returns>
        public MyResult TurnFixToNonFixMode(Guid groupMasterNodeId, bool canNonFix)
        {
            #region Step 1: 檢查參數是否正確
            // The same "cannot find" message is returned for a missing node and for a node with no
            // group; only the unconnected-PortA case appends the group name.
            NodeInfo_ECAT_DeviceBase nodeInfo = Slaves.FirstOrDefault(x => x.Id == groupMasterNodeId);
            if (nodeInfo == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }

            if (nodeInfo.Group == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }

            // The node must be attached upstream, because Step 3 resolves the parent port it hangs
            // from.
            if (nodeInfo.PortA == null || nodeInfo.PortA.ConnectTo == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave + ":" + nodeInfo.Group.GroupName);
            }

            // With canNonFix false the checks above still run, but nothing is changed and OK is
            // returned.
            if (canNonFix == false)
            {
                return MyResult.OK();
            }
            #endregion

            #region Step 2: 尋找剛剛要被編輯的Group
            string groupName = nodeInfo.Group.GroupName;
            // Members are matched by name alone, so the master itself is also in this list.
            List<NodeInfo_ECAT_DeviceBase> groupMembers = Slaves.Where(x => x.Group != null && x.Group.GroupName == groupName).ToList();
            #endregion

            #region Step 3: 移掉該Group，並且尋找是否有Break
            ConnectTo connectToParentPort = nodeInfo.PortA.ConnectTo;
            // ConnectTo holds only the parent node and a port letter, so the parent's matching
            // PortEtherCAT object is looked up to start the walk from the port this master hangs
            // on.
            PortEtherCAT connectTo = connectToParentPort.Node.Ports.FirstOrDefault(x => x.Port == connectToParentPort.Port);
            List<NodeInfo_ECAT_DeviceBase> nearbyMasterNodeList = GetAllSlaveConnectedToSpecificPort(connectTo, 0);
            #endregion

            #region Step4: 確認是否有Break
            NodeInfo_ECAT_DeviceBase masterNodeForReference;
            List<NodeInfo_ECAT_DeviceBase> breakMembersList;
            // A false result from CanTurnToNonFixedMode still returns OK, so a group that cannot
            // be converted stays fixed without an error; a true result supplies the reference
            // master and break members used below.
            if (CanTurnToNonFixedMode(nearbyMasterNodeList, groupMembers, out masterNodeForReference, out breakMembersList) == false)
            {
                return MyResult.OK();
            }
            #endregion

            #region Step5: 轉換Fix-->Non_Fix
            // The overload receives the members, reference master and break members gathered in
            // the steps above.
            return TurnFixToNonFixMode(nodeInfo, groupMembers, masterNodeForReference, breakMembersList, groupName);
            #endregion
        }

        /// <summary>
        /// 移掉所有Group
        /// </summary>
        public MyResult RemoveAllGroups()
        {
            // This is a deferred query over Slaves; Any and the Select below each enumerate it
            // again.
            IEnumerable<NodeInfo_ECAT_DeviceBase> groupMembers = Slaves.Where(x => x.Group != null);

            #region Step 1: 如果沒有Group則表示成功
            if (groupMembers.Any() == false)
            {
                return MyResult.OK();
            }
            #endregion

            #region Step 2: 移掉所有的Group
            // The names are copied into a HashSet before the loop. This removes repeats, since
            // every member carries its group's name: for example, A and B in "G1" plus C in "G2"
            // give two RemoveGroup calls. It also means the loop does not enumerate Slaves while
            // RemoveGroup may delete nodes from it.
            foreach (string group in new HashSet<string>(groupMembers.Select(x => x.Group.GroupName)))
            {
                MyResult result = RemoveGroup(group);
                // The loop stops at the first failing group. Groups removed before it stay
                // removed, and the final change notification below is not raised.
                if (result.Result == false)
                {
                    return result;
                }
            }

            //回傳成功
            OnECatTagChanged();
            // Each successful RemoveGroup also raises its own change notification, so one more is
            // raised here after all groups.
            return MyResult.OK();
            #endregion
        }

        /// <summary>
        /// 移掉非Fix的Group
        /// </summary>
        public MyResult RemoveNonFixedGroup(string groupName)
        {
            #region Step 1: 尋找該Group所有的Member
            // ToList fixes the member set, so the RemoveRange below does not enumerate a query
            // over the list it is changing.
            List<NodeInfo_ECAT_DeviceBase> groupMembers = Slaves.Where(x => x.Group != null && x.Group.GroupName == groupName).ToList();
            if (groupMembers.Any() == false)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave + ":" + groupName);
            }
            #endregion

            #region Step 2: 檢查Group是否Break
            // The first member flagged as master is taken as the group master.
            NodeInfo_ECAT_DeviceBase groupMaster = groupMembers.FirstOrDefault(x => x.Group.IsGroupMaster);
            // The group is deleted only when CheckIsBreakAndMoveToRest returns true; a false
            // result leaves everything in place and still reports success.
            if (CheckIsBreakAndMoveToRest(groupMaster, groupMembers) == false)
            {
                //回傳成功
                return MyResult.OK();
            }
            #endregion

            #region Step3: 從NonFixedMasterList移掉該Node
            // The master is taken out of the non-fixed master list, and then every member node is
            // deleted from Slaves. This differs from the fixed path in RemoveGroup, which keeps
            // the nodes.
            RemoveNodeFromNonFixMasterList(groupMaster);

            Slaves.RemoveRange(groupMembers);

            //回傳成功
            OnECatTagChanged();
            return MyResult.OK();
            #endregion
        }

        /// <summary>
        /// 移掉Fix的Group
        /// </summary>
        public MyResult RemoveGroup(string groupName)
        {
            #region Step 1: 尋找該Group所有的Member
            // This query is deferred, but the code below only sets properties on the members and
            // never adds to or removes from Slaves, so enumerating it again is fine.
            IEnumerable<NodeInfo_ECAT_DeviceBase> groupMembers = Slaves.Where(x => x.Group != null && x.Group.GroupName == groupName);
            if (groupMembers.Any() == false)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave + ":" + groupName);
            }

            // This decides fixed or non-fixed. If the master's PortA has no upstream link, the
            // group counts as non-fixed and its nodes are deleted by RemoveNonFixedGroup.
            // Otherwise only the membership is cleared.
            if (groupMembers.FirstOrDefault(x => x.Group.IsGroupMaster).PortA.ConnectTo == null)
            {
                return RemoveNonFixedGroup(groupName);
            }
            #endregion

            #region Step 2: 移掉Group
            // The nodes stay connected and stay in Slaves, and become ordinary ungrouped slaves.
            groupMembers.ForEach(x => x.Group = null);
            OnECatTagChanged();
            return MyResult.OK();
            #endregion
        }

        /// <summary>
        /// 重新命名Group
        /// </summary>
        /// <param name="groupMasterNodeId">要Rename的Group的Master</param>
        /// <param name="groupName">重新命名</param>
        public MyResult RenameGroup(Guid groupMasterNodeId, string groupName)
        {
            #region Step 1: 檢查參數
            // The checks run in this order: blank name, node exists, node is grouped, node is the
            // master, and the name is unique.
            if (string.IsNullOrWhiteSpace(groupName))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorEmptyGroupName);
            }

            NodeInfo_ECAT_DeviceBase nodeInfo = Slaves.FirstOrDefault(x => x.Id == groupMasterNodeId);
            if (nodeInfo == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }

            if (nodeInfo.Group == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorNotCreateGroup);
            }

            if (nodeInfo.Group.IsGroupMaster == false)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorRenameOnlyOnHeader);
            }

            // Only other group masters are compared, and the node itself is excluded, so renaming
            // a group to its current name passes. The == comparison is case-sensitive.
            if (Slaves.Any(x => x.Id != groupMasterNodeId && x.Group != null && x.Group.IsGroupMaster && x.Group.GroupName == groupName))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorDuplicatedGroupName);
            }
            #endregion

            #region Step 2: 開始重新命名
            // The old name is saved first because the loop overwrites GroupName. Had the filter
            // read nodeInfo.Group.GroupName, it would stop matching the remaining members once the
            // master was renamed.
            string oldGroupName = nodeInfo.Group.GroupName;
            // The cast to HotConnect.Group reaches the GroupName setter. No change notification is
            // raised on rename.
            Slaves.Where(x => x.Group != null && x.Group.GroupName == oldGroupName).
                ForEach(x => (x.Group as HotConnect.Group).GroupName = groupName);

            return MyResult.OK();
            #endregion
        }

        /// <summary>
        /// 取得要編輯的Group的候選名單
        /// </summary>
        public MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>> GetGroupCandidate(Guid groupMasterNodeId)
        {
            #region Step 1: 檢查節點是否存在
            NodeInfo_ECAT_DeviceBase nodeInfo = Slaves.FirstOrDefault(x => x.Id == groupMasterNodeId);
            if (nodeInfo == null)
            {
                return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }

            // Candidates are produced only for nodes whose PortA is an MII input.
            if (nodeInfo.PortA.IsMII == false)
            {
                return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.Failure(Message_EtherCAT.ErrorOnlyWorkWithMiiInput);
            }
            #endregion

            #region Step 3: 取得所有的Node
            ConnectTo connectToParentPort = nodeInfo.PortA.ConnectTo;
            // A node with no upstream link is a non-fixed group master and cannot be edited.
            if (connectToParentPort == null)
            {
                return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.Failure(Message_EtherCAT.ErrorCannotEditNonFixGroup);
            }
            PortEtherCAT connectTo = connectToParentPort.Node.Ports.FirstOrDefault(x => x.Port == connectToParentPort.Port);
            // The walk starts from the parent's port, the same starting point TurnFixToNonFixMode
            // uses.
            return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.OK(GetAllSlaveConnectedToSpecificPortUntilGroupMaster(connectTo, 0));
            #endregion
        }

        /// <summary>
        /// 取得Group的成員
        /// </summary>
        /// <param name="groupName">Group的名稱</param>
        public MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>> GetGroupMembers(string groupName)
        {
            #region Step 1: 搜尋該Group節點
            // The group master is the start of the walk.
            NodeInfo_ECAT_DeviceBase nodeInfo = Slaves.FirstOrDefault(x => x.Group != null && x.Group.GroupName == groupName && x.Group.IsGroupMaster);
            if (nodeInfo == null)
            {
                return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }

            // A non-fixed master has no upstream link and is rejected, mirroring
            // GetGroupCandidate.
            if (nodeInfo.PortA == null || nodeInfo.PortA.ConnectTo == null)
            {
                return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.Failure(Message_EtherCAT.ErrorCannotEditNonFixGroup);
            }
            #endregion

            #region Step 2: 開始查詢該Group的成員
            List<NodeInfo_ECAT_DeviceBase> groupMemberList = new List<NodeInfo_ECAT_DeviceBase>();

            //開始查詢該Node底下的節點
            Stack<NodeInfo_ECAT_DeviceBase> searchNodeList = new Stack<NodeInfo_ECAT_DeviceBase>();
            // This is a depth-first walk with an explicit stack, and each popped node is added to
            // the result.
            searchNodeList.Push(nodeInfo);
            while (searchNodeList.Count > 0)
            {
                NodeInfo_ECAT_DeviceBase currentNodeInfo = searchNodeList.Pop();
                groupMemberList.Add(currentNodeInfo);

                // Only output ports with a link are followed. They are reversed before pushing so
                // the first port is popped first: with output ports B, C and D linked, the pushes
                // are D, C, B and B's subtree is listed first.
                foreach (PortEtherCAT currentPort in currentNodeInfo.Ports.Where(x => x.Input == false && x.ConnectTo != null).Reverse())
                {
                    NodeInfo_ECAT_DeviceBase attachedNodeInfo = currentPort.ConnectTo.Node as NodeInfo_ECAT_DeviceBase;
                    // Only a child that is itself a group master stops the walk, which cuts off
                    // the next group. Children with no group at all are included too.
                    if (attachedNodeInfo.Group == null || attachedNodeInfo.Group.IsGroupMaster == false)
                    {
                        searchNodeList.Push(attachedNodeInfo);
                    }
                }
            }
            #endregion

            //回傳結果
            return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.OK(groupMemberList);
        }

        /// <summary>
        /// Compile所有的Device
        /// </summary>
        /// <returns>Compile的結果</returns>
        public virtual MyResult Compile()
        {
            //檢查有沒有非Fix的Group
            if (Slaves.Any(x => x.Group == null && x.PortA.ConnectTo?.Node is NodeInfo_ECAT_DeviceBase atatchedNode && atatchedNode.Group != null))
            {
                // This fails when an ungrouped slave's PortA is linked to a node that is in a
                // group. For example, group master G feeding plain slave S makes S fail here.
                return MyResult.Failure(Message_EtherCAT.ErrorConnect);
            }

            //Identification Value檢查  還有 重複出現檢查
            if (Slaves.Any(x => x.Group != null && x.Group.IsGroupMaster && x.Group.IdentificationValue <= 0))
            {
                // Only group masters are checked, and each must have an identification value above
                // zero. This check runs first, so two masters with 0 report this error rather than
                // the duplicate one.
                return MyResult.Failure(Message_EtherCAT.ErrorIdentificationValueZero);
            }

            // Masters are bucketed by identification value, and any bucket holding more than one
            // fails. Values 5, 5, 7 fail; values 5, 6, 7 pass.
            if (Slaves.Where(x => x.Group != null && x.Group.IsGroupMaster).GroupBy(x => x.Group.IdentificationValue).Any(x => x.Count() > 1))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorDuplicateIdentificationValue);
            }

            //回傳成功訊息
            return MyResult.OK();
        }

        /// <summary>
        /// 插入斜下節點
        /// </summary>
        /// <param name="previousNode">要插入的前一個節點</param>
        /// <param name="newDevice">準備要插入的裝置資訊</param>
        /// <param name="previousPortType">前一個節點的Physics Type</param>
        /// <returns>回傳成功的話則回傳甫插入的節點的Guid；反之則會回傳Null</returns>
        internal virtual MyResult<Guid> InsertSlave(NodeInfo_ECAT_Base previousNode, NodeInfo_ECAT_Device newDevice, Port previousPortType, bool isNeedToAskUser)
        {
            //Step1: 如果參數錯誤直接回傳
            if (previousNode == null)
            {
                // Both arguments are required before any link is touched.
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorEmptyPreviousNode);
            }

            if (newDevice == null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorEmptyNewDevice);
            }

            //Step2: 清除掉ConnectTo的資訊
            newDevice.Ports.ForEach(x =>
            {
                // Links from newDevice's ports to other NodeInfo_ECAT_Device nodes are cleared so
                // it starts detached. Links to any other node kind are kept.
                if (x.ConnectTo != null && x.ConnectTo.Node is NodeInfo_ECAT_Device)
                {
                    x.ConnectTo = null;
                }
            });

            newDevice.SubDevices.ForEach(newSubDevice =>
            {
                // For sub-devices only output ports are cleared, so their input links are left as
                // they are.
                newSubDevice.Ports.Where(x => x.Input == false).ForEach(x =>
                {
                    if (x.ConnectTo != null && x.ConnectTo.Node is NodeInfo_ECAT_Device)
                    {
                        x.ConnectTo = null;
                    }
                });
            });

            //取得要連結的Port訊息
            PortEtherCAT oldConnectedPort = previousNode.Ports.FirstOrDefault(x => x.Port == previousPortType);

            //Step 3: 檢查PortType是否相等
            if (oldConnectedPort.PhysicsType.Includes(newDevice.PortA.PhysicsType) == false)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorPhysicsDifferent);
            }

            //Step 4: 如果是Junction則不能插入(ET1811的專用方式)
            if (previousNode.Ports.FirstOrDefault(x => x.Port == previousPortType).ConnectTo?.Node is NodeInfo_ECAT_SubDevice)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorCannotInsertDeviceIntoJunction);
            }

            //Step 5: 連結新節點到Parent
            if (oldConnectedPort.ConnectTo == null)
            {
                oldConnectedPort.ConnectTo = new ConnectTo(newDevice, Port.A);
                newDevice.PortA.ConnectTo = new ConnectTo(previousNode, previousPortType);
            }
            else
            {
                //紀錄舊的連結節點
                ConnectTo oldConnectedSlave = oldConnectedPort.ConnectTo;
                // The occupied-port case tries to re-hang the old downstream node behind the new
                // device, so that the chain is kept.
                bool isInsertSuccess = false;

                //尋找在新節點在recursive方式找尋是否有空位
                List<NodeInfo_ECAT_DeviceBase> combineDeviceNodeList = new List<NodeInfo_ECAT_DeviceBase>() { newDevice };
                combineDeviceNodeList.AddRange(newDevice.SubDevices);
                // The list is reversed, so the last sub-device is tried first and newDevice itself
                // last. For sub-devices S1 and S2 the order is S2, S1, newDevice.
                combineDeviceNodeList.Reverse();
                foreach (NodeInfo_ECAT_DeviceBase currentNode in combineDeviceNodeList)
                {
                    // A usable port is a free output port whose physics type includes the old
                    // child's PortA type.
                    PortEtherCAT findPort = currentNode.Ports.FirstOrDefault(x => x.Input == false && x.ConnectTo == null && x.PhysicsType.Includes(oldConnectedSlave.Node.PortA.PhysicsType));
                    if (findPort != null)
                    {
                        //有找到空位
                        //詢問使用者是否要有這一步(因為事先沒有檢查過CIA402，可能會造成執行上的錯誤)
                        if (isNeedToAskUser && AskUserInsertAndResponeFalseIsInsertSuccess() != MyDialogResult.Yes)
                        {
                            // When the user declines, an empty failure message is returned and no
                            // links have been changed yet.
                            return MyResult<Guid>.Failure(string.Empty);
                        }

                        //連結
                        oldConnectedPort.ConnectTo = new ConnectTo(newDevice, Port.A);
                        // The parent and newDevice are linked both ways, as in the empty-port
                        // case.
                        newDevice.PortA.ConnectTo = new ConnectTo(previousNode, previousPortType);

                        findPort.ConnectTo = new ConnectTo(oldConnectedSlave.Node, Port.A);
                        // The old child now hangs on the found port, with back-links set on both
                        // sides.
                        oldConnectedSlave.Node.PortA.ConnectTo = new ConnectTo(currentNode, findPort.Port);

                        isInsertSuccess = true;
                        // Only the first matching port is used.
                        break;
                    }
                }

                //如果沒有新插入到中間，則其他全砍
                if (isInsertSuccess == false)
                {
                    //找出接下來所有的節點
                    List<NodeInfo_ECAT_DeviceBase> allConnectNodeInfo = GetAllSlaveConnectedToSpecificPort(oldConnectedPort, 0);

                    //詢問使用者是否要移除；如果使用者不願意移除的話，則回傳Else
                    if (isNeedToAskUser && AskUserRemoveAndResponeFalseIsRemoveSuccess(allConnectNodeInfo) == false)
                    {
                        // Declining removal also returns an empty failure message before anything
                        // is modified.
                        return MyResult<Guid>.Failure(string.Empty);
                    }

                    //把模塊移除
                    oldConnectedPort.ConnectTo = null;
                    // The downstream list is gathered before this link is cleared, and then every
                    // node in it is deleted from Slaves.
                    Slaves.RemoveRange(allConnectNodeInfo);

                    //插入新的節點到PortA
                    oldConnectedPort.ConnectTo = new ConnectTo(newDevice, Port.A);
                    // oldConnectedPort.Port equals previousPortType, because of the lookup above.
                    newDevice.PortA.ConnectTo = new ConnectTo(previousNode, oldConnectedPort.Port);
                }
            }

            OnECatTagChanged();
            // On every success path the change notification is raised and the new device's Id is
            // returned.
            return MyResult<Guid>.OK(newDevice.Id);
        }

        protected virtual int GetDeviceMaxCount(IEsiDevice deviceInfo)
        {
            // The base version returns MAX_DEVICES for any device; derived networks can override
            // it per device.
            return MAX_DEVICES;
        }

        /// <summary>
        /// 取得該設備可以決定的Node Address有哪些
        /// </summary>
        /// <returns>可用的Node Address List</returns>
        protected virtual MyResult<uint> GetAvaileCount(IDevice esiInfo = null)
        {
            //取得可用的Address List
            MyResult<List<uint>> availableResult = GetAvailableAddrList(esiInfo);

            //如果錯誤則回傳
            if (availableResult.Result == false)
            {
                // The address-list error is passed through unchanged. On success the count of
                // available addresses is returned, not the list.
                return MyResult<uint>.Failure(availableResult.ErrorMessage);
            }

            //回傳結果
            return MyResult<uint>.OK((uint)availableResult.ReturnValue.Count);
        }

        /// <summary>
        /// Builds the slave order used for IO mapping: ungrouped slaves first, then grouped slaves,
        /// then each non-fixed master followed by its subtrees. For example, S1 -&gt; S2 -&gt;
        /// fixed master F -&gt; F2 with non-fixed master N below gives S1, S2, F, F2, then N and
        /// the nodes under it.
        /// </summary>
        protected virtual List<NodeInfo_ECAT_DeviceBase> GetECatDataFlow()
        {
            //利用DFS的方式去尋找所有節點
            List<NodeInfo_ECAT_DeviceBase> nearMasterSlaveList = GetAllSlaveConnectedToSpecificPort(MasterNode.PortB, 0);

            //把不帶Group的節點試著把它分兩端
            //說明:
            //Ex: Slave1 -> Slave2 -> Group(Fix) Master -> Group(Fix) Slave2 -> Group(Non_Fix) Master
            //在正常情況下。 Group(Non_Fix)，其實是不應該直接打在Master後面的，但是因為設計原因，把Group(Master)的節點留出來，讓此節點建議Group並且上到雲端
            //所以因為這個特性，必須把此特性納入Consideration，所以
            //Step 1: 先把Group的節點推到尾端
            //Step 2: 再把Non-Fixed且是Master的Group的節點推到尾端

            //Step 1: 把Group的節點推到尾端
            List<NodeInfo_ECAT_DeviceBase> haveGroupMasterSlaveList = nearMasterSlaveList.Where(x => x.Group != null).ToList();

            //Step 2: 把不帶Group的節點拉出來
            List<NodeInfo_ECAT_DeviceBase> nonGroupMasterSlaveList = nearMasterSlaveList.Except(haveGroupMasterSlaveList).ToList();
            // Except also drops repeated entries, so each ungrouped slave appears once, in walk
            // order.
            List<NodeInfo_ECAT_DeviceBase> orderSlaves = nonGroupMasterSlaveList.ToList();

            //把帶有Group的節點推到末段
            if (haveGroupMasterSlaveList.Any())
            {
                // Grouped slaves keep their relative walk order and come after every ungrouped
                // slave.
                orderSlaves.AddRange(haveGroupMasterSlaveList);
            }

            //Step3: 將Non-Fixed且是Master的Group的節點推到尾端(此動作必須在Group處理完之後才能作動)
            foreach (NodeInfo_ECAT_DeviceBase nonFixedGroupMaster in NonFixedHotConnectMasters)
            {
                //先推入
                orderSlaves.Add(nonFixedGroupMaster);

                //再推入下面的節點
                nonFixedGroupMaster.Ports.Where(x => x != null && x.Input == false).ForEach(x =>
                {
                    // Each output port of a non-fixed master is walked separately, so its subtrees
                    // are appended port by port after the master.
                    orderSlaves.AddRange(GetAllSlaveConnectedToSpecificPort(x, 0));
                });
            }
            // A non-fixed master's nodes are appended after the fixed-group nodes, as the comment
            // above requires.
            return orderSlaves;
        }


        /// <summary>
        /// Walks orderSlaves and assigns each IO mapping a word address, starting at
        /// FirmwareIomappingOffset. A tag is recorded for every mapping that has a symbol, keyed by
        /// a running counter. The optional callback receives each tagged mapping, and the counter's
        /// final value is returned through secName.
        /// </summary>
        protected virtual MyResult<Dictionary<int, EcatTagInfo>> AppendECatTagData(List<NodeInfo_ECAT_DeviceBase> orderSlaves, Func<NodeInfo_ECAT_DeviceBase, IoMappingInfo, string, int, MyResult> appendData, out int secName)
        {
            Dictionary<int, EcatTagInfo> tagDatas = new Dictionary<int, EcatTagInfo>();
            secName = 0;

            //紀錄IOMapping起始Address
            int addr = FirmwareIomappingOffset;

            //開始此流程配置IO mapping
            foreach (NodeInfo_ECAT_DeviceBase orderSlave in orderSlaves)
            {
                foreach (IoMappingInfo ioMapping in orderSlave.IoMappingImpl.IoMappings)
                {
                    //16 Bits為基準
                    string originAddr = $"AR{addr}";
                    // The tag stores the word address at which this mapping starts, before addr
                    // advances.
                    int defaultValue = addr;
                    short bitStart = -1;

                    // BOOL and BIT types get bit suffix ".0" and bitStart 0; every other type
                    // keeps bitStart -1 and a plain word address.
                    if (ioMapping.DataType.ToString() == "BOOL" || ioMapping.DataType.ToString() == "BIT")
                    {
                        originAddr += ".0";
                        bitStart = 0;
                    }

                    // Sizes are rounded up to whole 16-bit words: BitLen 1 or 16 takes 1 word, 17
                    // or 32 takes 2, and 0 takes none.
                    if (ioMapping.BitLen % 16 == 0)
                    {
                        addr += ioMapping.BitLen / 16;
                    }
                    else
                    {

                        addr += ioMapping.BitLen / 16 + 1;
                    }

                    // Mappings without a symbol still use up address space but produce no tag and
                    // do not advance secName.
                    if (!string.IsNullOrWhiteSpace(ioMapping.Symbol))
                    {
                        // The keys are the consecutive secName values 0, 1, 2, ..., so Add never
                        // meets a duplicate key within one call.
                        tagDatas.Add
                        (
                            secName,
                            new EcatTagInfo
                            (
                                ioMapping.DeviceName + "[" + ioMapping.StationAddress + "]".ToString(),
                                ioMapping.StationAddress.ToString(),
                                ioMapping.Name,
                                originAddr,
                                ioMapping.DataType,
                                ioMapping.Symbol,
                                ioMapping.Comment,
                                defaultValue,
                                bitStart,
                                ioMapping.BitLen
                            )
                        );

                        if (appendData != null)
                        {
                            // The callback gets the slave, the mapping, the formatted address and
                            // the same key just used in the dictionary.
                            MyResult result = appendData.Invoke(orderSlave, ioMapping, originAddr, secName);
                            if (result.Result == false)
                            {
                                // A callback failure ends the whole walk, and the partly filled
                                // dictionary is discarded.
                                return MyResult<Dictionary<int, EcatTagInfo>>.Failure(result.ErrorMessage);
                            }
                        }
                        // The counter advances only after a tag is stored, so keys stay gapless
                        // even when mappings are skipped.
                        secName++;
                    }
                }
            }

            // On success, secName equals the number of tags in the returned dictionary.
            return MyResult<Dictionary<int, EcatTagInfo>>.OK(tagDatas);
        }
    }
}
