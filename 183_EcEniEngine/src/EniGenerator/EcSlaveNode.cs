using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Base for nodes of the slave tree; each node holds one EcEniSlave and its out ports index its
    /// children, with index 0 to 2 as the valid range.
    /// </summary>
    internal abstract class EcSlaveNode : EcTreeNode<EcEniSlave>
    {
        /// <summary>
        /// One step of a frame walk: Port is the out port of Node through which the frame leaves
        /// towards Next.
        /// </summary>
        public class PortTuple
        {
            public EcSlaveNode Node;
            public EcEniPort Port;
            public EcSlaveNode Next;  //node in the def of the same subtree in the next level, gives the order for a PreOrder traversal
        }
        /// <summary>
        /// Evaluated anew on each access, so every read re-sorts the whole tree.
        /// </summary>
        public IEnumerable<EcSlaveNode> EniOrderEnumerator => SortTreeInEniOrder();
        protected EcSlaveNode(EcEniSlave slave, int childCnt, EcSlaveNode parentNode) : base(slave, childCnt, parentNode) { }

        /// <summary>
        /// the method checks if this can append a new node,
        /// i.e. there is a free port.
        /// </summary>
        /// <returns></returns>
        public bool CanAppend()
        {
            // A node without a slave has no port data and can never take a child.
            if (this.Value == null)
                return false;

            // Only port indices 0 to 2 are tested, matching the range that IsPortConnectable
            // accepts.
            for (var i = 0; i < 3; i++) { if (this.IsPortConnectable(i)) return true; }
            return false;
        }

        // enumerates the frames in the order they are processed 
        public IEnumerable<PortTuple> FrameProcessingOrderEnumerator // for each node reverse the order of its children so the frames are enumerated in stream direction
        {
            get
            {
                var stack = new Stack<PortTuple>();
                // The seed entry has no Node and so is never yielded; it only makes this node's
                // children get pushed.
                stack.Push(new PortTuple { Next = this });

                var list = new List<PortTuple>();
                while (stack.Count > 0)
                {
                    var t = stack.Pop();
                    if (t.Node != null)
                    {
                        // A repeated node and port pair means the tree contains a cycle; the walk
                        // reports it and stops instead of looping forever.
                        if (list.Any(e => (e.Node == t.Node && e.Port == t.Port)))
                        {
                            DraneZa.Logger.InternalError.ShowAssertion();
                            break;
                        }

                        list.Add(t);
                        yield return t;
                    }

                    if (t.Next == null)
                    {
                        continue;
                    }

                    // Children are pushed from the highest index down, so the lowest port is
                    // popped first and the frames come out in stream direction.
                    for (var i = t.Next.Children.Count - 1; i >= 0; i--) // reverse the indices for the next nodes
                    {
                        // Ports marked unused on this node are skipped, even when a child is
                        // stored there.
                        if (t.Next.Value.Port.OutPhysics[i] == EcEniPortPhysics.EUnused)
                            continue;
                        stack.Push(new PortTuple
                        {
                            Port = EcEniPortInfo.ToOutName(i),  //NOTE: we use .Port together with .Next
                            Node = t.Next,
                            Next = (EcSlaveNode)t.Next.Children[i]
                        });
                    }
                    // Clears the reference so the popped tuple is not kept alive while the
                    // iterator is suspended.
                    t = null;
                }
            }
        }

        /// <summary>
        /// the difference between FrameProcessingOrderEnumerator and FrameProcessingOrderEnumeratorIfLast is:
        /// If some child (not in the rightmost branch of the graph) cannot take another slave this doesn't matter if it is not the last slave,
        /// because only the last slave can be connected to a free port.
        /// </summary>
        public IEnumerable<PortTuple> FrameProcessingOrderEnumeratorIfLast // for each node reverse the order of its children so the frames are enumerated in stream direction
        {
            get
            {
                var stack = new Stack<PortTuple>();
                stack.Push(new PortTuple { Next = this });

                while (stack.Count > 0)
                {
                    var t = stack.Pop();
                    if (t.Node != null) yield return t;

                    if (t.Next == null)
                    {
                        continue;
                    }

                    for (var i = t.Next.Children.Count - 1; i >= 0; i--) // reverse the indices for the next nodes
                    {
                        // Unlike the plain walk, this one checks only the node's input physics, so
                        // every out port of a node with a used input is visited, whatever that
                        // port's own physics is.
                        if (t.Next.Value.Port.InPhysics == EcEniPortPhysics.EUnused)
                            continue;
                        stack.Push(new PortTuple
                        {
                            Port = EcEniPortInfo.ToOutName(i),  //NOTE: we use .Port together with .Next
                            Node = t.Next,
                            Next = (EcSlaveNode)t.Next.Children[i]
                        });
                    }
                    t = null;
                }
            }
        }

        /// <summary>
        /// find the last compatible port: goes up the hierarchie as many levels as necessary
        /// the method is based on FrameProcessingOrderEnumerator and the ports of several slaves and not limited to one node.
        /// Another important point is that it returns the last slave also if there is no free port anymore, since new slaves
        /// could be connected at this last slave link
        /// </summary>
        /// <param name="physics"></param>
        /// <param name="nodeAcceptCondition"></param>
        /// <returns></returns>
        internal EcEniSlave FindLastCompatibleNode(EcEniPortPhysics physics, out int portIdx, Predicate<EcSlaveNode> nodeAcceptCondition = null)
        {
            // Stays -1 and the method returns null when no visited port both accepts the physics
            // and is still free.
            portIdx = -1;
            EcSlaveNode lastNode = null;
            // The walk is reversed so that the first match is the port latest in frame order,
            // which is where a further slave attaches.
            foreach (PortTuple t in FrameProcessingOrderEnumerator.Reverse())
            {
                var node = t.Node.Value;
                var p = (int)EcEniPortHelper.ToIdx(t.Port);
                if ((nodeAcceptCondition != null && !nodeAcceptCondition(t.Node)))
                {
                    continue;
                }
                // A port qualifies only if its physics matches exactly and nothing is connected to
                // it yet.
                if (node.Port.OutPhysics[p] != physics || node.PhysicalTreeNode.Children[p] != null)
                    continue;

                portIdx = p;
                lastNode = t.Node;
                break;
            }
            if (lastNode == null)
                return null;
            return lastNode.Value;
        }
        /// <summary>
        /// find the last compatible port: goes up the hierarchie as many levels as necessary
        /// the method is based on FrameProcessingOrderEnumerator and the ports of several slaves and not limited to one node.
        /// Another important point is that it returns the last slave also if there is no free port anymore, since new slaves
        /// could be connected at this last slave link
        /// </summary>
        /// <param name="physics"></param>
        /// <param name="nodeAcceptCondition"></param>
        /// <returns></returns>
        internal EcEniSlave FindLastCompatibleNodeIfNodeIsLast(EcEniPortPhysics physics, out int portIdx, Predicate<EcSlaveNode> nodeAcceptCondition = null)
        {
            portIdx = -1;
            EcSlaveNode lastNode = null;
            foreach (PortTuple t in FrameProcessingOrderEnumeratorIfLast.Reverse())
            {
                var node = t.Node.Value;
                var p = (int)EcEniPortHelper.ToIdx(t.Port);
                if ((nodeAcceptCondition != null && !nodeAcceptCondition(t.Node)))
                {
                    continue;
                }
                // Here the node's input physics is compared, not the port's own out physics,
                // following the IfLast walk.
                if (node.Port.InPhysics != physics || node.PhysicalTreeNode.Children[p] != null)
                    continue;

                portIdx = p;
                lastNode = t.Node;
                break;
            }
            if (lastNode == null)
                return null;
            return lastNode.Value;
        }

        /// <summary>
        /// Counts each slave plus its subdevices; for example, two slaves, one of them with three
        /// subdevices, give 5.
        /// </summary>
        private static uint CntNewSlaves(List<EcEniSlave> newSlaves)
        {
            var cnt = (uint)newSlaves.Count;
            // add the count of the subdevices
            cnt = newSlaves.Where(newSlave => newSlave.SlaveConfig.Information.SubDevices != null && newSlave.SlaveConfig.Information.SubDevices.Count > 0)
                .Aggregate(cnt, (current, newSlave) => current + (uint)newSlave.SlaveConfig.Information.SubDevices.Count);
            return cnt;
        }
        internal bool Append(List<EcEniSlave> newSlaves, EcEniPort childPort)
        {
            if (newSlaves == null || Value == null)
                return false;

            var currNode = Value;

            var portIdx = (int)EcEniPortHelper.ToIdx(childPort);
            foreach (var newSlave in newSlaves)
            {
                // The physics is read from the port the current slave is about to use, before that
                // port gets connected.
                if (currNode == null || portIdx < 0)
                {
                    return false;
                }
                var inputPhys = currNode.Port.OutPhysics[portIdx];
                var tmpTreeNode = currNode.PhysicalTreeNode;
                if (!tmpTreeNode.IsPortConnectableAndCompatible(portIdx, newSlave.Port.InPhysics))
                {
                    return false;
                }
                tmpTreeNode.AppendChildNode(newSlave.PhysicalTreeNode, portIdx);
                // Each later slave in the list goes to the last compatible free port inside the
                // subtree just added, so the list is chained in frame order.
                currNode = newSlave.PhysicalTreeNode.FindLastCompatibleNode(inputPhys, out portIdx);
            }
            var cnt = CntNewSlaves(newSlaves);
            // Group counts are adjusted once for the whole list, starting from its first slave;
            // newSlaves[0] throws on an empty list.
            return AdjustGroupMemberCount(this.Value, newSlaves[0], cnt, (int)EcEniPortHelper.ToIdx(childPort));
        }
        /// <summary>
        /// query for a node, the method findex a port of at a child node that is not used
        /// </summary>
        /// <returns></returns>
        public bool CanAppend(EcEniSlave newSlave, EcEniPort childPort = EcEniPort.EPortUndef)
        {
            if (this.Value == null || newSlave == null)
                return false;

            // When no port is given, only a free port with matching physics counts; a given port
            // is accepted without checking whether it is free.
            var portIdx = childPort != EcEniPort.EPortUndef ? (int)EcEniPortHelper.ToIdx(childPort) : this.GetFirstCompatiblePortIdx(newSlave.Port.InPhysics, true);
            return portIdx != -1;
        }
        // by default the method append the node at the first free port
        public bool Append(EcEniSlave newSlave, EcEniPort childPort = EcEniPort.EPortUndef)
        {
            if (!CanAppend(newSlave, childPort))
                return false;

            // Counts the whole subtree that comes with the new slave, not just the slave itself.
            var cnt = (uint)newSlave.PhysicalTreeNode.PreOrderTraversalEnumerator.Count();
            var portIdx = childPort != EcEniPort.EPortUndef ? (int)EcEniPortHelper.ToIdx(childPort) : this.GetFirstCompatiblePortIdx(newSlave.Port.InPhysics, true);
            AppendChildNode(newSlave.PhysicalTreeNode, portIdx);
            return AdjustGroupMemberCount(this.Value, newSlave, cnt, portIdx);
        }

        #region Insert
        // Add new node to a subtree with root this.Value.
        // The node is inserted at first position in port childPort.
        internal bool InsertAfter(List<EcEniSlave> newSlaves, EcEniPort childPort)
        {
            if (newSlaves == null || newSlaves.Count == 0 || Value == null)
                return false;

            var currNode = Value;
            var portIdx = (int)EcEniPortHelper.ToIdx(childPort);
            foreach (var newSlave in newSlaves)
            {
                var inputPhys = currNode.Port.OutPhysics[portIdx];
                int lastPortIdx;
                EcEniSlave lastNode;
                // A connected EPortB marks a follower that continues the line after the current
                // slave.
                var nextPort = currNode.Ports.FirstOrDefault(n => n.Name == EcEniSlave.SlavePort.PortName.EPortB && n.ConnectedSlave != null);
                if (nextPort != null) // Follower port exists
                {
                    // Find last compatiple with follower line
                    lastNode = newSlave.PhysicalTreeNode.FindLastCompatibleNode(inputPhys, out lastPortIdx);
                    // While no port in the new subtree fits, the search moves down the follower
                    // line one slave at a time.
                    while (lastNode == null) // No compatible node found in follower port branch
                    {
                        var newNext = currNode.Ports.FirstOrDefault(n => n.Name == EcEniSlave.SlavePort.PortName.EPortB && n.ConnectedSlave != null);
                        if (newNext == null)  // All nodes in follower port branch checked do compatiple node found. Insert new node before follower port node
                        {
                            // Find last compatible node if node is last in branch
                            lastNode = newSlave.PhysicalTreeNode.FindLastCompatibleNodeIfNodeIsLast(inputPhys, out lastPortIdx);
                            break;
                        }
                        currNode = newNext.ConnectedSlave;
                        // The physics of portIdx on the follower is used, because after moving,
                        // currNode is the follower.
                        lastNode = newSlave.PhysicalTreeNode.FindLastCompatibleNode(currNode.Port.OutPhysics[portIdx], out lastPortIdx);
                    }
                }
                else
                {
                    lastNode = newSlave.PhysicalTreeNode.FindLastCompatibleNodeIfNodeIsLast(inputPhys, out lastPortIdx);
                }
                // A slave with no matching port anywhere is skipped and left out of the tree, yet
                // it is still counted below.
                if (lastNode != null)
                {
                    currNode.PhysicalTreeNode.InsertSubTree(newSlave.PhysicalTreeNode, lastNode.PhysicalTreeNode, portIdx, lastPortIdx);
                    currNode = lastNode;
                    portIdx = lastPortIdx;
                }
            }

            var cnt = CntNewSlaves(newSlaves);
            return AdjustGroupMemberCount(this.Value, newSlaves[0], cnt, (int)EcEniPortHelper.ToIdx(childPort));
        }
        #endregion

        /// <summary>
        /// Calculates the node enumeration in ENI order to be compatible with the ENI and with the group_MemberCount attributes
        /// The values in the ENI are inconsistent, use the "Line-End-Check" method to detect new slaves.
        /// </summary>
        public LinkedList<EcSlaveNode> SortTreeInEniOrder()
        {
            var stack = new Stack<EcSlaveNode>();
            var rslt = new LinkedList<EcSlaveNode>();
            var currentInserter = default(LinkedListNode<EcSlaveNode>);
            // With the alphabetic layout setting on, sibling subtrees are ordered alphabetically
            // before the reverse walk.
            var traverser = Value.Device.ConfigDevice.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EAlphabeticEniOrder)
                ? PreOrderTraversalEnumeratorAlphabetic.Reverse()
                : PreOrderTraversalEnumerator.Reverse();
            foreach (EcSlaveNode node in traverser)
            {
                if (node == null || node.Value == null)
                {
                    continue;
                }

                // The walk runs backwards, so each group head is reached after all its members;
                // those members are at the top of the stack at that point.
                stack.Push(node);
                // a stack is LIFO, reversing the order again due to stack push -> GetToplevelSlaveInEniOrder
                var settings = node.Value.SlaveConfig.Settings.GroupSettings;
                if (settings.GroupMemberCnt <= 0 || settings.HotConnectGroupSettings == null)
                {
                    continue;
                }

                currentInserter = null;
                // The head's GroupMemberCnt entries are popped off the stack and placed in order
                // at the front of the result, so each group stays together ahead of the groups
                // placed before it.
                for (var i = 0u; i < settings.GroupMemberCnt; i++)
                {
                    Debug.Assert(stack.Count > 0);
                    currentInserter = currentInserter == null ? rslt.AddFirst(stack.Pop()) : rslt.AddAfter(currentInserter, stack.Pop());
                }
            }

            // add the alone nodes
            currentInserter = null;
            // Nodes that belong to no hot-connect group stay on the stack and are put at the very
            // front, in pre-order.
            while (stack.Count > 0)
            {
                currentInserter = currentInserter == null ? rslt.AddFirst(stack.Pop()) : rslt.AddAfter(currentInserter, stack.Pop());
            }
            return rslt;
        }

        /// <summary>
        /// Adjusts count of member devices in a subtree that starts eather at parent of newSlave or at an EcSlaveTreeHead.
        /// </summary>
        /// <param name="currSlave">Slave at which the new devices were added</param>
        /// <param name="startSlave">Newly added slave</param>
        /// <param name="count">Number of newly added devices (Slaves + SubDevices)</param>
        /// <param name="newPortIdx">Port number of parent if newSlave is applied at port newPortIdx (-1 if undefined)</param>
        ///
        public static bool AdjustGroupMemberCount(EcEniSlave currSlave, EcEniSlave startSlave, uint count, int newPortIdx)
        {
            // Asserts as long as the EcEniSlave.Parent is not removed
            if (DraneZa.Logger.InternalError.AssertArgument(currSlave != null && startSlave != null)) return false;
            // Only slaves that have a parent can belong to a group, so a new root needs no
            // adjustment.
            var parent = startSlave.PhysicalTreeNode.Parent;
            if (parent == null)
            {
                return true;
            }

            var parentHeadValue = parent.Value.GetHeadOfGroup();
            if (parentHeadValue == null)
            {
                return true;
            }

            var settings = parentHeadValue.SlaveConfig.Settings.GroupSettings;
            // A group head whose member count is zero does not track members, so nothing changes.
            if (settings.GroupMemberCnt == 0)
            {
                return true;
            }

            // case 1: was a line interruption
            if (settings.HotConnectGroupSettings != null)
            {
                var appendedGrpSettings = startSlave.SlaveConfig.Settings.GroupSettings;
                // The new subtree had no group of its own, so its members are folded into the
                // parent's group and the group grows by count.
                if (appendedGrpSettings.HotConnectGroupSettings == null) // => currSlave is the parent of a new collision branch
                {
                    // set each member of the old collision branch to "HotConnectGroupSetting.GroupMemberCount" (ie. relative count, implicit mode) 
                    var i = 0;
                    // The predicate becomes true when i reaches count minus 1, which limits the
                    // walk to the count newly added devices.
                    var collisionBranch = startSlave.PhysicalTreeNode.GetPreOrderTraversalEnumerator(curNode => i++ == count - 1u);
                    foreach (var tmpNode in collisionBranch)
                    {
                        tmpNode.Value.SlaveConfig.Settings.GroupSettings.GroupMemberCnt = 0;
                        tmpNode.Value.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings = null;
                    }
                    settings.GroupMemberCnt += count;
                }
            }

            // if the currSlave is the last of a collision line, than its member count, groupsetting etc. has already been initialized
            else if (!currSlave.IsLastOfGroup())
            {
                // The count grows only when a physical node could be added to the group.
                var physSlvNode = startSlave.PhysicalTreeNode as EcEniPhysicalSlaveNode;
                {
                    if (physSlvNode != null)
                        if (physSlvNode.AppendSlave2Group(currSlave, false, newPortIdx))
                            settings.GroupMemberCnt += count;
                }
            }

            return true;
        }
        public bool IsPortConnectable(int portidx)
        {
            if (Value == null)
                return false;

            // Only port indices 0 to 2 exist.
            if (portidx < 0 || portidx >= 3)
                return false;

            return Value.PhysicalTreeNode.Children[portidx] == null && Value.Port.OutPhysics[portidx] != EcEniPortPhysics.EUnused;
        }
        internal bool IsPortConnectableAndCompatible(int portidx, EcEniPortPhysics physics)
        {
            if (Value == null)
                return false;

            if (portidx < 0 || portidx >= 3)
                return false;

            return Value.PhysicalTreeNode.Children[portidx] == null && Value.Port.OutPhysics[portidx] == physics;
        }
        internal int GetFirstCompatiblePortIdx(EcEniPortPhysics matchPhysics, bool unusedOnly)
        {
            if (Value == null)
                return -1;

            // A root slave links only through port 1; unusedOnly returns -1 when that port is
            // taken, and physics is not checked.
            if (this.Value.IsRootSlave)
            {
                return unusedOnly
                    ? this.Children[1] == null ? 1 : -1
                    : 1;
            }
            var outPhysics = Value.Port.OutPhysics;
            for (var i = 0; i < outPhysics.Length; i++)
            {
                // The first port with matching physics wins; with unusedOnly, any port that
                // already has a child is passed over.
                if (outPhysics[i] != matchPhysics || unusedOnly && this.Children[i] != null)
                    continue;
                return i;
            }
            return -1;
        }
    }
}
