using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Dependency modular device profile
    /// </summary>
    sealed internal class EcDependencyMdp
    {
        /// <summary>
        /// Set by Update when the object dictionary feature is on; the merged profile is then
        /// rebuilt lazily on the next Profile read, not during Update.
        /// </summary>
        private bool _isProfileDirty;
        private EcEsiInfoProfile _profile;

        /// <summary>
        /// Slave configuration
        /// </summary>
        public EcConfigSlave Configuration { get; set; }

        /// <summary>
        /// Computed output PDO list
        /// </summary>
        public List<EcInfoPdo> OutputPdOs { get; protected set; }

        /// <summary>
        /// Computed input PDO list
        /// </summary>
        public List<EcInfoPdo> InputPdOs { get; protected set; }

        /// <summary>
        /// Computed CoE init command list
        /// </summary>
        public List<EcInfoCoeInitCommand> CoEInitCommands { get; protected set; }

        /// <summary>
        /// Computed profile dependency
        /// </summary>
        public EcEsiInfoProfile Profile
        {
            get
            {
                // The flag is cleared before rebuilding, so one Update leads to at most one
                // rebuild. Later reads return the cached _profile, which can be null when neither
                // a master profile nor any module object dictionary exists.
                if (_isProfileDirty)
                {
                    _isProfileDirty = false;
                    GenerateMergedProfile();
                }
                // With the object dictionary feature off, GenerateMergedProfile leaves _profile
                // untouched and this returns the earlier value.
                return _profile;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cfg">the slave configuration</param>
        public EcDependencyMdp(EcConfigSlave cfg)
        {
            // The lists start empty and are filled only by Update. The configuration is not
            // checked here; Update asserts it.
            Configuration = cfg;
            OutputPdOs = new List<EcInfoPdo>();
            InputPdOs = new List<EcInfoPdo>();
            CoEInitCommands = new List<EcInfoCoeInitCommand>();
        }

        /// <summary>
        /// Update all module dependent lists
        /// </summary>
        public void Update()
        {
            // Order matters. Orphaned slot assignments go first, then slave-level data is seeded.
            // Each slot pair is relocated and appended in list order, and alignment runs last on
            // the complete groups.
            Debug.Assert(Configuration != null, "Configuration != null");
            Debug.Assert(Configuration.Information != null, "Configuration.Information != null");

            EcConfigSlotModulePairList slotModulePairs = Configuration.Settings.SlotModulePairs;

            // We change slot pdo offsets AND module slot assignments, therefore we must remove
            // orphaned assignments before
            slotModulePairs.RemoveUnreferencedSlotAssignments();

            // Copy CoE init commands of slave and update to new index if it slot create
            if (Configuration.Settings.HasMdpFeature(
                EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds))
            {
                // Cleared and refilled only when the CoE feature is on; with it off the list keeps
                // whatever it held. The slave's own commands come first, and module commands are
                // appended after them in slot pair order.
                CoEInitCommands.Clear();

                // With no mailbox or no CoE section the list holds module commands only.
                if (Configuration.Information.Mailbox != null && Configuration.Information.Mailbox.Coe != null)
                    CoEInitCommands.AddRange(Configuration.Information.Mailbox.Coe.CoEInitCommands);
            }

            // Make sure you _always_ reset profile upon mdp changes, even if the mdp device does not
            // have object dictionaries. By doing so, we make sure that old mdp slot configs are
            // removed, whose EsiInformation will _not_ be updated anymore
            if (Configuration.Settings.HasMdpFeature(
                EcConfigSlaveSettings.MdpFeatureFlag.EMdpObjectDictionary))
            {
                Configuration.Settings.ResetProfile();
                // This only marks the merged profile for rebuild; the Profile getter does the
                // work.
                _isProfileDirty = true;
            }

            // Group user changed pdos by modulePdoGroup number
            var outputPdoGroups = new SortedDictionary<uint, List<EcInfoPdo>>();
            // Sorted by group number, so AlignPdoGroups emits groups in ascending group order. The
            // slave's own pdos are grouped before any module, so they lead their group.
            var inputPdoGroups = new SortedDictionary<uint, List<EcInfoPdo>>();
            if (Configuration.Settings.HasMdpFeature(
                EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos))
            {
                GroupPdos(Configuration.Information.ModulePdoGroup, outputPdoGroups, Configuration.Information.OutputPdos);
                GroupPdos(Configuration.Information.ModulePdoGroup, inputPdoGroups, Configuration.Information.InputPdos);
            }

            // The order of this list fixes the pdo order inside each group and the order of module
            // CoE commands.
            foreach (EcConfigSlotModulePair slotModulePair in slotModulePairs)
            {
                EcInfoModuleType module = slotModulePair.Module;
                Debug.Assert(module != null, "module != null");

                // You must move module indices if user module has _no_ slot assignments
                if (slotModulePairs.HitSlotAssignment(slotModulePair) == false)
                {
                    // Relocation adds to the indices in place; running it again on already shifted
                    // data would shift them a second time.
                    if (Configuration.Settings.HasMdpFeature(
                        EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos))
                    {
                        // Move pdo indices
                        RelocatePdos(slotModulePair, slotModulePair.Data.OutputPdos);
                        RelocatePdos(slotModulePair, slotModulePair.Data.InputPdos);

                    }

                    if (Configuration.Settings.HasMdpFeature(
                        EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds))
                    {
                        // Move coe-init-command indices
                        RelocateCoEInitCmds(slotModulePair);
                    }

                    if (Configuration.Settings.HasMdpFeature(
                        EcConfigSlaveSettings.MdpFeatureFlag.EMdpObjectDictionary))
                    {
                        // Move Od indices
                        RelocateOd(slotModulePair);
                    }
                }
                else
                {
                    // Give module the chance to remove assignment if module was succesfully
                    // relocated in group
                    slotModulePairs.MovedAssignments(slotModulePair);
                }

                if (Configuration.Settings.HasMdpFeature(
                    EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos))
                {
                    // Update pdo names
                    UpdatePdos(slotModulePair, slotModulePair.Data.OutputPdos);
                    UpdatePdos(slotModulePair, slotModulePair.Data.InputPdos);
                }

                if (Configuration.Settings.HasMdpFeature(
                    EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos))
                {
                    // Set new pdo groups
                    if (slotModulePair.Data.OutputPdos != null) slotModulePair.Data.OutputPdos.ForEach(pdo => pdo.MdpGenerated = true);
                    GroupPdos(module.ModulePdoGroup, outputPdoGroups, slotModulePair.Data.OutputPdos);

                    if (slotModulePair.Data.InputPdos != null) slotModulePair.Data.InputPdos.ForEach(pdo => pdo.MdpGenerated = true);
                    GroupPdos(module.ModulePdoGroup, inputPdoGroups, slotModulePair.Data.InputPdos);
                }

                if (Configuration.Settings.HasMdpFeature(
                    EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds))
                {
                    //Update CoE init commandos
                    CoEInitCommands.AddRange(slotModulePair.Data.CoEInitCommands);
                }
            }

            // Must follow the loop, once every pair has been relocated or had its assignment
            // handled.
            slotModulePairs.RelocationFinished();

            if (Configuration.Settings.HasMdpFeature(
                EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos))
            {
                // Align module pdos - alignment is done per module pdo group and fixed sm, thus we
                // cannot change ordering of pdos _after_ pdo alignment
                AlignPdoGroups(outputPdoGroups, EcPdoType.EOutput, OutputPdOs);
                AlignPdoGroups(inputPdoGroups, EcPdoType.EInput, InputPdOs);
            }
        }

        /// <summary>
        /// Group pdos list by module pdo group number
        /// </summary>
        /// <param name="modulePdoGroup">the module pdo group number</param>
        /// <param name="pdoGroups">the grouped pdo list</param>
        /// <param name="pdoList">the pdo list</param>
        private void GroupPdos(uint modulePdoGroup, SortedDictionary<uint, List<EcInfoPdo>> pdoGroups, List<EcInfoPdo> pdoList)
        {
            // CAN master has empty PDO sections in ESI
            if (pdoList != null && pdoList.Count > 0)
            {
                // A group key is created only for a non-empty list, so groups without pdos never
                // reach AlignPdoGroups.
                if (!pdoGroups.ContainsKey(modulePdoGroup))
                {
                    pdoGroups[modulePdoGroup] = new List<EcInfoPdo>();
                }
                // Add pdos to dictionary that are _not_ overwritten by module
                pdoGroups[modulePdoGroup].AddRange(
                    pdoList.Where(pdo => pdo.OverwrittenByModule == false));
            }
        }

        /// <summary>
        /// Relocate pdos according to slot change
        /// </summary>
        /// <param name="slotModulePair">slot module association</param>
        /// <param name="pdoList">the pdo list to be relocated</param>
        private void RelocatePdos(EcConfigSlotModulePair slotModulePair, List<EcInfoPdo> pdoList)
        {
            // Always positive because of *trivial* reason the user module defines its own slot configuration ;)
            var slotNumber = slotModulePair.UsedSlotNumber - 1;
            // Slot numbers are 1-based, so the first slot shifts by zero. Example without the NI
            // slot mapping: UsedSlotNumber 3 with SlotPdoIncrement 0x10 moves pdo 0x1A00 to
            // 0x1A20.
            var slotGroup = slotModulePair.Slot.SlotGroup;
            foreach (var pdo in pdoList)
            {
                if (pdo.DependOnSlot == true)
                {
                    // For NI slot slaves the slot position is replaced by SlotNrToModuleIndex,
                    // which counts assigned positions rather than all positions.
                    pdo.Index += (Configuration.IsNiSlotSlave ? SlotNrToModuleIndex(slotModulePair.UsedSlotNumber) : slotNumber) * slotModulePair.Slot.SlotPdoIncrement;
                }
                if (pdo.DependOnSlotGroup == true)
                {
                    pdo.Index += slotGroup * slotModulePair.Slot.SlotGroupPdoIncrement;
                }
                // The pdo is renamed even when no index moves; UpdatePdos later cuts this down to
                // the text after the last dot.
                pdo.Name = string.Format("{0} ({1}).{2}", slotModulePair.CustomModuleName, slotModulePair.Module.Type, pdo.Name);
                foreach (var pdoEntry in pdo.PdoEntries)
                {
                    if (pdoEntry.DependOnSlot == true)
                    {
                        // Entries address objects and use the index increments; the pdo itself and
                        // its excludes use the pdo increments.
                        pdoEntry.Index += (Configuration.IsNiSlotSlave ? SlotNrToModuleIndex(slotModulePair.UsedSlotNumber) : slotNumber) * slotModulePair.Slot.SlotIndexIncrement;
                    }
                    if (pdoEntry.DependOnSlotGroup == true)
                    {
                        pdoEntry.Index += slotGroup * slotModulePair.Slot.SlotGroupIndexIncrement;
                    }
                }
                // Exclude entries hold pdo indices, so they move by the pdo increments like the
                // pdo itself.
                foreach (var pdoEx in pdo.Exclude)
                {
                    if (pdoEx.DependOnSlot == true)
                    {
                        pdoEx.Index += (Configuration.IsNiSlotSlave ? SlotNrToModuleIndex(slotModulePair.UsedSlotNumber) : slotNumber) * slotModulePair.Slot.SlotPdoIncrement;
                    }
                    if (pdoEx.DependOnSlotGroup == true)
                    {
                        pdoEx.Index += slotGroup * slotModulePair.Slot.SlotGroupPdoIncrement;
                    }
                }
            }
        }

        /// <summary>
        /// Compute module slot address based on slot number
        /// </summary>
        /// <param name="slotNumber">the slot number</param>
        /// <returns>slot index</returns>
        private uint SlotNrToModuleIndex(uint slotNumber)
        {
            // Positions are numbered from 1 across all slots, each slot contributing MaxInstances
            // positions. The result counts assigned positions below slotNumber. Example: assigned
            // {1,3,4} and slotNumber 4 give 2.
            var assignedSlots = Configuration.Settings.SlotModulePairs.Select(slotModulePair => slotModulePair.UsedSlotNumber).ToList();
            EcInfoSlotList slots = Configuration.Information.Slots;
            uint computedSlotAddress = 0;
            uint slotNum = 1;
            foreach (var slot in slots)
            {
                for (uint i = 0; i < slot.MaxInstances; i++)
                {
                    if (slotNum == slotNumber)
                    {
                        return computedSlotAddress;
                    }
                    else if (assignedSlots.Any(s => s == slotNum))
                    {
                        computedSlotAddress++;
                    }
                    slotNum++;
                }
            }
            // Reached when slotNumber matches no position, e.g. 0 or beyond the last instance; the
            // input is then returned unchanged.
            return slotNumber;
        }

        /// <summary>
        /// Update pdos depending on slot module name
        /// </summary>
        /// <param name="slotModulePair">slot module association</param>
        /// <param name="pdoList">the pdo list to be updated</param>
        private void UpdatePdos(EcConfigSlotModulePair slotModulePair, List<EcInfoPdo> pdoList)
        {
            foreach (var pdo in pdoList)
            {
                // LastIndexOf gives -1 when there is no dot, so the whole name is kept. With
                // several dots only the last segment survives, e.g. "Mod1 (AX).Status.Word"
                // becomes "Mod1.Word".
                string pdoName = pdo.Name.Substring(pdo.Name.LastIndexOf('.') + 1);
                pdo.Name = string.Format("{0}.{1}", slotModulePair.CustomModuleName, pdoName);
            }
        }

        /// <summary>
        /// Relocate CoEInitCommands according to slot change
        /// </summary>
        /// <param name="slotModulePair">slot module association</param>
        private void RelocateCoEInitCmds(EcConfigSlotModulePair slotModulePair)
        {
            var slotNumber = slotModulePair.UsedSlotNumber - 1;
            var slotGroup = slotModulePair.Slot.SlotGroup;

            foreach (var initcmd in slotModulePair.Data.CoEInitCommands)
            {
                if (initcmd.DependOnSlot == true)
                {
                    // Init commands address objects, so they use the index increments, never the
                    // pdo increments.
                    initcmd.Index += slotNumber * slotModulePair.Slot.SlotIndexIncrement;
                }
                if (initcmd.DependOnSlotGroup == true)
                {
                    initcmd.Index += slotGroup * slotModulePair.Slot.SlotGroupIndexIncrement;
                }
            }
        }

        /// <summary>
        /// Relocate Object Dictionary scalars according to slot change
        /// </summary>
        /// <param name="slotModulePair">slot module association</param>
        private void RelocateOd(EcConfigSlotModulePair slotModulePair)
        {
            if (slotModulePair.Data.Profile == null || slotModulePair.Data.Profile.ObjectDictionary == null)
                // CANMaster has no profile
                return;
            // Build a list of all pdos for lookup in OD
            var pdoList = new List<EcInfoPdo>();
            // Original pdo indices are used because the object indices compared below are also
            // still unrelocated at that point.
            pdoList.AddRange(slotModulePair.Data.OrgData.InputPdos);
            pdoList.AddRange(slotModulePair.Data.OrgData.OutputPdos);

            var slotNumber = slotModulePair.UsedSlotNumber - 1;
            var slotGroup = slotModulePair.Slot.SlotGroup;

            var objects = slotModulePair.Data.Profile.ObjectDictionary.Objects;

            // Iterates a snapshot because entries are removed and re-added under new keys below;
            // changing the dictionary while enumerating it directly would throw.
            foreach (KeyValuePair<uint, EcEsiInfoOdObject> objPair in objects.ToList())
            {
                EcEsiInfoOdObject odObj = objPair.Value;

                // Objects describing a pdo shift by the pdo increments, all others by the index
                // increments.
                var isPdoIndex = pdoList.Any(p => p.Index == odObj.Index);

                if (odObj.DependOnSlot == true)
                {
                    odObj.Index += slotNumber * (isPdoIndex ? slotModulePair.Slot.SlotPdoIncrement : slotModulePair.Slot.SlotIndexIncrement);
                }
                if (odObj.DependOnSlotGroup == true)
                {
                    odObj.Index += slotGroup * (isPdoIndex ? slotModulePair.Slot.SlotGroupPdoIncrement : slotModulePair.Slot.SlotGroupIndexIncrement);
                }
                // relocate od entry!
                if (objPair.Key != odObj.Index)
                {
                    // On a collision the moved object is dropped after the warning; it stays
                    // removed from its old key.
                    objects.Remove(objPair.Key);
                    if (objects.ContainsKey(odObj.Index))
                    {
                        Configuration.ConfigurationDevice.EniEngine.Notify(EcEniEngineCode.EWrnDuplicateOdObj, slotModulePair.Module.Type, odObj.Index, Configuration.Settings.PhysAddr);
                    }
                    else
                        objects.Add(odObj.Index, odObj);
                }
            }
        }

        /// <summary>
        /// Merge Od
        /// </summary>
        /// <param name="slotModulePair">slot module association</param>
        private void MergeProfile(EcConfigSlotModulePair slotModulePair)
        {
            EcEniEngineApp eniEngine = Configuration.ConfigurationDevice.EniEngine;
            EcEsiInfoProfile profile = slotModulePair.Data.Profile;
            // A module lacking both objects and data types contributes nothing.
            if (profile == null || profile.ObjectDictionary == null || (profile.ObjectDictionary.Objects.Count == 0
                && profile.ObjectDictionary.DataTypes.Count == 0))
                // CANMaster & EnptiyModule has no profile or object dictionary
                return;

            EcEsiInfoOd sourceOd = profile.ObjectDictionary;

            // Null when the master had no profile; the first module with an object dictionary then
            // starts an empty one.
            if (_profile == null)
            {
                // First module does define OD cause _profile is null
                _profile = new EcEsiInfoProfile { ObjectDictionary = new EcEsiInfoOd() };
            }

            // track merge changes to update ES profile
            bool isDirty = false;

            // Merge lists
            foreach (KeyValuePair<uint, EcEsiInfoOdObject> objpair in sourceOd.Objects)
            {
                EcEsiInfoOdObject odObj = objpair.Value;
                // The first object merged under a key wins; later duplicates are only reported.
                // Master objects come first, then modules in slot pair order.
                if (_profile.ObjectDictionary.Objects.ContainsKey(objpair.Key))
                {
                    eniEngine.Notify(EcEniEngineCode.EWrnDuplicateOdObj, slotModulePair.Module.Type, odObj.Index, Configuration.Settings.PhysAddr);
                }
                else
                {
                    _profile.ObjectDictionary.Objects.Add(objpair.Key, objpair.Value);
                    isDirty = true;
                }
            }
            foreach (EcEsiInfoOdDataType odDatatype in sourceOd.DataTypes.Entries)
            {
                // Data types are matched by name; existing names are kept without a warning.
                if (_profile.ObjectDictionary.DataTypes.ContainsKey(odDatatype.Name) == false)
                {
                    _profile.ObjectDictionary.DataTypes.Add(odDatatype);
                    isDirty = true;
                }
            }
            if (isDirty)
            {
                // Caches are rebuilt only when something was added.
                _profile.ResetCacheData();
                _profile.UpdateCacheData();
            }
        }

        /// <summary>
        /// Count bitlength of pdos
        /// </summary>
        /// <param name="pdoList">the pdo list</param>
        /// <returns>number of bits</returns>
        private uint CountPdoBitLength(List<EcInfoPdo> pdoList)
        {
            uint bits = 0;
            foreach (var pdo in pdoList)
            {
                // Pdos without a sync manager or without the MdpGenerated flag do not affect the
                // padding.
                if (pdo.Sm != null && pdo.MdpGenerated)
                {
                    bits += pdo.BitLen;
                }
            }
            return bits;
        }

        /// <summary>
        /// Create pdo (empty) to align sm to a specified alignment value
        /// </summary>
        /// <param name="type">the pdo type</param>
        /// <param name="bitLength">the pdo bit length</param>
        /// <param name="pdoIdx">the pdo index</param>
        /// <returns>align pdo</returns>
        private EcInfoPdo CreateAlignPdo(EcPdoType type, uint bitLength, uint pdoIdx)
        {
            EcEniEngineApp eniEngine = Configuration.ConfigurationDevice.EniEngine;
            // Create new mdp align pdo (to fill empty rows in pdo drawing)
            var pdo = new EcInfoPdo(type) { Fixed = true, Mandatory = true, MdpGenerated = true };
            // The align pdo goes to the first sync manager of the matching direction.
            var smIdx = EcInfoSyncManager.LookupFirstOf(Configuration.Information.SyncManagers, type == EcPdoType.EOutput ? EcSyncManagerType.EOutputs : EcSyncManagerType.EInputs);
            if (smIdx == -1)
            {
                // This is a workaround to support sm-pdo adjustment for CAN masters.
                // CAN has outputs, inputs for two sm (SM2 and SM3), but the ESI says the for the first two sms are the outputs.
                // Theoretically, we should check for a CAN master in ESI (GroupType="CANsystem") 
                // and start pdo adjustment _after_ the first sm (lookup for SM2 and SM3).
                // However, since we are not able to apply drag & drop for CAN slots in TC2, we can revert the pdo types
                // in the path above. This simplification is legal, because sm assignments are _fixed_ on masters and not dynamic.
                eniEngine.Notify(type == EcPdoType.EOutput ? EcEniEngineCode.EErrCreateAlignPdoUndefInSyncMgr : EcEniEngineCode.EErrCreateAlignPdoUndefOutSyncMgr, Configuration.Settings.PhysAddr);
                // Null tells AlignPdoGroups to add no padding for this group.
                return null;
            }
            pdo.Sm = (uint)smIdx;
            pdo.Index = pdoIdx;  // Use same idx as fixed pdo idx
            pdo.Name = "ModuleAlignPDO";
            // Create new pdo entry which fits alignment
            var pdoEntry = new EcInfoPdoEntry();
            pdo.PdoEntries.Add(pdoEntry);
            pdoEntry.BitLen = bitLength;
            pdoEntry.Index = 0;        // Empty, has no correspondence to application
            // Append align pdo
            return pdo;
        }

        /// <summary>
        /// Check whether pdo is _created_ align pdo
        /// </summary>
        /// <param name="pdo">the pdo</param>
        /// <returns>true/false</returns>
        public static bool IsMdpAlignPdo(EcInfoPdo pdo)
        {
            // These conditions match what CreateAlignPdo builds. EcDependencyPdoEntry likewise
            // omits SubIndex, Name and DataType for index 0 entries.
            return pdo.MdpGenerated && pdo.PdoEntries.Count == 1 && pdo.PdoEntries[0].Index == 0;
        }

        /// <summary>
        /// Copy esi profile and copy Od but allow first add-on module to overwrite (only one) Od objects of master.
        /// </summary>
        /// <returns>copied profile of master</returns>
        private EcEsiInfoProfile CopyProfile()
        {
            // Returns null without a master profile; _profile then stays null until MergeProfile
            // creates one.
            EcEsiInfoProfile masterProfile = Configuration.EsiInformation.FirstProfile;
            if (masterProfile == null)
                return null;
            // Make a _shallow_ copy to prevent that we alter the master esi information
            EcEsiInfoProfile profile = masterProfile.ShallowCopy();
            // Make a _new_ od object because we modify the lists while adding new add-on modules
            if (profile.ObjectDictionary == null)
            {
                profile.ObjectDictionary = new EcEsiInfoOd();
            }
            if (masterProfile.ObjectDictionary != null)
            {
                profile.ObjectDictionary.DataTypes = EcEsiInfoOdDataTypeMap.Create(masterProfile.ObjectDictionary.DataTypes);
                foreach (KeyValuePair<uint, EcEsiInfoOdObject> entry in masterProfile.ObjectDictionary.Objects)
                {
                    // Only add object if not overwritten by module mdp
                    if (!entry.Value.OverwrittenByModule)
                    {
                        // Skipping overwritten master objects lets the module object at that key
                        // be merged by MergeProfile instead of being reported as a duplicate.
                        profile.ObjectDictionary.Objects.Add(entry.Key, entry.Value);
                    }
                }
            }
            return profile;
        }

        /// <summary>
        /// Align pdos within its pdo group
        /// </summary>
        /// <param name="pdoGroups">the pdo groups</param>
        /// <param name="type">output / input</param>
        /// <param name="outPdoList">computed pdo list</param>
        private void AlignPdoGroups(SortedDictionary<uint, List<EcInfoPdo>> pdoGroups, EcPdoType type, List<EcInfoPdo> outPdoList)
        {
            // Iterate over all different generated pdo groups, align them separately
            // Major issue: Hard to get right order of output/input pdos per pdo-group (changing the order is really bad since
            // the pdos define in/outputs for different pirpherals)
            var pdoList = new List<EcInfoPdo>();
            foreach (var pair in pdoGroups)
            {
                // Groups are handled in ascending key order, and each is padded separately.
                var pdoGroup = pair.Key;
                var pdoGroupList = pair.Value;
                // Sometime the mdp key is wrong
                if (pdoGroup < Configuration.Information.Slots.ModulePdoGroupList.Count)
                {
                    // Group keys without a settings entry are passed through unpadded.
                    EcInfoModulePdoGroup modulePdoGroupSettings = Configuration.Information.Slots.ModulePdoGroupList[(int)pdoGroup];
                    Debug.Assert(modulePdoGroupSettings != null, "modulePdoGroupSettings != null");

                    uint bitLength = CountPdoBitLength(pdoGroupList);
                    // A alignment below 1 is invalid, use 1 in maintenance mode
                    if (modulePdoGroupSettings.Alignment == null)
                    {
                        EcXmlUtility.ReportEsiError(Configuration, "ModulePdoGroup.Alignment (Attribute)");
                        // Written back to the ESI settings object, so the error is reported once
                        // and later runs use 1.
                        modulePdoGroupSettings.Alignment = 1;
                    }
                    // Alignment is in bytes. Example: 20 bits with Alignment 2 round up to 32
                    // bits, giving 12 bits of padding; 0 means the group is already aligned.
                    uint alignment = EcPdiUtils.AlignUp(bitLength, modulePdoGroupSettings.Alignment.Value * 8) - bitLength;
                    if (alignment != 0)
                    {
                        uint? pdoIdx = type == EcPdoType.EOutput ? modulePdoGroupSettings.TxPdo : modulePdoGroupSettings.RxPdo;
                        if (pdoIdx == null)
                        {
                            EcXmlUtility.ReportEsiError(Configuration, "ModulePdoGroup.TxPdo/.RxPdo (Attribute)");
                        }
                        else
                        {
                            EcInfoPdo alignPdo = CreateAlignPdo(type, alignment, pdoIdx.Value);
                            if (alignPdo != null)
                            {
                                // Padding goes after the group's pdos, so it always ends the
                                // group.
                                pdoGroupList.Add(alignPdo);
                            }
                        }
                    }
                }
                pdoList.AddRange(pdoGroupList);
            }
            // outPdoList keeps its identity; only its contents are swapped when something differs.
            EcDependencyPdo.UpdatePdoListIfChanged(pdoList, outPdoList);
        }

        /// <summary>
        /// Remove reference to CoEInitCommand when it's removed from Esi-Profile
        /// </summary>
        /// <param name="cmd">the CoE command</param>
        /// <returns>true/false</returns>
        internal bool RemoveCoEInitCommand(EcInfoCoeInitCommand cmd)
        {
            // Slot modules are already profiled
            EcConfigSlotModulePairList slotModulePairs = Configuration.Settings.SlotModulePairs;
            if (slotModulePairs == null)
                return false;
            // The owning slot is found through the slot number recorded on the command.
            EcConfigSlotModulePair slot = slotModulePairs.FirstOrDefault(
                pair => pair.UsedSlotNumber == cmd.MdpSlotNo
                );
            if (slot == null)
                return false;
            List<EcInfoCoeInitCommand> cmdList = slot.Data.CoEInitCommands;
            if (cmdList != null)
            {
                // The reference match comes first. The fallback matches by index and subindex when
                // the stored command is a different instance, and only the first match is removed.
                if (cmdList.Remove(cmd))
                    return true;

                // Slow path!!! (fix because index could be dynamic)
                var toDelete = cmdList.Find(p => p.Index == cmd.Index && p.SubIndex == cmd.SubIndex);
                if (toDelete != null)
                {
                    return cmdList.Remove(toDelete);
                }
            }
            // Cmd is not slot dependent or not fixed
            return false;
        }

        /// <summary>
        /// Remove non-fixed dependent CoEInitCommands (during emg-switch-over)
        /// </summary>
        /// <returns>number of removed commands</returns>
        internal uint RemoveNonFixedInitCmds()
        {
            // Slot modules are already profiled
            EcConfigSlotModulePairList slotModulePairs = Configuration.Settings.SlotModulePairs;
            if (slotModulePairs == null)
                return 0;
            uint initCmdCount = 0;
            foreach (EcConfigSlotModulePair slot in slotModulePairs)
            {
                List<EcInfoCoeInitCommand> cmdList = slot.Data.CoEInitCommands;
                if (cmdList != null)
                {
                    // FindAll builds a separate list, so removing from cmdList while looping over
                    // it is allowed.
                    List<EcInfoCoeInitCommand> toDelete = cmdList.FindAll(p => { return p.Fixed == false; });
                    foreach (EcInfoCoeInitCommand cmd in toDelete)
                    {
                        if (cmdList.Remove(cmd))
                        {
                            // Only module command lists change here; the aggregated
                            // CoEInitCommands list reflects this after the next Update.
                            initCmdCount++;
                        }
                    }                     
                }
            }            
            return initCmdCount;
        }        

        /// <summary>
        /// Generate profile with module profiles depending on module
        /// </summary>
        private void GenerateMergedProfile()
        {
            // With the feature off, the current _profile is kept as it is.
            if (!Configuration.Settings.HasMdpFeature(
                EcConfigSlaveSettings.MdpFeatureFlag.EMdpObjectDictionary))
                return;

            // Always init with master profile again because of possible slot changes
            _profile = CopyProfile();

            EcConfigSlotModulePairList slotModulePairs = Configuration.Settings.SlotModulePairs;
            // Modules merge in slot pair order, so an earlier module wins a duplicate object key.
            foreach (EcConfigSlotModulePair slotModulePair in slotModulePairs)
            {
                EcInfoModuleType module = slotModulePair.Module;
                Debug.Assert(module != null, "module != null");

                MergeProfile(slotModulePair);
            }
        }
    }
}
