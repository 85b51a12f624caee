namespace EcEniEngine
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using DraneZa;

  /// <summary>
  /// Physical topology node for a slave. It always has NumberOfOutPorts child slots, indexed by out
  /// port (B, C, D), and a slot stays null when nothing is linked to that port.
  /// </summary>
  internal class EcEniPhysicalSlaveNode : EcSlaveNode, IDisposable // [2016-11-15] <RQ.02.01.35>
  {
    #region Public methods

    public EcEniPhysicalSlaveNode(EcEniSlave slave, EcSlaveNode parentNode)
      : base(slave, EcEniPortInfo.NumberOfOutPorts, parentNode)
    {
    }

    /// <summary>
    /// Only drops links held by this node. The former children and parent keep their own references
    /// to it.
    /// </summary>
    public void Dispose() // [2016-10-10] <RQ.02.01.35> Releases the links of uninitialized EcEniPhysicalSlaveNodes.
    {
      for (int i = 0; i < Children.Count; i++)
      {
        if (Children[i] != null)
          Children[i] = null;
      }

      Parent  = null;
      Value   = null;
    } // Dispose()

    // [2020-02-26] Inserts Hot Connect 'before' a selected slave (position 1 so it is not moved at last position) and inserts the complete slave configuration.
    // By inheritance rule 1, this means 'into' the the port of the selected node but the new node is placed after the existing node.
    public bool InsertBefore(EcEniSlave insertTopSlave)
    {
      if (!CanInsertBefore(insertTopSlave))
        return false;

      var parentPortIdx = GetMyParentLinkIdx();
      if ((parentPortIdx < 0) || (parentPortIdx >= EcEniPortInfo.NumberOfOutPorts))
        return false;

      // [2016-10-12] See method description. Only insert HotConnect. Otherwise the selected HotConnect becomes last of downstream bus.
      // Therefore search in the inserted tree for the last physical compatible node and choose the first as insert position.
      // According to inheritance a level deeper in the port as a node of the old tree.

      int topSlaveInsertPortIdx;   // Returns undefined initialized values
      // Searches the inserted subtree for its last node that can take this node's input physics.
      // topSlaveInsertPortIdx holds a usable port only when a node is returned.
      EcEniSlave lastInsertNode = insertTopSlave.PhysicalTreeNode.FindLastCompatibleNode(Value.Port.InPhysics, out topSlaveInsertPortIdx);
      if (lastInsertNode == null)
        return false;

      // Count is taken before the subtree is linked in, so it covers only the inserted nodes.
      var count = (uint)insertTopSlave.PhysicalTreeNode.PreOrderTraversalEnumerator.Count();

      InsertSubTreeAfterParent(insertTopSlave.PhysicalTreeNode, lastInsertNode.PhysicalTreeNode, topSlaveInsertPortIdx);
            
      // Adds the inserted node count to the group of Value. For example, inserting a head with two
      // children adds 3.
      return EcSlaveNode.AdjustGroupMemberCount(Value, insertTopSlave, count, topSlaveInsertPortIdx);
    } // InsertBefore()

    public void MoveHcGroupToEnd(bool detachHcNode)
    {
      if (Value == null)
        return;
      var myTree = Root();

      // Cut reduces the head's member count by the number of cut nodes. The saved count is written
      // back so the detached group keeps its full size.
      if (detachHcNode) // Detach HC-Bus only (PreviousPort is reset)
      {
        EcConfigSlaveSettings curSetting = Value.SlaveConfig.Settings;
        curSetting.HasPreviousPort = false;

        var count = curSetting.GroupSettings.GroupMemberCnt;
        // Cut detached HC which are part of bus or group
        Cut(curSetting.GroupSettings.GroupMemberCnt);
        curSetting.GroupSettings.GroupMemberCnt = count;

        // A detached group hangs directly under the root with no previous port.
        Parent = myTree;
        myTree.Children.Add(this);
      }
      else
      {
        var curHead = Value.GetHeadOfGroup();
        if (curHead == null)
          return;
        if (curHead.PhysicalTreeNode is EcEniPhysicalSlaveNode == false)
          return;
        var count = PreOrderTraversalEnumerator.Count();
        // Removes this node and its subtree from the head's count. For example, a head count of 5
        // with a 2-node subtree gives 3. If the result is zero or less, the head count is left as
        // it is.
        var subcount = (int)curHead.SlaveConfig.Settings.GroupSettings.GroupMemberCnt - count;
        if (subcount > 0)
          curHead.SlaveConfig.Settings.GroupSettings.GroupMemberCnt = (uint)subcount;
      }
    }

    public bool RemoveHcGroup(bool tryOnly)
    {
      if (Value == null)
        return false;

      EcTreeNode<EcEniSlave> topNode = Root();

      // Nodes that are not detached need no re-attachment, so this counts as success.
      if (IsDetachedHcNode() == false) // Only works for detached HC-Nodes
        return true;

      // HotConnect-Node (old configurations) or Slave without head of bus:
      int parentPortIdx;
      bool useMasterRoot;
            
      EcEniSlave lastBusNode;
      // First search for a node that is not part of a HotConnect group.
      EcEniSlave lastHotConnNode = FindLastCompatibleBusNode(out parentPortIdx,
                                                             out useMasterRoot,
                                                             Value.Port.InPhysics,
                                                             curNode =>
                                                             {
                                                               // A node is accepted when it belongs to no group, or
                                                               // to a group without hot-connect settings.
                                                               var curHead = curNode.Value.GetHeadOfGroup();
                                                               return (curHead == null)
                                                                        ||(curHead.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings == null);
                                                             });
      if (lastHotConnNode != null)
      	lastBusNode = lastHotConnNode;
      else
      {
        // If there is no non-hot-connect candidate, the last compatible bus node of any kind is
        // used.
        lastBusNode = FindLastCompatibleBusNode(out parentPortIdx, out useMasterRoot,	Value.Port.InPhysics);
      }

      if (tryOnly)
        return (lastBusNode != null);

      if (lastBusNode != null)
      {
        EcConfigSlaveSettings settings = Value.SlaveConfig.Settings;
        // When attached to the master root there is no previous port to record.
        settings.HasPreviousPort = !useMasterRoot;

        // Restore port information, if that information was removed before.
        if (settings.HasPreviousPort && (settings.PreviousPort.PhysAddr != lastBusNode.SlaveConfig.Settings.PhysAddr))
        {
          settings.PreviousPort.PhysAddr = lastBusNode.SlaveConfig.Settings.PhysAddr;
          // The port index maps B, C and D to the configured port numbers. Any other index leaves
          // the stored port unchanged.
          switch ((EcEniPortIdx)parentPortIdx)
          {
            case EcEniPortIdx.EPortBIdx:
              settings.PreviousPort.Port = EcPortNumber.EPortB;
              break;
            case EcEniPortIdx.EPortCIdx:
              settings.PreviousPort.Port = EcPortNumber.EPortC;
              break;
            case EcEniPortIdx.EPortDIdx:
              settings.PreviousPort.Port = EcPortNumber.EPortD;
              break;
            default:
              break;
          }
        }
        
        // When the attachment point is the root itself, the node is first taken out of the root
        // list before it is appended again.
        if (useMasterRoot)
          topNode.Children.Remove(this);

        lastBusNode.PhysicalTreeNode.AppendChildNode(this, parentPortIdx);
      }
      else
      // [Bug 21] Otherwise the Fast Hot Connect Setup sequence does not work, when a block is configured directly after a backplane node.
      // Because no cycles are produced during this sequence.
      {
        return false;
      }

      // In every other case the node moves off the root list after it has been appended under its
      // bus node.
      if (useMasterRoot == false)
        topNode.Children.Remove(this);
      return true;
    } // RemoveHcGroup()

    public bool IsCopyEbusAllowed()
    {
      // The assert returns true when the condition fails, so this branch handles a missing Value.
      if (Logger.InternalError.Assert(Value != null))
      {
        return false;
      }

      return (Value.SlaveConfig.Settings.GroupSettings.GroupMemberCnt == 0) || ( Value.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings == null );
    }

    public EcEniSlave Copy(EcSlaveNode lastNode)
    {
      return Copy(curNode => curNode == lastNode);
    }

    public EcEniSlave Copy(Predicate<EcTreeNode<EcEniSlave>> nodeCancelCondition = null)
    {
      if (Value == null)
      {
        return null;
      }
      // CopyTree copies each visited node through its slave's Copy and stops at the first node for
      // which the cancel condition holds.
      return CopyTree(node => node.Value.Copy().PhysicalTreeNode, nodeCancelCondition).Value;
    }

    /// <summary>
    /// Creates a copy of a slave node and all of its children recursively.
    /// Unlike Copy, there's no opportunity to end the copy process at a specific node, because all 
    /// children are copied by design.
    /// </summary>
    /// <returns>Copied slave node including all of its children.</returns>
    public EcEniSlave CopyWithSubTree()
    {
      if (Value == null)
      {
        return null;
      }

      return CopyTree(node => node.Value.Copy().PhysicalTreeNode, null).Value;
    }

    public EcEniSlave Cut(Predicate<EcSlaveNode> nodeCancelCondition)
    {
      if (Value == null)
      {
        return null;
      }

      EcSlaveNode lastNode = null;
      int count = 0;
      // The node itself is counted but never tested against the condition.
      foreach (EcSlaveNode curNode in PreOrderTraversalEnumerator) // The first node is the node itself and is always cut.
      {
        if (count++ > 0)
        {
          if (nodeCancelCondition(curNode) == true)
          {
            lastNode = curNode;
            break;
          }
        }
      }

      if (lastNode != null)
      {
        // When cutting stops early, the stop node is relinked to this node's parent and is not
        // counted as removed.
        LinkParentNode(lastNode);
        count--;
      }
      else
        RemoveNode();

      // count is the number of nodes removed. For example, with 3 nodes visited and the stop node
      // excluded, 2 nodes are removed.
      AdjustGroupMemberCountAfterRemove(Value, (uint)count); // [2016-11-15] <RQ.02.01.35> Inserted here.

      return Value;
    } // Cut

    private static void AdjustGroupMemberCountAfterRemove(EcEniSlave startSlave, uint count)
    {
      if (Logger.InternalError.AssertArgument(startSlave != null) == true)
        return; // [2016-11-16] <RQ.02.01.35> Exit this function somehow if there is no reasonable start slave.

      EcEniSlave head = startSlave.GetHeadOfGroup();
      if (head == null)
        return;

      var headSettingsGroup = head.SlaveConfig.Settings.GroupSettings;

      // A remove that would drive the count below zero is ignored instead of wrapping around the
      // unsigned value.
      if ((headSettingsGroup.GroupMemberCnt != 0) && (count <= headSettingsGroup.GroupMemberCnt))
        headSettingsGroup.GroupMemberCnt -= count; // [2016-11-15] <RQ.02.01.35> This now works also for removing an HC head.
    }

    public EcEniSlave CutUntilCompatible()
    {
      // Cuts this node plus the following nodes, up to the next node with the same input physics,
      // which is kept.
      return Cut(curNode => curNode.Value.Port.InPhysics == Value.Port.InPhysics);
    } // CutUntilCompatible

    public EcEniSlave CutUntilCompatibleOwnChild()
    {
      return Cut(curNode => (curNode.Value.Port.InPhysics == Value.Port.InPhysics) && (curNode.Parent == this));
    }

    public EcEniSlave Cut(uint nodeCnt)
    {
      if (nodeCnt == 0)
        return null;
      
      int nodeIdx = 0;
      // The predicate is tested from the second node onward. It fires on the (nodeCnt-1)th tested
      // node, which stays linked, so nodeCnt-1 nodes are removed. When nodeCnt is 1, no node is
      // matched and the whole subtree goes.
      return Cut(pNode =>
        {
          if (nodeIdx++ == nodeCnt - 1)
          {
            return true;
      }
          else
          {
            return false;
          }
      } );
    } // Cut

    public EcEniSlave Cut()
    {
      // A condition that never matches cuts the whole subtree.
      return Cut(curNode => false);
    } // Cut

    // Select candidates for the Cut mechanism.
    // Returns solely physical compatible child nodes.
    public IEnumerable<EcSlaveNode> SelectToBeRemoved()
    {
    return GetPreOrderTraversalEnumerator(
    	curNode => (curNode.Value.Port.InPhysics == Value.Port.InPhysics) && (curNode.Parent == this),
    	null).Cast<EcSlaveNode>();
    }

    public IEnumerable<EcSlaveNode> SelectEbusChildren()
    {
        return GetPreOrderTraversalEnumerator(
      		curNode => (curNode.Value.Port.InPhysics != EcEniPortPhysics.EEbus) && (curNode.Parent == this),
      		null).Cast<EcSlaveNode>();
    }

    public IEnumerable<EcSlaveNode> SelectUntilNextGroup()
    {
      return GetPreOrderTraversalEnumerator(
      	curNode => curNode.Value.SlaveConfig.Settings.GroupSettings.GroupMemberCnt != 0,
        curNode => curNode.Value.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings == null).Cast<EcSlaveNode>();
    } // SelectUntilNextGroup

    public bool IsHcGroupAllowed(bool editGrp = false)
    {
      var ecEniSlave = Value;
      // Walks bottom-up. A node's member count must absorb the slaves counted below it exactly, or
      // it must be smaller than that number.
      var topSlaveStates = Enumerable.Reverse(PreOrderTraversalEnumerator); // No lazy evaluation return complete tree.

      bool wasHc = false;
      int slaveCnt = 0;
      // Start counting with the bottom slave
      foreach (var cur in topSlaveStates)
      {
        if (cur != null)
        {
          if (cur.Value != null)
          {
            // No slave may follow, in the upward walk, a group head that has no hot-connect
            // settings.
            if (wasHc)
            {
              return false;
            }
            else
            {
              if (editGrp && ecEniSlave.GetHeadOfGroup() != null)
              {
                if (cur.Value.GetHeadOfGroup() == null)
                {
                  return false; //Group parent node to upper slave
                }
              }

              slaveCnt++;

              EcConfigSlaveGroupSettings c = cur.Value.SlaveConfig.Settings.GroupSettings;

              if (c.GroupMemberCnt > 0)
              {
                if (c.GroupMemberCnt == slaveCnt)
                {
                  slaveCnt = 0;
                }
                else
                {
                  if (c.GroupMemberCnt < slaveCnt)
                  {
                    slaveCnt = slaveCnt - (int)c.GroupMemberCnt;
                  }
                  else
                  {
                    // A group claims more members than there are slaves below it.
                    return false;
                  }
                }

                if (c.HotConnectGroupSettings == null)
                {
                  wasHc = true;
                }
              }
            }
          }
        }
      }

      return true;
    } // IsHcGroupAllowed

    public bool IsHcRemovalAllowed()
    {
      EcSlaveNode pNode = this;

      // Removal is refused if any ancestor heads a hot-connect group.
      while (pNode.Parent != null)
      {
        pNode = (EcSlaveNode)pNode.Parent;
        var c = pNode.Value.SlaveConfig.Settings.GroupSettings;

        if (c.GroupMemberCnt > 0)
        {
          if (c.HotConnectGroupSettings != null)
          {
            return false;
          }
        }
      }

      return true;
    } // IsHcRemovalAllowed


    // Checks if the current HotConnect slave is a detached HC-Node.
    // A node is detached if it has no previous port and is not the first node of the main bus of the root.
    public bool IsDetachedHcNode()
    {
      EcTreeNode<EcEniSlave> topNode = Root();

      if (Logger.InternalError.Assert(Value != null) == true)
        return false; // [2016-10-10] If there is no value, there should be no node (anymore).

      // Slot 1 of the root is treated as the first node of the main bus.
      var mainAxleEbusNodes = (EcEniPhysicalSlaveNode)topNode.Children[1];

      return !Value.SlaveConfig.Settings.HasPreviousPort
             && (this != mainAxleEbusNodes); // [2016-10-10] Added: Valid for whole tree only "0.0" possible.
    } // IsDetachedHcNode

    // Calculates node amount until group head or index is 0
    public int CountNodesUntilGroupHead(EcEniPhysicalSlaveNode startNode)
    {
      int inc = 0;
      bool startFound = false;

      foreach (var cur in System.Linq.Enumerable.Reverse(PreOrderTraversalEnumerator))
      {
        if (startFound)
        {
          inc++;

          EcConfigSlaveGroupSettings curGrp = cur.Value.SlaveConfig.Settings.GroupSettings;
          if (curGrp.GroupMemberCnt > 0)
          {
            // If the first group head found above the start node is too small to reach it, 0 is
            // returned.
            return ((curGrp.GroupMemberCnt >= inc) ? inc : 0);
          }
        }

        if (cur == startNode)
        {
          startFound = true;
        }
      }

      return 0;
    } // CountNodesUntilGroupHead

    public bool AppendSlave2Group(EcEniSlave parentSlave, bool isHotConnect, int newPortIdx)
    {
      if (Logger.InternalError.AssertArgument(parentSlave != null,
                                              "AppendSlave2Group: parentSlave is null") == true)
        return false;

      bool canAppend = true;
      EcEniSlave groupSlave = parentSlave.GetHeadOfGroup();

      // Outside hot connect, every occupied later port of the parent must belong to the same
      // group.
      if ((isHotConnect == false) && (newPortIdx < EcEniPortInfo.NumberOfOutPorts - 1))
      {
        for (int portIdx = newPortIdx + 1; portIdx < EcEniPortInfo.NumberOfOutPorts; portIdx++)
        {
          EcTreeNode<EcEniSlave> portChild = parentSlave.PhysicalTreeNode.Children[portIdx];
          if (portChild != null)
          {
            var grpSlave = portChild.Value.GetHeadOfGroup();
            if ((grpSlave == null) || (grpSlave != groupSlave))
            {
              canAppend = false;
              break;
            }
          }
        }
      }
      else
        canAppend = groupSlave.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings != null;

      return canAppend;
    } // AppendSlave2Group

    private void ProcessGroupChanges(EcEniSlave parNewParentSlave, int newPortIdx)
    {
      // count stays 0 unless the old group was adjusted, and is then reused for the new group.
      int count = 0;
      // [2016-09-17] Split every count modification into a remove and an add count step.
      // This ensures that two modifications to the same slave one after the other have no effect at the time
      // because the remove (decrement) can be applied directly on the first attempt and the add (increment) can be postponed
      // until the second has been modified. If the second was disconnected again, the value is already correct.
      EcEniSlave oldHeadSlave = Value.GetHeadOfGroup();

      if ((oldHeadSlave != null) &&
        (oldHeadSlave.PhysicalTreeNode != this) &&
        (oldHeadSlave.PhysicalTreeNode is EcEniPhysicalSlaveNode))
      {
        count = PreOrderTraversalEnumerator.Count();
          int oldGrpCount = (int)oldHeadSlave.SlaveConfig.Settings.GroupSettings.GroupMemberCnt - count;

        if (oldGrpCount > 0)
          oldHeadSlave.SlaveConfig.Settings.GroupSettings.GroupMemberCnt = (uint)oldGrpCount;
      }

      EcEniSlave newHeadSlave = parNewParentSlave.GetHeadOfGroup();

      if (newHeadSlave == null)
      {
        if ((oldHeadSlave != null) && (oldHeadSlave.PhysicalTreeNode != this))
        {
          // Leaving a group for a place with no group clears any member count this node carried.
          Value.SlaveConfig.Settings.GroupSettings.GroupMemberCnt = 0;
        }
      }
      else
      {
        var isHotConnectGroup = newHeadSlave.SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings != null;

        if (count == 0)
          count = PreOrderTraversalEnumerator.Count();

        // Joining happens only after a parent that is not the end of its group and not a
        // single-node group head.
        if (!parNewParentSlave.IsLastOfGroup() &&
          !parNewParentSlave.IsHeadOfSingleGroup())
        {
          if ( AppendSlave2Group(parNewParentSlave, isHotConnectGroup, newPortIdx))
        {
            // This node's subtree becomes part of the new group, so its own head count is reset.
            newHeadSlave.SlaveConfig.Settings.GroupSettings.GroupMemberCnt += (uint)count;
            Value.SlaveConfig.Settings.GroupSettings.GroupMemberCnt = 0;
        }
        }
      }
    }

    public void ChangeParentLink(EcEniPort parNewPortName, EcEniSlave parNewParentSlave = null)
    {
      int newPortIdx = (int)parNewPortName.ToIdx();
      int parentPortIdx = GetMyParentLinkIdx();

      if ((parentPortIdx < 0) || (parentPortIdx >= EcEniPortInfo.NumberOfOutPorts)) // Just to make sure
        return;

      EcTreeNode<EcEniSlave> oldParent = Parent;
      
      // Change group properties
      if (parNewParentSlave != null)
      {
        // Group counts must be updated before the parent changes, because GetHeadOfGroup follows
        // the current links.
        ProcessGroupChanges(parNewParentSlave, newPortIdx);
        Parent = parNewParentSlave.PhysicalTreeNode;
      }

      // The old slot is cleared before the new one is set, since the two may be the same slot of
      // the same parent.
      oldParent.Children[parentPortIdx] = null;

      // New Parent
      Parent.Children[newPortIdx] = this;
    } // ChangeParentLink

    // [2016-10-13] Return value could be EcEniPort.EPortUndef if the port can not be determined due to invalid slave node configuration.
    public EcEniPort Lookup(EcEniSlave slave)
    {
      for (int i = 0; i < EcEniPortInfo.NumberOfOutPorts; i++)
      {
        if ((Children[i] != null) && (Children[i].Value == slave))
          return EcEniPortInfo.ToOutName(i);
      }

      return EcEniPort.EPortUndef;
    } // Lookup

    /// <summary>
    /// Test if a new top slave could be inserted before selected slave
    /// regarding the physical compatibility and returns the result.
    /// </summary>
    /// <param name="insertTopSlave">Top node which should be insert.</param>
    public bool CanInsertBefore(EcEniSlave insertTopSlave)
    {
      // [2016-10-10] Only EcEniPhysicalSlaveNodes are relevant.     
      // Enable adding a HC-Node for the root node (if this is backplane)
      if (insertTopSlave == null
       || insertTopSlave.PhysicalTreeNode is EcEniPhysicalSlaveNode == false)
        return false;

      // Check if topslave is physical compatible
      int topSlaveInsertPortIdx;   // Returns undefined initialized values
      if (insertTopSlave.PhysicalTreeNode.FindLastCompatibleNode(Value.Port.InPhysics, out topSlaveInsertPortIdx) == null)
       return false;
            
      // [2016-10-13] Testcase 3.3: Insert EcDiMotion with the same port settings.
      // Maybe in this case the HotConnect is not EBus but physically compatible. Return false therefor if the ports differ.
      if (insertTopSlave.Port.InPhysics != Value.Port.InPhysics)
        return false;

      return true;
    }

    private EcEniSlave FindLastCompatibleBusNode(out int portIdx, out bool useMasterRoot, EcEniPortPhysics inPhysics,
      Predicate<EcSlaveNode> nodeAcceptCondition = null)
    {
      var topNode = Root();
      // Root slot 1 holds the main E-Bus axis, and a null there means the configuration is
      // detached.
      var mainAxleEbusNodes = (EcEniPhysicalSlaveNode)topNode.Children[1];
      useMasterRoot = false;

      if (mainAxleEbusNodes == null)
      {
        // No children at EByte-Bus (detached HC-Node)
        useMasterRoot = true;
        // With no main axis, the node attaches to the root's port B.
        portIdx = (int)EcEniPortIdx.EPortBIdx;          
        return topNode.Value;
      } // if
      else
      {
        return mainAxleEbusNodes.FindLastCompatibleNode(inPhysics, out portIdx, nodeAcceptCondition);
      }
    } // FindLastCompatibleBusNode

    private static void BuildTreeFromLoadedConfiguration(List<EcEniSlave> slaveList, EcToplevelSlaveNode rootNode)
    {
      var eniFile = rootNode.Value.Device.AppInstance;

      var physAddrToSlaveNodeDic = new Dictionary<uint, EcEniPhysicalSlaveNode>(); // [2016-10-10] Associate the configured physical address with the slave node objects.

      // [2016-09-18] workaround for old EC-Master SII configurations.
      uint invPhysAddrInc = 0x10000;

      foreach (var slave in slaveList)
      {
        // Workaround: Calculate physical address by hand for old EC-M configurations.
        // Because slave tabs were saved as root tabs.
        if (slave.SlaveConfig.Information.Invisible == true)
        {
          slave.SlaveConfig.Settings.PhysAddr = invPhysAddrInc++;
        }

        // Only the first slave with a given address is registered, and later duplicates are left
        // out of the map.
        if (physAddrToSlaveNodeDic.ContainsKey(slave.SlaveConfig.Settings.PhysAddr) == false)
          physAddrToSlaveNodeDic.Add(slave.SlaveConfig.Settings.PhysAddr, (EcEniPhysicalSlaveNode)slave.PhysicalTreeNode); // [2016-10-19] Enable DictionaryPhysAdr.
      }

      // The counter is reset so that previous-port addresses of 0 are assigned the same sequence
      // as the invisible slaves in the first pass.
      invPhysAddrInc = 0x10000;

      // Assign the parent child relationships.
      foreach (var slave in slaveList)
      {
        // [2016-09-17] Remove explicite tree reconstruction via DFS. This results solely to the same tree structure.
        var curNode = (EcEniPhysicalSlaveNode)slave.PhysicalTreeNode;
        if (slave.SlaveConfig.Settings.HasPreviousPort == false)
        {
          // MainAxisEbus
          // [2016-09-17] In this case the root should actually be the parent of the node but due to structure maintainance for
          // InsertBefore, InsertAfter and AppendChild we need to keep it for now.
          rootNode.Children.Add(slave.PhysicalTreeNode);
        }
        else
        // Assign (backplane or other HotConnect) children
        {
          // Workaround: Calculate physical address by hand for old EC-M configurations.
          // Because slave tabs were saved as root tabs.
          if (slave.SlaveConfig.Settings.PreviousPort.PhysAddr == 0)
          {
            slave.SlaveConfig.Settings.PreviousPort.PhysAddr = invPhysAddrInc++;
          }

          var childPortSetting = slave.SlaveConfig.Settings.PreviousPort;

          if (physAddrToSlaveNodeDic.ContainsKey(childPortSetting.PhysAddr) == false)
          {
            eniFile.EniEngine.Notify(EcEniEngineCode.EDebug, "Configuration format error. PhysAddr " +
              childPortSetting.PhysAddr + " given in tag PreviousPort/PhysAddr not found. Slave: " +
              slave.SlaveConfig.Settings.PhysAddr);
            // One unresolved previous port stops linking the remaining slaves.
            return;
          }

          var parentNode = physAddrToSlaveNodeDic[childPortSetting.PhysAddr];
          EcEniPortIdx newPortIdx;
          switch (childPortSetting.Port)
          {
            case EcPortNumber.EPortB:
            newPortIdx = EcEniPortIdx.EPortBIdx;
          break;
            case EcPortNumber.EPortC:
              newPortIdx = EcEniPortIdx.EPortCIdx;
          break;
            case EcPortNumber.EPortD:
              newPortIdx = EcEniPortIdx.EPortDIdx;
              break;
            default:
              // A previous port must be B, C or D, because port A is the input.
              throw new ArgumentOutOfRangeException();
          }

          parentNode.Children[(int) newPortIdx] = curNode;
          curNode.Parent = parentNode;
        }
      } // foreach slave
    }

    internal static void BuildTree(List<EcEniSlave> slaveList, EcToplevelSlaveNode rootNode)
    {
      BuildTreeFromLoadedConfiguration(slaveList, rootNode);
    }
    #endregion Public methods
  } // Class EcEniPhysicalSlaveNode
} // Namespace EcEniEngine
