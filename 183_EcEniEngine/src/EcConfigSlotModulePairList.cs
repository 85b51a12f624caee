namespace EcEniEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// List of slot/module pairs
    /// </summary>
    internal class EcConfigSlotModulePairList : List<EcConfigSlotModulePair>
    {
        #region Data Storage
        /// <summary>
        /// First param. for the slot/module assignment is the corresponding slot number
        /// and the second is the assigned module.
        /// </summary>
        private readonly Dictionary<uint, EcConfigSlotData> _slotAssignments;

        /// <summary>
        /// Moved slot assignments: Key=fromSlotNo Value=toSlotNo
        /// </summary>
        private readonly Dictionary<uint, uint> _movedAssignments;

        /// <summary>
        /// Initcommands of the customer to move to the new slot
        /// </summary>
        private readonly List<EcInfoCoEInitCommand> _customInitCmdsToMove;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EcConfigSlotModulePairList" /> class. 
        /// </summary>
        /// <param name="slave">EtherCAT slave.</param>
        public EcConfigSlotModulePairList(EcConfigSlave slave)
        {
            this.Configuration = slave;
            _slotAssignments = new Dictionary<uint, EcConfigSlotData>();
            _movedAssignments = new Dictionary<uint, uint>();
            _customInitCmdsToMove = new List<EcInfoCoEInitCommand>();
        }

        /// <summary>
        /// Gets or sets Configuration.
        /// </summary>
        public EcConfigSlave Configuration { get; set; }


        /// <summary>
        /// Copy the pdo entries.
        /// </summary>
        /// <param name="pdoDstList">Destination list to fill.</param>
        /// <param name="pdoSrcList">Source list to copy from.</param>
        private static void DepthCopyPdoList(List<EcInfoPdo> pdoDstList, List<EcInfoPdo> pdoSrcList)
        {
            foreach (var pdo in pdoSrcList)
            {
                pdoDstList.Add(pdo.Clone());
            }
        }

        /// <summary>
        /// Copy the pdo entries.
        /// </summary>
        /// <param name="cmdDstList">Destination list to fill.</param>
        /// <param name="cmdSrcList">Source list to copy from.</param>
        /// <param name="slotNo">Slot to set into data</param>
        private static void DepthCopyCoEinitCmdList(List<EcInfoCoEInitCommand> cmdDstList, List<EcInfoCoEInitCommand> cmdSrcList, uint slotNo)
        {
            foreach (var cmd in cmdSrcList)
            {
                var newCmd = cmd.Clone();
                newCmd.MdpSlotNo = slotNo;
                cmdDstList.Add(newCmd);
            }
        }


        /// <summary>
        /// Access a slot to module assignment.
        /// </summary>
        /// <param name="slotModulePair">Assigned slot/module pair.</param>
        /// <returns>True if the key <see cref="EcConfigSlotModulePair.UsedSlotNumber"/> already exists in dictionary <see cref="_slotAssignments"/>.</returns>
        internal bool HitSlotAssignment(EcConfigSlotModulePair slotModulePair)
        {
            // Slots that share a slot number share one data object. Only the first pair for a
            // number copies the module data, and later pairs just attach to it.
            var isHit = true;
            uint slotNumber = slotModulePair.UsedSlotNumber;
            if (!_slotAssignments.ContainsKey(slotNumber))
            {
                // create a new assignment for this module type
                // Pdos and CoEInitCommands can be overwritten in the settings
                // We have to copy them, because they can be variants of type definitions
                List<EcInfoPdo> newInputPdo = new List<EcInfoPdo>();
                // Deep copies are needed because the per-slot data is edited and renamed. The
                // module type's own lists must stay untouched for other slots.
                DepthCopyPdoList(newInputPdo, slotModulePair.Module.TxPdo);
                List<EcInfoPdo> newOutputPdo = new List<EcInfoPdo>();
                DepthCopyPdoList(newOutputPdo, slotModulePair.Module.RxPdo);
                List<EcInfoCoEInitCommand> newCoEIinitCmds = new List<EcInfoCoEInitCommand>();
                // The copied commands are stamped with the slot number they now belong to.
                DepthCopyCoEinitCmdList(newCoEIinitCmds, slotModulePair.Module.CoEInitCommands, slotNumber);

                // If the current XML description has no profile, use the original data for override.
                var curProfile = slotModulePair.Module.Profile;

                _slotAssignments[slotNumber] = new EcConfigSlotData()
                {
                    InputPdos = newInputPdo,
                    OutputPdos = newOutputPdo,
                    CoEInitCommands = newCoEIinitCmds,
                    Profile = curProfile != null ? curProfile.DepthCopy() : null
                };

                // Placeholders are replaced before the original-data snapshot is taken, so the
                // snapshot already holds the resolved names.
                ReplaceSlotVariables(slotModulePair, _slotAssignments[slotNumber]);

                _slotAssignments[slotNumber].OrgData = EcConfigSlotDataOrg.Create(_slotAssignments[slotNumber]);

                isHit = false;
            }

            slotModulePair.Data = _slotAssignments[slotNumber];

            return isHit;
        }

        /// <summary>
        /// Replace the variables [SL] for slot and [SG] for slot group with the correct names.
        /// </summary>
        /// <param name="slotModulePair">Current slot /module pair</param>
        /// <param name="slotData">Data to manipulate</param>
        private void ReplaceSlotVariables(EcConfigSlotModulePair slotModulePair, EcConfigSlotData slotData)
        {
            // 1. Get the current slot group and name
            var slotGroupName = "";
            var slotGroupInfo = this.Configuration.Information.Slots.SlotGroupDataList.FirstOrDefault(g => g.SlotGroup == slotModulePair.Slot.SlotGroup);
            if (slotGroupInfo != null)
            {
                slotGroupName = slotGroupInfo.Name;
            }

            // 2. Get the current slot name
            var slotName = "";
            EcInfoSlot curSlot = this.Configuration.Information.Slots.FindSlotByNumber(slotModulePair.UsedSlotNumber);
            if (curSlot != null)
            {
                slotName = curSlot.Name;
            }

            List<EcInfoPdo> allPdos = new List<EcInfoPdo>();
            allPdos.AddRange(slotData.InputPdos);
            allPdos.AddRange(slotData.OutputPdos);
            foreach (var pdo in allPdos)
            {
                pdo.Name = this.ReplaceSlotVariables(slotGroupName, slotName, pdo.Name);
                foreach (var entry in pdo.PdoEntries)
                {
                    entry.Name = this.ReplaceSlotVariables(slotGroupName, slotName, entry.Name);
                }
            }

            // CoEInitCmds 
            foreach (var cmd in slotData.CoEInitCommands)
            {
                cmd.Comment = this.ReplaceSlotVariables(slotGroupName, slotName, cmd.Comment);
            }

            // Profile can be null if not given correct
            if (slotData.Profile == null || slotData.Profile.ObjectDictionary == null)
            {
                return;
            }

            // OD commands
            foreach (var od in slotData.Profile.ObjectDictionary.Objects)
            {
                od.Value.Name = this.ReplaceSlotVariables(slotGroupName, slotName, od.Value.Name);
                if (od.Value.Info != null)
                {
                    foreach (var subItem in od.Value.Info.SubItems)
                    {
                        subItem.Name = this.ReplaceSlotVariables(slotGroupName, slotName, subItem.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Replace slot variables by specific text.
        /// </summary>
        /// <param name="slotGroupName">Current slot group name</param>
        /// <param name="slotName">Current slot name</param>
        /// <param name="name">Name to manipulate</param>
        /// <returns>Resulting name</returns>
        private string ReplaceSlotVariables(string slotGroupName, string slotName, string name)
        {
            // Null or empty names are returned unchanged. A placeholder is left in place when its
            // replacement name is null or empty.
            if (String.IsNullOrEmpty(name))
            {
                return name;
            }

            if (!String.IsNullOrEmpty(slotGroupName))
            {
                name = name.Replace("[SG]", slotGroupName);
            }

            if (!String.IsNullOrEmpty(slotName))
            {
                name = name.Replace("[SL]", slotName);
            }

            return name;
        }

        /// <summary>
        /// Remove entries of slot assignments that are not used any longer.
        /// </summary>
        internal void RemoveUnreferencedSlotAssignments()
        {
            // Reset the reference counter of slot assignments
            foreach (var slotAssign in _slotAssignments)
            {
                // Counters are rebuilt from zero each time, so a slot number stays in the
                // dictionary only while some pair in this list uses it.
                slotAssign.Value.ReferenceCounter = 0;
            }

            // Traverse through all available connections and increment 
            // the reference counter of the corresponding slot assignment
            foreach (var dataSetAssign in this)
            {
                if (_slotAssignments.ContainsKey(dataSetAssign.UsedSlotNumber))
                {
                    _slotAssignments[dataSetAssign.UsedSlotNumber].ReferenceCounter++;
                }
            }

            // remove all slotAssignments that are not referenced any longer
            foreach (var item in _slotAssignments.Where(vp => vp.Value.ReferenceCounter == 0).ToList())
            {
                _slotAssignments.Remove(item.Key);
            }

            // we do not delete "move-slot-needed" informations of not referenced slots here,
            // because this functions will be called at moving too and thats the point where 
            // we want to keep this informations.
        }

        /// <summary>
        /// Assign a module to a specific slot.
        /// </summary>
        /// <param name="slotNumber">Slot number to use for the assignment.</param>
        /// <param name="moduleIdent">Module Ident number to use for the assignment.</param>
        /// <param name="customModuleName">Custom Module Name.</param>
        /// <returns>True if the assignment was successful.</returns>
        public bool AddAssignment(uint slotNumber, uint moduleIdent, string customModuleName = null)
        {
            EcInfoSlot slot = this.Configuration.Information.Slots.FindSlotByNumber(slotNumber);
            EcInfoModuleType module = this.Configuration.Information.Modules.FirstOrDefault(module1 => module1.ModuleIdent == moduleIdent);
            if (slot != null && module != null)
            {
                EcConfigSlotModulePair smPair = new EcConfigSlotModulePair(slotNumber, slot, module, customModuleName);
                // The pair goes into the slave settings' list rather than straight into this
                // instance. No slot data is attached here, and a missing slot or module type
                // returns false and adds nothing.
                this.Configuration.Settings.SlotModulePairs.Add(smPair);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Remove an assignment
        /// </summary>
        /// <param name="slotNo">Slot number to remove.</param>
        public void RemoveAssignment(uint slotNo)
        {
            if (_slotAssignments.ContainsKey(slotNo))
            {
                _slotAssignments.Remove(slotNo);
                // Removing the slot data also removes the slot's non-fixed custom commands from
                // the mailbox. Only the first pair with this slot number is used for that, and
                // without a profile nothing is deleted.
                this.DeleteCustomCoeInitCmds(slotNo);
            }
        }

        /// <summary>
        /// Create a slot to index list to compute target indexes.
        /// </summary>
        /// <returns>Slot to index list.</returns>
        public List<SlotToIndex> CreateSlotToIndexList()
        {
            var resultList = new List<SlotToIndex>();
            uint slotNo = 1;
            // Slot numbers are 1-based and run on across every instance of every slot definition.
            // Example: definitions with MaxInstances 2 and 3 give slot numbers 1 and 2 for the
            // first, then 3 to 5 for the second.
            foreach (EcInfoSlot item in this.Configuration.Information.Slots)
            {
                for (uint instanceNo = 0; instanceNo < item.MaxInstances; instanceNo++)
                {
                    // Values
                    uint curSlotNo = slotNo++;
                    var actIndex = curSlotNo - 1;
                    var groupIndex = item.SlotGroup;

                    // Add to slot to index list
                    resultList.Add(new SlotToIndex()
                    {
                        SlotNr = curSlotNo,
                        DependOn = SlotToIndex.EDependOn.ESlot,
                        Increment = actIndex * item.SlotIndexIncrement,
                        PdoIncrement = actIndex * item.SlotPdoIncrement
                    });
                    // Every slot number gets exactly two rows, one per EDependOn value, so a
                    // lookup by slot number and dependency finds at most one row.
                    resultList.Add(new SlotToIndex()
                    {
                        SlotNr = curSlotNo,
                        DependOn = SlotToIndex.EDependOn.EGroup,
                        Increment = groupIndex * item.SlotGroupIndexIncrement,
                        PdoIncrement = groupIndex * item.SlotGroupPdoIncrement
                    });
                }
            }

            return resultList;
        }

        /// <summary>
        /// Relocate assignment.
        /// </summary>
        /// <param name="slotModulePair">Current slot/module pair</param>
        public void MovedAssignments(EcConfigSlotModulePair slotModulePair)
        {
            var slotToIndexList = this.CreateSlotToIndexList();

            // Only the first recorded move whose target is this pair's slot is applied. Its record
            // is then removed, and the loop breaks straight away so the changed dictionary is not
            // enumerated again.
            foreach (var moveKvp in _movedAssignments)
            {
                if (moveKvp.Value == slotModulePair.UsedSlotNumber)
                {
                    // Custom commands are matched against the object dictionary before RelocateOd
                    // changes its indexes. Running this after RelocateOd would compare against the
                    // already moved indexes.
                    this.MoveCustomCoeInitCmds(slotToIndexList, slotModulePair, moveKvp.Key, moveKvp.Value);

                    // Adapt absolute values of pdos
                    if (this.Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos))
                    {
                        this.RelocatePdos(slotToIndexList, slotModulePair.Data.OutputPdos, moveKvp.Key, moveKvp.Value);
                        this.RelocatePdos(slotToIndexList, slotModulePair.Data.InputPdos, moveKvp.Key, moveKvp.Value);
                    }
                    // Adapt absolute index of CoeInitCmds
                    if (this.Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds))
                    {
                        this.RelocateCoEInitCmds(slotToIndexList, slotModulePair, moveKvp.Key, moveKvp.Value);
                    }
                    // Adapt absolute index of Od
                    if (this.Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpObjectDictionary))
                    {
                        this.RelocateOd(slotToIndexList, slotModulePair, moveKvp.Key, moveKvp.Value);
                    }

                    _movedAssignments.Remove(moveKvp.Key);
                    break;
                }
            }
        }

        /// <summary>
        /// Move pdos to new slot.
        /// </summary>
        /// <param name="slotToIndexList">Slot to index list</param>
        /// <param name="pdoList">Pdo list to manipulate</param>
        /// <param name="fromSlotNr">From slot no</param>
        /// <param name="toSlotNr">To slot no</param>
        private void RelocatePdos(List<SlotToIndex> slotToIndexList, List<EcInfoPdo> pdoList, uint fromSlotNr, uint toSlotNr)
        {
            foreach (var pdo in pdoList)
            {
                // Each PDO picks the slot row or the group row from its own DependOnSlot flag. A
                // slot number missing from the table skips the PDO and leaves its indexes as they
                // are.
                SlotToIndex fromItem = slotToIndexList.FirstOrDefault(m => m.SlotNr == fromSlotNr && m.DependOn == (pdo.DependOnSlot ? SlotToIndex.EDependOn.ESlot : SlotToIndex.EDependOn.EGroup));
                SlotToIndex toItem = slotToIndexList.FirstOrDefault(m => m.SlotNr == toSlotNr && m.DependOn == (pdo.DependOnSlot ? SlotToIndex.EDependOn.ESlot : SlotToIndex.EDependOn.EGroup));
                if (fromItem == null || toItem == null)
                {
                    continue;
                }

                // Adapt pdo index
                pdo.Index -= fromItem.PdoIncrement;
                pdo.Index += toItem.PdoIncrement;

                // Adapt entries
                foreach (var entry in pdo.PdoEntries)
                {
                    // Entry indexes move by Increment while the PDO index and excluded PDO indexes
                    // move by PdoIncrement. The two step sizes are kept apart.
                    entry.Index -= fromItem.Increment;
                    entry.Index += toItem.Increment;
                }

                // Adapt excludes
                foreach (var excludedPdo in pdo.Exclude)
                {
                    excludedPdo.Index -= fromItem.PdoIncrement;
                    excludedPdo.Index += toItem.PdoIncrement;
                }
            }
        }

        /// <summary>
        /// Move cmds to new slot.
        /// </summary>
        /// <param name="slotToIndexList">Slot to index list</param>
        /// <param name="slotModulePair">Slot module pair</param>
        /// <param name="fromSlotNr">From slot no</param>
        /// <param name="toSlotNr">To slot no</param>
        private void RelocateCoEInitCmds(List<SlotToIndex> slotToIndexList, EcConfigSlotModulePair slotModulePair, uint fromSlotNr, uint toSlotNr)
        {
            foreach (var cmd in slotModulePair.Data.CoEInitCommands)
            {
                SlotToIndex fromItem = slotToIndexList.FirstOrDefault(m => m.SlotNr == fromSlotNr && m.DependOn == (cmd.DependOnSlot ? SlotToIndex.EDependOn.ESlot : SlotToIndex.EDependOn.EGroup));
                SlotToIndex toItem = slotToIndexList.FirstOrDefault(m => m.SlotNr == toSlotNr && m.DependOn == (cmd.DependOnSlot ? SlotToIndex.EDependOn.ESlot : SlotToIndex.EDependOn.EGroup));
                if (fromItem == null || toItem == null)
                {
                    continue;
                }

                // adapt cmd
                cmd.MdpSlotNo = toSlotNr;
                cmd.Index -= fromItem.Increment;
                cmd.Index += toItem.Increment;
            }
        }

        /// <summary>
        /// Move Od to new slot.
        /// </summary>
        /// <param name="slotToIndexList">Slot to index list</param>
        /// <param name="slotModulePair">Slot module pair</param>
        /// <param name="fromSlotNr">From slot no</param>
        /// <param name="toSlotNr">To slot no</param>
        private void RelocateOd(List<SlotToIndex> slotToIndexList, EcConfigSlotModulePair slotModulePair, uint fromSlotNr, uint toSlotNr)
        {
            if (slotModulePair.Data.Profile == null || slotModulePair.Data.Profile.ObjectDictionary == null)
            {
                return;
            }

            var objectMap = slotModulePair.Data.Profile.ObjectDictionary.Objects;

            // Use ToList beause we changed the list in the loop
            foreach (var kvp in objectMap.ToList())
            {
                SlotToIndex fromItem = slotToIndexList.FirstOrDefault(m => m.SlotNr == fromSlotNr && m.DependOn == (kvp.Value.DependOnSlot ? SlotToIndex.EDependOn.ESlot : SlotToIndex.EDependOn.EGroup));
                SlotToIndex toItem = slotToIndexList.FirstOrDefault(m => m.SlotNr == toSlotNr && m.DependOn == (kvp.Value.DependOnSlot ? SlotToIndex.EDependOn.ESlot : SlotToIndex.EDependOn.EGroup));
                if (fromItem == null || toItem == null)
                {
                    continue;
                }

                // Relocate item.
                kvp.Value.Index -= fromItem.Increment;
                kvp.Value.Index += toItem.Increment;

                // Must relocate key in dictionary, we changed it's value!
                objectMap.Remove(kvp.Key);
                objectMap.Add(kvp.Value.Index, kvp.Value);
            }
        }

        /// <summary>
        /// Move coeInitCmds to new slot.
        /// </summary>
        /// <param name="slotToIndexList">Slot to index list</param>
        /// <param name="slotModulePair">Slot module pair</param>
        /// <param name="fromSlotNr">From slot no</param>
        /// <param name="toSlotNr">To slot no</param>
        private void MoveCustomCoeInitCmds(List<SlotToIndex> slotToIndexList, EcConfigSlotModulePair slotModulePair, uint fromSlotNr, uint toSlotNr)
        {
            // Remove and decrement moved cmds.
            EcInfoProfile curProfile = slotModulePair.Data.Profile;
            if (curProfile == null || curProfile.ObjectDictionary == null)
            {
                return;
            }

            // Use ToList beause we changed the list in the loop
            foreach (var kvp in curProfile.ObjectDictionary.Objects.ToList())
            {
                SlotToIndex fromItem = slotToIndexList.FirstOrDefault(m => m.SlotNr == fromSlotNr && m.DependOn == (kvp.Value.DependOnSlot ? SlotToIndex.EDependOn.ESlot : SlotToIndex.EDependOn.EGroup));
                SlotToIndex toItem = slotToIndexList.FirstOrDefault(m => m.SlotNr == toSlotNr && m.DependOn == (kvp.Value.DependOnSlot ? SlotToIndex.EDependOn.ESlot : SlotToIndex.EDependOn.EGroup));
                if (fromItem == null || toItem == null)
                {
                    continue;
                }

                // Relocate custom cmds.
                foreach (var cmd in this.Configuration.Information.Mailbox.CoE.CoEInitCommands)
                {
                    // Commands marked Fixed are never moved. Only commands whose index equals one
                    // of this slot's object indexes are treated as belonging to the slot.
                    if (cmd.Fixed)
                    {
                        continue;
                    }

                    if (cmd.Index != kvp.Value.Index)
                    {
                        continue;
                    }

                    // The shared list remembers commands already moved during this relocation, so
                    // a command whose new index matches another moved slot's object is not shifted
                    // twice. RelocationFinished clears this list.
                    if (_customInitCmdsToMove.Contains(cmd))
                    {
                        continue;
                    }

                    // OK, adjust this command, it is from this slot and has to be moved.
                    cmd.Index -= fromItem.Increment;
                    cmd.Index += toItem.Increment;

                    _customInitCmdsToMove.Add(cmd);
                }
            }
        }

        /// <summary>
        /// Forget moved slot assignments
        /// </summary>
        public void RelocationFinished()
        {
            // This ends one relocation pass. Until it is called, moved commands stay in the list
            // and later matches against them are skipped.
            _customInitCmdsToMove.Clear();
            _movedAssignments.Clear();
        }

        /// <summary>
        /// Delete custom coe init commands
        /// </summary>
        /// <param name="slotNo">Slot no</param>
        private void DeleteCustomCoeInitCmds(uint slotNo)
        {
            if (this.Configuration.Information.Mailbox == null ||
                this.Configuration.Information.Mailbox.CoE == null ||
                this.Configuration.Information.Mailbox.CoE.CoEInitCommands == null)
            {
                return;
            }

            foreach (var item in this)
            {
                if (item.UsedSlotNumber != slotNo)
                {
                    continue;
                }

                // Remove and decrement moved cmds.
                var curProfile = item.Data.Profile;
                if (curProfile == null || curProfile.ObjectDictionary == null)
                {
                    return;
                }

                var indexList = this.CreateSlotToIndexList();

                // Use ToList beause we changed the list in the loop
                foreach (var kvp in curProfile.ObjectDictionary.Objects.ToList())
                {
                    SlotToIndex curItem = indexList.FirstOrDefault(m => m.SlotNr == slotNo && m.DependOn == (kvp.Value.DependOnSlot ? SlotToIndex.EDependOn.ESlot : SlotToIndex.EDependOn.EGroup));
                    if (curItem == null)
                    {
                        continue;
                    }

                    // Remove custom cmds.
                    List<EcInfoCoEInitCommand> removeList = new List<EcInfoCoEInitCommand>();
                    foreach (var cmd in this.Configuration.Information.Mailbox.CoE.CoEInitCommands)
                    {
                        if (cmd.Fixed)
                        {
                            continue;
                        }

                        if (cmd.Index != kvp.Value.Index)
                        {
                            continue;
                        }

                        // Must not interrupt our foreach loop to here!
                        removeList.Add(cmd);
                    }
                    foreach (var cmd in removeList)
                    {
                        this.Configuration.Information.Mailbox.CoE.CoEInitCommands.Remove(cmd);
                    }
                }

                break;
            }
        }

        /// <summary>
        /// Move assignment from fromSlotNo to toSlotNo.
        /// </summary>
        /// <param name="fromSlotNo">From Slot number.</param>
        /// <param name="toSlotNo">To Slot number.</param>
        public void MoveAssignment(uint fromSlotNo, uint toSlotNo)
        {
            if (_slotAssignments.ContainsKey(fromSlotNo))
            {
                // The data object moves to the new key unchanged, and the from-to pair is recorded
                // so that MovedAssignments can shift its indexes later. Add throws if the target
                // slot is already assigned or a move from the same slot is still pending.
                var tmpData = _slotAssignments[fromSlotNo];
                _movedAssignments.Add(fromSlotNo, toSlotNo);
                _slotAssignments.Remove(fromSlotNo);
                _slotAssignments.Add(toSlotNo, tmpData);
            }
        }

        /// <summary>
        /// Load the module assignment from XML.
        /// </summary>
        /// <param name="serInfo">Serialization info.</param>
        /// <param name="nodeIt">The node to load the assignment from.</param>
        internal void DeserializeXml(EcSerializationInfo serInfo, XPathNodeIterator nodeIt)
        {
            // Loading replaces the slot data but does not clear this list, so pairs are appended
            // to existing ones. A repeated UsedSlotNo keeps the data of its first pair.
            _slotAssignments.Clear();

            while (nodeIt.MoveNext())
            {
                EcConfigSlotModulePair slotModulePair = EcConfigSlotModulePair.DeserializeXml(serInfo, nodeIt.Current);

                if (slotModulePair != null)
                {
                    // This is the slot mapping used for this device
                    this.Add(slotModulePair);

                    // This Dictionary stores all type definitions
                    // that are used for this device
                    if (!_slotAssignments.ContainsKey(slotModulePair.UsedSlotNumber))
                    {
                        _slotAssignments.Add(slotModulePair.UsedSlotNumber, slotModulePair.Data);
                    }
                }
            }
        }

        /// <summary>
        /// Save to XML.
        /// </summary>
        /// <param name="writer">The writer to save the XML.</param>
        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("AssignedModules");
            foreach (EcConfigSlotModulePair smPair in this)
            {
                // we have to get the module data from our dictionary
                EcConfigSlotData assData;
                // The pair's Data is replaced with the dictionary entry before saving. A slot with
                // no entry saves as null, so its Module element is written without PDOs, commands
                // or profile.
                _slotAssignments.TryGetValue(smPair.UsedSlotNumber, out assData);
                smPair.Data = assData;

                smPair.SerializeToXml(writer, this.Configuration);
            }

            writer.WriteEndElement();
        }

        #region Helper
        /// <summary>
        /// Helper object to store needed values about slot.
        /// </summary>
        public class SlotToIndex
        {
            /// <summary>
            /// Enumeration to depend on Slot or Group
            /// </summary>
            public enum EDependOn
            {
                /// <summary>
                /// Depend on slot.
                /// </summary>
                ESlot,
                /// <summary>
                /// Depend on group.
                /// </summary>
                EGroup
            }

            /// <summary>
            /// Gets or sets SlotNr.
            /// </summary>
            public uint SlotNr { get; set; }

            /// <summary>
            /// Gets or sets DependOn.
            /// </summary>
            public EDependOn DependOn { get; set; }

            /// <summary>
            /// Gets or sets Increment.
            /// </summary>
            public uint Increment { get; set; }

            /// <summary>
            /// Gets or sets PdoIncrement.
            /// </summary>
            public uint PdoIncrement { get; set; }
        }
        #endregion

    } // class EcConfigSlotModulePairList
} // namespace EcEniEngine
