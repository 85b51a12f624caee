/*
 * Models the physical EtherCAT slave tree, links new slaves into it and derives the order in which
 * slaves are processed in the frame and listed in the ENI. Each node wraps an EcEniSlave, and
 * every child slot index is an outgoing port index. Frame order comes from a stack-based
 * depth-first walk over (node, out port, child) tuples. FindLastCompatibleNode and its InPhysics
 * variant search that walk backwards for a free port. Append and InsertAfter link slaves through
 * those searches and then update the member count of the group head via AdjustGroupMemberCount.
 * EcToplevelSlaveNode is the root, with three fixed port slots that MakePortLayout rearranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine
{
    /// <summary>
    /// Formal EtherCAT network path definition. Every slave is linked to its parent slave via one of them. The path defines the slave order in the frame.
    /// </summary>
    internal abstract class EcSlaveNode : EcTreeNode<EcEniSlave>
    {
        #region Public Members
        /// <summary>
        /// Builds a new linked list on every access, so callers that enumerate it repeatedly pay
        /// for a full sort each time.
        /// </summary>
        public IEnumerable<EcSlaveNode> EniOrderEnumerator
        {
            get { return SortTreeInEniOrder(); }
        }
        #endregion

        #region Constructor, Destructor
        protected EcSlaveNode(EcEniSlave slave, int childCnt, EcSlaveNode parentNode)
            : base(slave, childCnt, parentNode)
        {
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// True when the slave exists and at least one of out ports 0 to 2 has non-zero physics and
        /// an empty child slot.
        /// </summary>
        public bool CanAppend()
        {
            if (Value == null)
                return false;
            for (int i = 0; i < 3; ++i)
            {
                if (IsPortConnectable(i))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lazy depth-first walk in frame order. It yields one tuple per out port with non-zero
        /// physics, including ports with no child, where Next is null. Lower port indices come
        /// first because children are pushed in reverse. The walk stops with an assertion as soon
        /// as a (node, port) pair repeats.
        /// </summary>
        public IEnumerable<PortTuple> FrameProcessingOrderEnumerator
        {
            get
            {
                List<PortTuple> list = new List<PortTuple>();
                Stack<PortTuple> stack = new Stack<PortTuple>();
                // The seed tuple has no Node, so it only expands this node's ports and is never
                // yielded.
                stack.Push(new PortTuple() { Next = this });
                while (stack.Count > 0)
                {
                    var portTuple = stack.Pop();
                    if (portTuple.Node != null)
                    {
                        // Linear search over all tuples yielded so far, so the walk costs
                        // quadratic time in the number of ports.
                        if (list.Any(t => t.Node == portTuple.Node && t.Port == portTuple.Port))
                        {//we return at overlapping tracking slaves
                            DraneZa.Logger.InternalError.ShowAssertion();
                            break;
                        }
                        list.Add(portTuple);
                        yield return portTuple;
                    }
                    if (portTuple.Next != null)
                    {
                        // Pushing from the highest index down makes port 0's branch pop, and
                        // therefore appear in the frame, before port 1's branch.
                        for (int i = portTuple.Next.Children.Count - 1; i >= 0; --i)
                        {//4 port slaves may be non-eni-conform, must ignore third port physics
                            // Unused ports, with physics 0, are not pushed, so they never appear
                            // as candidates for FindLastCompatibleNode.
                            if (portTuple.Next.Value.Port.OutPhysics[i] != 0)
                            {
                                stack.Push(new PortTuple() { Port = EcEniPortInfo.ToOutName(i), Node = portTuple.Next, Next = (EcSlaveNode)portTuple.Next.Children[i] });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as FrameProcessingOrderEnumerator, but each child slot is expanded when the
        /// node's own InPhysics is non-zero, whatever the out port's physics is. There is no
        /// duplicate check here.
        /// </summary>
        public IEnumerable<PortTuple> FrameProcessingOrderEnumeratorIfLast
        {
            get
            {
                Stack<PortTuple> stack = new Stack<PortTuple>();
                stack.Push(new PortTuple() { Next = this });
                while (stack.Count > 0)
                {
                    var portTuple = stack.Pop();
                    if (portTuple.Node != null)
                    {
                        yield return portTuple;
                    }
                    if (portTuple.Next != null)
                    {
                        for (int i = portTuple.Next.Children.Count - 1; i >= 0; --i)
                        {//4 port slaves may be non-eni-conform, must ignore third port physics
                            if (portTuple.Next.Value.Port.InPhysics != 0)
                            {
                                stack.Push(new PortTuple() { Port = EcEniPortInfo.ToOutName(i), Node = portTuple.Next, Next = (EcSlaveNode)portTuple.Next.Children[i] });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the slave that owns the last out port in frame order with matching physics and
        /// no child, and sets portIdx to that port. If no port matches, it returns null and portIdx
        /// stays -1. An optional predicate can exclude nodes.
        /// </summary>
        internal EcEniSlave FindLastCompatibleNode(EcEniPortPhysics physics, out int portIdx, Predicate<EcSlaveNode> nodeAcceptCondition = null)
        {
            portIdx = -1;
            EcSlaveNode lastSuitableNode = null;
            // Reverse materialises the whole lazy walk before searching from its end.
            foreach (PortTuple portTuple in FrameProcessingOrderEnumerator.Reverse())
            {
                EcEniSlave node = portTuple.Node.Value;
                int checkIdx = (int)EcEniPortHelper.ToIdx(portTuple.Port);
                if (nodeAcceptCondition == null || nodeAcceptCondition(portTuple.Node))
                {
                    // Both the physics and the empty slot are checked on the slave's own
                    // PhysicalTreeNode, not on the node that produced the tuple.
                    if (node.Port.OutPhysics[checkIdx] == physics && node.PhysicalTreeNode.Children[checkIdx] == null)
                    {
                        portIdx = checkIdx;
                        lastSuitableNode = portTuple.Node;
                        break;
                    }
                }
            }
            if (lastSuitableNode == null)
                return null;
            return lastSuitableNode.Value;
        }

        /// <summary>
        /// Variant of FindLastCompatibleNode that matches the candidate slave's InPhysics instead
        /// of the physics of the free out port. InsertAfter uses it when the chain has no further
        /// port B successor.
        /// </summary>
        internal EcEniSlave FindLastCompatibleNodeIfNodeIsLast(EcEniPortPhysics physics, out int portIdx, Predicate<EcSlaveNode> nodeAcceptCondition = null)
        {
            portIdx = -1;
            EcSlaveNode lastSuitableNode = null;
            foreach (PortTuple portTuple in FrameProcessingOrderEnumeratorIfLast.Reverse())
            {
                EcEniSlave node = portTuple.Node.Value;
                int checkIdx = (int)EcEniPortHelper.ToIdx(portTuple.Port);
                if (nodeAcceptCondition == null || nodeAcceptCondition(portTuple.Node))
                {
                    if (node.Port.InPhysics == physics && node.PhysicalTreeNode.Children[checkIdx] == null)
                    {
                        portIdx = checkIdx;
                        lastSuitableNode = portTuple.Node;
                        break;
                    }
                }
            }
            if (lastSuitableNode == null)
                return null;
            return lastSuitableNode.Value;
        }

        /// <summary>
        /// Counts the new slaves plus all their sub devices. For example, two slaves where one
        /// lists three SubDevices give 2 + 3 = 5.
        /// </summary>
        static uint CntNewSlaves(List<EcEniSlave> newSlaves)
        {
            uint cnt = (uint)newSlaves.Count;
            cnt = newSlaves.Where(newSlave => newSlave.SlaveConfig.Information.SubDevices != null && newSlave.SlaveConfig.Information.SubDevices.Count > 0)
                    .Aggregate(cnt, (current, newSlave) => current + (uint)newSlave.SlaveConfig.Information.SubDevices.Count);//also add the subslaves to the count
            return cnt;
        }

        /// <summary>
        /// Appends a chain of slaves: the first goes on childPort of this slave, and each following
        /// one goes on the last free compatible port inside the previous new slave's subtree. It
        /// returns false on a null list, on an empty anchor, or when a link fails. Slaves linked
        /// before the failure stay attached.
        /// </summary>
        internal bool Append(List<EcEniSlave> newSlaves, EcEniPort childPort)
        {
            if (newSlaves == null || Value == null)
                return false;

            EcEniSlave lastSlave = Value;
            // The physics of the port a slave is plugged into becomes the physics searched for in
            // that slave's subtree for the next link.
            int newSlaveslpPortIdx = (int)EcEniPortHelper.ToIdx(childPort);//child physics of next slave is childs inphysics of last slave
            foreach (EcEniSlave newSlave in newSlaves)
            {
                if (lastSlave == null)
                    return false;
                // Read before appending, so the next lookup uses the physics of the port just
                // used, not the port of the new slave.
                EcEniPortPhysics childPhysics = lastSlave.Port.OutPhysics[newSlaveslpPortIdx];
                var physicalTreeNode = lastSlave.PhysicalTreeNode;
                if (!physicalTreeNode.IsPortConnectableAndCompatible(newSlaveslpPortIdx, newSlave.Port.InPhysics))
                    return false;
                physicalTreeNode.AppendChildNode(newSlave.PhysicalTreeNode, newSlaveslpPortIdx);
                // If no free port of that physics exists, lastSlave becomes null and the next
                // iteration returns false.
                lastSlave = newSlave.PhysicalTreeNode.FindLastCompatibleNode(childPhysics, out newSlaveslpPortIdx);
            }
            // The member count adds sub devices, not just the list length.
            uint cnt = CntNewSlaves(newSlaves);
            return AdjustGroupMemberCount(Value, newSlaves[0], cnt, (int)EcEniPortHelper.ToIdx(childPort));
        }

        /// <summary>
        /// An explicit childPort is accepted as given. Otherwise the method checks that a free out
        /// port matches the new slave's InPhysics, and the root always uses slot 1.
        /// </summary>
        public bool CanAppend(EcEniSlave newSlave, EcEniPort childPort = EcEniPort.EPortUndef)
        {
            if (Value == null || newSlave == null)
                return false;
            // Same port choice as in Append, so CanAppend and Append agree on the slot.
            int portIdx = childPort != EcEniPort.EPortUndef ? (int)EcEniPortHelper.ToIdx(childPort) : GetFirstCompatiblePortIdx(newSlave.Port.InPhysics, true);
            return portIdx != -1;
        }

        /// <summary>
        /// Attaches the new slave's whole subtree on one port and grows the group by the subtree
        /// size.
        /// </summary>
        public bool Append(EcEniSlave newSlave, EcEniPort childPort = EcEniPort.EPortUndef)
        {
            if (!CanAppend(newSlave, childPort))
                return false;
            // Counted before attaching, so only nodes of the new subtree are included. For
            // example, a slave with two children already linked counts as 3.
            uint newSlaveTreeSize = (uint)newSlave.PhysicalTreeNode.PreOrderTraversalEnumerator.Count();//count how much place the new sub tree takes up
            int portIdx = childPort != EcEniPort.EPortUndef ? (int)EcEniPortHelper.ToIdx(childPort) : GetFirstCompatiblePortIdx(newSlave.Port.InPhysics, true);
            AppendChildNode(newSlave.PhysicalTreeNode, portIdx);
            return AdjustGroupMemberCount(Value, newSlave, newSlaveTreeSize, portIdx);
        }

        /// <summary>
        /// Inserts slaves one after another behind this slave on childPort, splicing each new
        /// subtree between the current slave and the node where the chain continues. When no
        /// compatible node is found for a new slave, that slave is skipped and the loop moves on.
        /// </summary>
        internal bool InsertAfter(List<EcEniSlave> newSlaves, EcEniPort childPort)
        {
            if (newSlaves == null || newSlaves.Count == 0 || Value == null)
                return false;

            EcEniSlave lastSlave = Value;
            int newSlaveSlpPortIdx = (int)EcEniPortHelper.ToIdx(childPort);
            
            foreach (EcEniSlave newSlave in newSlaves)
            {                
                // Physics of the out port on the current anchor slave that the new subtree will
                // occupy.
                EcEniPortPhysics childPhysics = lastSlave.Port.OutPhysics[newSlaveSlpPortIdx];//child physics of next slave is childs inphysics of last slave
                EcEniSlave nextCompatibleNode;
                int slpPortIdx;
                // When the anchor has a connected port B, a free out port in the new subtree is
                // looked for. On failure the anchor moves along successive port B connections, and
                // each hop is retried with that slave's out physics.
                if (lastSlave.Ports.FirstOrDefault(n => n.Name == EcEniSlave.SlavePort.PortName.EPortB && n.ConnectedSlave != null) != null)
                {
                    nextCompatibleNode = newSlave.PhysicalTreeNode.FindLastCompatibleNode(childPhysics, out slpPortIdx);
                    // lastSlave keeps any hop made here even when the search finally fails, so a
                    // later new slave starts from the moved anchor.
                    while (nextCompatibleNode == null)
                    {
                        EcEniSlave.SlavePort port = lastSlave.Ports.FirstOrDefault(n => n.Name == EcEniSlave.SlavePort.PortName.EPortB && n.ConnectedSlave != null);
                        if (port == null)
                        {
                            // At the end of the port B chain, the search falls back to matching
                            // the candidate's InPhysics.
                            nextCompatibleNode = newSlave.PhysicalTreeNode.FindLastCompatibleNodeIfNodeIsLast(childPhysics, out slpPortIdx);
                            break;
                        }
                        lastSlave = port.ConnectedSlave;
                        nextCompatibleNode = newSlave.PhysicalTreeNode.FindLastCompatibleNode(lastSlave.Port.OutPhysics[newSlaveSlpPortIdx], out slpPortIdx);
                    }                    
                }
                else
                {
                    nextCompatibleNode = newSlave.PhysicalTreeNode.FindLastCompatibleNodeIfNodeIsLast(childPhysics, out slpPortIdx);
                }
                // On success, the node found inside the new subtree becomes the next anchor and
                // its free port becomes the next insertion port.
                if (nextCompatibleNode != null)
                {
                    lastSlave.PhysicalTreeNode.InsertSubTree(newSlave.PhysicalTreeNode, nextCompatibleNode.PhysicalTreeNode, newSlaveSlpPortIdx, slpPortIdx);
                    lastSlave = nextCompatibleNode;
                    newSlaveSlpPortIdx = slpPortIdx;
                }                
            }
            uint cnt = CntNewSlaves(newSlaves);
            return AdjustGroupMemberCount(Value, newSlaves[0], cnt, (int)EcEniPortHelper.ToIdx(childPort));
        }

        /// <summary>
        /// Grows the member count stored on the head of the group that the predecessor of
        /// startSlave belongs to. Null arguments go through the assertion helper, and when it
        /// reports, the method returns false. It also returns true when nothing needs changing: no
        /// parent, no group, or a count of 0.
        /// </summary>
        public static bool AdjustGroupMemberCount(EcEniSlave currSlave, EcEniSlave startSlave, uint count, int newPortIdx)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(currSlave != null && startSlave != null))
                return false;
            // A slave without a physical parent is the root.
            if (startSlave.PhysicalTreeNode.Parent == null)
                return true;//root slave has no group
            // The head comes from the parent, because the new slave is not yet a group member
            // whose head can be asked.
            EcEniSlave groupHeadNode = startSlave.PhysicalTreeNode.Parent.Value.GetHeadOfGroup(); //link is from the predecessor slave! Group member count is there set for the head of group, not for the slave
            if (groupHeadNode == null)
                return true;//no group, go on
            
            var groupSettings = groupHeadNode.SlaveConfig.Settings.GroupSettings;
            // A head count of 0 means no active group, and nothing is changed.
            if (groupSettings.GroupMemberCnt != 0)
            {                
                if (groupSettings.HotConnectGroupSettings != null)
                {//we have hot connect
                    // Under a hot connect head, new slaves without their own hot connect settings
                    // are absorbed: their own group data is cleared and the head count grows. For
                    // example, a head count of 3 plus count 2 gives 5. New slaves that carry hot
                    // connect settings leave the count unchanged.
                    if (startSlave.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings == null)
                    {//the new slave has no hot connect group settings, the new slave is the second member
                        int i = 0;
                        // The counter predicate limits the traversal of the new subtree by count.
                        foreach (EcTreeNode<EcEniSlave> curNode in startSlave.PhysicalTreeNode.GetPreOrderTraversalEnumerator(node => i++ == count - 1))//enumerator to all new members
                        {//reset the HCGroupSettings to the usual group
                            curNode.Value.SlaveConfig.Settings.GroupSettings.GroupMemberCnt = 0;
                            curNode.Value.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings = null;
                        }
                        groupSettings.GroupMemberCnt += count;
                    }
                }
                else if (!currSlave.IsLastOfGroup())//we have no hot connect and the slave is not the last of the group
                {//increment group member count
                    // The count grows only if AppendSlave2Group accepts the new slave into the
                    // group of currSlave.
                    EcEniPhysicalSlaveNode node = startSlave.PhysicalTreeNode as EcEniPhysicalSlaveNode;
                    if (node != null && node.AppendSlave2Group(currSlave, false, newPortIdx))
                    {
                        groupSettings.GroupMemberCnt += count;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Valid port indices are 0 to 2. A port is connectable when its slot is empty and its out
        /// physics is non-zero.
        /// </summary>
        public bool IsPortConnectable(int portidx)
        {
            if (Value == null || portidx < 0 || portidx >= 3)
                return false;
            return Value.PhysicalTreeNode.Children[portidx] == null && (Value.Port.OutPhysics[portidx] != 0);
        }

        /// <summary>
        /// Like IsPortConnectable, but the out physics must equal the given physics exactly.
        /// </summary>
        internal bool IsPortConnectableAndCompatible(int portidx, EcEniPortPhysics physics)
        {
            if (Value == null || portidx < 0 || portidx >= 3)
                return false;
            return Value.PhysicalTreeNode.Children[portidx] == null && Value.Port.OutPhysics[portidx] == physics;
        }

        /// <summary>
        /// Returns the first out port whose physics equals matchPhysics, skipping occupied ports
        /// when unusedOnly is set, or -1 if none fits. The root slave always uses slot 1, because
        /// MakePortLayout puts the frame's first child there.
        /// </summary>
        internal int GetFirstCompatiblePortIdx(EcEniPortPhysics matchPhysics, bool unusedOnly)
        {
            if (Value == null)
                return -1;
            if (Value.IsRootSlave)
            {
                if (unusedOnly)
                {
                    if(Children[1] != null)
                        return -1;
                }
                return 1;
            }
            var physicsPorts = Value.Port.OutPhysics;
            // The physics is checked first, so an occupied matching port does not end the scan and
            // later matching ports are still tried.
            for (int i = 0; i < physicsPorts.Length; ++i)
            {
                if (physicsPorts[i] == matchPhysics)
                {
                    if (unusedOnly == false || Children[i] == null)
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Produces the ENI order: nodes outside hot connect groups come first in traversal order,
        /// followed by each hot connect group as a contiguous block. For example, preorder A,
        /// B(head, count 2), C, D yields A, D, B, C.
        /// </summary>
        public LinkedList<EcSlaveNode> SortTreeInEniOrder()
        {
            var unusedOverlapTrackingStack = new Stack<EcSlaveNode>();
            var newLinkedList = new LinkedList<EcSlaveNode>();
            LinkedListNode<EcSlaveNode> lastTrackedNode;
            // Walking the traversal backwards makes the stack end up with the first preorder node
            // on top.
            foreach (EcSlaveNode curNode in (Value.Device.ConfigDevice.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EAlphabeticEniOrder)
                ? PreOrderTraversalEnumeratorAlphabetic : PreOrderTraversalEnumerator).Reverse())
            {//we skip null values, this may lead to duplicate nodes at the end, should not appear in sdn context
                if (curNode != null && curNode.Value != null)
                {
                    unusedOverlapTrackingStack.Push(curNode);
                    var groupSettings = curNode.Value.SlaveConfig.Settings.GroupSettings;
                    // A hot connect head is on top of the stack, with its following preorder nodes
                    // beneath it. Popping GroupMemberCnt nodes, head included, moves the block to
                    // the list front in preorder, ahead of blocks from later heads.
                    if (groupSettings.GroupMemberCnt > 0 && groupSettings.HotConnectGroupSettings != null)
                    {//if we have overlapping tracking, we need to reverse the order of the nodes on the stack                            
                        lastTrackedNode = null;//insert the nodes on the reversed stack to the linked list
                        for (int i = 0; i < groupSettings.GroupMemberCnt; ++i)
                        {
                            lastTrackedNode = lastTrackedNode == null ? newLinkedList.AddFirst(unusedOverlapTrackingStack.Pop()) :
                                newLinkedList.AddAfter(lastTrackedNode, unusedOverlapTrackingStack.Pop());
                        }
                    }                    
                }
            }
            // The nodes left on the stack are not in any hot connect group. They are placed before
            // all group blocks, in preorder.
            lastTrackedNode = null;
            while (unusedOverlapTrackingStack.Count > 0)//insert the remaining nodes
            {
                lastTrackedNode = lastTrackedNode == null ? newLinkedList.AddFirst(unusedOverlapTrackingStack.Pop()) : 
                    newLinkedList.AddAfter(lastTrackedNode, unusedOverlapTrackingStack.Pop());
            }
            return newLinkedList;
        }
        #endregion

        #region Private/Internal Types
        /// <summary>
        /// Node is the slave whose out port Port is traversed. Next is the child reached through
        /// that port, or null if the port is free. The seed tuple carries only Next.
        /// </summary>
        public class PortTuple
        {
            public EcSlaveNode Node;
            public EcEniPort Port;
            public EcSlaveNode Next;
        }
        #endregion
    }

    /// <summary>
    /// Top level slave inside the tree which has always a fixed amount of children.
    /// </summary>
    internal class EcToplevelSlaveNode : EcSlaveNode, IDisposable
    {
        #region Constructor, Destructor
        /// <summary>
        /// The root passes -1 as childCnt and then fixes its slots to three through Init.
        /// </summary>
        public EcToplevelSlaveNode(EcEniSlave rootSlave) : base(rootSlave, -1, null)
        {
            Init();
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Resets the root to exactly three empty port slots, dropping any existing children.
        /// </summary>
        public void Init()
        {
            Children.Clear();
            Children.Add(null);
            Children.Add(null);
            Children.Add(null);
        }

        /// <summary>
        /// Sets the root node's children so that their port of origin represents their 'port order' from the aspect of the frame processing order
        /// </summary>
        public void MakePortLayout()
        {
            // The children are copied before Init clears them, so that they can be placed again
            // afterwards.
            List<EcTreeNode<EcEniSlave>> tmp = new List<EcTreeNode<EcEniSlave>>();
            tmp.AddRange(Children);
            Init();
            if (tmp.Count <= 0) return;
            var root = tmp.First().Value;
            // The swap is done when the first child's settings report a previous port, have no
            // group settings, or have a group without hot connect. Only a hot connect group
            // without a previous port keeps the plain layout.
            bool swapLastFirstChild = root.SlaveConfig.Settings.HasPreviousPort;
            if(!swapLastFirstChild)
            {
                if(root.SlaveConfig.Settings.GroupSettings != null)
                    swapLastFirstChild = root.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings == null;
                else
                    swapLastFirstChild = true;
            }
            // For example, children [X, Y, null] with the swap become [null, X, null, Y, null].
            // Without the swap they become [null, null, null, X, Y, null].
            if (swapLastFirstChild)
            {//move child to first position because it will be the first in the frame
                Children[1] = tmp.First();
                tmp.RemoveAt(0);
            }
            // The remaining children are appended after the three fixed slots, so the slot count
            // grows.
            Children.AddRange(tmp);
            // Every repositioned child gets this node as parent again. Null slots are filtered
            // out.
            foreach (EcEniPhysicalSlaveNode n in Children.Cast<EcEniPhysicalSlaveNode>().Where(node => node != null))
                n.Parent = this;// we switched the root node from one child to the other. now we have to reset the parent from child 4 to child 1, because we skipped this procedure intentially in this case
        }
        #endregion
    }
}
