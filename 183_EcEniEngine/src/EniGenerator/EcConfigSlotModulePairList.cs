/*
 * Holds a slave's slot–module pairs and keeps a cache from slot number to one EcConfigSlotData per
 * slot, which every pair with that number shares. HitSlotAssignment builds a slot's data on first
 * use. It copies the module type's PDOs, CoE init commands and profile, then replaces the [SG] and
 * [SL] placeholders in their names. A slot move happens in steps that must run in order.
 * MoveAssignment re-keys the cache and records the move. MovedAssignments then shifts the moved
 * pair's object indices by the difference between the two slots' entries from
 * CreateSlotToIndexList. RelocationFinished clears the pending state once all pairs are handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EcEniEngine.Xml.Esi;

// ReSharper disable once CheckNamespace
namespace EcEniEngine.EniGenerator
{
  internal class EcConfigSlotModulePairList : List<EcConfigSlotModulePair>
  {
    #region Properties

    /// <summary>
    /// Slave whose Information (slots, modules, mailbox) and Settings are read by most methods
    /// here.
    /// </summary>
    public EcConfigSlave Configuration { get; set; }

    #endregion

    #region Class Constructor

    public EcConfigSlotModulePairList(EcConfigSlave slave)
    {
        Configuration = slave;
        _slotAssignments = new Dictionary<uint, EcConfigSlotData>();
        _movedAssignments = new Dictionary<uint, uint>();
        _customInitCmdsToMove = new List<EcInfoCoeInitCommand>();
    }

    #endregion

    #region Public Methods

    //------------------------------------------------------------------------------
    // Name: DepthCopyPdoList
    //------------------------------------------------------------------------------
    /// <summary>
    /// Copy list of pdos with depth
    /// </summary>
    /// <param name="pdoDstList">new list with copies of args pdoSrsList items</param>
    /// <param name="pdoSrcList">source list</param>
    /// <returns>void</returns>
    private static void DepthCopyPdoList(List<EcInfoPdo> pdoDstList, List<EcInfoPdo> pdoSrcList)
    {
      foreach (EcInfoPdo pdo in pdoSrcList)
      {
        // The destination list gets clones rather than the source objects, so later renaming and
        // relocation act on the clones and not on the module type's lists.
        pdoDstList.Add(pdo.Clone());
      }
    }

    private static void DepthCopyCoEinitCmdList(List<EcInfoCoeInitCommand> cmdDstList, List<EcInfoCoeInitCommand> cmdSrcList, uint slotNo)
    {
      foreach (EcInfoCoeInitCommand pdoCmd in cmdSrcList)
      {
        EcInfoCoeInitCommand clone = pdoCmd.Clone();
        // Each cloned command is stamped with the slot number it was built for;
        // RelocateCoEInitCmds overwrites it when the slot moves.
        clone.MdpSlotNo = slotNo;
        cmdDstList.Add(clone);
      }
    }

    //------------------------------------------------------------------------------
    // Name: HitSlotAssignment
    //------------------------------------------------------------------------------
    /// <summary>
    /// Map EcConfigSlotData from client list to allow reference counting
    /// and pdo incrementation processed later
    /// </summary>
    /// <param name="slotModulePair">source slotModulePair</param>
    /// <returns>bool</returns>
    internal bool HitSlotAssignment(EcConfigSlotModulePair slotModulePair)
    {
      // Returns true when the slot already had data, which the pair now shares, and false when new
      // data was just created for it.
      bool rc = true;
      uint key = slotModulePair.UsedSlotNumber;
      // Only the first pair seen for a slot number builds data; later pairs with the same number
      // get the same object, not a new copy.
      if (!_slotAssignments.ContainsKey(key))
      {
        var pdoListDstTx = new List<EcInfoPdo>();
        // Tx PDOs of the module become the slot's InputPdos and Rx PDOs become its OutputPdos.
        DepthCopyPdoList(pdoListDstTx, slotModulePair.Module.TxPdo);
        var pdoListDstRx = new List<EcInfoPdo>();
        DepthCopyPdoList(pdoListDstRx, slotModulePair.Module.RxPdo);

        var initCmdListDst = new List<EcInfoCoeInitCommand>();
        DepthCopyCoEinitCmdList(initCmdListDst, slotModulePair.Module.CoEInitCommands, key);

        var profile = slotModulePair.Module.Profile;
        _slotAssignments[key] = new EcConfigSlotData
        {
          InputPdos = pdoListDstTx,
          OutputPdos = pdoListDstRx,
          CoEInitCommands = initCmdListDst,
          Profile = profile != null ? profile.DepthCopy() : null
        };

        // Replace slot variables
        ReplaceSlotVariables(slotModulePair, _slotAssignments[key]);

        // The original-data snapshot is taken after placeholder replacement, so it holds the
        // substituted names.
        _slotAssignments[key].OrgData = EcConfigSlotDataOrg.Create(_slotAssignments[key]);

        // Return new slot data
        rc = false;
      }
      // Assign slot data
      slotModulePair.Data = _slotAssignments[key];
      return rc;
    }

    private void ReplaceSlotVariables(EcConfigSlotModulePair slotModulePair, EcConfigSlotData slotData)
    {
      // Replace slot group by slot group name
      string slotGroupName = "";
      // The group name comes from the pair's Slot.SlotGroup, while the slot name is looked up by
      // UsedSlotNumber. If either is not found, it stays empty and that placeholder is left in
      // place.
      var slotGroup = Configuration.Information.Slots.SlotGroupDataList.FirstOrDefault(g => g.SlotGroup == slotModulePair.Slot.SlotGroup);
      if (slotGroup != null) slotGroupName = slotGroup.Name;

      // Replace slot by slot name
      string slotName = "";
      var slot = Configuration.Information.Slots.FindSlotByNumber(slotModulePair.UsedSlotNumber);
      if (slot != null) slotName = slot.Name;

      // Replace variables
      var pdoList = new List<EcInfoPdo>();
      // Inputs and outputs are joined into one temporary list so a single loop renames both. The
      // PDO objects themselves are edited in place.
      pdoList.AddRange(slotData.InputPdos);
      pdoList.AddRange(slotData.OutputPdos);
      foreach (EcInfoPdo pdo in pdoList)
      {
        // Replace [SG] by slot group name, [SL] by slot name
        pdo.Name = ReplaceSlotVariables(slotGroupName, slotName, pdo.Name);
        foreach (EcInfoPdoEntry pdoEntry in pdo.PdoEntries)
        {
          // Replace [SG] by slot group name, [SL] by slot name
          pdoEntry.Name = ReplaceSlotVariables(slotGroupName, slotName, pdoEntry.Name);
        }
      }

      foreach (EcInfoCoeInitCommand initCmd in slotData.CoEInitCommands)
      {
        // Replace [SG] by slot group name, [SL] by slot name
        initCmd.Comment = ReplaceSlotVariables(slotGroupName, slotName, initCmd.Comment);
      }

      if (slotData.Profile != null && slotData.Profile.ObjectDictionary != null)
      {
        foreach (var kvp in slotData.Profile.ObjectDictionary.Objects)
        {
          // Replace [SG] by slot group name, [SL] by slot name
          kvp.Value.Name = new EcEsiText(ReplaceSlotVariables(slotGroupName, slotName, EcEsiText.Get(kvp.Value.Name)), 1033);//1033 = en-US language code
          if (kvp.Value.Info != null)
          {
            foreach (var subitemInfo in kvp.Value.Info.SubItems)
            {
              // Replace [SG] by slot group name, [SL] by slot name
              subitemInfo.Name = ReplaceSlotVariables(slotGroupName,
                  slotName, subitemInfo.Name);
            }
          }
        }
      }

    }

    /// <summary>
    /// Null or empty names come back unchanged. Each placeholder is only replaced when its value is
    /// non-empty. Example: "Input [SL]" with slot name "Slot 2" and empty group name gives "Input
    /// Slot 2".
    /// </summary>
    private string ReplaceSlotVariables(string slotGroupName, string slotName, string name)
    {
      if (String.IsNullOrEmpty(name)) return name;

      if (!String.IsNullOrEmpty(slotGroupName))
      {
        // Replace [SG] by slot group name
        name = name.Replace("[SG]", slotGroupName);
      }
      if (!String.IsNullOrEmpty(slotName))
      {
        // Replace [SL] by slot name
        name = name.Replace("[SL]", slotName);
      }
      return name;
    }

    //------------------------------------------------------------------------------
    // Name: RemoveUnreferencedSlotAssignments
    //------------------------------------------------------------------------------
    /// <summary>
    /// Remove unused slot assignments Increase/Decrease reference counter
    /// </summary>
    /// <returns>void</returns>
    internal void RemoveUnreferencedSlotAssignments()
    {
      // Counters are reset and recounted from the pairs currently in this list. Cache entries
      // whose slot number no pair uses are then dropped.
      foreach (var vp in _slotAssignments)
      {
        vp.Value.ReferenceCounter = 0;
      }
      foreach (var modulePair in this)
      {
        if (_slotAssignments.ContainsKey(modulePair.UsedSlotNumber))
        {
          _slotAssignments[modulePair.UsedSlotNumber].ReferenceCounter++;
        }
      }

      // ToList takes a snapshot so entries can be removed from the dictionary while iterating.
      foreach (var vp in _slotAssignments.ToList().Where(vp => vp.Value.ReferenceCounter == 0))
      {
        _slotAssignments.Remove(vp.Key);
      }
    }

    //------------------------------------------------------------------------------
    // Name: AddAssignment
    //------------------------------------------------------------------------------
    /// <summary>
    /// Add assignment of slot and module
    /// </summary>
    /// <param name="slotNumber">uint</param>
    /// <param name="moduleIdent">uint</param>
    /// <param name="customModuleName"></param>
    /// <returns>bool</returns>
    public bool AddAssignment(uint slotNumber, uint moduleIdent, string customModuleName = null)
    {
      // Both the slot and a module with that ident must exist, or false is returned. The new pair
      // goes to Configuration.Settings.SlotModulePairs, and no slot data is built here.
      EcInfoSlot slot = Configuration.Information.Slots.FindSlotByNumber(slotNumber);
      EcInfoModuleType module = Configuration.Information.Modules.FirstOrDefault(module1 => module1.ModuleIdent == moduleIdent);
      if (slot != null && module != null)
      {
        var assignment = new EcConfigSlotModulePair(slotNumber, slot, module, customModuleName);
        Configuration.Settings.SlotModulePairs.Add(assignment);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Nothing happens if the cache has no data for the slot. DeleteCustomCoeInitCmds searches this
    /// list for the pair, so the pair must still be in it when this is called.
    /// </summary>
    public void RemoveAssignment(uint slotNo)
    {
      if (_slotAssignments.ContainsKey(slotNo))
      {
        _slotAssignments.Remove(slotNo);
        DeleteCustomCoeInitCmds(slotNo);
      }
    }

    #region SlotToIndex

    /// <summary>
    /// One row of the table from CreateSlotToIndexList: for a slot number, the index and PDO
    /// offsets that apply when an object depends on the slot itself or on its slot group.
    /// </summary>
    public class SlotToIndex
    {
        public enum EDependOn
        {
            ESlot = 0,
            EGroup
        }
        public uint SlotNr { get; set; }
        public EDependOn DependOn { get; set; }
        public uint Increment { get; set; }
        public uint PdoIncrement { get; set; }
    }

    #endregion


    /// <summary>
    /// Slot numbers are counted from 1 across all slots in order, and each slot contributes
    /// MaxInstances numbers, each with an ESlot row and an EGroup row. Example: slot A with two
    /// instances and SlotIndexIncrement 0x10, then slot B with one instance and 0x20. Numbers 1 and
    /// 2 get 0 and 0x10, and number 3 gets (3-1)*0x20 = 0x40.
    /// </summary>
    public List<SlotToIndex> CreateSlotToIndexList()
    {
      var slotToIndexList = new List<SlotToIndex>();
      uint slotNr = 1;
      EcInfoSlotList slotList = Configuration.Information.Slots;
      foreach (var slot in slotList)
      {
          for (uint instanceNr = 0; instanceNr < slot.MaxInstances; instanceNr++)
          {
              uint nr = slotNr++;
              // The offset uses the running slot number, not the instance number within this slot.
              uint inc = (nr - 1) * slot.SlotIndexIncrement;
              uint slotGroup = slot.SlotGroup;
              slotToIndexList.Add(new SlotToIndex { SlotNr = nr, DependOn = SlotToIndex.EDependOn.ESlot, Increment = inc, PdoIncrement = (nr - 1) * slot.SlotPdoIncrement });
              // The group row's offsets depend only on the slot's group, so every instance of a
              // slot gets the same group offsets.
              slotToIndexList.Add(new SlotToIndex { SlotNr = nr, DependOn = SlotToIndex.EDependOn.EGroup, Increment = slotGroup * slot.SlotGroupIndexIncrement, PdoIncrement = slotGroup * slot.SlotGroupPdoIncrement });
          }
      }
      return slotToIndexList;
    }

    /// <summary>
    /// Applies at most one pending move: the first whose target is this pair's slot number. Custom
    /// commands are moved before RelocateOd because their match compares against object indices
    /// that still hold the source slot's values.
    /// </summary>
    public void MovedAssignments(EcConfigSlotModulePair slotModulePair)
    {
      List<SlotToIndex> slotToIndexList = CreateSlotToIndexList();

      // Process any pending custom init command changes
      foreach (var moves in _movedAssignments)
      {
        if (moves.Value != slotModulePair.UsedSlotNumber) continue; // not the slot

        // Move custom init commands to new slot
        MoveCustomCoeInitCmds(slotToIndexList, slotModulePair, moves.Key, moves.Value);

        if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos))
        {
          RelocatePdos(slotToIndexList, slotModulePair.Data.OutputPdos, moves.Key, moves.Value);
          RelocatePdos(slotToIndexList, slotModulePair.Data.InputPdos, moves.Key, moves.Value);
        }
        if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds))
        {
          RelocateCoEInitCmds(slotToIndexList, slotModulePair, moves.Key, moves.Value);
        }
        if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpObjectDictionary))
        {
          RelocateOd(slotToIndexList, slotModulePair, moves.Key, moves.Value);
        }
        // The entry is removed while enumerating, which is only possible because the method
        // returns right after.
        _movedAssignments.Remove(moves.Key); //remove found set
        return;
      }
    }

    private void RelocatePdos(List<SlotToIndex> slotToIndexList, List<EcInfoPdo> pdoList, uint fromSlotNr, uint toSlotNr)
    {
      foreach (var pdo in pdoList)
      {
        // A PDO that depends on its slot uses the ESlot row (0); otherwise it uses the EGroup row
        // (1). If either slot has no row, the PDO is left unchanged.
        SlotToIndex fromSlotToIndex = slotToIndexList.FirstOrDefault(m => m.SlotNr == fromSlotNr && (int)m.DependOn == (pdo.DependOnSlot ? 0 : 1));
        SlotToIndex toSlotToIndex = slotToIndexList.FirstOrDefault(m => m.SlotNr == toSlotNr && (int)m.DependOn == (pdo.DependOnSlot ? 0 : 1));
        if (fromSlotToIndex == null || toSlotToIndex == null) continue;
        // The PDO index and its excludes shift by PdoIncrement, while entries shift by Increment.
        // Example: PDO index 0x1A01 moving from PdoIncrement 1 to 2 becomes 0x1A02.
        pdo.Index -= fromSlotToIndex.PdoIncrement;
        pdo.Index += toSlotToIndex.PdoIncrement;
        foreach (var pdoEntry in pdo.PdoEntries)
        {
          pdoEntry.Index -= fromSlotToIndex.Increment;
          pdoEntry.Index += toSlotToIndex.Increment;
        }
        foreach (var pdoExclude in pdo.Exclude)
        {
            pdoExclude.Index -= fromSlotToIndex.PdoIncrement;
            pdoExclude.Index += toSlotToIndex.PdoIncrement;
        }
      }
    }

    private void RelocateCoEInitCmds(List<SlotToIndex> slotToIndexList, EcConfigSlotModulePair slotModulePair, uint fromSlotNr, uint toSlotNr)
    {
      foreach (var cmd in slotModulePair.Data.CoEInitCommands)
      {
        SlotToIndex fromSlotToIndex = slotToIndexList.FirstOrDefault(m => m.SlotNr == fromSlotNr && (int)m.DependOn == (cmd.DependOnSlot ? 0 : 1));
        SlotToIndex toSlotToIndex = slotToIndexList.FirstOrDefault(m => m.SlotNr == toSlotNr && (int)m.DependOn == (cmd.DependOnSlot ? 0 : 1));
        if (fromSlotToIndex == null || toSlotToIndex == null) continue;
        // Besides shifting the index, the command is re-stamped with the target slot number.
        cmd.MdpSlotNo = toSlotNr;
        cmd.Index -= fromSlotToIndex.Increment;
        cmd.Index += toSlotToIndex.Increment;
      }
    }

    private void RelocateOd(List<SlotToIndex> slotToIndexList, EcConfigSlotModulePair slotModulePair, uint fromSlotNr, uint toSlotNr)
    {
      if (slotModulePair.Data.Profile == null || slotModulePair.Data.Profile.ObjectDictionary == null) return;

      var map = slotModulePair.Data.Profile.ObjectDictionary.Objects;
      // Iterates a snapshot because each moved object is removed and re-added under its new index
      // as key.
      foreach (var kvp in map.ToList())
      {
        SlotToIndex fromSlotToIndex = slotToIndexList.FirstOrDefault(m => m.SlotNr == fromSlotNr && (int)m.DependOn == (kvp.Value.DependOnSlot ? 0 : 1));
        SlotToIndex toSlotToIndex = slotToIndexList.FirstOrDefault(m => m.SlotNr == toSlotNr && (int)m.DependOn == (kvp.Value.DependOnSlot ? 0 : 1));
        if (fromSlotToIndex == null || toSlotToIndex == null) continue;
        kvp.Value.Index -= fromSlotToIndex.Increment;
        kvp.Value.Index += toSlotToIndex.Increment;

        // Refresh object map and key
        map.Remove(kvp.Key);
        map.Add(kvp.Value.Index, kvp.Value);
      }
    }

    /// <summary>
    /// Shifts slave-level CoE init commands that are not Fixed and whose index equals an object of
    /// this slot's profile, using the object's ESlot or EGroup row.
    /// </summary>
    private void MoveCustomCoeInitCmds(List<SlotToIndex> slotToIndexList, EcConfigSlotModulePair slotModulePair, uint fromSlotNr, uint toSlotNr)
    {
        var profile = slotModulePair.Data.Profile;
        if (profile == null || profile.ObjectDictionary == null) return;

        var odCopy = profile.ObjectDictionary.Objects.ToList();
        foreach (var kvp in odCopy)
        {
            SlotToIndex fromSlotToIndex = slotToIndexList.FirstOrDefault(m => m.SlotNr == fromSlotNr && (int)m.DependOn == (kvp.Value.DependOnSlot ? 0 : 1));
            SlotToIndex toSlotToIndex = slotToIndexList.FirstOrDefault(m => m.SlotNr == toSlotNr && (int)m.DependOn == (kvp.Value.DependOnSlot ? 0 : 1));
            if (fromSlotToIndex == null || toSlotToIndex == null) continue;

            foreach (var initCmd in Configuration.Information.Mailbox.Coe.CoEInitCommands)
            {
                if (initCmd.Fixed) continue; // not custom move

                if (initCmd.Index != kvp.Value.Index) continue; // not from module and slot - no match

                // A command already shifted in this relocation round is skipped, so it moves once
                // even if several objects or later calls match it again.
                if (_customInitCmdsToMove.Contains(initCmd)) continue; // custom init command already moved, skip

                initCmd.Index -= fromSlotToIndex.Increment;
                initCmd.Index += toSlotToIndex.Increment;

                _customInitCmdsToMove.Add(initCmd);
            }
        }
    }

    /// <summary>
    /// Ends a relocation round. It should be called after MovedAssignments has run for the moved
    /// pairs, so commands can be shifted again in a later round.
    /// </summary>
    public void RelocationFinished()
    {
      _customInitCmdsToMove.Clear();
      _movedAssignments.Clear();
    }

    private void DeleteCustomCoeInitCmds(uint slotNo)
    {
      // Returns if the slave has no mailbox, no CoE section or no init command list.
      if (Configuration.Information.Mailbox == null
          || Configuration.Information.Mailbox.Coe == null
          || Configuration.Information.Mailbox.Coe.CoEInitCommands == null)
        return;

      // find profile by slot no
      foreach (EcConfigSlotModulePair modulePair in this)
      {
        if (modulePair.UsedSlotNumber != slotNo) continue;

        var profile = modulePair.Data.Profile;

        // A matching pair without a profile or object dictionary ends the search without deleting
        // anything.
        if (profile == null || profile.ObjectDictionary == null) return;

        List<SlotToIndex> slotToIndexList = CreateSlotToIndexList();

        var odCopy = profile.ObjectDictionary.Objects.ToList();
        foreach (var kvp in odCopy)
        {
            // This row only checks that slotNo appears in the slot table; its increments are not
            // used.
            SlotToIndex fromSlotToIndex = slotToIndexList.FirstOrDefault(m => m.SlotNr == slotNo && (int)m.DependOn == (kvp.Value.DependOnSlot ? 0 : 1));
            if (fromSlotToIndex == null) continue;

            // Matches are collected first and removed afterwards, because removing from the list
            // while enumerating it would fail.
            var toBeDeleted = new List<EcInfoCoeInitCommand>();

            foreach (var initCmd in Configuration.Information.Mailbox.Coe.CoEInitCommands)
            {
                if (initCmd.Fixed) continue; // not custom move

                if (initCmd.Index != kvp.Value.Index) continue; // not from module and slot - no match

                toBeDeleted.Add(initCmd);
            }

            foreach (var initCmd in toBeDeleted)
            {
                Configuration.Information.Mailbox.Coe.CoEInitCommands.Remove(initCmd);
            }
        }
        // Only the first pair with this slot number is handled.
        break;
      }
    }

    /// <summary>
    /// Does nothing when the source slot has no data. Data already on the target slot is replaced.
    /// If the source already has a pending move, Add throws.
    /// </summary>
    public void MoveAssignment(uint fromSlotNo, uint toSlotNo)
    {
      // Only the cache key changes here, and the moved data object stays the same. Indices are
      // shifted later, when MovedAssignments reaches a pair on the target slot.
      if (_slotAssignments.ContainsKey(fromSlotNo))
      {
        EcConfigSlotData data = _slotAssignments[fromSlotNo];
        _movedAssignments.Add(fromSlotNo, toSlotNo);
        _slotAssignments.Remove(fromSlotNo);
        _slotAssignments[toSlotNo] = data;
      }
    }

    #endregion

    #region Private

    /// <summary>
    /// Slot number to the slot data that all pairs on that slot share.
    /// </summary>
    readonly Dictionary<uint, EcConfigSlotData> _slotAssignments;
    /// <summary>
    /// Pending moves as source slot number to target slot number, consumed by MovedAssignments and
    /// cleared by RelocationFinished.
    /// </summary>
    readonly Dictionary<uint, uint> _movedAssignments;
    /// <summary>
    /// Custom CoE init commands already shifted in the current relocation round.
    /// </summary>
    readonly List<EcInfoCoeInitCommand> _customInitCmdsToMove;


    #endregion

  }
}
