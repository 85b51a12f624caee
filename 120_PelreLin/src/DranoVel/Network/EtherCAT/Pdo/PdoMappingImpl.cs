/*
 * Keeps a device's receive and transmit PDO lists in step with its device description and the
 * modules plugged into its slots, and reports changes through the Changed event. Lists are built
 * from the device's own description PDOs plus each slotted module's PDOs. Module PDOs get
 * slot-based index offsets and a module-prefixed name, and are inserted in slot order. Changes to
 * the slot collection remove and re-add a slot's PDOs, while reset, project load and deep clone
 * rebuild the lists as a whole. Each PdoInfo reports its own edits back through Pdo_Changed, which
 * forwards them on Changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;

namespace PelreLin.DranoVel.Network.EtherCAT.Pdo
{
    /// <summary>
    /// Holds the Rx and Tx PdoInfo collections for one device. Instances sort by which of their
    /// lists contain assigned PDOs.
    /// </summary>
    internal class PdoMappingImpl : IPdoMapping, IComparable<PdoMappingImpl>
    {
        /// <summary>
        /// Subscribes to the device's slot collection so that plugging or unplugging a module adds
        /// or removes that module's PDOs. The device is held weakly, so this mapping does not keep
        /// it from being collected.
        /// </summary>
        internal PdoMappingImpl(NodeInfo_ECAT_DeviceBase device)
        {
            _weakDevice = new WeakReference<NodeInfo_ECAT_DeviceBase>(device);

            RxPdosInternal = new ObservableCollectionEx<PdoInfo>();
            TxPdosInternal = new ObservableCollectionEx<PdoInfo>();

            // The cast throws InvalidCastException unless SlotHasModuleList really is an
            // ObservableCollection<SlotInfo>.
            var slots = (ObservableCollection<SlotInfo>)device.Slots.SlotHasModuleList;
            slots.CollectionChanged += SlotChangedNotify;
        }

        /// <summary>
        /// The sender is the device as read from the weak reference at raise time, so it can be
        /// null. The second argument describes what was added, removed, renamed, reset or had its
        /// assign state changed.
        /// </summary>
        public event Action<object, WhatHappenToPdo> Changed;
        /// <summary>
        /// Returns the same instance as RxPdosInternal, so changes made through either reference
        /// affect one list.
        /// </summary>
        public ObservableCollection<PdoInfo> RxPdos { get => RxPdosInternal; }
        public ObservableCollection<PdoInfo> TxPdos { get => TxPdosInternal; }

        /// <summary>
        /// The Ex collection types supply the AddRange, InsertRange and RemoveRange calls used
        /// throughout this class.
        /// </summary>
        internal ObservableCollectionEx<PdoInfo> RxPdosInternal { get; }
        internal ObservableCollectionEx<PdoInfo> TxPdosInternal { get; }

        /// <summary>
        /// Both flags start as true and can only be changed from inside the assembly.
        /// </summary>
        public bool IsRxPdosEditable { get; internal set; } = true;
        public bool IsTxPdosEditable { get; internal set; } = true;

        /// <summary>
        /// Rebuilds the chosen list or lists from the description, then lets the device run its own
        /// post-reset step. Nothing happens when the device is gone or has no DeviceInfo.
        /// </summary>
        public void ResetToDefault(PdoMappingType pdoMappingType)
        {
            var device = GetWeakDevice();
            if (null == device?.DeviceInfo)
                return;

            ResetToEsiDefault(pdoMappingType);
            device.AfterResetPdo(pdoMappingType);
        }

        /// <summary>
        /// Orders by an assignment rank: 0 when nothing is assigned, 1 when only Rx PDOs are
        /// assigned, 2 when only Tx PDOs are assigned, and 3 when both are. For example, a mapping
        /// with only assigned Tx PDOs sorts after one with only assigned Rx PDOs.
        /// </summary>
        public int CompareTo(PdoMappingImpl other)
        {
            int GetOrderNumber(PdoMappingImpl pdoMapping)
            {
                var hasTxPdosAssigned = pdoMapping.TxPdos.Any(x => x.IsAssigned);
                var hasRxPdosAssigned = pdoMapping.RxPdos.Any(x => x.IsAssigned);

                if (hasTxPdosAssigned && hasRxPdosAssigned)
                    return 3;
                else if (hasTxPdosAssigned)
                    return 2;
                else if (hasRxPdosAssigned)
                    return 1;
                else
                    return 0;
            }

            var thisOrderNumber = GetOrderNumber(this);
            var otherOrderNumber = GetOrderNumber(other);

            return thisOrderNumber.CompareTo(otherOrderNumber);
        }

        /// <summary>
        /// Checks that every PDO that came from the description, whether unchanged, edited or
        /// marked removed, still matches what the description produces now. It rebuilds fresh lists
        /// and compares them. It returns false when the device or its DeviceInfo is missing.
        /// </summary>
        public bool CheckOriginPdoConsistensy()
        {
            var device = GetWeakDevice();
            if (null == device?.DeviceInfo)
                return false;

            // PDOs with any other ModifySymbol are user additions with no description counterpart,
            // so they are left out of the comparison.
            var originRxPdoNatives = RxPdosInternal.Where(x => ModifySymbol.NativeNoChange == x.ModifySymbol || ModifySymbol.Edit == x.ModifySymbol || ModifySymbol.Remove == x.ModifySymbol);
            var originTxPdoNatives = TxPdosInternal.Where(x => ModifySymbol.NativeNoChange == x.ModifySymbol || ModifySymbol.Edit == x.ModifySymbol || ModifySymbol.Remove == x.ModifySymbol);

            // The rebuild goes into throwaway lists with events off, so the live lists and Changed
            // subscribers are untouched.
            var actualRxPdos = new ObservableCollectionEx<PdoInfo>();
            var actualTxPdos = new ObservableCollectionEx<PdoInfo>();

            var deviceInfo = device.DeviceInfo;

            GetPdoFromEsi(actualRxPdos, deviceInfo.RxPdoList, PdoMappingType.RxPdo, null, null, null, false);
            GetPdoFromEsi(actualTxPdos, deviceInfo.TxPdoList, PdoMappingType.TxPdo, null, null, null, false);

            foreach (var slotInfo in device.Slots.SlotInfoList)
            {
                if (slotInfo.Module == null)
                    continue;

                var slotIndex = slotInfo.Index;
                // Both target lists are passed, but each call fills only the list that matches its
                // mapping type.
                AddPdoBySlotNoToList(slotIndex, device.Slots, slotInfo, PdoMappingType.RxPdo, false, device, actualRxPdos, actualTxPdos);
                AddPdoBySlotNoToList(slotIndex, device.Slots, slotInfo, PdoMappingType.TxPdo, false, device, actualRxPdos, actualTxPdos);
            }

            // Rx is checked first, and a mismatch there returns without checking Tx.
            var rxPdoConsistency = CheckOriginPdoConsistensy(originRxPdoNatives, actualRxPdos);
            if (rxPdoConsistency == false)
                return false;

            var txPdoConsistency = CheckOriginPdoConsistensy(originTxPdoNatives, actualTxPdos);
            if (txPdoConsistency == false)
                return false;

            return true;
        }

        /// <summary>
        /// Builds a new list of what the description and the current slot modules would give for
        /// one mapping type, without touching the live lists. TxOrRxPdo and any other value yield
        /// an empty list.
        /// </summary>
        public IEnumerable<PdoInfo> GetEsiDefaultPdoMappings(PdoMappingType pdoMappingType)
        {
            var esiDefaultPdos = new ObservableCollectionEx<PdoInfo>();

            if (pdoMappingType != PdoMappingType.TxPdo && pdoMappingType != PdoMappingType.RxPdo)
                return esiDefaultPdos;

            var device = GetWeakDevice();
            if (null == device?.DeviceInfo)
                return esiDefaultPdos;

            var deviceInfo = device.DeviceInfo;
            switch (pdoMappingType)
            {
                case PdoMappingType.TxPdo:
                    GetPdoFromEsi(esiDefaultPdos, deviceInfo.TxPdoList, pdoMappingType, null, null, null, false);
                    foreach (var slotInfo in device.Slots.SlotInfoList)
                    {
                        if (slotInfo.Module == null)
                            continue;

                        var slotIndex = slotInfo.Index;
                        // The same list is passed for both the Rx and Tx targets, because only the
                        // target matching pdoMappingType gets filled.
                        AddPdoBySlotNoToList(slotIndex, device.Slots, slotInfo, pdoMappingType, false, device, esiDefaultPdos, esiDefaultPdos);
                    }
                    break;
                case PdoMappingType.RxPdo:
                    GetPdoFromEsi(esiDefaultPdos, deviceInfo.RxPdoList, pdoMappingType, null, null, null, false);

                    foreach (var slotInfo in device.Slots.SlotInfoList)
                    {
                        if (slotInfo.Module == null)
                            continue;

                        var slotIndex = slotInfo.Index;
                        AddPdoBySlotNoToList(slotIndex, device.Slots, slotInfo, pdoMappingType, false, device, esiDefaultPdos, esiDefaultPdos);
                    }
                    break;
                case PdoMappingType.TxOrRxPdo:
                default:
                    return esiDefaultPdos;
            }

            return esiDefaultPdos;
        }

        /// <summary>
        /// Appends already built PDOs to the list for the given type and points each one's
        /// ChangedCallback at this mapping. It optionally raises a single added event covering all
        /// of them. Null or empty input, or a type other than RxPdo or TxPdo, does nothing.
        /// </summary>
        internal void AddPdos(PdoMappingType type, IEnumerable<PdoInfo> pdos, bool triggerChangedEvent)
        {
            // pdos is enumerated several times below, so callers pass a materialized collection
            // such as a List.
            if (pdos == null || pdos.Any() == false)
                return;

            ObservableCollectionEx<PdoInfo> pdoCollections;
            if (type == PdoMappingType.RxPdo)
                pdoCollections = RxPdosInternal;
            else if (type == PdoMappingType.TxPdo)
                pdoCollections = TxPdosInternal;
            else
                return;

            // Wiring the callback means later edits to each PDO surface on this mapping's Changed
            // event.
            foreach (var addedPdo in pdos)
                addedPdo.ChangedCallback = Pdo_Changed;
            pdoCollections.AddRange(pdos);

            if (triggerChangedEvent)
                Changed?.Invoke(GetWeakDevice(), WhatHappenToPdo.GetPdoAdded(type, pdos));
        }

        /// <summary>
        /// Creates a mapping bound to another device and subscribed to that device's slots. Each
        /// PDO is deep-cloned with its callback pointing at the clone's Pdo_Changed, so edits on
        /// the clones raise the clone's Changed and not this one's. No Changed event is raised, and
        /// the editable flags are not copied, so the clone starts with both set to true.
        /// </summary>
        internal PdoMappingImpl DeepCloneForNewDevice(NodeInfo_ECAT_DeviceBase device)
        {
            var ret = new PdoMappingImpl(device);

            ret.RxPdosInternal.AddRange(RxPdos.Select(x => x.DeepClone(ret.Pdo_Changed)));
            ret.TxPdosInternal.AddRange(TxPdos.Select(x => x.DeepClone(ret.Pdo_Changed)));

            return ret;
        }

        /// <summary>
        /// Replaces both lists with PDOs read from project data. Every PDO and entry gets a fresh
        /// Guid, so ids are not carried through save and load. The list is chosen by mappingType,
        /// while each PdoInfo's own type comes from the project record. No Changed event is raised.
        /// </summary>
        internal void LoadFrom(SolsaVel.ProjectFile.V0008.ProjectPdoMapping project)
        {
            void LoadProjectPdos(PdoMappingType mappingType, ICollection<PdoInfo> dst, ICollection<SolsaVel.ProjectFile.V0008.ProjectPdoInfo> src)
            {
                // Clearing goes through the ObservableCollection, so collection observers see a
                // reset, but Changed subscribers are not told.
                dst.Clear();

                var pdoList = new List<PdoInfo>();
                foreach (var projectPdo in src)
                {
                    var pdoEntries = new List<PdoEntryInfo>();
                    foreach (var projectPdoEntry in projectPdo.PdoEntries)
                    {
                        var pdoEntry = new PdoEntryInfo(Guid.NewGuid(), EnumConverter.ConvertModifySymbol(projectPdoEntry.ModifySymbol), projectPdoEntry.Name, projectPdoEntry.Comment, projectPdoEntry.Fixed, projectPdoEntry.Index, projectPdoEntry.Subindex, projectPdoEntry.BitLen, projectPdoEntry.Datatype);
                        pdoEntries.Add(pdoEntry);
                    }

                    var id = Guid.NewGuid();
                    // Excludes is copied into a new list so the PdoInfo does not share the
                    // project's collection. The null callback is replaced when AddPdos wires
                    // Pdo_Changed.
                    var pdo = new PdoInfo(EnumConverter.ConvertType(projectPdo.MappingType), id, EnumConverter.ConvertModifySymbol(projectPdo.ModifySymbol), projectPdo.Index, projectPdo.Name, projectPdo.Excludes.Select(x => x).ToList(), pdoEntries, projectPdo.Mandatory, projectPdo.Fixed, projectPdo.DependingSlotIndex, projectPdo.IsAssigned, null);

                    pdoList.Add(pdo);
                }

                AddPdos(mappingType, pdoList, false);
            }

            LoadProjectPdos(PdoMappingType.RxPdo, RxPdos, project.RxPdos);
            LoadProjectPdos(PdoMappingType.TxPdo, TxPdos, project.TxPdos);
        }

        /// <summary>
        /// For each native PDO, finds the description PDO with the same Index; a missing match
        /// means inconsistent. It then compares entries by position. The n-th description entry
        /// must equal the n-th native entry in both Index and Subindex. Only as many native entries
        /// as the description has are walked, so native entries left over after that do not change
        /// the result.
        /// </summary>
        private static bool CheckOriginPdoConsistensy(IEnumerable<PdoInfo> pdoNatives, IReadOnlyList<PdoInfo> esiActualDefault)
        {
            foreach (var pdoNative in pdoNatives)
            {
                // If several description PDOs share an Index, the first one is used.
                var esiPdo = esiActualDefault.FirstOrDefault(x => x.Index == pdoNative.Index);
                if (esiPdo == null)
                    return false;

                // User-added entries are filtered out first, so they neither shift positions nor
                // count against the description entries.
                var entryNatives = pdoNative.PdoEntries.Where(x => ModifySymbol.NativeNoChange == x.ModifySymbol || ModifySymbol.Remove == x.ModifySymbol || ModifySymbol.Edit == x.ModifySymbol).ToList();
                foreach (var entry in esiPdo.PdoEntries)
                {
                    var entryNative = entryNatives.FirstOrDefault();
                    if (entryNative == null)
                        return false;

                    if (entryNative.Index != entry.Index || entryNative.Subindex != entry.Subindex)
                        return false;

                    entryNatives.Remove(entryNative);
                }
            }

            return true;
        }

        /// <summary>
        /// Snapshots the current lists, clears the chosen ones, refills them from the device's own
        /// description PDOs and then from each slotted module, and finally raises diff-based
        /// events. The clear happens before the device check, so with no device the chosen lists
        /// end up empty and no event is raised.
        /// </summary>
        private void ResetToEsiDefault(PdoMappingType pdoMappingType)
        {
            // The copies are taken before the clear; they are the "before" side of the diff in
            // RaisePdoChangeEventOnReset.
            var rxPdoInternalsBeforeThisReset = RxPdosInternal.ToList();
            var txPdoInternalsBeforeThisReset = TxPdosInternal.ToList();

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.RxPdo)
            {
                RxPdos.Clear();
            }

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.TxPdo)
            {
                TxPdos.Clear();
            }

            var device = GetWeakDevice();
            if (null == device?.DeviceInfo)
                return;

            var deviceInfo = device.DeviceInfo;

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.RxPdo)
            {
                GetPdoFromEsi(RxPdosInternal, deviceInfo.RxPdoList, PdoMappingType.RxPdo, null, null, null, false);
            }

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.TxPdo)
            {
                GetPdoFromEsi(TxPdosInternal, deviceInfo.TxPdoList, PdoMappingType.TxPdo, null, null, null, false);
            }

            foreach (var slotInfo in device.Slots.SlotInfoList)
            {
                if (null == slotInfo.Module)
                    continue;

                var slotIndex = slotInfo.Index;
                // Device-level PDOs are already in place here, so module PDOs are inserted after
                // them in slot order. Each slot also triggers the device's AfterSlotPdosAdded
                // step.
                AddPdoBySlotNo(slotIndex, device.Slots, slotInfo, pdoMappingType, false);
            }

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.RxPdo)
            {
                RaisePdoChangeEventOnReset(device, PdoMappingType.RxPdo, rxPdoInternalsBeforeThisReset, RxPdosInternal.ToList());
            }
            
            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.TxPdo)
            {
                RaisePdoChangeEventOnReset(device, PdoMappingType.TxPdo, txPdoInternalsBeforeThisReset, TxPdosInternal.ToList());
            }
        }

        /// <summary>
        /// Reports a reset as a series of events keyed on PDO Index. If the device cannot allocate
        /// an IO mapping, the whole old list is reported as removed and nothing else is raised.
        /// Otherwise the events come in this order: removed, added, one assign-state event per
        /// changed PDO, renamed (raised even when empty), then one reset event per PDO in the new
        /// list. For example, before {0x1600, 0x1601} and after {0x1601 with a new name, 0x1602}
        /// give removed {0x1600}, added {0x1602} and renamed {0x1601}.
        /// </summary>
        private void RaisePdoChangeEventOnReset(NodeInfo_ECAT_DeviceBase device, PdoMappingType pdoMappingType, List<PdoInfo> pdoBackups, List<PdoInfo> pdoReseted)
        {
            if (!device.CanSlaveAllocateIoMapping())
            {
                this.Changed?.Invoke(device, WhatHappenToPdo.GetPdoRemoved(pdoMappingType, pdoBackups));
                return;
            }

            var undoAdded = new List<PdoInfo>();
            var undoRemoved = new List<PdoInfo>();
            var undoRenamed = new List<PdoInfo>();
            var undoAssignStateChanged = new List<PdoInfo>();

            // The key is whether the same Index exists in the other list. A lookup returns an
            // empty sequence for a key that is absent, so indexing with true or false is always
            // allowed.
            var groupAfter = pdoReseted.ToLookup(x => pdoBackups.Any(y => y.Index == x.Index));
            var groupBackup = pdoBackups.ToLookup(x => pdoReseted.Any(y => y.Index == x.Index));
            undoAdded.AddRange(groupAfter[false]);
            undoRemoved.AddRange(groupBackup[false]);

            // From here on, the old list holds only the PDOs whose Index survived the reset, and
            // they are compared pairwise with their new versions.
            pdoBackups = groupBackup[true].ToList();
            var groupBefore = groupAfter[true].ToList();
            foreach (var pdoAfter in groupBefore)
            {
                var pdoBefore = pdoBackups.FirstOrDefault(x =>x.Index == pdoAfter.Index);
                if (pdoBefore == null)
                {
                    undoAdded.Add(pdoAfter);
                }
                else
                {
                    if (pdoBefore.Name != pdoAfter.Name)
                    {
                        // rename
                        undoRenamed.Add(pdoAfter);
                    }

                    if (pdoBefore.IsAssigned != pdoAfter.IsAssigned)
                    {
                        // assignState
                        undoAssignStateChanged.Add(pdoAfter);
                    }
                }
            }

            // The removed event comes before the added event, and both are raised even when their
            // lists are empty.
            var whatHappenWhenUndoRemoved = WhatHappenToPdo.GetPdoRemoved(pdoMappingType, undoRemoved);
            this.Changed?.Invoke(GetWeakDevice(), WhatHappenToPdo.GetPdoRemoved(pdoMappingType, undoRemoved));
            var whatHappenWhenUndoAdded = WhatHappenToPdo.GetPdoAdded(pdoMappingType, undoAdded);
            this.Changed?.Invoke(GetWeakDevice(), WhatHappenToPdo.GetPdoAdded(pdoMappingType, undoAdded));

            foreach (var pdoChanged in undoAssignStateChanged)
                this.Changed?.Invoke(GetWeakDevice(), WhatHappenToPdo.GetPdoAssignedStateChanged(pdoMappingType, pdoChanged));

            // 改名也必須要有對應的 undo，否則 undoManager 會認為這個操作還沒進入 confirmed 狀態，不能再接受下一筆，
            // 就會出現 confirm 對象錯誤的暫態，因此可能會導致 undo 壞掉。
            this.Changed?.Invoke(GetWeakDevice(), WhatHappenToPdo.GetPdoRenamed(pdoMappingType, undoRenamed));
            foreach (var pdo in pdoReseted)
                this.Changed?.Invoke(GetWeakDevice(), WhatHappenToPdo.GetPdoReset(pdoMappingType, pdo));
        }

        /// <summary>
        /// Converts description PDO records into PdoInfo objects, puts them into dst and optionally
        /// raises one added event. When slotIndex is set, slotGroup and slotInfo must also be set.
        /// The name then becomes "Module {slot} ({module name}).{display name}", the PDO Index is
        /// shifted by the slot PDO offset, and each entry Index is shifted by the slot index
        /// offset.
        /// </summary>
        private void GetPdoFromEsi(ObservableCollectionEx<PdoInfo> dst, IReadOnlyList<IPdoType> src, PdoMappingType type, uint? slotIndex, Slots slotGroup, SlotInfo slotInfo, bool triggerChangedEvent)
        {
            // Entries take the PDO's Fixed value when the description sets one, and otherwise
            // their own Fixed value, which defaults to false. A missing datatype becomes "BIT" and
            // a missing subindex becomes 0.
            List<PdoEntryInfo> GetEntries(IPdoType pdo, bool? isPdoFixedInEsi)
            {
                if (pdo.EntryList==null || pdo.EntryList.Any() == false)
                    return new List<PdoEntryInfo>();

                var all = new List<PdoEntryInfo>(pdo.EntryList.Count);
                foreach (var entry in pdo.EntryList)
                {
                    try
                    {
                        var datatype = entry.Datatype == null ? "BIT" : entry.Datatype.Value;
                        var indexOffset = (ulong)0;
                        // Entries whose Index is 0 keep 0 and get no slot offset. For example,
                        // with an offset of 0x10, entry 0x6000 becomes 0x6010, but entry 0 stays
                        // 0.
                        if (slotIndex != null && entry.Index.Value != 0)
                        {
                            indexOffset = OffsetUtility.GetSlotPdoIndexOffset(slotIndex.Value, slotGroup.SlotIndexIncrement, slotInfo.SlotIndexIncrement, slotGroup.SlotGroupIndexIncrement, slotInfo.SlotGroupIndexIncrement, pdo.Index.DependOnSlot, pdo.Index.DependOnSlotGroup);
                        }

                        uint subindex = 0;
                        if (entry.Subindex != null)
                            subindex = entry.Subindex.Value;


                        bool fixEntryFlag;
                        if (isPdoFixedInEsi != null)
                            fixEntryFlag = isPdoFixedInEsi.Value;
                        else
                            fixEntryFlag = entry.Fixed.GetValueOrDefault();

                        all.Add(new PdoEntryInfo(
                         Guid.NewGuid(),
                         ModifySymbol.NativeNoChange,
                         entry.DisplayName,
                         entry.Comment ?? string.Empty,
                         fixEntryFlag,
                         entry.Index.Value + indexOffset,
                         subindex,
                         entry.BitLen,
                         datatype));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

                return all;
            }

            if (src == null)
                return;

            var allPdoInfos = new List<PdoInfo>();

            foreach (var pdoGroup in src)
            {
                // Records flagged OverwrittenByModule are skipped; null or false keeps the record.
                if (pdoGroup.OverwrittenByModule != null
                        && pdoGroup.OverwrittenByModule == true)
                {
                    continue;
                }

                string name;
                if (slotIndex != null)
                    name = string.Format("Module {0} ({1}).{2}", slotIndex.Value, slotInfo.Module.Name, pdoGroup.DisplayName);
                else
                    name = pdoGroup.DisplayName;

                // The nullable Fixed is passed on unchanged so that, when the PDO does not set it,
                // each entry's own flag decides.
                var isFixed = pdoGroup.Fixed.GetValueOrDefault();

                var pdoEntryInfos = GetEntries(pdoGroup, pdoGroup.Fixed);

                var excludeList = pdoGroup.ExcludeList == null ? new List<ulong>() : pdoGroup.ExcludeList.Select(x => x.Value).ToList();
                // A PDO starts as assigned when the description gives it a sync manager (Sm).
                // Mandatory PDOs are always assigned.
                var hasAssignInfo = pdoGroup.Sm != null;
                var mandatory = pdoGroup.Mandatory.GetValueOrDefault();
                var isAssigned = hasAssignInfo;
                if (mandatory && !isAssigned)
                    isAssigned = true;

                var indexOffset = (ulong)0;
                PdoInfo pdoInfo;
                if (slotIndex != null)
                {
                    // Exclude indexes are shifted only when they name a PDO in the same src list,
                    // because those PDOs get the same offset. For example, with offset 0x10,
                    // module PDO 0x1A00 excluding sibling 0x1A01 ends up excluding 0x1A11.
                    // References to other PDOs stay as they are.
                    indexOffset = OffsetUtility.GetSlotPdoOffset(slotIndex.Value, slotGroup.SlotPdoIncrement, slotInfo.SlotPdoIncrement, slotGroup.SlotGroupPdoIncrement, slotInfo.SlotGroupPdoIncrement, pdoGroup.Index.DependOnSlot, pdoGroup.Index.DependOnSlotGroup);
                    for (int i = 0; i < excludeList.Count; i++)
                    {
                        if (src.Any(x => x.Index.Value == excludeList[i]))
                            excludeList[i] += indexOffset;
                    }
                }

                pdoInfo = new PdoInfo(
                    type,
                    Guid.NewGuid(),
                    ModifySymbol.NativeNoChange,
                    pdoGroup.Index.Value + indexOffset, 
                    name,
                    excludeList,
                    pdoEntryInfos,
                    mandatory,
                    isFixed,
                    slotIndex,
                    isAssigned,
                    Pdo_Changed
                    );

                allPdoInfos.Add(pdoInfo);
            }

            // Inserts the new block so that dst stays ordered by DependingSlotIndex, where null
            // counts as -1. A slot below the first element's slot goes to the front. Otherwise the
            // first adjacent pair whose slots strictly enclose the new slot marks the insert
            // point, and with no such pair the block is appended. For example, with slots [-1, -1,
            // 2, 5], adding slot 3 stops at position 3 and gives [-1, -1, 2, 3, 5].
            if (allPdoInfos.Any())
            {
                if (dst.Count > 0)
                {
                    long selectedSlotIndex = (slotIndex == null) ? -1 : slotIndex.Value;
                    long firstIndexInDst = (dst[0].DependingSlotIndex == null) ? -1 : dst[0].DependingSlotIndex.Value;

                    int overBoundary;
                    if (selectedSlotIndex < firstIndexInDst)
                    {
                        overBoundary = 0;
                    }
                    else
                    {
                        for (overBoundary = 1; overBoundary < dst.Count; overBoundary++)
                        {
                            long lowerSlotIndex = (dst[overBoundary - 1].DependingSlotIndex == null) ? -1 : dst[overBoundary - 1].DependingSlotIndex.Value;
                            long upperSlotIndex = (dst[overBoundary].DependingSlotIndex == null) ? -1 : dst[overBoundary].DependingSlotIndex.Value;

                            if (slotIndex.Value > lowerSlotIndex && slotIndex.Value < upperSlotIndex)
                                break;
                        }
                    }

                    if (overBoundary < dst.Count)
                    {
                        dst.InsertRange(overBoundary, allPdoInfos);
                    }
                    else
                    {
                        dst.AddRange(allPdoInfos);
                    }
                }
                else
                {
                    dst.AddRange(allPdoInfos);
                }

                if (triggerChangedEvent)
                    Changed?.Invoke(GetWeakDevice(), WhatHappenToPdo.GetPdoAdded(type, allPdoInfos));
            }
        }

        /// <summary>
        /// Returns null once the device has been collected.
        /// </summary>
        private NodeInfo_ECAT_DeviceBase GetWeakDevice()
        {
            NodeInfo_ECAT_DeviceBase device;
            _weakDevice.TryGetTarget(out device);
            return device;
        }

        /// <summary>
        /// Removes every PDO tagged with this slot index, raising at most one removed event per
        /// type and only when something was removed. Device-level PDOs, which have no slot index,
        /// are never touched.
        /// </summary>
        private void RemovePdoBySlotIndex(uint slotIndex)
        {
            var rxPdosOfThisModule = RxPdos.Where(x => x.DependingSlotIndex != null && x.DependingSlotIndex.Value == slotIndex).ToList();
            if ( rxPdosOfThisModule.Any())
            {
                RxPdosInternal.RemoveRange(rxPdosOfThisModule);
                Changed?.Invoke(GetWeakDevice(), WhatHappenToPdo.GetPdoRemoved(PdoMappingType.RxPdo, rxPdosOfThisModule));
            }

            var txPdosOfThisModule = TxPdos.Where(x => x.DependingSlotIndex != null && x.DependingSlotIndex.Value == slotIndex).ToList();
            if ( txPdosOfThisModule.Any())
            {
                TxPdosInternal.RemoveRange(txPdosOfThisModule);
                Changed?.Invoke(GetWeakDevice(), WhatHappenToPdo.GetPdoRemoved(PdoMappingType.TxPdo, txPdosOfThisModule));
            }
        }

        /// <summary>
        /// Fills the live lists from the module in the slot, then runs the device's
        /// AfterSlotPdosAdded step. That step runs even when no module ident was found and nothing
        /// was added.
        /// </summary>
        private void AddPdoBySlotNo(uint slotIndex, Slots slotGroup, SlotInfo slotInfo, PdoMappingType pdoMappingType, bool triggerChangedEvent)
        {
            var device = GetWeakDevice();
            if (null == device?.DeviceInfo)
                return;

            AddPdoBySlotNoToList(slotIndex, slotGroup, slotInfo, pdoMappingType, triggerChangedEvent, device, RxPdosInternal, TxPdosInternal);
            device.AfterSlotPdosAdded(slotIndex, slotInfo, pdoMappingType);
        }

        /// <summary>
        /// Asks the device's object dictionary for the module ident in this slot and returns
        /// without changes if there is none. It then takes that module's Rx and Tx PDO lists from
        /// the description and converts the requested types into the given target lists.
        /// </summary>
        private void AddPdoBySlotNoToList(uint slotIndex, Slots slotGroup, SlotInfo slotInfo, PdoMappingType pdoMappingType, bool triggerChangedEvent, NodeInfo_ECAT_DeviceBase device, ObservableCollectionEx<PdoInfo> rxPdosInternal, ObservableCollectionEx<PdoInfo> txPdosInternal)
        {
            var result = device.OdImpl.GetModuleIdentBySlotIndex(slotIndex);
            if (!result.Result)
                return;

            EsiReader.GetPdoListsByModuleIdent(device.DeviceInfo, result.ReturnValue, out var rxPdos, out var txPdos);

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.RxPdo)
                GetPdoFromEsi(rxPdosInternal, rxPdos, PdoMappingType.RxPdo, slotIndex, slotGroup, slotInfo, triggerChangedEvent);

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.TxPdo)
                GetPdoFromEsi(txPdosInternal, txPdos, PdoMappingType.TxPdo, slotIndex, slotGroup, slotInfo, triggerChangedEvent);
        }
        
        /// <summary>
        /// Forwards a change reported by a single PdoInfo as this mapping's Changed event, with the
        /// device as sender.
        /// </summary>
        private void Pdo_Changed(WhatHappenToPdo w)
        {
            this.Changed?.Invoke(GetWeakDevice(), w);
        }

        /// <summary>
        /// Turns slot collection changes into PDO changes, with events on. Add puts a slot's PDOs
        /// in. Replace removes them and puts them back. For Remove, the slot is looked up again in
        /// SlotInfoList; its PDOs are removed only if it now has no module, and otherwise they are
        /// added. A standard ObservableCollection Reset carries no NewItems, so the empty fallback
        /// makes Reset do nothing here.
        /// </summary>
        private void SlotChangedNotify(object sender, NotifyCollectionChangedEventArgs e)
        {
            var isIoMappingRemoved = false;

            void HandleSlotChange(uint slotIndex, NotifyCollectionChangedAction action)
            {
                // The slot is looked up by index in SlotInfoList, not in the observed collection.
                // An index not found there is ignored.
                var slotInfo = GetWeakDevice().Slots.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);
                if (slotInfo == null)
                    return;

                if (slotInfo.Module == null)
                {
                    RemovePdoBySlotIndex(slotIndex);
                    isIoMappingRemoved = true;
                }
                else if (action == NotifyCollectionChangedAction.Replace || action == NotifyCollectionChangedAction.Reset)
                {
                    RemovePdoBySlotIndex(slotIndex);
                    AddPdoBySlotNo(slotIndex, GetWeakDevice().Slots, slotInfo, PdoMappingType.TxOrRxPdo, true);
                    isIoMappingRemoved = true;
                }
                else
                    AddPdoBySlotNo(slotIndex, GetWeakDevice().Slots, slotInfo, PdoMappingType.TxOrRxPdo, true);
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                    foreach (var newSlotInfo in e.NewItems ?? new List<SlotInfo>())
                    {
                        HandleSlotChange(((SlotInfo)newSlotInfo).Index, e.Action);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldSlotInfo in e.OldItems)
                    {
                        HandleSlotChange(((SlotInfo)oldSlotInfo).Index, e.Action);
                    }
                    break;
                // Moves are ignored, so PDO order does not follow slot reordering.
                case NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }

        /// <summary>
        /// Set once in the constructor and read only through GetWeakDevice.
        /// </summary>
        private readonly WeakReference<NodeInfo_ECAT_DeviceBase> _weakDevice;
    }
}
