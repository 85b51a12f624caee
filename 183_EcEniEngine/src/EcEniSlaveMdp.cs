/*
 * Wraps one slave's modular-device data in view objects and keeps the slave's configured
 * slot-module pairs in step with edits. Create copies modules and their entries from
 * Slave.MdpModulesList and slots from Slave.MdpSlotList; Read then matches each configured pair in
 * SlaveConfig.Settings.SlotModulePairs to one of those slots and entries, filling SlotModulePairs.
 * The editing methods change Slave.MdpSlotList, then call Update to rebuild the configuration's
 * pair list, then Slave.Device.UpdateDependencies. The static Relocate methods shift a module's
 * PDO, PDO-entry and init-command indexes by the slot's position or group times an increment. The
 * lookup methods map PDO or CoE indexes back to slot numbers and module idents through
 * SlotModulePairs.
 */
using EcEniEngine.EniGenerator;
using EcEniEngine.Xml.Esi;
using DraneZa;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EcEniEngine
{
    // Esi-Slave
    public class EcEniSlaveMdp
    {
        #region Properties

        // Slave reference
        public EcEniSlave Slave { get; private set; }
        // Item data (properties, etc...)
        public ReadOnlyCollection<Slot> Slots { get; set; }
        /// <summary>
        /// Built once by Create and not rebuilt by any other member here.
        /// </summary>
        public ReadOnlyCollection<Module> Modules { get; set; }
        /// <summary>
        /// Filled only by Read and empty before it. Slot.ModuleEntry, Slot.IsModuleAssigned and the
        /// slot and PDO lookups all search this list. Update rebuilds the configuration's pair
        /// list, not this one.
        /// </summary>
        public ReadOnlyCollection<SlotModule> SlotModulePairs { get; set; }
        /// <summary>
        /// Copied from the configuration by Read. SetDownloadSlotConfiguration writes the
        /// configuration but leaves this value as it is until the next Read.
        /// </summary>
        public bool DownloadSlotConfiguration { get; set; }

        #endregion


        #region CTOR

        /// <summary>
        /// Starts every list empty, so a wrapper returned early for a slave without MDP support
        /// still has non-null collections.
        /// </summary>
        private EcEniSlaveMdp(EcEniSlave slave)
        {
            Slave = slave;
            Slots = new List<Slot>().AsReadOnly();
            Modules = new List<Module>().AsReadOnly();
            SlotModulePairs = new List<SlotModule>().AsReadOnly();
        }

        #endregion


        #region Static methods

        public static EcEniSlaveMdp Create(EcEniSlave slave)
        {
            // A true result from the check ends creation with null instead of a wrapper.
            if (Logger.InternalError.AssertArgument(slave != null, "EcSlaveMdp: slave is null!"))
                return null;

            // Built before the support check, so a slave without MDP support still gets a wrapper
            // with empty lists rather than null.
            var mdpSlave = new EcEniSlaveMdp(slave);

            // MDP not supported? 
            if (slave.SlaveConfig.Information.MdpSupported == false) return mdpSlave;

            //
            // Modules
            //
            var modules = new List<Module>();
            // Each source module becomes a Module whose Parent is this wrapper. FindModuleEntry
            // and CopyModule later search these modules in the same order.
            foreach (var mdpModule in slave.MdpModulesList)
            {
                var module = new Module
                {
                    Parent = mdpSlave,
                    ImageData = mdpModule.ImageData,
                    Name = mdpModule.Name,
                };

                var moduleEntries = new List<ModuleEntry>();
                // Enumerating the source module yields its entries. Each entry's module-type
                // fields are copied flat, and EcEniModuleEntry keeps the source entry, which
                // assignment, relocation and FindModuleEntry read later.
                foreach (var entry in mdpModule)
                {
                    // Each safety parameter PDO is converted through EcEniSlavePdo.ConvertPdo into
                    // a new list owned by this entry.
                    var moduleEntry = new ModuleEntry
                    {
                        Parent = module,
                        ImageData = entry.ImageData,
                        ModuleClassImageData = entry.ModuleClassImageData,
                        Name = entry.Name,
                        ModuleIdent = entry.ModuleType.ModuleIdent,
                        ModuleName = entry.ModuleType.Name,
                        ModuleType = entry.ModuleType.Type,
                        ModuleClass = entry.ModuleType.ModuleClass,
                        Description = entry.Description,
                        EcEniModuleEntry = entry,
                        SafetyParaMapping = entry.ModuleType.SafetyParaMapping.Select(ecInfoPdo => EcEniSlavePdo.ConvertPdo(ecInfoPdo)).ToList(),
                    };
                    moduleEntries.Add(moduleEntry);
                }

                // The entry list is frozen before the module is published, so callers cannot add
                // entries afterwards.
                module.ModuleEntries = moduleEntries.AsReadOnly();
                modules.Add(module);
            }

            mdpSlave.Modules = modules.AsReadOnly();

            //
            // Slots
            //
            var slots = new List<Slot>();
            // Slots keep the order of MdpSlotList, and GetLastUsedSlotIdx reports positions in
            // that order.
            foreach (var mdpSlot in slave.MdpSlotList)
            {
                // EcSlot keeps the source slot, whose SlotNr and slot definition drive assignment
                // and index relocation.
                var slot = new Slot
                {
                    Parent = mdpSlave,
                    ImageData = mdpSlot.ImageData,
                    Nr = mdpSlot.SlotNr,
                    Name = mdpSlot.SlotName,
                    EcSlot = mdpSlot,
                };
                slots.Add(slot);
            }
            mdpSlave.Slots = slots.AsReadOnly();

            return mdpSlave;
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Must run after Create, because FindSlot and FindModuleEntry search the Slots and Modules
        /// that Create built.
        /// </summary>
        public void Read()
        {
            //
            // CustomModuleNames
            //
            var slotModulePairs = new List<SlotModule>();
            // Built once here and passed to every GetRelatedOdEntries call below.
            var slotToIndexList = Slave.SlaveConfig.Settings.SlotModulePairs.CreateSlotToIndexList();
            foreach (var ecSlotModulePair in Slave.SlaveConfig.Settings.SlotModulePairs)
            {
                // Get Slot
                var slot = FindSlot(ecSlotModulePair.UsedSlotNumber);
                // A configured pair whose slot number has no Slot here is skipped without any
                // message.
                if (slot == null)
                    continue;

                // Get Module
                var moduleEntry = FindModuleEntry(ecSlotModulePair.Module.ModuleIdent);
                // A configured pair whose module ident matches no entry is also skipped, so
                // SlotModulePairs can hold fewer pairs than the configuration.
                if (moduleEntry == null)
                    continue;

                var slotModulePair = new SlotModule
                {
                    EcSlotModulePair = ecSlotModulePair,
                    Slot = slot,
                    ModuleEntry = moduleEntry,
                    Name = ecSlotModulePair.CustomModuleName,
                    RelatedOdEntries = GetRelatedOdEntries(slotToIndexList, ecSlotModulePair, slot.Nr),
                };
                slotModulePairs.Add(slotModulePair);
            }
            // Replaces the whole collection, so pairs from an earlier Read do not remain.
            SlotModulePairs = slotModulePairs.AsReadOnly();


            //
            // Download Module Ident List
            //
            DownloadSlotConfiguration = Slave.SlaveConfig.Information.Slots.DownloadModuleIdentList;
        }

        /// <summary>
        /// Lists the slot-specific CoE indexes of one pair's original profile. For each object it
        /// takes the first slot-to-index entry for slotNr whose kind is ESlot when the object has
        /// DependOnSlot set, and EGroup otherwise, then adds Index plus that entry's Increment.
        /// Example: object 0x6000 with DependOnSlot set and Increment 0x20 gives 0x6020. Objects
        /// without a matching entry are left out. Objects that have no slot dependency are matched
        /// against EGroup entries.
        /// </summary>
        private List<uint> GetRelatedOdEntries(List<EcConfigSlotModulePairList.SlotToIndex> slotToIndexList, EcConfigSlotModulePair slotModulePair, uint slotNr)
        {
            var coeIndexList = new List<uint>();

            // device profile?
            var profile = slotModulePair.Data.OrgData.Profile;
            // Returns an empty list, not null, when the pair has no profile or object dictionary.
            if (profile == null || profile.ObjectDictionary == null)
                return coeIndexList;

            // clone list for iteration
            var orgCoeIndices = profile.ObjectDictionary.Objects.ToList();
            // Loops over a copied snapshot of the dictionary's objects, not the live dictionary.
            foreach (var kvp in orgCoeIndices)
            {
                // find corresponding slotToIndex entry
                var stp = slotToIndexList.FirstOrDefault(m => m.SlotNr == slotNr && m.DependOn == (kvp.Value.DependOnSlot ? EcConfigSlotModulePairList.SlotToIndex.EDependOn.ESlot : EcConfigSlotModulePairList.SlotToIndex.EDependOn.EGroup));
                if (stp == null)
                    continue;

                // calculate new index
                var newIndex = kvp.Value.Index + stp.Increment;

                // add new coe index
                coeIndexList.Add(newIndex);
            }

            return coeIndexList;
        }

        /// <summary>
        /// Searches modules, and the entries within each module, in Create order and returns the
        /// first entry whose source module type has this ident, or null if none has it.
        /// </summary>
        public ModuleEntry FindModuleEntry(uint moduleIdent)
        {
            foreach (var module in Modules)
            {
                foreach (var module_entry in module.ModuleEntries)
                {
                    if (module_entry.EcEniModuleEntry.ModuleType.ModuleIdent == moduleIdent)
                    {
                        return module_entry;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches the source module type name with string.Equals, which is ordinal and
        /// case-sensitive. A null argument matches nothing.
        /// </summary>
        public ModuleEntry FindModuleEntry(string moduleType)
        {
            foreach (var module in Modules)
            {
                foreach (var module_entry in module.ModuleEntries)
                {
                    if (module_entry.EcEniModuleEntry.ModuleType.Type.Equals(moduleType))
                    {
                        return module_entry;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first slot with this number, or null.
        /// </summary>
        public Slot FindSlot(uint slotNr)
        {
            return Slots.FirstOrDefault(slot => slot.Nr == slotNr);
        }

        /// <summary>
        /// Compares Slot references, not numbers, so only Slot objects from this wrapper can match.
        /// Returns null when no pair holds the slot or when Read has not run yet.
        /// </summary>
        public ModuleEntry GetAssignedModuleOfSlot(Slot slot)
        {
            foreach (var mdpSlotPair in SlotModulePairs)
            {
                if (mdpSlotPair.Slot == slot)
                {
                    return mdpSlotPair.ModuleEntry;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an empty string rather than null, so CopyAssignment can call Equals on the
        /// result directly.
        /// </summary>
        public string GetCustomModuleNameOfSlot(Slot slot)
        {
            foreach (var mdpSlotPair in SlotModulePairs)
            {
                if (mdpSlotPair.Slot == slot)
                {
                    return mdpSlotPair.Name;
                }
            }

            return "";
        }

        /// <summary>
        /// Returns a zero-based position in Slots, not a slot number, or -1 when no slot has a
        /// module. Example: with three slots where the first and the third are assigned, the result
        /// is 2.
        /// </summary>
        public int GetLastUsedSlotIdx()
        {
            int idx = 0;
            int lastIdx = -1;
            foreach (var item in Slots)
            {
                if (item.IsModuleAssigned)
                    lastIdx = idx;
                idx++;
            }

            return lastIdx;
        }

        public bool ApplySlotAndMoveSubsequentAssignments(Slot slot, ModuleEntry moduleEntry, string name = null, Dictionary<uint, uint> movedAssignments = null)
        {
            // Asks MdpSlotList to move later assignments only when the target slot already holds a
            // module. movedAssignments is handed through so the callee can record what moved.
            bool success = Slave.MdpSlotList.AssignSlot(slot.EcSlot.SlotNr, moduleEntry.EcEniModuleEntry, name, slot.IsModuleAssigned, movedAssignments);
            // On failure nothing is refreshed, so both the configuration and the dependencies stay
            // as they were.
            if (!success)
                return false;

            // Update SlotModulePairs
            Update();

            // Update dependencies
            Slave.Device.UpdateDependencies();

            return true;
        }

        public bool ApplySlot(Slot slot, ModuleEntry moduleEntry, string name)
        {
            // Never asks for later assignments to move and records no moves.
            bool success = Slave.MdpSlotList.AssignSlot(slot.EcSlot.SlotNr, moduleEntry.EcEniModuleEntry, name, false, null);
            if (!success)
                return false;

            // Update SlotModulePairs
            Update();

            // Update dependencies
            Slave.Device.UpdateDependencies();

            return true;
        }

        public bool ClearSlot(Slot slot, Dictionary<uint, uint> movedAssignments = null, bool moveSubsequentAssignments = false)
        {
            // Whether later assignments shift into the freed slot is up to
            // moveSubsequentAssignments. On failure the method returns before Update.
            bool success = Slave.MdpSlotList.ClearSlot(slot.EcSlot.SlotNr, moveSubsequentAssignments, movedAssignments);
            if (!success)
                return false;

            // Update SlotModulePairs
            Update();

            // Update dependencies
            Slave.Device.UpdateDependencies();

            return true;
        }

        public bool MoveModule(Slot src, Slot dst)
        {
            // These checks run before MdpSlotList is touched, so a move from an empty slot or onto
            // a used one changes nothing.
            if (src.IsModuleAssigned == false) return false;
            if (dst.IsModuleAssigned == true) return false;

            // Handed to MdpSlotList to be filled and then dropped, so callers do not learn which
            // assignments moved.
            var movedAssignments = new Dictionary<uint, uint>();
            if (!Slave.MdpSlotList.MoveModule(src.EcSlot, dst.EcSlot, movedAssignments))
                return false;

            // Update SlotModulePairs
            Update();

            // Update dependencies
            Slave.Device.UpdateDependencies();

            return true;
        }

        public bool CopyModule(Slot src, Slot dst)
        {
            // The destination is not checked. Assigning with the move flag set lets an occupied
            // destination push its later assignments onward.
            if (src.IsModuleAssigned == false) return false;

            // Looks the entry up again by ident, so the copy uses this wrapper's own ModuleEntry
            // object.
            var moduleEntry = FindModuleEntry(src.ModuleEntry.EcEniModuleEntry.ModuleType.ModuleIdent);
            if (moduleEntry == null)
                return false;

            var movedAssignments = new Dictionary<uint, uint>();
            // Uses dst.Nr, while ApplySlot uses EcSlot.SlotNr. Both come from the same source slot
            // through Create.
            if (!Slave.MdpSlotList.AssignSlot(dst.Nr, moduleEntry.EcEniModuleEntry, null, true, movedAssignments))
                return false;

            // Update SlotModulePairs
            Update();

            // Copy settings from existing module to new one (customModuleName, CoeInitCommands ...)
            CopyAssignment(src, dst);

            // Update dependencies
            Slave.Device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// Copies a source slot's custom name and its non-fixed CoE init commands to the
        /// destination, and shifts each command's index from the source slot's increment to the
        /// destination's.
        /// </summary>
        private void CopyAssignment(Slot src, Slot dst)
        {
            // Copy customModule name if any
            string customName = src.Parent.Slave.MdpData.GetCustomModuleNameOfSlot(src);
            if (string.IsNullOrEmpty(customName) == false)
            {
                // check if customname exists already, if not, create it
                if (Slots.Where(slot => slot.IsModuleAssigned).Any(slot => GetCustomModuleNameOfSlot(slot).Equals(customName)) == false)
                {
                    SetCustomModuleName(dst, customName);
                }
            }

            // Copy CoeInitCommands if any
            // Get all supported SDOs for module src
            var srcSlotModulePairList = src.Parent.Slave.SlaveConfig.Settings.SlotModulePairs;
            var dstSlotModulePairList = dst.Parent.Slave.SlaveConfig.Settings.SlotModulePairs;
            var srcSlotToIndexList = srcSlotModulePairList.CreateSlotToIndexList();
            var dstSlotToIndexList = dstSlotModulePairList.CreateSlotToIndexList();
            foreach (var ecModule in srcSlotModulePairList)
            {
                // find module in slot
                if (ecModule.UsedSlotNumber != src.Nr)
                    continue;

                var srcProfile = ecModule.Data.Profile;
                // Ends the whole copy, not just this pair, when the source module has no profile
                // or object dictionary.
                if (srcProfile == null || srcProfile.ObjectDictionary == null)
                    return;

                // clone list for iteration
                var orgCoeIndices = srcProfile.ObjectDictionary.Objects.ToList();
                foreach (var kvp in orgCoeIndices)
                {
                    // find corresponding slotToIndex entry
                    var srcStp = srcSlotToIndexList.FirstOrDefault(m => m.SlotNr == src.Nr && m.DependOn == (kvp.Value.DependOnSlot ? EcConfigSlotModulePairList.SlotToIndex.EDependOn.ESlot : EcConfigSlotModulePairList.SlotToIndex.EDependOn.EGroup));
                    var dstStp = dstSlotToIndexList.FirstOrDefault(m => m.SlotNr == dst.Nr && m.DependOn == (kvp.Value.DependOnSlot ? EcConfigSlotModulePairList.SlotToIndex.EDependOn.ESlot : EcConfigSlotModulePairList.SlotToIndex.EDependOn.EGroup));
                    if (srcStp == null || dstStp == null)
                        continue;

                    // get CoeInitCommands of coeIndex
                    var initCmds = src.Parent.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.ToArray();
                    foreach (var initCmdOrg in initCmds)
                    {
                        // ignore predefined CoEInitCommands
                        // these are defined in the module itself and copied during relocation
                        if(initCmdOrg.Fixed)
                        {
                            continue;
                        }
                        else if(initCmdOrg.Index != kvp.Value.Index)
                        {
                            continue;
                        }

                        // A new command is built, and its transitions are added one by one, so
                        // source and copy do not share one transition collection.
                        var newInitCommand = new EcInfoCoeInitCommand
                        {
                            Index = initCmdOrg.Index,
                            SubIndex = initCmdOrg.SubIndex,
                            Data = initCmdOrg.Data,
                            Comment = initCmdOrg.Comment,
                            CompleteAccess = initCmdOrg.CompleteAccess,
                        };
                        foreach (var transition in initCmdOrg.Transition)
                        {
                            newInitCommand.Transition.Add(transition);
                        }

                        // calculate new index
                        newInitCommand.Index -= srcStp.Increment;
                        newInitCommand.Index += dstStp.Increment;

                        // add new command to slave mailbox
                        dst.Parent.Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(newInitCommand);
                    }
                }
            }
        }

        public bool IsModuleAllowed(Slot slot, ModuleEntry moduleEntry)
        {
            // Leaves the allowed-module rule entirely to the source slot.
            return slot.EcSlot.ModuleAllowed(moduleEntry.EcEniModuleEntry.ModuleType);
        }

        /// <summary>
        /// Writes the name onto the first used source slot with this number. An unused or missing
        /// slot gets no name, but Update and UpdateDependencies still run.
        /// </summary>
        public void SetCustomModuleName(Slot slot, string name)
        {
            foreach (var moduleSlot in Slave.MdpSlotList)
            {
                if (moduleSlot.SlotUsed == false) continue;
                if (moduleSlot.SlotNr != slot.Nr) continue;
                moduleSlot.SlotData.Name = name;
                break;
            }

            // Update SlotModulePairs
            Update();

            // Update dependencies
            Slave.Device.UpdateDependencies();
        }

        /// <summary>
        /// Writes only the configuration. The DownloadSlotConfiguration property keeps its old
        /// value until Read runs again.
        /// </summary>
        public void SetDownloadSlotConfiguration(bool value)
        {
            Slave.SlaveConfig.Information.Slots.DownloadModuleIdentList = value;

            // Update dependencies
            Slave.Device.UpdateDependencies();
        }

        /// <summary>
        /// Order matters. The configuration's pair list is cleared before MdpSlotList refills it,
        /// so no stale pairs remain. The modular device configuration is refreshed next, when
        /// present, and the pairs are then pushed back into MdpSlotList together with the module
        /// list.
        /// </summary>
        private void Update()
        {
            Slave.SlaveConfig.Settings.SlotModulePairs.Clear();
            Slave.MdpSlotList.GetSlotModulePairs(Slave.SlaveConfig.Settings.SlotModulePairs);
            if (Slave.SlaveConfig != null && Slave.SlaveConfig.Dependency.ModularDeviceConfig != null)
            {
                Slave.SlaveConfig.Dependency.ModularDeviceConfig.Update();
            }
            Slave.MdpSlotList.SetSlotModulePairs(Slave.SlaveConfig.Settings.SlotModulePairs, Slave.MdpModulesList);
        }

        /// <summary>
        /// Get Relocated of all pdos
        /// </summary>
        public static List<uint> CreatePdoIndexList(Slot slot, ModuleEntry module)
        {
            // Relocates every PDO of the module, RxPdo before TxPdo, for the given slot. Results
            // of 0 are left out. Returns null when a check fails, for example on a missing slot,
            // source slot, module or source entry.
            if (Logger.InternalError.Assert(slot != null, $"{nameof(EcEniSlaveMdp)}.CreatePdoIndexList: slot is null!"))
                return null;
            if (Logger.InternalError.Assert(slot.EcSlot != null, $"{nameof(EcEniSlaveMdp)}.CreatePdoIndexList: slot is null!"))
                return null;
            if (Logger.InternalError.Assert(module != null, $"{nameof(EcEniSlaveMdp)}.CreatePdoIndexList: module is null!"))
                return null;
            if (Logger.InternalError.Assert(module.EcEniModuleEntry != null, $"{nameof(EcEniSlaveMdp)}.CreatePdoIndexList: module is null!"))
                return null;

            var pdoIndexList = new List<uint>();

            // Keeps this list order, so RxPdo indexes come first in the result.
            var pdoLists = new List<List<EcInfoPdo>>
                            {
                                module.EcEniModuleEntry.ModuleType.RxPdo,
                                module.EcEniModuleEntry.ModuleType.TxPdo
                            };

            foreach (var pdoList in pdoLists)
            {
                foreach (var pdo in pdoList)
                {
                    // find pdo index
                    uint pdoIndex = RelocatePdoIndex(slot, pdo);
                    if (pdoIndex != 0) pdoIndexList.Add(pdoIndex);
                }
            }

            return pdoIndexList;
        }

        /// <summary>
        /// Relocate Pdo Entry
        /// </summary>
        public static uint RelocatePdoEntryIndex(Slot slot, ModuleEntry module, uint pdoIndex, uint pdoEntryIndex)
        {
            // Returns 0 when a check fails, and also when the PDO or the entry is not found.
            // Callers cannot tell these cases from a real result of 0.
            if (Logger.InternalError.AssertArgument(slot != null, $"{nameof(EcEniSlaveMdp)}:RelocatePdoEntryIndex(): slot is null!")) return 0;
            if (Logger.InternalError.AssertArgument(slot.EcSlot != null, $"{nameof(EcEniSlaveMdp)}:RelocatePdoEntryIndex(): slot is null!")) return 0;
            if (Logger.InternalError.AssertArgument(module != null, $"{nameof(EcEniSlaveMdp)}:RelocatePdoEntryIndex(): module is null!")) return 0;
            if (Logger.InternalError.AssertArgument(module.EcEniModuleEntry != null, $"{nameof(EcEniSlaveMdp)}:RelocatePdoEntryIndex(): module is null!")) return 0;

            var pdoList = new List<EcInfoPdo>();
            pdoList.AddRange(module.EcEniModuleEntry.ModuleType.RxPdo);
            pdoList.AddRange(module.EcEniModuleEntry.ModuleType.TxPdo);

            // Searches RxPdo before TxPdo and takes the first PDO with this index.
            var pdo = pdoList.FirstOrDefault(p => p.Index == pdoIndex);
            if (pdo == null) return 0;

            var pdoEntry = pdo.PdoEntries.FirstOrDefault(p => p.Index == pdoEntryIndex);
            if (pdoEntry == null) return 0;

            // Hands the found entry to the overload that does the arithmetic.
            return RelocatePdoEntryIndex(slot, module, pdoEntry);
        }

        /// <summary>
        /// Get relocate Pdo Entry
        /// </summary>
        internal static uint RelocatePdoEntryIndex(Slot slot, ModuleEntry module, EcInfoPdoEntry pdoEntry)
        {
            // SlotNr minus one makes slot 1 the base with no offset. Example: SlotNr 3,
            // SlotIndexIncrement 0x10 and a slot-dependent entry 0x6000 give 0x6000 + 2 * 0x10 =
            // 0x6020.
            uint slotIndex = slot.EcSlot.SlotNr - 1;
            uint slotGroup = slot.EcSlot.Slot.SlotGroup;

            // The slot dependency is checked first, so it wins when both flags are set. An entry
            // with neither flag keeps its index.
            if (pdoEntry.DependOnSlot)
            {
                return (pdoEntry.Index + (slotIndex * slot.EcSlot.Slot.SlotIndexIncrement));
            }
            else if (pdoEntry.DependOnSlotGroup)
            {
                // A group dependency uses the slot's group number itself, not minus one. Example:
                // group 2 with increment 0x100 adds 0x200.
                return (pdoEntry.Index + (slotGroup * slot.EcSlot.Slot.SlotGroupIndexIncrement));
            }

            return pdoEntry.Index;
        }

        /// <summary>
        /// Relocate Pdo 
        /// </summary>
        public static uint RelocatePdoIndex(Slot slot, ModuleEntry module, uint pdoIndex)
        {
            // Returns 0 on a failed check or when no RxPdo or TxPdo has this index.
            if (Logger.InternalError.AssertArgument(slot != null, $"{nameof(EcEniSlaveMdp)}:RelocatePdoIndex(): slot is null!")) return 0;
            if (Logger.InternalError.AssertArgument(slot.EcSlot != null, $"{nameof(EcEniSlaveMdp)}:RelocatePdoIndex(): slot is null!")) return 0;
            if (Logger.InternalError.AssertArgument(module != null, $"{nameof(EcEniSlaveMdp)}:RelocatePdoIndex(): module is null!")) return 0;
            if (Logger.InternalError.AssertArgument(module.EcEniModuleEntry != null, $"{nameof(EcEniSlaveMdp)}:RelocatePdoIndex(): module is null!")) return 0;

            var pdoList = new List<EcInfoPdo>();
            pdoList.AddRange(module.EcEniModuleEntry.ModuleType.RxPdo);
            pdoList.AddRange(module.EcEniModuleEntry.ModuleType.TxPdo);

            var pdo = pdoList.FirstOrDefault(p => p.Index == pdoIndex);
            if (pdo == null) return 0;
            return RelocatePdoIndex(slot, pdo);
        }

        /// <summary>
        /// Relocate Pdo 
        /// </summary>
        internal static uint RelocatePdoIndex(Slot slot, EcInfoPdo pdo)
        {
            // Same scheme as for entries, but with PDO increments. Example: PDO 0x1600, SlotNr 4
            // and SlotPdoIncrement 1 give 0x1603.
            uint slotIndex = slot.EcSlot.SlotNr - 1;
            uint slotGroup = slot.EcSlot.Slot.SlotGroup;

            if (pdo.DependOnSlot)
            {
                return pdo.Index + (slotIndex * slot.EcSlot.Slot.SlotPdoIncrement);
            }
            else if (pdo.DependOnSlotGroup)
            {
                return pdo.Index + (slotGroup * slot.EcSlot.Slot.SlotGroupPdoIncrement);
            }

            return pdo.Index;
        }

        /// <summary>
        /// Relocate InitCmd 
        /// </summary>
        public static uint RelocateInitCmdIndex(Slot slot, ModuleEntry module, uint initCmdIndex)
        {
            // Returns 0 on a failed check or when the module type has no init command with this
            // index.
            if (Logger.InternalError.AssertArgument(slot != null, $"{nameof(EcEniSlaveMdp)}:RelocateInitCmdIndex(): slot is null!")) return 0;
            if (Logger.InternalError.AssertArgument(slot.EcSlot != null, $"{nameof(EcEniSlaveMdp)}:RelocateInitCmdIndex(): slot is null!")) return 0;
            if (Logger.InternalError.AssertArgument(module != null, $"{nameof(EcEniSlaveMdp)}:RelocateInitCmdIndex(): module is null!")) return 0;
            if (Logger.InternalError.AssertArgument(module.EcEniModuleEntry != null, $"{nameof(EcEniSlaveMdp)}:RelocateInitCmdIndex(): slot is null!")) return 0;

            // Takes the first init command of the module type with this index.
            var cmd = module.EcEniModuleEntry.ModuleType.CoEInitCommands.FirstOrDefault(p => p.Index == initCmdIndex);
            if (cmd == null) return 0;
            return RelocateInitCmdIndex(slot, cmd);
        }

        /// <summary>
        /// Relocate InitCmd 
        /// </summary>
        internal static uint RelocateInitCmdIndex(Slot slot, EcInfoCoeInitCommand cmd)
        {
            // Init commands use the index increments, like PDO entries, not the PDO increments.
            uint slotIndex = slot.EcSlot.SlotNr - 1;
            uint slotGroup = slot.EcSlot.Slot.SlotGroup;

            if (cmd.DependOnSlot)
            {
                return cmd.Index + (slotIndex * slot.EcSlot.Slot.SlotIndexIncrement);
            }
            else if (cmd.DependOnSlotGroup)
            {
                return cmd.Index + (slotGroup * slot.EcSlot.Slot.SlotGroupIndexIncrement);
            }

            return cmd.Index;
        }

        /// <summary>
        /// Searches Read's pairs in order, looking at the input or output PDOs of each underlying
        /// configuration pair. A PDO counts only if it depends on the slot or group, unless
        /// skipDependOn is set. Returns the first matching pair's used slot number, or null.
        /// </summary>
        public uint? GetSlotNumberForPdoIndex(uint pdoIndex, bool isInput, bool skipDependOn = false)
        {
            foreach (var selectedModule in SlotModulePairs)
            {
                var pdos = isInput
                    ? selectedModule.EcSlotModulePair.Data.InputPdos
                    : selectedModule.EcSlotModulePair.Data.OutputPdos;

                foreach (var pdo in pdos)
                {
                    if (pdo != null && pdoIndex == pdo.Index && (skipDependOn == true || pdo.DependOnSlot == true || pdo.DependOnSlotGroup == true))
                    {
                        return selectedModule.EcSlotModulePair.UsedSlotNumber;
                    }
                }
            }

            return null;
        }

        public uint? GetModuleIdentForPdoIndex(uint pdoIndex, bool isInput, bool skipDependOn = false)
        {
            // Null from the slot search passes through unchanged. Otherwise the ident is read from
            // the pair in that slot.
            uint? slotNumber = GetSlotNumberForPdoIndex(pdoIndex, isInput, skipDependOn);
            return slotNumber == null
                ? null
                : GetModuleIdentOfSlotNumber((uint)slotNumber);
        }

        /// <summary>
        /// Same pattern as the PDO search, but checks each pair's profile object dictionary for the
        /// index. Pairs without a profile, dictionary or object map are passed over.
        /// </summary>
        public uint? GetSlotNumberForCoeIndex(uint coeObjectIndex, bool skipDependOn = false)
        {
            foreach (var selectedModule in SlotModulePairs)
            {
                var profile = selectedModule.EcSlotModulePair.Data.Profile;
                if (profile != null && profile.ObjectDictionary != null && profile.ObjectDictionary.Objects != null)
                {
                    if (profile.ObjectDictionary.Objects.ContainsKey(coeObjectIndex))
                    {
                        var obj = profile.ObjectDictionary.Objects[coeObjectIndex];
                        if (skipDependOn == true || obj.DependOnSlot == true || obj.DependOnSlotGroup == true)
                        {
                            return selectedModule.EcSlotModulePair.UsedSlotNumber;
                        }
                    }
                }
            }

            return null;
        }

        public uint? GetModuleIdentForCoeIndex(uint coeObjectIndex, bool skipDependOn = false)
        {
            uint? slotNumber = GetSlotNumberForCoeIndex(coeObjectIndex, skipDependOn);
            return slotNumber == null
                ? null
                : GetModuleIdentOfSlotNumber((uint)slotNumber);
        }

        /// <summary>
        /// Matches on the wrapper Slot's number and returns the configuration pair's module ident.
        /// Returns null when no pair from Read is in that slot.
        /// </summary>
        public uint? GetModuleIdentOfSlotNumber(uint slotNr)
        {
            var module = SlotModulePairs.FirstOrDefault(p => p.Slot.Nr == slotNr);
            return module == null
                ? null
                : module.EcSlotModulePair.Module.ModuleIdent;
        }

        /// <summary>
        /// Finds the PDO among the slave's configured input or output PDOs. Only PDOs that depend
        /// on the slot or group get an increment. Returns null when the PDO is missing, has no
        /// dependency, or the slot information is absent.
        /// </summary>
        public uint? GetPdoIndexIncrement(uint pdoIndex, ushort slotNb, bool isInput)
        {
            var slave = Slave.SlaveConfig;
            var pdos = isInput
                ? slave.Settings.InputPdos
                : slave.Settings.OutputPdos;

            // Get Pdo from Transmitted InputPdos 
            var pdo = pdos.FirstOrDefault(p => p.Index == pdoIndex);
            if (pdo == null)
                return null;

            // Increment only if dependent on slot.
            if (pdo.DependOnSlot || pdo.DependOnSlotGroup)
            {
                // Check Information valid
                if (slave.Information != null && slave.Information.Slots != null)
                {
                    // Fallback when no slot definition covers slotNb. It is the device-level slot
                    // PDO increment, even for a PDO that depends on the group.
                    uint pdoIncrement = slave.Information.Slots.SlotPdoIncrement;
                    uint instance = 1;

                    // Walks the slot definitions and adds up MaxInstances, where instance is the
                    // first 1-based slot number covered by the current definition. Example:
                    // MaxInstances 2 and 3 with slotNb 4. The first check is 1 + 2 > 4, which is
                    // false, so instance becomes 3. The next check is 3 + 3 > 4, so the second
                    // definition supplies the increment.
                    foreach (var slot in slave.Information.Slots)
                    {
                        if ((instance + slot.MaxInstances) > slotNb)
                        {
                            if (pdo.DependOnSlot)
                            {
                                pdoIncrement = slot.SlotPdoIncrement;
                            }
                            else if (pdo.DependOnSlotGroup)
                            {
                                pdoIncrement = slot.SlotGroupPdoIncrement;
                            }

                            break;
                        }

                        instance += slot.MaxInstances;
                    }
                    return pdoIncrement;
                }
            }

            return null;
        }

        /// <summary>
        /// Gives the index increment for a slot-dependent CoE object in the slot with number
        /// slotNb. Returns null when the configuration, profile, dictionary or object is missing,
        /// or when the object depends on neither slot nor group.
        /// </summary>
        public uint? GetCoeIndexIncrement(uint coeIndex, ushort slotNb)
        {
            var slave = Slave.SlaveConfig;
            if (slave == null 
                || slave.Settings == null 
                || slave.Settings.Profile == null 
                || slave.Information == null 
                || slave.Information.Slots == null)
            {
                return null;
            }

            var profile = slave.Settings.Profile;
            var objdict = profile.ObjectDictionary;
            if (objdict == null)
                return null;

            // Get Pdo from Transmitted ObjectDictionary
            if (objdict.Objects.ContainsKey(coeIndex) == false)
                return null;

            // Increment only if dependent on slot.
            var obj = objdict.Objects[coeIndex];
            bool dependOnSlot = obj.DependOnSlot;
            bool dependOnSlotGroup = obj.DependOnSlotGroup;
            if (!dependOnSlot && !dependOnSlotGroup)
                return null;

            // Get Pdo Increment from Device Information
            uint pdoIncrement = dependOnSlot
                ? slave.Information.Slots.SlotIndexIncrement
                : slave.Information.Slots.SlotGroupIndexIncrement;

            // Get list of all pdos of assigned modules
            var pdos = new List<EcInfoPdo>();
            // Collects the input and output PDOs of every configured pair. An object index that is
            // also a PDO index takes the PDO increment of the covering slot definition.
            var selectedModules = Slave.SlaveConfig.Settings.SlotModulePairs;
            foreach (var module in selectedModules)
            {
                pdos.AddRange(module.Data.InputPdos);
                pdos.AddRange(module.Data.OutputPdos);
            }

            // Get if Index exists in pdo list
            // Higher precedence over the device information
            // In the end, it is the user's right to override the default increment
            bool existsPdo = pdos.Any(p => p.Index == coeIndex);
            uint instance = 1;

            // Same covering-definition walk as GetPdoIndexIncrement. Example: if the covering
            // definition has SlotIndexIncrement 0x10 and SlotPdoIncrement 1, a slot-dependent
            // object gets 1 when its index is also a PDO index, and 0x10 otherwise.
            foreach (var slot in slave.Information.Slots)
            {
                if ((instance + slot.MaxInstances) > slotNb)
                {
                    if (dependOnSlot)
                    {
                        pdoIncrement = existsPdo
                            ? slot.SlotPdoIncrement
                            : slot.SlotIndexIncrement;
                    }
                    else
                    {
                        pdoIncrement = existsPdo
                            ? slot.SlotGroupPdoIncrement
                            : slot.SlotGroupIndexIncrement;
                    }
                    break;
                }

                instance += slot.MaxInstances;
            }

            return pdoIncrement;
        }

        /// <summary>
        /// Converts the modular device configuration's CoE init commands into the CoE view type,
        /// keeping their order.
        /// </summary>
        public List<EcEniSlaveCoe.InitCmd> GetModuleDefaultInitCommands()
        {
            var slave = Slave.SlaveConfig;
            var list = new List<EcEniSlaveCoe.InitCmd>();

            // module default Init commands from ESI
            // used to display values in GUI
            foreach (var initCmd in slave.Dependency.ModularDeviceConfig.CoEInitCommands)
            {
                list.Add(ConvertInitCmd(initCmd));
            }

            return list;
        }

        /// <summary>
        /// Returns an empty list when the pair has no underlying configuration pair, or when that
        /// pair's data has no init commands.
        /// </summary>
        public List<EcEniSlaveCoe.InitCmd> GetInitCommandsOfSlotModule(SlotModule slotModule)
        {
            // default init commands from module referenced in ESI
            var list = new List<EcEniSlaveCoe.InitCmd>();
            if (slotModule.EcSlotModulePair != null)
            {
                // SlotModule does not have Init commands, so get the underlying DataModule
                var org = slotModule.EcSlotModulePair.Data;
                if(org.CoEInitCommands != null)
                    list.AddRange(org.CoEInitCommands.Select(ConvertInitCmd));
            }
            return list;
        }

        /// <summary>
        /// Copies each field into the view type. Each transition is cast to
        /// EcEniSlaveInitCmd.ETransition, and such a cast keeps the numeric value, so both enums
        /// need matching values.
        /// </summary>
        private static EcEniSlaveCoe.InitCmd ConvertInitCmd(EcInfoCoeInitCommand cmd)
        {
            var converted = new EcEniSlaveCoe.InitCmd
            {
                Index = cmd.Index,
                SubIndex = cmd.SubIndex,
                Data = cmd.Data,
                Fixed = cmd.Fixed,
                CompleteAccess = cmd.CompleteAccess,
                Comment = cmd.Comment,
                Ccs = cmd.Ccs,
                Id = cmd.Id,
            };
            foreach (var transition in cmd.Transition)
                converted.Transition.Add((EcEniSlaveInitCmd.ETransition)transition);

            return converted;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Adapts a read-only pair list to EcListHelper.IItemList, giving index access and a count.
        /// </summary>
        public class ItemListSlotModule : EcListHelper.IItemList
        {
            readonly ReadOnlyCollection<SlotModule> _list;

            public ItemListSlotModule(ReadOnlyCollection<SlotModule> list)
            {
                // Throws ArgumentNullException when the list check reports a failure, so an
                // instance never holds a null list.
                if (Logger.InternalError.AssertListArgument(list, $"{nameof(EcEniSlaveMdp)}.ItemListSlotModule: list is null!"))
                    throw new System.ArgumentNullException(nameof(list));
                _list = list;
            }

            public EcListHelper.IItem Get(int idx)
            {
                // The read-only collection's indexer throws ArgumentOutOfRangeException when idx
                // is outside 0 to Size() - 1.
                return _list[idx];
            }

            public int Size()
            {
                return _list.Count;
            }
        }

        #endregion

        #region Structure

        /// <summary>
        /// View of one source slot. Its assignment state comes from the parent's pair list.
        /// </summary>
        public class Slot
        {
            # region Properties

            /// <summary>
            /// Parent
            /// </summary>
            internal EcEniSlaveMdp Parent { get; set; }

            /// <summary>
            /// Corresponding ECER's Slot
            /// </summary>
            internal EcEniEngine.EniGenerator.EcEniMdpSlotEntry EcSlot { get; set; }

            /// <summary>
            /// Slot Number
            /// </summary>
            public uint Nr { get; set; }

            /// <summary>
            /// Name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Image
            /// </summary>
            public byte[] ImageData { get; set; }

            /// <summary>
            /// Flag indicating if module is assigned to slot
            /// </summary>
            public bool IsModuleAssigned
            {
                // Recomputed on every read by a linear search, so it reflects SlotModulePairs as
                // of the last Read.
                get { return ModuleEntry != null; }
            }

            /// <summary>
            /// Module assigned to slot
            /// </summary>
            public ModuleEntry ModuleEntry
            {
                get
                {
                    // A slot without a parent reports no module instead of throwing.
                    if (Parent == null) return null;
                    return Parent.GetAssignedModuleOfSlot(this);
                }
            }

            #endregion
        }

        /// <summary>
        /// View of one source module, grouping the entries that can be assigned to slots.
        /// </summary>
        public class Module
        {
            #region Properties

            /// <summary>
            /// Parent
            /// </summary>
            internal EcEniSlaveMdp Parent { get; set; }

            /// <summary>
            /// Name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Image
            /// </summary>
            public byte[] ImageData { get; set; }

            /// <summary>
            /// Module entries
            /// </summary>
            public ReadOnlyCollection<ModuleEntry> ModuleEntries { get; set; }

            #endregion


            #region CTOR

            public Module()
            {
                // Starts with an empty, non-null entry list. Create replaces it with the real
                // entries.
                ModuleEntries = new List<ModuleEntry>().AsReadOnly();
            }

            #endregion
        }

        /// <summary>
        /// View of one assignable module entry. Its flat fields are copied from the source entry's
        /// module type in Create.
        /// </summary>
        public class ModuleEntry
        {
            #region Properties

            /// <summary>
            /// Parent
            /// </summary>
            internal Module Parent { get; set; }

            /// <summary>
            /// Corresponding ECER's ModuleEntry
            /// </summary>
            internal EcEniEngine.EniGenerator.EcEniModuleEntry EcEniModuleEntry { get; set; }

            /// <summary>
            /// Name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// ModuleIdent (= VendorId, ProductCode, ModuleType, RevisionNumber)
            /// </summary>
            public uint ModuleIdent { get; set; }

            /// <summary>
            /// Module Name (ModuleType -> Name)
            /// </summary>
            public string ModuleName { get; set; }

            /// <summary>
            /// Module Type (Name used by Esi file)
            /// </summary>
            public string ModuleType { get; set; }
            /// <summary>
            /// Copied from the module type's ModuleClass.
            /// </summary>
            public string ModuleClass { get; set; }

            /// <summary>
            /// Module (Name)
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// Image Data
            /// </summary>
            public byte[] ImageData { get; set; }
            /// <summary>
            /// Copied from the source entry.
            /// </summary>
            public byte[] ModuleClassImageData { get; set; }

            /// <summary>
            /// Safety Parameter Mapping
            /// </summary>
            public List<EcEniSlavePdo.Pdo> SafetyParaMapping { get; set; }

            #endregion


            #region CTOR

            public ModuleEntry()
            {
                // Starts empty so entries built outside Create still have a usable list.
                SafetyParaMapping = new List<EcEniSlavePdo.Pdo>();
            }

            #endregion
        }

        /// <summary>
        /// One slot with its assigned module entry, as matched by Read from a configuration pair.
        /// </summary>
        public class SlotModule : EcListHelper.IItem
        {
            #region Properties

            /// <summary>
            /// Source of UsedSlotNumber, the module ident and Data, which holds the PDOs, profile
            /// and init commands, for the lookups.
            /// </summary>
            internal EcConfigSlotModulePair EcSlotModulePair { get; set; }

            /// <summary>
            /// Taken from the configuration pair's CustomModuleName.
            /// </summary>
            public string Name { get; set; }

            public Slot Slot { get; set; }

            public ModuleEntry ModuleEntry { get; set; }

            /// <summary>
            /// list of all RelatedOdEntries
            /// </summary>
            public List<uint> RelatedOdEntries { get; set; }

            #endregion


            #region EcListHelper.IItem

            public string ToListItem()
            {
                // The slot number is printed in decimal with four digits after a literal 0x, and
                // the ident in hexadecimal with eight. Example: slot 12 with ident 0x1A2B gives
                // "0x0012-0x00001A2B". A missing slot or entry shows as 0.
                return $"0x{(uint)(Slot != null ? Slot.Nr : 0):D4}-0x{(uint)(ModuleEntry != null ? ModuleEntry.ModuleIdent : 0):X8}";
            }

            public int ToHashItem()
            {
                // Joins name, slot number and ident without separators. For example, name "A" with
                // slot 12 and name "A1" with slot 2 build the same string when the idents match.
                string hashItemString = "";
                hashItemString += string.IsNullOrEmpty(Name) ? "" : Name;
                hashItemString += $"{(Slot != null ? Slot.Nr : 0)}";
                hashItemString += $"{(ModuleEntry != null ? ModuleEntry.ModuleIdent : 0)}";

                // string.GetHashCode is not guaranteed to stay the same across processes or
                // runtime versions, so this value only compares items within one run.
                return hashItemString.GetHashCode();
            }

            #endregion
        }

        #endregion
    }
}
