/*
 * Keeps the physical tree of slaves, where each node has three output-port child slots and the
 * root keeps a plain child list for slaves that have no previous port. BuildTree creates the links
 * from the loaded slave list. The cut, insert, move and relink methods change those links and keep
 * each group head's member count equal to the number of pre-order nodes in its group. The IsHc and
 * Count methods walk the subtree in reverse pre-order to check that group runs line up before an
 * edit is made. Relink methods also rewrite a slave's PreviousPort settings so the configuration
 * matches the new parent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DraneZa;

namespace EcEniEngine.EniGenerator
{
    internal class EcEniPhysicalSlaveNode : EcSlaveNode, IDisposable
    {
        /// <summary>
        /// NumberOfOutPorts sizes the child list with one slot for each output port B, C and D,
        /// indexed by EcEniPortIdx.
        /// </summary>
        public EcEniPhysicalSlaveNode(EcEniSlave slave, EcSlaveNode parentNode) :
            base(slave, EcEniPortInfo.NumberOfOutPorts, parentNode)
        {
        }

        public void Dispose()
        {
            // Clears every child slot and both back references so this node no longer points into
            // the tree; the child nodes themselves are not disposed.
            for (var i = 0; i < Children.Count; i++)
                Children[i] = null;
            Parent = null;
            Value = null;
        }

        public bool InsertBefore(EcEniSlave insertTopSlave)
        {
            if (!CanInsertBefore(insertTopSlave))
                return false;

            // The node must occupy one of its parent's three output slots; a negative or
            // out-of-range index means it is not linked as a port child, so nothing is changed.
            var childIndex = GetMyParentLinkIdx();
            if ((childIndex < 0) ||
                (childIndex >= EcEniPortInfo.NumberOfOutPorts))
            {
                return false;
            }

            int portIdx;
            // Searches the inserted subtree for its last node with an output port that matches
            // this node's input physics; portIdx receives that port and is passed to both calls
            // below.
            var insertAfterSlave = insertTopSlave.PhysicalTreeNode.FindLastCompatibleNode(Value.Port.InPhysics, out portIdx);
            if (insertAfterSlave == null)
                return false;

            // The node count is taken before InsertSubTreeAfterParent changes the links, so it
            // measures only the inserted nodes.
            var subTreeCount = (uint) insertTopSlave.PhysicalTreeNode.PreOrderTraversalEnumerator.Count();
            InsertSubTreeAfterParent(insertTopSlave.PhysicalTreeNode, insertAfterSlave.PhysicalTreeNode, portIdx);
            return AdjustGroupMemberCount(Value, insertTopSlave, subTreeCount, portIdx);
        }
        
        /// <summary>
        /// Moves the complete hot-connect group to the end.
        /// In case HC group is detached, it is added as last node in the tree.
        /// Otherwise its group member count is adapted.
        /// </summary>
        public void MoveHcGroupToEnd(bool detachHcNode)
        {
            if (Value == null)
                return;
            var rootNode = Root();
            // Append hot connect group to the end when detaching
            if (detachHcNode)
            {
                // Cut lowers the group head's member count, and that head can be this node's own
                // settings, so the count is read first and written back to keep the full size of
                // the detached group.
                var hcSlaveSettings = Value.SlaveConfig.Settings;
                hcSlaveSettings.HasPreviousPort = false;
                var hcGroupCnt = hcSlaveSettings.GroupSettings.GroupMemberCnt; 
                Cut(hcSlaveSettings.GroupSettings.GroupMemberCnt);
                hcSlaveSettings.GroupSettings.GroupMemberCnt = hcGroupCnt;
                // The group is reattached as an extra entry at the end of the root's child list,
                // not in a port slot.
                Parent = rootNode;
                rootNode.Children.Add(this);
            }
            else
            {
                // Remove group members from head of group, if this group is moved into hot connect 
                var headSlave = Value.GetHeadOfGroup();
                if (headSlave == null)
                    return;
                var headNode = headSlave.PhysicalTreeNode as EcEniPhysicalSlaveNode;
                if (headNode == null)
                    return;
                // Example: a head count of 6 and a moved subtree of 2 nodes leaves 4; a result of
                // 0 or less keeps the old count and only trips the debug assertion.
                var movedNodeCnt = PreOrderTraversalEnumerator.Count();
                var newGroupMemberCnt = (int) headSlave.SlaveConfig.Settings.GroupSettings.GroupMemberCnt - movedNodeCnt;
                if (newGroupMemberCnt > 0)
                    headSlave.SlaveConfig.Settings.GroupSettings.GroupMemberCnt = (uint) newGroupMemberCnt;
                else
                    Debug.Assert(newGroupMemberCnt > 0);
            }
        }


        /// <summary>
        /// Removes the complete hot-connect group and search for last compatible Ebus node.
        /// If there is no previous ebus node, the slaves gets connected as first under the Bus root node.
        /// </summary>
        /// <param name="tryOnly">
        /// If set, don't do the actual disconnect, just look if a new parent ebus node is available.
        /// </param>
        /// <returns>True in case the disconnect is successfull</returns>
        public bool RemoveHcGroup(bool tryOnly)
        {
            if (Value == null)
                return false;
            var rootNode = Root();
            // A node that is not detached is already connected, so the call reports success and
            // changes nothing.
            if (!IsDetachedHcNode())
                return true;

            int parentPortIdx;
            bool useMasterRoot;
            // The first search accepts only bus nodes outside a hot-connect group, meaning no
            // group head or a head without hot-connect settings; if none is found, the search runs
            // again with no condition.
            var newParentSlaveNode = FindLastCompatibleBusNode(out parentPortIdx, out useMasterRoot, Value. Port.InPhysics,
                node => (node.Value.GetHeadOfGroup() == null) ||
                        (node.Value.GetHeadOfGroup().SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings == null));
            if (newParentSlaveNode == null)
            {
                newParentSlaveNode = FindLastCompatibleBusNode(out parentPortIdx, out useMasterRoot, Value.Port.InPhysics);
            }

            // tryOnly reports only whether a parent was found; no settings or links change.
            if (tryOnly)
                return (newParentSlaveNode != null);

            if (newParentSlaveNode != null)
            {
                var hcSlaveSettings = Value.SlaveConfig.Settings;
                // HasPreviousPort is cleared when the slave becomes a direct child of the master
                // root, and set in every other case.
                hcSlaveSettings.HasPreviousPort = !useMasterRoot;
                if (hcSlaveSettings.HasPreviousPort)
                {
                    // Update previous port settings
                    if (hcSlaveSettings.PreviousPort.PhysAddr != newParentSlaveNode.SlaveConfig.Settings.PhysAddr)
                    {
                        hcSlaveSettings.PreviousPort.PhysAddr = newParentSlaveNode.SlaveConfig.Settings.PhysAddr;
                        // Port indices other than B, C and D update the address but leave the
                        // stored port letter as it was.
                        switch ((EcEniPortIdx) parentPortIdx)
                        {
                            case EcEniPortIdx.EPortBIdx:
                                hcSlaveSettings.PreviousPort.Port = EcPortNumber.EPortB;
                                break;
                            case EcEniPortIdx.EPortCIdx:
                                hcSlaveSettings.PreviousPort.Port = EcPortNumber.EPortC;
                                break;
                            case EcEniPortIdx.EPortDIdx:
                                hcSlaveSettings.PreviousPort.Port = EcPortNumber.EPortD;
                                break;
                        }
                    }
                }

                // When the root is also the new parent, the old root-list entry is removed before
                // the append so the removal cannot touch an entry the append may add there; for
                // any other parent it is removed afterwards.
                if (useMasterRoot)
                {
                    rootNode.Children.Remove(this);
                }

                newParentSlaveNode.PhysicalTreeNode.AppendChildNode(this, parentPortIdx);
            }
            else
            {
                return false;
            }

            if (!useMasterRoot)
            {
                rootNode.Children.Remove(this);
            }

            return true;
        }

        public EcEniSlave Cut(Predicate<EcSlaveNode> nodeCancelCondition)
        {
            if (Value == null)
                return null;
            EcSlaveNode candidateNode = null;
            var cutCount = 0;
            // Walks in pre-order starting with this node. cutCount counts every visited node, this
            // one included. The first node is never tested, so a cut always contains at least this
            // node.
            foreach (EcSlaveNode curNode in PreOrderTraversalEnumerator)
            {
                if (cutCount++ == 0)
                    continue;
                    
                if (nodeCancelCondition(curNode))
                {
                    candidateNode = curNode;
                    break;
                }
            }

            // If we found one preceding node to start appending the nodes, insert children subtree
            if (candidateNode != null)
            {
                LinkParentNode(candidateNode);
                // Correct the count, since we actually don't cut the candidate node
                cutCount--;
            }
            else
            {
                RemoveNode();
            }

            // The group head loses as many members as nodes were cut, and the cut node's slave is
            // returned.
            AdjustGroupMemberCountAfterRemove(Value, (uint) cutCount);
            return Value;
        }

        private static void AdjustGroupMemberCountAfterRemove(EcEniSlave startSlave, uint count)
        {
            // A true result from the assertion helper ends the method before startSlave is
            // dereferenced.
            if (DraneZa.Logger.InternalError.AssertArgument(startSlave != null, null))
                return;

            var headSlave = startSlave.GetHeadOfGroup();
            if (headSlave == null)
                return;

            var model = headSlave.SlaveConfig.Settings.GroupSettings;
            // Subtracts only when the count cannot drop below zero: 5 minus 3 removed gives 2,
            // while removing 6 from 5 leaves it at 5.
            if ((model.GroupMemberCnt != 0) && (count <= model.GroupMemberCnt))
                model.GroupMemberCnt -= count;
        }

        public EcEniSlave CutUntilCompatibleOwnChild()
        {
            // The cut stops at the first direct child whose input physics equals this node's, so
            // that child and the nodes after it stay in the tree.
            return Cut(curNode => (curNode.Value.Port.InPhysics == Value.Port.InPhysics) &&
                                  (curNode.Parent == this));
        }

        public EcEniSlave Cut(uint nodeCnt)
        {
            if (nodeCnt == 0)
                return null;
            // count is captured by the lambda and advances once per tested node, starting with the
            // node after this one. Example with nodeCnt 3: this node gives cutCount 1, then nodes
            // are tested with count 0, 1 and 2. The fourth node becomes the candidate, and
            // cutCount drops from 4 to 3, so this node and the next two are cut. nodeCnt 0 cuts
            // nothing and returns null.
            int count = 0;
            return Cut(curNode => count++ == (nodeCnt - 1));
        }

        public IEnumerable<EcSlaveNode> SelectToBeRemoved()
        {
            // Uses the same condition as CutUntilCompatibleOwnChild, with the second predicate
            // left null.
            var selectionList =
                GetPreOrderTraversalEnumerator(
                    curNode => (curNode.Value.Port.InPhysics == Value.Port.InPhysics) && (curNode.Parent == this),
                    null);
            return selectionList.Cast<EcSlaveNode>();
        }

        public IEnumerable<EcSlaveNode> SelectUntilNextGroup()
        {
            // The first predicate matches nodes that head a group (non-zero member count); the
            // second matches nodes without hot-connect group settings.
            var selectionList =
                GetPreOrderTraversalEnumerator(
                    curNode => curNode.Value.SlaveConfig.Settings.GroupSettings.GroupMemberCnt != 0,
                    curNode =>
                    curNode.Value.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings == null);
            return selectionList.Cast<EcSlaveNode>();
        }

        public bool IsHcGroupAllowed(bool editGrp = false)
        {
            var isLastGroup = false;
            var currentGroupMemberCnt = 0;
            // Walks from the last pre-order node backwards, so a group's members are counted
            // before its head is reached.
            foreach (var curNode in PreOrderTraversalEnumerator.Reverse())
            {
                if (curNode == null || curNode.Value == null)
                    continue;

                // Cancel if a previous slave was detected which indicates that no other slaves are allowed to
                // follow since memberCnt did not match
                if (isLastGroup)
                    return false;

                // With editGrp set, if this node belongs to a group then every visited node must
                // belong to one too.
                if (editGrp)
                {
                    if (Value.GetHeadOfGroup() != null && curNode.Value.GetHeadOfGroup() == null)
                        return false;
                }

                ++currentGroupMemberCnt;

                var groupModel = curNode.Value.SlaveConfig.Settings.GroupSettings;
                // Example in pre-order H(3), a, b, G(2), c, walked in reverse: c=1; G matches 2
                // and resets; b=1; a=2; H matches 3 and resets. If H held 2, the extra 1 would
                // carry on. If H held 4, the check fails.
                if (groupModel.GroupMemberCnt != 0)
                {
                    if (groupModel.GroupMemberCnt == currentGroupMemberCnt)
                    {
                        // Reset to next group, continue...
                        currentGroupMemberCnt = 0;
                    }
                    else if (groupModel.GroupMemberCnt < currentGroupMemberCnt)
                        currentGroupMemberCnt -= (int) groupModel.GroupMemberCnt;
                    else
                        return false;

                    // A group head without hot-connect settings must be the first node of the
                    // subtree; reaching any node that comes earlier in pre-order then returns
                    // false.
                    if (groupModel.HotConnectGroupSettings == null)
                        isLastGroup = true;
                }
            }

            return true;
        }

        public bool IsHcRemovalAllowed()
        {
            var currentNode = (EcSlaveNode) this;
            // Checks every ancestor up to the root, and refuses removal below any hot-connect
            // group head that has members.
            while (currentNode.Parent != null)
            {
                currentNode = (EcSlaveNode) currentNode.Parent;
                var groupModel = currentNode.Value.SlaveConfig.Settings.GroupSettings;
                if (groupModel.GroupMemberCnt > 0 &&
                    groupModel.HotConnectGroupSettings != null)
                    return false;
            }

            return true;
        }

        public bool IsDetachedHcNode()
        {
            var rootNode = Root();
            // A true result from the assertion helper means Value is missing, and the node is then
            // reported as not detached.
            if (DraneZa.Logger.InternalError.Assert(Value != null, null))
                return false;

            // The node in the root's port-B slot starts the bus and has no previous port, yet it
            // is never treated as detached.
            var busNode = (EcEniPhysicalSlaveNode) rootNode.Children[(int) EcEniPortIdx.EPortBIdx];
            return !Value.SlaveConfig.Settings.HasPreviousPort &&
                   (this != busNode);
        }

        public int CountNodesUntilGroupHead(EcEniPhysicalSlaveNode startNode)
        {
            var count = 0;
            var startNodeLocated = false;
            // Nodes after startNode in pre-order are passed over, and counting starts at the node
            // before it. Example: h(4), x, s gives x=1, then h=2, so the result is 2; if h held 1,
            // the result is 0. It also returns 0 when startNode is missing or no head comes before
            // it.
            foreach (var curNode in PreOrderTraversalEnumerator.Reverse())
            {
                if (startNodeLocated)
                {
                    ++count;
                    var groupModel = curNode.Value.SlaveConfig.Settings.GroupSettings;
                    if (groupModel.GroupMemberCnt != 0)
                        return (groupModel.GroupMemberCnt >= count) ? count : 0;
                }

                if (curNode == startNode)
                    startNodeLocated = true;
            }

            return 0;
        }

        public bool AppendSlave2Group(EcEniSlave parentSlave, bool isHotConnect, int newPortIdx)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(parentSlave != null,
                                                                "AppendSlave2Group: parentSlave is null"))
                return false;
            var result = true;
            
            var headSlave = parentSlave.GetHeadOfGroup();
            // HC slave or append to last port? Just check group state
            if (!isHotConnect &&
                (newPortIdx < EcEniPortInfo.NumberOfOutPorts - 1))
            {
                // When appending to other than last port, make sure all following ports do not belong to the same group
                for (int i = newPortIdx + 1; i < EcEniPortInfo.NumberOfOutPorts; i++)
                {
                    // Each occupied port after newPortIdx must hold a slave with the same group
                    // head; empty slots are skipped.
                    var siblingNode = parentSlave.PhysicalTreeNode.Children[i];
                    if (siblingNode == null)
                        continue;
                    var groupIdentSlave = siblingNode.Value.GetHeadOfGroup();
                    if ((groupIdentSlave == null) ||
                        (groupIdentSlave != headSlave))
                    {
                        result = false;
                        break;
                    }
                }
            }
            else
            {
                result = (headSlave.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings != null);
            }

            return result;
        }

        private void ProcessGroupChanges(EcEniSlave parNewParentSlave, int newPortIdx)
        {
            // movedSlaveCount stays 0 unless the old group is reduced, and is then reused for the
            // new group.
            var movedSlaveCount = 0;

            // Remove count from old group first
            var oldHeadSlave = Value.GetHeadOfGroup();
            // Only a member that is not itself the head gives nodes back; a head moving with its
            // group keeps its count.
            if ((oldHeadSlave != null) && (oldHeadSlave.PhysicalTreeNode != this))
            {
                var oldHeadNode = oldHeadSlave.PhysicalTreeNode as EcEniPhysicalSlaveNode;
                if (oldHeadNode != null)
                {
                    movedSlaveCount = PreOrderTraversalEnumerator.Count();
                    var newGroupMemberCnt = (int) oldHeadSlave.SlaveConfig.Settings.GroupSettings.GroupMemberCnt - movedSlaveCount;
                    if (newGroupMemberCnt > 0)
                        oldHeadSlave.SlaveConfig.Settings.GroupSettings.GroupMemberCnt = (uint) newGroupMemberCnt;
                    else
                        Debug.Assert(newGroupMemberCnt > 0);
                }
            }

            // Add count to new parent group
            var newGroupHeadSlave = parNewParentSlave.GetHeadOfGroup();
            if (newGroupHeadSlave == null)
            {
                // A former member that moves out of every group has its own member count cleared.
                if ((oldHeadSlave != null) && (oldHeadSlave.PhysicalTreeNode != this))
                    Value.SlaveConfig.Settings.GroupSettings.GroupMemberCnt = 0;
            }
            else
            {
                var isHotConnect = (newGroupHeadSlave.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings != null);
                if (movedSlaveCount == 0)
                    movedSlaveCount = PreOrderTraversalEnumerator.Count();

                // Appending after the last member of a group, or onto a single-node group head,
                // leaves all counts unchanged.
                var isLastOrSingleNode = parNewParentSlave.IsLastOfGroup() || parNewParentSlave.IsHeadOfSingleGroup();
                if (!isLastOrSingleNode)
                {
                    var isAllowed = AppendSlave2Group(parNewParentSlave, isHotConnect, newPortIdx);
                    // Append to last slave is allowed, so update count, otherwise view action is used
                    if (isAllowed)
                    {
                        // Example: moving a 2-node subtree from a head of 5 into a head of 4 gives
                        // 3 and 6, and the moved node's own count becomes 0, so it no longer heads
                        // a group.
                        newGroupHeadSlave.SlaveConfig.Settings.GroupSettings.GroupMemberCnt += (uint) movedSlaveCount;
                        Value.SlaveConfig.Settings.GroupSettings.GroupMemberCnt = 0;
                    }
                }
            }
        }

        public void ChangeParentLink(EcEniPort parNewPortName, EcEniSlave parNewParentSlave = null)
        {
            // ToIdx maps every port other than B and C to the port-D index.
            var newPortIdx = (int) parNewPortName.ToIdx();
            var oldChildIndex = GetMyParentLinkIdx();
            if ((oldChildIndex < 0) ||
                (oldChildIndex >= EcEniPortInfo.NumberOfOutPorts))
            {
                return;
            }

            // Group counts are adjusted before Parent changes, while the node is still linked
            // under its old parent; without a new parent slave the node only changes port under
            // its current parent.
            var oldParent = Parent;
            if (parNewParentSlave != null)
            {
                ProcessGroupChanges(parNewParentSlave, newPortIdx);
                Parent = parNewParentSlave.PhysicalTreeNode;
            }

            // The old slot is cleared before the new one is set, so moving to the same parent and
            // port leaves the node linked.
            oldParent.Children[oldChildIndex] = null;
            Parent.Children[newPortIdx] = this;
        }

        public EcEniPort Lookup(EcEniSlave slave)
        {
            // Returns the output port of the first slot whose child holds the given slave, or
            // EPortUndef if no slot does.
            for (var i = 0; i < EcEniPortInfo.NumberOfOutPorts; i++)
            {
                if ((Children[i] != null) &&
                    (Children[i].Value == slave))
                    return EcEniPortInfo.ToOutName(i);
            }
            return EcEniPort.EPortUndef;
        }

        public bool CanInsertBefore(EcEniSlave insertTopSlave)
        {
            // Needs a slave whose tree node is a physical node, a compatible attach point in its
            // subtree, and the same input physics as this node.
            if ((insertTopSlave == null) ||
                !(insertTopSlave.PhysicalTreeNode is EcEniPhysicalSlaveNode))
            {
                return false;
            }

            int portIdx;
            var insertAfterSlave = insertTopSlave.PhysicalTreeNode.FindLastCompatibleNode(Value.Port.InPhysics, out portIdx);
            if (insertAfterSlave == null)
                return false;

            return (insertTopSlave.Port.InPhysics == Value.Port.InPhysics);
        }

        EcEniSlave FindLastCompatibleBusNode(out int portIdx, out bool useMasterRoot, EcEniPortPhysics inPhysics,
            Predicate<EcSlaveNode> nodeAcceptCondition = null)
        {
            var rootNode = Root();
            // The node in the root's port-B slot starts the bus. Without one, the root's own slave
            // becomes the parent at port B and useMasterRoot is set.
            var busNode = (EcEniPhysicalSlaveNode) rootNode.Children[(int) EcEniPortIdx.EPortBIdx];
            useMasterRoot = false;
            if (busNode == null)
            {
                useMasterRoot = true;
                portIdx = (int) EcEniPortIdx.EPortBIdx;
                return rootNode.Value;
            }

            return busNode.FindLastCompatibleNode(inPhysics, out portIdx, nodeAcceptCondition);
        }



        private static void BuildTreeFromLoadedConfiguration(List<EcEniSlave> slaveList,
            EcToplevelSlaveNode rootNode)
        {
            var eni = rootNode.Value.Device.AppInstance;
            var nodeDict = new Dictionary<uint, EcEniPhysicalSlaveNode>();
            // Dynamic fixed address for invisible slaves must start at 0x10000
            var virtSlaveAddr = 0x10000u;
            // The first pass assigns virtual addresses and maps each address to its node; when two
            // slaves share an address, the first one keeps the entry.
            foreach (var slave in slaveList)
            {
                // Fix virtual slaves
                if (slave.SlaveConfig.Information.Invisible)
                {
                    // Example: three invisible slaves receive 0x10000, 0x10001 and 0x10002 in list
                    // order.
                    slave.SlaveConfig.Settings.PhysAddr = virtSlaveAddr++;
                }
                if (!nodeDict.ContainsKey(slave.SlaveConfig.Settings.PhysAddr))
                    nodeDict.Add(slave.SlaveConfig.Settings.PhysAddr, (EcEniPhysicalSlaveNode) slave.PhysicalTreeNode);
            }

            foreach (var slave in slaveList)
            {
                var currentNode = (EcEniPhysicalSlaveNode) slave.PhysicalTreeNode;
                // Slaves without a previous port are added to the end of the root's child list.
                if (!slave.SlaveConfig.Settings.HasPreviousPort)
                {
                    rootNode.Children.Add(slave.PhysicalTreeNode);
                    continue;
                }
                
                // Fix issue with PreviousPort=0 - use address from preceding device in list
                if (slave.SlaveConfig.Settings.PreviousPort.PhysAddr == 0)
                {
                    var currentIndex = slaveList.IndexOf(slave);
                    if (currentIndex > 0)
                        slave.SlaveConfig.Settings.PreviousPort.PhysAddr = slaveList[currentIndex - 1].Address;
                }

                var prevPort = slave.SlaveConfig.Settings.PreviousPort;
                // An unknown parent address stops the build, so any slaves later in the list stay
                // unlinked.
                if (!nodeDict.ContainsKey(prevPort.PhysAddr))
                {
                    eni.EniEngine.Notify(
                        EcEniEngineCode.EDebug,
                        "Configuration format error. PhysAddr " + prevPort.PhysAddr +
                        " given in tag PreviousPort/PhysAddr not found. Slave: " +
                        slave.SlaveConfig.Settings.PhysAddr);
                    return;
                }
                var parentNode = nodeDict[prevPort.PhysAddr];

                EcEniPortIdx portIdx;
                // Only ports B, C and D can lead to a child; any other port value throws.
                switch (prevPort.Port)
                {
                    case EcPortNumber.EPortB:
                        portIdx = EcEniPortIdx.EPortBIdx;
                        break;
                    case EcPortNumber.EPortC:
                        portIdx = EcEniPortIdx.EPortCIdx;
                        break;
                    case EcPortNumber.EPortD:
                        portIdx = EcEniPortIdx.EPortDIdx;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                
                // Remove virtual slaves of tree, since they are only used for hold information in config files,
                // but don't exist in EtherCAT network as slave.
                while (parentNode.Children[(int) portIdx] != null)
                {
                    // Example: if port B of P holds invisible V, and V's port B holds invisible W
                    // with an empty port B, the slave is attached to W at port B.
                    EcTreeNode<EcEniSlave> childNode = parentNode.Children[(int) portIdx];
                    if (!childNode.Value.SlaveConfig.Information.Invisible)
                        break;

                    parentNode = nodeDict[childNode.Value.Address];
                }
                // The link is set in both directions, as the parent's slot and the child's Parent.
                parentNode.Children[(int) portIdx] = currentNode;
                currentNode.Parent = parentNode;
            }
        }

        internal static void BuildTree(List<EcEniSlave> slaveList, EcToplevelSlaveNode rootNode)
        {
            // Single internal entry point for building the tree from a loaded slave list.
            BuildTreeFromLoadedConfiguration(slaveList, rootNode);
        }
    }
}
