/*
 * Builds the modular-device view of one configured slave. For each slot-to-module assignment it
 * shifts the indexes of the module's PDOs, PDO entries, excludes, CoE init commands and object
 * dictionary by slot and slot-group increments. It also renames the PDOs after the module and
 * collects them into module PDO groups. Update drives this work, with each part gated by its own
 * feature flag, and ends by padding each group to its alignment with filler PDOs before storing
 * the result in OutputPdOs and InputPdOs. The merged object dictionary is not built in Update: it
 * is only marked dirty and rebuilt on the next Profile read, from the device profile plus every
 * module profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine
{
    class EcDependencyMdp
    {
        /// <summary>
        /// Set by Update when the object dictionary feature is on; read and cleared by the Profile
        /// getter.
        /// </summary>
        private bool _isProfileDirty = false;
        /// <summary>
        /// Merged profile built on demand; stays null until the first dirty read, and can remain
        /// null if neither the device nor any module has a usable profile.
        /// </summary>
        private EcInfoProfile _profile = null;

        public EcConfigSlave Configuration { get; set; }
        public List<EcInfoPdo> OutputPdOs { get; protected set; }
        public List<EcInfoPdo> InputPdOs { get; protected set; }
        public List<EcInfoCoEInitCommand> CoEInitCommands { get; protected set; }

        /// <summary>
        /// ESI Profile merged from all modules (with relocations applied)
        /// </summary>
        public EcInfoProfile Profile
        {
            get {
                // The flag is cleared before regenerating, so any number of reads after one Update
                // cause a single rebuild.
                if (_isProfileDirty) {
                    _isProfileDirty = false;
                    GenerateMergedProfile();
                }

                return _profile;
            }
        }

        public EcDependencyMdp(EcConfigSlave cfg)
        {
            Configuration = cfg;
            OutputPdOs = new List<EcInfoPdo>();
            InputPdOs = new List<EcInfoPdo>();
            CoEInitCommands = new List<EcInfoCoEInitCommand>();
        }

        /// <summary>
        /// Update module descriptions after a module was inserted/removed
        /// </summary>
        public void Update()
        {
            // Stale slot assignments are pruned before the pairs are walked.
            EcConfigSlotModulePairList currSlotModMap = Configuration.Settings.SlotModulePairs;
            currSlotModMap.RemoveUnreferencedSlotAssignments();

            // The device's own CoE init commands are reloaded first, and module commands are
            // appended after them in slot-pair order inside the loop, so the list is rebuilt on
            // each Update.
            if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds))
            {
                CoEInitCommands.Clear();
                if (Configuration.Information.Mailbox != null && Configuration.Information.Mailbox.CoE != null) {
                    CoEInitCommands.AddRange(Configuration.Information.Mailbox.CoE.CoEInitCommands);
                }
            }
            if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpObjectDictionary))
            {
                _isProfileDirty = true;
            }

            // Keys are module PDO group numbers, so AlignPdoGroups later emits groups in ascending
            // group order, each group keeping the order its PDOs were added in.
            SortedDictionary<UInt32, List<EcInfoPdo>> outputPdoGroups = new SortedDictionary<UInt32, List<EcInfoPdo>>();
            SortedDictionary<UInt32, List<EcInfoPdo>> inputPdoGroups = new SortedDictionary<UInt32, List<EcInfoPdo>>();

            if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos))
            {
                // The device's own PDOs go in first, under the device-level ModulePdoGroup, ahead
                // of any module PDOs that share that group.
                GroupPdos(Configuration.Information.ModulePdoGroup, outputPdoGroups, Configuration.Information.OutputPdos);
                GroupPdos(Configuration.Information.ModulePdoGroup, inputPdoGroups, Configuration.Information.InputPdos);
            }

            foreach (EcConfigSlotModulePair slotModulePair in currSlotModMap) {
                EcInfoModuleType module = slotModulePair.Module;

                // Only pairs not yet handled get their indexes shifted; relocation adds to Index,
                // so running it twice on the same data would add the offset twice.
                if (!currSlotModMap.HitSlotAssignment(slotModulePair)) {

                    // This is a new/unmodified slot to module relationship

                    if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos)) {
                        // checked if module is already relocated
                        RelocatePdos(slotModulePair, slotModulePair.Data.OutputPdos);
                        RelocatePdos(slotModulePair, slotModulePair.Data.InputPdos);
                    }

                    if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds)) {
                        // might be problematic if module is already relocated
                        RelocateCoEInitCmds(slotModulePair);
                    }

                    if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpObjectDictionary)) {
                        RelocateOd(slotModulePair);
                    }
                } else {
                    // We found a module configured for this slot
                    // but its modified or unmodified
                    // anyway we just want to finish its config...
                    currSlotModMap.MovedAssignments(slotModulePair);
                }

                if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos)) {
                    // Renaming runs for every pair, new or already relocated, so a changed
                    // CustomModuleName is picked up on each Update.
                    UpdatePdos(slotModulePair, slotModulePair.Data.OutputPdos);
                    UpdatePdos(slotModulePair, slotModulePair.Data.InputPdos);
                }

                if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos)) {

                    // Module PDOs are flagged MdpGenerated so that CountPdoBitLength counts them
                    // toward their group's bit length.
                    if (slotModulePair.Data.OutputPdos != null)
                        slotModulePair.Data.OutputPdos.ForEach(pdo => pdo.MdpGenerated = true);
                    // Grouped under the module's own ModulePdoGroup rather than the device's;
                    // GroupPdos skips PDOs with OverwrittenByModule set.
                    GroupPdos(module.ModulePdoGroup, outputPdoGroups, slotModulePair.Data.OutputPdos);

                    if (slotModulePair.Data.InputPdos != null)
                        slotModulePair.Data.InputPdos.ForEach(pdo => pdo.MdpGenerated = true);
                    GroupPdos(module.ModulePdoGroup, inputPdoGroups, slotModulePair.Data.InputPdos);
                }

                if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds)) {
                    CoEInitCommands.AddRange(slotModulePair.Data.CoEInitCommands);
                }
            }

            // Marks the end of this relocation pass on the slot-module list, after all pairs were
            // visited.
            currSlotModMap.RelocationFinished();

            if (Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpPdos))
            {
                // Alignment runs only after all modules are grouped, because the filler size
                // depends on the total bit length of each group.
                AlignPdoGroups(outputPdoGroups, EcPdoType.EOutput, OutputPdOs);
                AlignPdoGroups(inputPdoGroups, EcPdoType.EInput, InputPdOs);
            }
        }

        /// <summary>
        /// Appends pdoList to the bucket for modulePdoGroup, creating the bucket on first use; a
        /// null or empty list adds nothing and creates no bucket.
        /// </summary>
        private void GroupPdos(UInt32 modulePdoGroup, SortedDictionary<UInt32, List<EcInfoPdo>> pdoGroups, List<EcInfoPdo> pdoList)
        {
            if (pdoList == null || pdoList.Count <= 0)
                return;

            if (!pdoGroups.ContainsKey(modulePdoGroup))
                pdoGroups [modulePdoGroup] = new List<EcInfoPdo> ();

            pdoGroups[modulePdoGroup].AddRange(pdoList.Where(pdo => !pdo.OverwrittenByModule));
        }

        private void RelocatePdos(EcConfigSlotModulePair slotModulePair, List<EcInfoPdo> pdoList)
        {
            // Slot numbers count from 1 here, so slot 1 gets offset 0. Example: UsedSlotNumber 3
            // with SlotPdoIncrement 0x10 moves a slot-dependent PDO from 0x1600 to 0x1620; with
            // SlotGroup 1 and SlotGroupPdoIncrement 0x100, a group-dependent PDO moves a further
            // 0x100.
            UInt32 slotModuleIndex = slotModulePair.UsedSlotNumber - 1;
            UInt32 slotGroupNumber = slotModulePair.Slot.SlotGroup;
            foreach (EcInfoPdo pdo in pdoList) {
                // We've already done pdo entry inspection if required
                if (pdo.DependOnSlot) {
                    // For NI slot slaves the multiplier is the count of filled slots before this
                    // one, from SlotNrToModuleIndex, not the slot number minus one.
                    pdo.Index += (Configuration.IsNiSlotSlave ? SlotNrToModuleIndex(slotModulePair.UsedSlotNumber) : slotModuleIndex) * slotModulePair.Slot.SlotPdoIncrement;
                }
                if (pdo.DependOnSlotGroup) {
                    pdo.Index += (slotGroupNumber) * slotModulePair.Slot.SlotGroupPdoIncrement;
                }
                // Prefixes the name with the custom module name and module type; UpdatePdos later
                // keeps only the text after the last dot, so this prefix is replaced there.
                pdo.Name = String.Format("{0} ({1}).{2}", slotModulePair.CustomModuleName, slotModulePair.Module.Type, pdo.Name);

                foreach (EcInfoPdoEntry pdoE in pdo.PdoEntries) {
                    if (pdoE.DependOnSlot) {
                        // Entries use SlotIndexIncrement, the object-index step, while the PDO
                        // itself and its excludes use SlotPdoIncrement.
                        pdoE.Index += (Configuration.IsNiSlotSlave ? SlotNrToModuleIndex(slotModulePair.UsedSlotNumber) : slotModuleIndex) * slotModulePair.Slot.SlotIndexIncrement;
                    }
                    if (pdoE.DependOnSlotGroup) {
                        pdoE.Index += (slotGroupNumber) * slotModulePair.Slot.SlotGroupIndexIncrement;
                    }
                }
                
                // Exclude indexes name other PDOs, so they are shifted with the PDO increments to
                // keep matching PDOs relocated the same way.
                foreach (EcInfoPdoExclude exclude in pdo.Exclude) {
                    if (exclude.DependOnSlot) {
                        exclude.Index += (Configuration.IsNiSlotSlave ? SlotNrToModuleIndex(slotModulePair.UsedSlotNumber) : slotModuleIndex) * slotModulePair.Slot.SlotPdoIncrement;
                    }
                    if (exclude.DependOnSlotGroup) {
                        exclude.Index += (slotGroupNumber) * slotModulePair.Slot.SlotGroupPdoIncrement;
                    }
                }
            }
        }

        /// <summary>
        /// In the old EcLib communication, with NI-Slot Devices
        /// The module index was stored in the pdoIndex not the slot number
        /// So we need to loop through the modulelist to determine
        /// the modules index from the slotnumber.
        /// </summary>
        /// <returns>The module index.</returns>
        /// <param name="slotNumber">Slot number.</param>
        private UInt32 SlotNrToModuleIndex (UInt32 slotNumber) {

            // Slot numbers currently used by any slot-module pair.
            List <UInt32> filledSlotNumberList = Configuration.Settings.SlotModulePairs.Select (slotModulePair => slotModulePair.UsedSlotNumber).ToList ();

            EcInfoSlotList slots = Configuration.Information.Slots;

            // Walks slot numbers in order starting at 1, each slot description contributing
            // MaxInstances numbers, and counts the filled numbers before the requested one.
            // Example: two slots with MaxInstances 2 each and filled numbers 1, 3 and 4; asking
            // for 4 counts 1 and 3 and returns 2.
            UInt32 moduleIndex = 0;
            UInt32 currSlot = 1;
            for (UInt32 slotIdx = 0; slotIdx < slots.Count; slotIdx++) {
                for (UInt32 instance = 0; instance < slots [(int)slotIdx].MaxInstances; instance++) {
                    if (currSlot == slotNumber) {
                        return moduleIndex;
                    }

                    if (filledSlotNumberList.Any (s => s == currSlot)) {
                        moduleIndex++;
                    }

                    currSlot++;
                }
            }

            // A slotNumber past the last instance of the last slot is returned unchanged.
            return slotNumber;
        }

        private void UpdatePdos(EcConfigSlotModulePair slotModulePair, List<EcInfoPdo> pdoList)
        {
            foreach (EcInfoPdo pdo in pdoList) {
                // We only yank the name of the module here and 
                // replace it with the customized name of the module
                string pdoName = pdo.Name.Substring(pdo.Name.LastIndexOf ('.') + 1);

                pdo.Name = string.Format ("{0}.{1}", slotModulePair.CustomModuleName, pdoName);
            }
        }

        private void RelocateCoEInitCmds(EcConfigSlotModulePair slotModulePair)
        {
            // CoE commands use the slot number minus one even for NI slot slaves, and they use the
            // index increments rather than the PDO increments.
            UInt32 slotModuleIndex = slotModulePair.UsedSlotNumber - 1;
            UInt32 slotGroupNumber = slotModulePair.Slot.SlotGroup;

            foreach (EcInfoCoEInitCommand cmd in slotModulePair.Data.CoEInitCommands) {
                if (cmd.DependOnSlot) {
                    cmd.Index += ((slotModuleIndex) * slotModulePair.Slot.SlotIndexIncrement);
                }
                if (cmd.DependOnSlotGroup) {
                    cmd.Index += ((slotGroupNumber) * slotModulePair.Slot.SlotGroupIndexIncrement);
                }
            }
        }

        private void RelocateOd(EcConfigSlotModulePair slotModulePair)
        {
            if (slotModulePair.Data.Profile == null || slotModulePair.Data.Profile.ObjectDictionary == null)
                return;

            // The module's OrgData PDOs decide which increment applies. An object whose current,
            // not yet shifted index matches one of them moves by the PDO increments; all others
            // move by the index increments.
            List<EcInfoPdo> modulePdos = new List<EcInfoPdo>();
            modulePdos.AddRange(slotModulePair.Data.OrgData.InputPdos);
            modulePdos.AddRange(slotModulePair.Data.OrgData.OutputPdos);

            UInt32 slotModuleIndex = slotModulePair.UsedSlotNumber - 1;
            UInt32 slotGroupNumber = slotModulePair.Slot.SlotGroup;

            EcInfoOdItemMap odObjects = slotModulePair.Data.Profile.ObjectDictionary.Objects;
            // ToList() makes a copy (safe list for iterate and remove/add)
            foreach (KeyValuePair<UInt32, EcInfoOdObject> odObjectKeyPair in odObjects.ToList()) {
                EcInfoOdObject odObj = odObjectKeyPair.Value;
                bool isPdo = modulePdos.Any(p => p.Index == odObj.Index);

                if (odObj.DependOnSlot) {
                    odObj.Index += ((slotModuleIndex) * (isPdo ? slotModulePair.Slot.SlotPdoIncrement : slotModulePair.Slot.SlotIndexIncrement));
                }
                if (odObj.DependOnSlotGroup) {
                    odObj.Index += ((slotGroupNumber) * (isPdo ? slotModulePair.Slot.SlotGroupPdoIncrement : slotModulePair.Slot.SlotGroupIndexIncrement));
                }

                // A moved object is re-keyed. If its new index is already a key in the map, the
                // object is dropped after the warning, because its old key has already been
                // removed.
                if (odObjectKeyPair.Key != odObj.Index) {
                    // Remove old key and add the object again under its relocated index
                    odObjects.Remove(odObjectKeyPair.Key);
                    // -> Final ESI should have no duplicate indexes anyway...
                    if (odObjects.ContainsKey(odObj.Index)) {
                        Configuration.ConfigurationDevice.EniEngine.Notify(EcEniEngineCode.EWrnDuplicateOdObj, new object[] {
                            slotModulePair.Module.Type, odObj.Index, Configuration.Settings.PhysAddr
                        });
                    } else {
                        odObjects.Add(odObj.Index, odObj);
                    }
                }
            }
        }

        private void MergeProfile(EcConfigSlotModulePair slotModulePair)
        {
            EcEniEngineApp engine = Configuration.ConfigurationDevice.EniEngine;

            // Profile telegram data from every module can contain vendor ids and product ids
            // and names of the vendor/device
            // but also it can contain object dictionaries with the same index
            // -> we dirty handle that issue within this method
            EcInfoProfile moduleProfile = slotModulePair.Data.Profile;
            // A module contributes nothing when it has no profile, no object dictionary, or a
            // dictionary with neither objects nor data types.
            if (moduleProfile == null
                || moduleProfile.ObjectDictionary == null
                || (moduleProfile.ObjectDictionary.Objects.Count == 0
                    && moduleProfile.ObjectDictionary.DataTypes.Count == 0)) {
                // Leave if modules profile is empty
                return;
            }

            EcInfoOd moduleOd = moduleProfile.ObjectDictionary;
            // The first contributing module creates the merged profile when the device had none to
            // copy.
            if (_profile == null) {
                _profile = new EcInfoProfile();
                // Vendor, ID and Name will be derived from parent slave
                _profile.ObjectDictionary = new EcInfoOd ();
            }

            foreach (KeyValuePair<UInt32, EcInfoOdObject> objKeyPair in moduleOd.Objects) {
                EcInfoOdObject mObj = objKeyPair.Value;
                // On duplicate keys the object already present wins. Device objects come first
                // from CopyProfile, then modules in slot-pair order; a later duplicate is only
                // reported.
                if (_profile.ObjectDictionary.Objects.ContainsKey(objKeyPair.Key)) {
                    engine.Notify(EcEniEngineCode.EWrnDuplicateOdObj, new object[] {
                        slotModulePair.Module.Type, mObj.Index, Configuration.Settings.PhysAddr
                    });
                } else {
                    _profile.ObjectDictionary.Objects.Add(objKeyPair.Key, objKeyPair.Value);
                }
            }

            foreach (KeyValuePair<string, EcInfoOdDataType> dtKeyPair in moduleOd.DataTypes) {
                EcInfoOdDataType dt = dtKeyPair.Value;
                // Data types merge the same way, keeping the first one, but duplicates are dropped
                // without a warning.
                if (!_profile.ObjectDictionary.DataTypes.ContainsKey(dtKeyPair.Key)) {
                    _profile.ObjectDictionary.DataTypes.Add(dtKeyPair.Key, dt);
                }
            }
        }

        /// <summary>
        /// Return bit length from module defined PDOs
        /// </summary>
        private UInt32 CountPdoBitLength(List<EcInfoPdo> pdoList)
        {
            // Only PDOs assigned to a sync manager and flagged MdpGenerated count. Example: module
            // PDOs of 8 and 12 bits give 20.
            UInt32 bitLen = 0;
            foreach (EcInfoPdo pdo  in pdoList) {
                // Named variables that are part of the Process Image
                if (pdo.Sm != null && pdo.MdpGenerated) {
                    bitLen +=  pdo.BitLen;
                }
            }

            return bitLen;
        }

        /// <summary>
        /// Builds a filler PDO that pads a module PDO group: one entry of index 0 with the gap's
        /// bit length, on the first outputs sync manager for output PDOs or the first inputs sync
        /// manager for input PDOs. Returns null after reporting an error when there is no such sync
        /// manager.
        /// </summary>
        private EcInfoPdo CreateAlignPdo(EcPdoType type, UInt32 bitLength, UInt32 pdoIdx)
        {
            EcEniEngineApp engine = Configuration.ConfigurationDevice.EniEngine;

            EcInfoPdo pdo = new EcInfoPdo(type) {
                Fixed = true,
                Mandatory = true,
                MdpGenerated = true
            };

            int idx = EcInfoSyncManager.LookupFirstOf(Configuration.Information.SyncManagers, (type == EcPdoType.EOutput) ? EcSyncManagerType.EOutputs : EcSyncManagerType.EInputs);
            if (idx == -1) {
                engine.Notify((type == EcPdoType.EOutput) ? EcEniEngineCode.EErrNoValidRxSyncManagerForModuleAlignmentFound : EcEniEngineCode.EErrNoValidTxSyncManagerForModuleAlignmentFound, new object[] {
                    Configuration.Settings.PhysAddr
                });
                return null;
            }
            pdo.Sm = (UInt32)idx;
            pdo.Index = pdoIdx;
            pdo.Name = "ModuleAlignPDO";

            EcInfoPdoEntry pdoEntry = new EcInfoPdoEntry();
            pdo.PdoEntries.Add(pdoEntry);

            pdoEntry.BitLen = bitLength;
            pdoEntry.Index = 0;

            return pdo;
        }

        public static bool IsMdpAlignPdo(EcInfoPdo pdo)
        {
            // Recognizes the filler shape built by CreateAlignPdo; any MdpGenerated PDO with a
            // single index-0 entry matches.
            return (pdo.MdpGenerated && pdo.PdoEntries.Count == 1 && pdo.PdoEntries[0].Index == 0);
        }

        private EcInfoProfile CopyProfile()
        {
            // The merge starts from the device's first profile. Without one this returns null, and
            // MergeProfile then creates an empty profile when a module needs it.
            EcInfoProfile sourceProfile = Configuration.Information.FirstProfile;
            if (sourceProfile == null) {
                return null;
            }

            EcInfoProfile newProfile = sourceProfile.ShallowCopy();
            if (newProfile.ObjectDictionary == null) {
                newProfile.ObjectDictionary = new EcInfoOd();
            }

            if (sourceProfile.ObjectDictionary != null) {
                newProfile.ObjectDictionary.DataTypes = new EcInfoOdDataTypeMap(sourceProfile.ObjectDictionary.DataTypes);

                // Objects flagged OverwrittenByModule are left out, so a module object with the
                // same key can be added during merging instead of being rejected as a duplicate.
                foreach (KeyValuePair<UInt32, EcInfoOdObject> objectKeyPair in sourceProfile.ObjectDictionary.Objects) {
                    if (!objectKeyPair.Value.OverwrittenByModule)
                        newProfile.ObjectDictionary.Objects.Add(objectKeyPair.Key, objectKeyPair.Value);
                }
            }

            return newProfile;
        }

        private void AlignPdoGroups(SortedDictionary<UInt32, List<EcInfoPdo>> pdoGroups, EcPdoType type, List<EcInfoPdo> outPdoList)
        {
            List<EcInfoPdo> newPdoList = new List<EcInfoPdo>();

            // Groups are visited in ascending key order. Every group's PDOs end up in the result,
            // but only groups whose number indexes into ModulePdoGroupList are padded.
            foreach (KeyValuePair<UInt32, List<EcInfoPdo>> pdoKeyPair in pdoGroups) {
                UInt32 idx = pdoKeyPair.Key;
                List<EcInfoPdo> pdoList = pdoKeyPair.Value;

                if (idx < Configuration.Information.Slots.ModulePdoGroupList.Count) {
                    EcInfoModulePdoGroup grp = Configuration.Information.Slots.ModulePdoGroupList[(int)idx];

                    // What byte length does the module need
                    UInt32 bitLength = CountPdoBitLength(pdoList);

                    // A missing Alignment is reported and set to 1 byte on the group object
                    // itself, so later Updates find a value and do not report it again.
                    if (!grp.Alignment.HasValue) {
                        EcXmlUtility.ReportEsiError(Configuration, "ModulePdoGroup.Alignment (Attribute)");
                        grp.Alignment = 1;
                    }

                    // What is the alignment difference between module and defined alignment needs
                    UInt32 diffBits = EcDependencyProcessImage.AlignUp(bitLength, grp.Alignment.Value * 8) - bitLength;

                    // Is there a difference
                    if (diffBits > 0) {
                        // Align PED
                        // - use the module group constraints to generate filler PDOs
                        UInt32? pdoIdx = (type == EcPdoType.EInput) ? grp.TxPdo : grp.RxPdo;
                        // The filler index comes from the group's TxPdo for inputs or RxPdo for
                        // outputs; without it, the group stays unpadded.
                        if (!pdoIdx.HasValue) {
                            EcXmlUtility.ReportEsiError(Configuration, "ModulePdoGroup.TxPdo/.RxPdo (Attribute)");
                        } else {
                            // Example: a group of 20 bits with Alignment 2 is aligned to 16 bits;
                            // rounding 20 up to a multiple of 16 gives 32, so a 12-bit filler PDO
                            // is appended at the end of the group.
                            EcInfoPdo pdo = CreateAlignPdo(type, diffBits, pdoIdx.Value);
                            if (pdo != null) {
                                pdoList.Add(pdo);
                            }
                        }
                    }
                }

                // Groups are concatenated in key order whether or not they were padded.
                newPdoList.AddRange(pdoList);
            }

            // Update outPdoList only if it has real changed from last time
            EcDependencyPdo.UpdatePdoListIfChanged(newPdoList, outPdoList);
        }

        /// <summary>
        /// Looks up the module whose UsedSlotNumber equals cmd.MdpSlotNo. It removes cmd from that
        /// module's commands by reference or, failing that, removes the first command with the same
        /// Index and SubIndex. Returns false when there is no list, no module or no match.
        /// </summary>
        internal bool RemoveCoEInitCommand(EcInfoCoEInitCommand cmd)
        {
            EcConfigSlotModulePairList slotModuleMap = Configuration.Settings.SlotModulePairs;
            if (slotModuleMap == null) {
                return false;
            }

            EcConfigSlotModulePair slotModPair = slotModuleMap.FirstOrDefault(slot => slot.UsedSlotNumber == cmd.MdpSlotNo);
            if (slotModPair == null) {
                return false;
            }

            List<EcInfoCoEInitCommand> coeInitCmds = slotModPair.Data.CoEInitCommands;
            if (coeInitCmds != null) {
                if (coeInitCmds.Remove(cmd))
                    return true;

                EcInfoCoEInitCommand pCmd = coeInitCmds.Find(p => p.Index == cmd.Index && p.SubIndex == cmd.SubIndex);
                if (pCmd != null) {
                    return coeInitCmds.Remove(pCmd);
                }
            }

            return false;
        }

        /// <summary>
        /// Drops every command not marked Fixed from each module's command list and returns how
        /// many were removed; the device-level CoEInitCommands list is not touched. FindAll takes a
        /// snapshot, so the list can be changed during the loop.
        /// </summary>
        internal UInt32 RemoveNonFixedInitCmds()
        {
            EcConfigSlotModulePairList slotModuleMap = Configuration.Settings.SlotModulePairs;
            if (slotModuleMap == null) {
                return 0;
            }

            UInt32 removedCmds = 0;
            foreach (EcConfigSlotModulePair module in slotModuleMap) {
                List<EcInfoCoEInitCommand> coeInitCmds = module.Data.CoEInitCommands;
                if (coeInitCmds != null) {
                    List<EcInfoCoEInitCommand> oldCoeInitCmds = coeInitCmds.FindAll(p => !p.Fixed);
                    foreach (EcInfoCoEInitCommand cmd in oldCoeInitCmds) {
                        if (coeInitCmds.Remove(cmd)) {
                            removedCmds++;
                        }
                    }
                }
            }

            return removedCmds;
        }

        private void GenerateMergedProfile()
        {
            if (!Configuration.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpObjectDictionary))
                return;

            // Each rebuild starts over from the device profile, so modules removed since the last
            // merge drop out of the result.
            _profile = CopyProfile();

            foreach (EcConfigSlotModulePair slotModulePair in Configuration.Settings.SlotModulePairs) {
                MergeProfile(slotModulePair);
            }
        }
    }
}
