/*
 * Builds the module and slot lists used to configure a modular slave. EcEniMdpModulesList groups
 * module types into one EcEniMdpModuleEntries per module class that some slot accepts, and each
 * group holds EcEniModuleEntry wrappers. EcEniMdpSlotList expands each slot description into
 * numbered slot entries, where the slot number is always the list index plus one. Assigning,
 * clearing and moving modules changes each entry's SlotData and keeps the slave's SlotModulePairs
 * settings in step through MoveAssignment and RemoveAssignment. SetSlotModulePairs rebuilds
 * SlotData from stored pairs without writing to the settings.
 */
using System.Collections.Generic;
using System.Linq;
using DraneZa;

// ReSharper disable once CheckNamespace
namespace EcEniEngine.EniGenerator
{
    class EcEniModuleEntry
    {
        private EcInfoModuleClass ModuleClass { get; set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public EcInfoModuleType ModuleType { get; private set; }

        /// <summary>
        /// The module type's own icon is preferred, with the module class icon as fallback; there
        /// is no icon at all when no module type is set.
        /// </summary>
        public byte[] ImageData => ModuleType == null ? null : ModuleType.ImageData16X14 ?? (ModuleClass != null ? ModuleClass.ImageData16X14 : null);
        public byte[] ModuleClassImageData => ModuleClass != null ? ModuleClass.ImageData16X14 : null;

        public EcEniModuleEntry(EcInfoModuleType moduleType, EcInfoModuleClass moduleClass)
        {
            ModuleType = moduleType;
            ModuleClass = moduleClass;

            // With a null module type, Name and Description stay null.
            if (moduleType != null)
            {
                Name = moduleType.Type;
                Description = moduleType.Name;
            }
        }
    }

    class EcEniMdpModuleEntries : List<EcEniModuleEntry>
    {
        private string ModuleClass { get; set; }
        private EcInfoModuleClass InfoModuleClass { get; set; }
        public string Name { get; private set; }

        public byte[] ImageData => InfoModuleClass == null ? null : InfoModuleClass.ImageData16X14;

        /// <summary>
        /// Name and InfoModuleClass come from the first class entry, searching the slots in order,
        /// whose Class equals moduleClass. If no slot lists it, both stay null but the entries are
        /// still built.
        /// </summary>
        public EcEniMdpModuleEntries(string moduleClass, EcInfoModuleTypeList modulesList, EcInfoSlotList slotList)
        {
            ModuleClass = moduleClass;
            InfoModuleClass = null;

            var found = false;
            if (slotList != null)
            {
                foreach (var slot in slotList)
                {
                    foreach (var moduleClassTmp in slot.ModuleClasses)
                    {
                        if (moduleClassTmp.Class != ModuleClass) continue;
                        Name = moduleClassTmp.Name;
                        InfoModuleClass = moduleClassTmp;
                        found = true;
                        break;
                    }
                    // Leaves the outer loop as well, so only the first match is used.
                    if (found) break;
                }
            }

            CreateEntries(modulesList);
        }

        private void CreateEntries(EcInfoModuleTypeList modulesList)
        {
            if (Logger.InternalError.AssertArgument(modulesList != null)) return;

            // Matches the class string exactly, so a null moduleClass collects only module types
            // that have a null class.
            var linqList = modulesList.Cast<EcInfoModuleType>().Where(entry => entry.ModuleClass == ModuleClass).Select(entry => new EcEniModuleEntry(entry, InfoModuleClass));
            AddRange(linqList.ToList());
        }
    }

    class EcEniMdpModulesList : List<EcEniMdpModuleEntries>
    {
        public EcEniMdpModulesList(EcInfoModuleTypeList moduleTypes, EcInfoSlotList slotList) { CreateModules(moduleTypes, slotList); }

        private void CreateModules(EcInfoModuleTypeList modulesList, EcInfoSlotList slotList)
        {
            // Keys are module classes, with a null class stored as "General", so each class yields
            // only one group.
            var moduleDict = new Dictionary<string, EcEniMdpModuleEntries>();

            if (Logger.InternalError.AssertArgument((modulesList != null) && (slotList != null))) return;

            foreach (var entry in modulesList)
            {
                if ((entry.ModuleClass != null) && (moduleDict.ContainsKey(entry.ModuleClass))) continue;
                if ((entry.ModuleClass == null) && moduleDict.ContainsKey("General")) continue;
                // A non-empty class is dropped when every slot restricts its classes and none of
                // them lists this one. A slot with an empty ModuleClasses list keeps every class.
                // For example, slots limited to [A,B] and [C] drop class D but keep A.
                if (!(string.IsNullOrEmpty(entry.ModuleClass))
                    && slotList.All(slot => slot.ModuleClasses.Count > 0 && slot.ModuleClasses.FirstOrDefault(moduleClass => moduleClass.Class == entry.ModuleClass) == null)) continue;

                var mdpModuleEntries = new EcEniMdpModuleEntries(entry.ModuleClass, modulesList, slotList);
                // An empty-string class is keyed as "" rather than "General", so it is grouped
                // apart from null.
                moduleDict[entry.ModuleClass ?? "General"] = mdpModuleEntries;
                Add(mdpModuleEntries);
            }
        }
    }

    class EcEniMdpSlotEntry
    {
        internal EcInfoSlot Slot { get; set; }

        public EcEniSlave Slave { get; private set; }

        public string SlotName { get; set; }
        public uint SlotNr { get; internal set; }

        public bool SlotUsed => SlotData != null;

        public EcSlotData SlotData { get; internal set; }

        /// <summary>
        /// Reads like "[Module 1 (X)] (Desc)", built from the slot name and the module description.
        /// </summary>
        public string AssignedModuleName => !SlotUsed ? string.Empty : $"[{SlotData.Name}] ({SlotData.ModuleEntry.Description})";

        public byte[] AssignedModuleIcon => !SlotUsed ? null : SlotData.ModuleEntry.ImageData;

        public byte[] ImageData { get; set; }

        public EcEniMdpSlotEntry(EcEniSlave slave, uint slotNr, EcInfoSlot slot)
        {
            // The constructor throws after the assert reports, so an entry never exists without a
            // slave and a slot.
            if (Logger.InternalError.AssertArgument(slave != null, "EcEniMdpSlotEntry: slave is null!")) throw new System.ArgumentNullException("slave");
            if (Logger.InternalError.AssertArgument(slot != null, "EcEniMdpSlotEntry: slot is null!")) throw new System.ArgumentNullException("slot");

            Slave = slave;
            Slot = slot;
            SlotNr = slotNr;
            ImageData = slot.ImageData16X14;

            var slotName = !string.IsNullOrEmpty(slot.Name) ? slot.Name : "Slot";
            // Group data for this slot's group overrides the default name and icon when it
            // supplies them.
            var slotData = slot.SlotList.SlotGroupDataList.FirstOrDefault(g => g.SlotGroup == slot.SlotGroup);
            if (slotData != null)
            {
                if (!string.IsNullOrEmpty(slotData.Name)) slotName = slotData.Name;
                if (slotData.ImageData != null) ImageData = slotData.ImageData;
            }

            // For example, slot 7 with no names reads "007 : Slot".
            SlotName = string.Format("{0:000} : {1}", slotNr, slotName);
        }

        public bool ModuleAllowed(EcInfoModuleType moduleType)
        {
            if (Logger.InternalError.Assert(Slot != null)) return false;
            return Slot.ModuleAllowed(moduleType);
        }
    }

    internal class EcEniMdpSlotList : List<EcEniMdpSlotEntry>
    {
        private readonly EcEniSlave _slave;

        public EcEniMdpSlotList(EcEniSlave slave)
        {
            // With a null slave, the list stays empty.
            if (Logger.InternalError.AssertArgument(slave != null, "EcEniMdpSlotList: slave is null")) return;
            _slave = slave;
            CreateSlots(_slave.SlaveConfig.Information.Slots);
        }

        private void AddSlot(EcEniMdpSlotEntry slot)
        {
            Add(slot);
            // AssignSlot, ClearSlot and SetSlotModulePairs turn slot numbers into indices as
            // slotNr - 1, which relies on this invariant.
            System.Diagnostics.Debug.Assert(slot.SlotNr == (IndexOf(slot) + 1));
        }

        private void CreateSlots(EcInfoSlotList slotList)
        {
            if (Logger.InternalError.AssertArgument(slotList != null && slotList.Count > 0)) return;

            var instances = (int)(slotList.Count > 1 ? (uint)slotList.Count : slotList[0].MaxInstances);
            System.Diagnostics.Debug.Assert((instances > 0));

            // Numbering carries on across slot descriptions. Descriptions with MaxInstances 2 and
            // 3 give slots 1–2 and 3–5.
            var slotNr = 1u;
            foreach (var slot in slotList)
                for (var instance = 0u; instance < slot.MaxInstances; instance++)
                    AddSlot(new EcEniMdpSlotEntry(_slave, slotNr++, slot));
        }

        /// <summary>
        /// With moveSubsequentAssignments, every used slot from slotNr onward is shifted one place
        /// toward the end, walking backwards so each target is vacated first. With Count 5 and
        /// slotNr 2, the loop moves 4→5, then 3→4, then 2→3, which frees slot 2.
        /// </summary>
        public bool AssignSlot(uint slotNr, EcEniModuleEntry moduleEntry, string name, bool moveSubsequentAssignments = false, Dictionary<uint, uint> movedAssignments = null)
        {
            if (moveSubsequentAssignments)
            {
                for (var i = Count - 1; i > (slotNr - 1); i--)
                {
                    if (this[i - 1].SlotData == null) continue;
                    _slave.SlaveConfig.Settings.SlotModulePairs.MoveAssignment(this[i - 1].SlotNr, this[i].SlotNr);
                    // Records each old slot number mapped to its new one so the caller can follow
                    // the shift.
                    if (movedAssignments != null && (this[i - 1].SlotData != null)) movedAssignments[this[i - 1].SlotNr] = this[i].SlotNr;

                    this[i].SlotData = this[i - 1].SlotData;
                    this[i - 1].SlotData = null;
                }

                return AssignSlotInt(slotNr, moduleEntry, name);
            }

            return AssignSlotInt(slotNr, moduleEntry, name);
        }

        /// <summary>
        /// Returns false and changes nothing when the slot is out of range or the entry is null. A
        /// default name is always built, but it is used only when name is null.
        /// </summary>
        private bool AssignSlotInt(uint slotNr, EcEniModuleEntry moduleEntry, string name)
        {
            var valid = (slotNr >= 1 && slotNr <= Count) && (moduleEntry != null);
            if (valid)
            {
                string desc;
                var addrTypeDescAppendix = 0;
                do
                {
                    // The counter starts at the used-slot count plus one and rises until no used
                    // slot's name begins with the candidate. For example, with "Module 1 (A)" and
                    // "Module 3 (B)" in use, it tries "Module 3", then settles on "Module 4 (X)".
                    // Because this is a prefix check, "Module 1" also matches "Module 10 (…)".
                    desc = $"Module {CountUsedSlots() + ++addrTypeDescAppendix}";
                    var foundMatch = false;
                    foreach (var slot in this)
                    {
                        if (slot.SlotData == null) continue;
                        if (!slot.SlotData.Name.StartsWith(desc)) continue;
                        foundMatch = true;
                        break;
                    }
                    if (foundMatch) continue;
                    desc += $" ({moduleEntry.Name})";
                    break;
                } while (true);
                // Replaces any module already in the slot; the settings pairs are not touched
                // here.
                this[(int)(slotNr - 1)].SlotData = new EcSlotData { Name = name ?? desc, ModuleEntry = moduleEntry };
            }
            return valid;
        }

        private uint CountUsedSlots()
        {
            uint count = 0;
            foreach (var slot in this)
            {
                if (slot.SlotUsed) count++;
            }
            return count;
        }

        /// <summary>
        /// Clears the slot and its settings assignment. With moveSubsequentAssignments, each later
        /// used slot moves up exactly one place, and empty slots are skipped. Clearing slot 2 with
        /// slot 3 empty and slot 4 used leaves 2 empty and moves 4→3.
        /// </summary>
        public bool ClearSlot(uint slotNr, bool moveSubsequentAssignments = false, Dictionary<uint, uint> movedAssignments = null)
        {
            var found = (slotNr >= 1 && slotNr <= Count);
            if (found)
            {
                this[(int)(slotNr - 1)].SlotData = null;
                _slave.SlaveConfig.Settings.SlotModulePairs.RemoveAssignment(slotNr);

                if (moveSubsequentAssignments)
                {
                    for (var i = (int)(slotNr - 1); i < (Count - 1); i++)
                    {
                        if (this[i + 1].SlotData == null) continue;
                        _slave.SlaveConfig.Settings.SlotModulePairs.MoveAssignment(this[i + 1].SlotNr, this[i].SlotNr);
                        this[i].SlotData = this[i + 1].SlotData;
                        this[i + 1].SlotData = null;

                        // Here this[i + 1].SlotNr is the old position and this[i].SlotNr the new
                        // one.
                        if (movedAssignments != null) movedAssignments[this[i + 1].SlotNr] = this[i].SlotNr;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Dictionary.Add throws if src's slot number is already a key in movedAssignments.
        /// </summary>
        public bool MoveModule(EcEniMdpSlotEntry src, EcEniMdpSlotEntry dst, Dictionary<uint, uint> movedAssignments)
        {
            if (Logger.InternalError.AssertArgument(src != null, "MoveModule: src is null!")) return false;
            if (Logger.InternalError.AssertArgument(dst != null, "MoveModule: dst is null!")) return false;
            if (Logger.InternalError.AssertArgument(movedAssignments != null, "MoveModule: movedAssignments is null!")) return false;

            movedAssignments.Add(src.SlotNr, dst.SlotNr);
            _slave.SlaveConfig.Settings.SlotModulePairs.MoveAssignment(src.SlotNr, dst.SlotNr);
            var name = "";
            // A custom name is kept only if a settings pair for the source slot number carries a
            // non-empty one; otherwise AssignSlot generates a default name.
            var x = _slave.SlaveConfig.Settings.SlotModulePairs.FirstOrDefault(p => p.UsedSlotNumber == src.SlotNr);
            if (x != null) name = x.CustomModuleName;

            // The source is emptied only after the destination assignment succeeds.
            if (!AssignSlot(dst.SlotNr, src.SlotData.ModuleEntry, (string.IsNullOrEmpty(name)) ? null : name)) return false;
            src.SlotData = null;
            return true;
        }

        /// <summary>
        /// Gives a zero-based index, or -1 when no slot is used.
        /// </summary>
        public int GetLastUsedSlotIdx()
        {
            var last = -1;
            for (var i = Count - 1; i >= 0; i--)
            {
                if (!this[i].SlotUsed) continue;
                last = i;
                break;
            }
            return last;
        }

        public void GetSlotModulePairs(List<EcConfigSlotModulePair> pairs)
        {
            // Appends to the caller's list, one pair per used slot in slot order, without clearing
            // what is already there.
            if (Logger.InternalError.AssertArgument(pairs != null)) return;

            var tmp = from entry in this where entry.SlotUsed select new EcConfigSlotModulePair(entry.SlotNr, entry.Slot, entry.SlotData.ModuleEntry.ModuleType, entry.SlotData.Name);
            pairs.AddRange(tmp);
        }

        public void SetSlotModulePairs(List<EcConfigSlotModulePair> pairs, EcEniMdpModulesList mdpModules)
        {
            // A null or empty pair list leaves current assignments as they are. Otherwise every
            // slot is cleared first, so slots missing from the pairs end up empty.
            if (pairs == null || (pairs.Count <= 0)) return;

            foreach (var slot in this) { slot.SlotData = null; }

            foreach (var pair in pairs)
            {
                // Pairs past the last slot are skipped here, and slot 0 is rejected by
                // AssignSlotInt's range check.
                if ((pair == null) || (pair.UsedSlotNumber > Count)) continue;

                var pairTmp = pair;
                // A pair matches when the module ident is the same and the pair's module compares
                // == to the entry's module type, searching across all class groups.
                var resultList = from module in mdpModules from moduleEntry in module where moduleEntry.ModuleType.ModuleIdent == pairTmp.Module.ModuleIdent && pairTmp.Module == moduleEntry.ModuleType select moduleEntry;
                foreach (var l in resultList)
                {
                    AssignSlotInt(pair.UsedSlotNumber, l, pair.CustomModuleName);
                    // Only the first match is assigned, and a null CustomModuleName yields a
                    // generated default name.
                    break;
                }
            }
        }
    }
}
