/*
 * Holds a device's RxPdos and TxPdos lists and keeps them in step with the modules placed in the
 * device's slots. The lists are filled from the device description data, from a saved project, or
 * by deep copy. The device is reached only through a weak reference, so each path that needs it
 * first resolves it and stops early when it is gone or has no DeviceInfo. Changes leave through
 * the single Changed event: PDOs are wired to Pdo_Changed so their own edits are re-raised with
 * the device as sender, and list operations raise added, removed, reset and finer events. A reset
 * clears the chosen lists, rebuilds them from the base lists and then from each filled slot, and
 * diffs the result against a snapshot to report what changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherCAT.Pdo
{
    /// <summary>
    /// PDO Mapping 實作類別
    /// </summary>
    internal class PdoMappingImpl : IPdoMapping, IComparable<PdoMappingImpl>
    {
        /// <summary>
        /// Weak so this mapping does not keep its device alive; GetWeakDevice returns null once the
        /// device has been collected.
        /// </summary>
        private readonly WeakReference<NodeInfo_ECAT_DeviceBase> _weakDevice;

        // Editable RxPdos.
        public bool IsRxPdosEditable { get; internal set; } = true;

        // Editable TxPdos.
        public bool IsTxPdosEditable { get; internal set; } = true;

        /// <summary>
        /// Sender is the owning device, or null if it has been collected. The payload names the
        /// list type, the kind of change, and the affected PDOs and entries.
        /// </summary>
        public event Action<object, WhatHappenToPdo> Changed;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="device">指定的 <see cref="NodeInfo_ECAT_DeviceBase"/></param>
        internal PdoMappingImpl(NodeInfo_ECAT_DeviceBase device)
        {
            // Besides creating the lists, the constructor subscribes to the slot module list so
            // that placing, replacing or removing a module adds or removes that slot's PDOs. The
            // cast throws InvalidCastException if SlotHasModuleList is not an
            // ObservableCollection<SlotInfo> at run time.
            _weakDevice = new WeakReference<NodeInfo_ECAT_DeviceBase>(device);
            RxPdosInternal = new ObservableCollectionEx<PdoInfo>();
            TxPdosInternal = new ObservableCollectionEx<PdoInfo>();
            ((ObservableCollection<SlotInfo>)device.Slots.SlotHasModuleList).CollectionChanged += SlotChangedNotify;
        }

        /// <summary>
        /// PdoMappingImpl.RxPdos
        /// </summary>
        public ObservableCollection<PdoInfo> RxPdos => RxPdosInternal;

        /// <summary>
        /// PdoMappingImpl.TxPdos
        /// </summary>
        public ObservableCollection<PdoInfo> TxPdos => TxPdosInternal;

        /// <summary>
        /// These are the same instances that RxPdos and TxPdos return; internal code uses them for
        /// the range operations AddRange, InsertRange and RemoveRange.
        /// </summary>
        internal ObservableCollectionEx<PdoInfo> RxPdosInternal { get; }
        internal ObservableCollectionEx<PdoInfo> TxPdosInternal { get; }

        /// <summary>
        /// Does nothing without a live device that has DeviceInfo. Otherwise it rebuilds the chosen
        /// lists first and only then calls AfterResetPdo, so the device sees the rebuilt lists.
        /// </summary>
        public void ResetToDefault(PdoMappingType pdoMappingType, bool allowTriggerDetailedChanged)
        {
            var device = GetWeakDevice();
            if (device == null || device.DeviceInfo == null)
            {
                return;
            }

            ResetToEsiDefault(pdoMappingType);
            device.AfterResetPdo(pdoMappingType);
        }

        /// <summary>
        /// Ranks a mapping by which lists contain an assigned PDO: none 0, Rx only 1, Tx only 2,
        /// both 3. For example, this with only an assigned TxPdo (2) against other with both (3)
        /// gives -1, so sorting places it first.
        /// </summary>
        public int CompareTo(PdoMappingImpl other)
        {
            int GetOrderNumber(PdoMappingImpl pdoMapping)
            {
                var hasAssignedTxPdo = pdoMapping.TxPdos.Any(x => x.IsAssigned);
                var hasAssignedRxPdo = pdoMapping.RxPdos.Any(x => x.IsAssigned);

                if (hasAssignedTxPdo && hasAssignedRxPdo)
                {
                    return 3;
                }
                else if (hasAssignedTxPdo)
                {
                    return 2;
                }
                else if (hasAssignedRxPdo)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }

            var thisOrderNum = GetOrderNumber(this);
            var thatOrderNum = GetOrderNumber(other);
            return thisOrderNum.CompareTo(thatOrderNum);
        }

        /// <summary>
        /// Appends a batch to the list chosen by type; a null or empty batch and any other type,
        /// such as TxOrRxPdo, are ignored.
        /// </summary>
        internal void AddPdos(PdoMappingType type, IEnumerable<PdoInfo> pdos, bool triggerChangedEvent)
        {
            // pdos is enumerated several times below (Any, foreach, AddRange and the event), so it
            // should be a materialized collection.
            if (pdos == null || !pdos.Any())
            {
                return;
            }

            ObservableCollectionEx<PdoInfo> dst;
            if (type == PdoMappingType.RxPdo)
            {
                dst = RxPdosInternal;
            }
            else if (type == PdoMappingType.TxPdo)
            {
                dst = TxPdosInternal;
            }
            else
            {
                return;
            }

            foreach (var elem in pdos)
            {
                // Each PDO's callback is replaced with this mapping's handler, so its later
                // changes reach Changed with this device as sender.
                elem.ChangedCallback = Pdo_Changed;
            }

            dst.AddRange(pdos);

            if (triggerChangedEvent)
            {
                // A single PdoAdded event carries the whole batch, and it is raised only when the
                // caller asks for it.
                Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(type, WhatHappenToPdo.WhatHappen.PdoAdded, pdos, null));
            }
        }

        /// <summary>
        /// The new instance subscribes to the new device's slot list. Each PDO is deep-cloned with
        /// its callback bound to the clone's handler, so events reach the clone's subscribers and
        /// not this one's. No events are raised, and the editable flags are not copied, so they
        /// start as true.
        /// </summary>
        internal PdoMappingImpl DeepCloneForNewDevice(NodeInfo_ECAT_DeviceBase device)
        {
            PdoMappingImpl clonedObject = new PdoMappingImpl(device);
            clonedObject.RxPdosInternal.AddRange(RxPdos.Select(x => x.DeepClone(clonedObject.Pdo_Changed)));
            clonedObject.TxPdosInternal.AddRange(TxPdos.Select(x => x.DeepClone(clonedObject.Pdo_Changed)));
            return clonedObject;
        }

        /// <summary>
        /// Replaces both lists with the project's content without raising PdoAdded. Every PDO and
        /// entry gets a new Guid, so identities do not carry over between loads.
        /// </summary>
        internal void LoadFrom(ProjectPdoMapping project)
        {
            void LoadProjectPdos(PdoMappingType mappingType, ICollection<PdoInfo> dst, ICollection<ProjectPdoInfo> src)
            {
                // Clear on the public collection still raises its own collection-changed
                // notification before the new items arrive.
                dst.Clear();

                var pdoInfos = new List<PdoInfo>();
                foreach (var pdo in src)
                {
                    List<PdoEntryInfo> entries = new List<PdoEntryInfo>();
                    foreach (var entry in pdo.PdoEntries)
                    {
                        var pdoEntryInfo = new PdoEntryInfo(
                                Guid.NewGuid(),
                                EnumConverter.ConvertModifySymbol(entry.ModifySymbol),
                                entry.Name,
                                entry.Comment,
                                entry.Fixed,
                                entry.Index,
                                entry.Subindex,
                                entry.BitLen,
                                entry.Datatype);
                        entries.Add(pdoEntryInfo);
                    }

                    Guid guid = Guid.NewGuid();
                    // The callback is passed as null because AddPdos assigns Pdo_Changed to every
                    // PDO it adds. Excludes is copied into a new list so later edits do not reach
                    // the project object.
                    var pdoInfo = new PdoInfo(
                            EnumConverter.ConvertType(pdo.MappingType),
                            guid,
                            EnumConverter.ConvertModifySymbol(pdo.ModifySymbol),
                            pdo.Index,
                            pdo.Name,
                            pdo.Excludes.Select(x => x).ToList(), // Copy list of ulong
                            entries,
                            pdo.Mandatory,
                            pdo.Fixed,
                            pdo.DependingSlotIndex,
                            pdo.IsAssigned,
                            null);

                    pdoInfos.Add(pdoInfo);
                }

                // false: a load is not reported as added PDOs.
                AddPdos(mappingType, pdoInfos, false);
            }

            LoadProjectPdos(PdoMappingType.RxPdo, RxPdos, project.RxPdos);
            LoadProjectPdos(PdoMappingType.TxPdo, TxPdos, project.TxPdos);
        }

        /// <summary>
        /// Order matters: snapshot, clear, rebuild base PDOs, rebuild slot PDOs, then diff and
        /// raise events. Only lists selected by pdoMappingType are touched.
        /// </summary>
        private void ResetToEsiDefault(PdoMappingType pdoMappingType)
        {
            // Copies are taken before clearing because the diff below needs the old PDO objects.
            var rxPdosClone = RxPdosInternal.ToList();
            var txPdosClone = TxPdosInternal.ToList();
            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.RxPdo)
            {
                RxPdos.Clear();
            }

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.TxPdo)
            {
                TxPdos.Clear();
            }

            // The lists are already cleared here, so a missing device or DeviceInfo leaves them
            // empty and raises no events.
            var device = GetWeakDevice();
            if (device == null || device.DeviceInfo == null)
            {
                return;
            }

            var deviceInfo = device.DeviceInfo;
            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.RxPdo)
            {
                // Base PDOs carry no slot, so no offsets are applied and names stay unprefixed;
                // their events come from the diff instead.
                GetPdoFromEsi(RxPdosInternal, deviceInfo.RxPdoList, PdoMappingType.RxPdo, null, null, null, false);
            }

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.TxPdo)
            {
                GetPdoFromEsi(TxPdosInternal, deviceInfo.TxPdoList, PdoMappingType.TxPdo, null, null, null, false);
            }

            // Slots are walked in list order, and each filled slot adds its module PDOs only to
            // the lists cleared above, because the same pdoMappingType is passed on.
            foreach (SlotInfo slotInfo in device.Slots.SlotInfoList)
            {
                if (slotInfo.Module != null)
                {
                    var slotIndex = slotInfo.Index;
                    AddPdoBySlotNo(slotIndex, device.Slots, slotInfo, pdoMappingType, false);
                }
            }

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.RxPdo)
            {
                // The detailed diff events are raised before the summary PdoListReset event for
                // the same list.
                rxPdosClone = RaisePdoChangeEventOnReset(PdoMappingType.RxPdo, rxPdosClone, RxPdosInternal.ToList());
                Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(PdoMappingType.RxPdo, WhatHappenToPdo.WhatHappen.PdoListReset, null, null));
            }

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.TxPdo)
            {
                txPdosClone = RaisePdoChangeEventOnReset(PdoMappingType.TxPdo, txPdosClone, TxPdosInternal.ToList());
                Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(PdoMappingType.TxPdo, WhatHappenToPdo.WhatHappen.PdoListReset, null, null));
            }
        }

        /// <summary>
        /// Diffs the old list against the rebuilt one. PDOs are matched by Index and entries by
        /// Index and Subindex. For example, with before {0x1600, 0x1601} and after {0x1600,
        /// 0x1602}, 0x1602 is reported added, 0x1601 removed, and 0x1600 is compared for name,
        /// assigned state and entries.
        /// </summary>
        private List<PdoInfo> RaisePdoChangeEventOnReset(PdoMappingType pdoMappingType, List<PdoInfo> pdoBackups, List<PdoInfo> pdoReseted)
        {
            var pdosAdded = new List<PdoInfo>();
            var pdosRemoved = new List<PdoInfo>();
            var pdosRenamed = new List<PdoInfo>();
            var pdosAssignedStateChanged = new List<PdoInfo>();
            var pdoEntriesAdded = new List<(PdoInfo pdoInfo, PdoEntryInfo pdoEntryInfo)>();
            var pdoEntriesRemoved = new List<(PdoInfo pdoInfo, PdoEntryInfo pdoEntryInfo)>();
            var pdoEntriesEdited = new List<(PdoInfo pdoInfo, PdoEntryInfo pdoEntryInfo)>();

            // The lookups are keyed by whether a match exists; [true] holds matched PDOs, [false]
            // unmatched ones, and a key with no items gives an empty sequence.
            var pdoWithResetInfo = pdoReseted.ToLookup(x => pdoBackups.Any(y => y.Index == x.Index));
            var pdoWithoutResetInfo = pdoBackups.ToLookup(x => pdoReseted.Any(y => y.Index == x.Index));
            pdosAdded.AddRange(pdoWithResetInfo[false]);
            pdosRemoved.AddRange(pdoWithoutResetInfo[false]);

            // Narrowed to the old PDOs that still exist, which is also what the method returns.
            pdoBackups = pdoWithoutResetInfo[true].ToList();

            foreach (var pdoAfter in pdoWithResetInfo[true])
            {
                // With duplicate indexes the first old PDO with that index is the one compared.
                var pdoBefore = pdoBackups.FirstOrDefault(x => x.Index == pdoAfter.Index);
                if (pdoBefore == null)
                {
                    // Error occurred.
                    pdosAdded.Add(pdoAfter);
                    continue;
                }

                if (pdoBefore.Name != pdoAfter.Name)
                {
                    pdosRenamed.Add(pdoAfter);
                }

                if (pdoBefore.IsAssigned != pdoAfter.IsAssigned)
                {
                    pdosAssignedStateChanged.Add(pdoAfter);
                }

                // The same matched/unmatched split is applied to entries, keyed by Index and
                // Subindex.
                var pdoEntryWithResetInfo = pdoAfter.PdoEntries.ToLookup(x => pdoBefore.PdoEntries.Any(y => y.Index == x.Index && y.Subindex == x.Subindex));
                var pdoEntryWithoutResetInfo = pdoBefore.PdoEntries.ToLookup(x =>  pdoAfter.PdoEntries.Any(y => y.Index == x.Index && y.Subindex == x.Subindex));
                pdoEntriesAdded.AddRange(pdoEntryWithResetInfo[false].Select(x => (pdoAfter, x)));
                pdoEntriesRemoved.AddRange(pdoEntryWithoutResetInfo[false].Select(x => (pdoAfter, x)));
                var pdoEntryBackups = pdoEntryWithoutResetInfo[true];

                foreach (var entryAfter in pdoEntryWithResetInfo[true])
                {
                    var entryBefore = pdoEntryBackups.FirstOrDefault(x => x.Index == entryAfter.Index && x.Subindex == entryAfter.Subindex);
                    if (entryBefore == null)
                    {
                        // Error occurred
                        pdoEntriesAdded.Add((pdoAfter, entryBefore));
                        continue;
                    }

                    // Only name, bit length and data type count as an edit; comment and fixed
                    // flags are not compared.
                    if (entryBefore.Name != entryAfter.Name || entryBefore.BitLen != entryAfter.BitLen || entryBefore.Datatype != entryAfter.Datatype)
                    {
                        pdoEntriesEdited.Add((pdoAfter, entryAfter));
                    }
                }
            }

            // Event order: one PdoAssignedStateChanged per PDO, then one PdoAdded, PdoRemoved and
            // PdoRenamed each, then one event per added, removed and edited entry.
            foreach (var elem in pdosAssignedStateChanged)
            {
                Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(
                    pdoMappingType,
                    WhatHappenToPdo.WhatHappen.PdoAssignedStateChanged,
                    new List<PdoInfo>(1) { elem },
                    null));
            }

            // These three are raised even when their lists are empty, so listeners must accept
            // empty batches.
            Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(pdoMappingType, WhatHappenToPdo.WhatHappen.PdoAdded, pdosAdded, null));
            Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(pdoMappingType, WhatHappenToPdo.WhatHappen.PdoRemoved, pdosRemoved, null));
            Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(pdoMappingType, WhatHappenToPdo.WhatHappen.PdoRenamed, pdosRenamed, null));
            foreach (var (pdoInfo, pdoEntryInfo) in pdoEntriesAdded)
            {
                Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(
                    pdoMappingType,
                    WhatHappenToPdo.WhatHappen.PdoEntryAdded,
                    new List<PdoInfo>(1) { pdoInfo },
                    new List<PdoEntryInfo>(1) { pdoEntryInfo }));
            }

            foreach (var (pdoInfo, pdoEntryInfo) in pdoEntriesRemoved)
            {
                Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(
                    pdoMappingType,
                    WhatHappenToPdo.WhatHappen.PdoEntryRemoved,
                    new List<PdoInfo>(1) { pdoInfo },
                    new List<PdoEntryInfo>(1) { pdoEntryInfo }));
            }

            foreach (var (pdoInfo, pdoEntryInfo) in pdoEntriesEdited)
            {
                Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(
                    pdoMappingType,
                    WhatHappenToPdo.WhatHappen.PdoEntryEdited,
                    new List<PdoInfo>(1) { pdoInfo },
                    new List<PdoEntryInfo>(1) { pdoEntryInfo }));
            }

            return pdoBackups;
        }

        /// <summary>
        /// Turns description PDOs into PdoInfo objects and inserts them into dst as one batch. With
        /// a slot index, the PDO and entry indexes are shifted by slot-derived offsets, names get a
        /// module prefix, and each PDO records the slot it depends on.
        /// </summary>
        private void GetPdoFromEsi(ObservableCollectionEx<PdoInfo> dst, IReadOnlyList<IPdoType> src, PdoMappingType type, uint? slotIndex, Slots slotGroup, SlotInfo slotInfo, bool triggerChangedEvent)
        {
            // isPdoFixedInEsi is the PDO-level fixed flag; when it is null, each entry's own flag
            // is used, and false applies if both are missing.
            List<PdoEntryInfo> GetEntries(IPdoType pdo, bool? isPdoFixedInEsi)
            {
                if (pdo.EntryList == null || !pdo.EntryList.Any())
                {
                    return new List<PdoEntryInfo>();
                }

                var entries = new List<PdoEntryInfo>(pdo.EntryList.Count);
                foreach (IEntryType entry in pdo.EntryList)
                {
                    try
                    {
                        // A missing data type defaults to "BIT", and a missing subindex below
                        // defaults to 0.
                        var datatype = entry.Datatype == null ? "BIT" : entry.Datatype.Value;
                        ulong offset = 0;
                        // Entries with index 0 keep index 0; other entries of slot PDOs are
                        // shifted by an offset built from the slot index, the group and slot index
                        // increments, and the PDO's depend-on-slot flags.
                        if (slotIndex != null && entry.Index.Value != 0)
                        {
                            offset = OffsetUtility.GetSlotPdoIndexOffset(slotIndex.Value, slotGroup.SlotIndexIncrement, slotInfo.SlotIndexIncrement, slotGroup.SlotGroupIndexIncrement, slotInfo.SlotGroupIndexIncrement, pdo.Index.DependOnSlot, pdo.Index.DependOnSlotGroup);
                        }

                        uint subindex = 0;
                        if (entry.Subindex != null)
                        {
                            subindex = entry.Subindex.Value;
                        }

                        var fixedOnESI = isPdoFixedInEsi ?? entry.Fixed;
                        entries.Add(new PdoEntryInfo(
                                Guid.NewGuid(),
                                ModifySymbol.NativeNoChange,
                                entry.DisplayName,
                                entry.Comment ?? string.Empty,
                                fixedOnESI ?? false,
                                entry.Index.Value + offset,
                                subindex,
                                entry.BitLen,
                                datatype));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

                return entries;
            }

            if (src == null)
            {
                return;
            }

            var pdoInfos = new List<PdoInfo>();
            foreach (IPdoType pdo in src)
            {
                // PDOs marked as overwritten by a module are skipped.
                if (pdo.OverwrittenByModule != null)
                {
                    if (pdo.OverwrittenByModule.Value)
                    {
                        continue;
                    }
                }

                string pdoName;
                if (slotIndex != null)
                {
                    // For example, slot 2 holding module "M" and PDO "Outputs" yields "Module 2
                    // (M).Outputs".
                    pdoName = $"Module {slotIndex.Value} ({slotInfo.Module.Name}).{pdo.DisplayName}";
                }
                else
                {
                    pdoName = pdo.DisplayName;
                }

                var isFixed = pdo.Fixed ?? false;
                var entries = GetEntries(pdo, pdo.Fixed);
                var excludes = pdo.ExcludeList == null ? new List<ulong>() : pdo.ExcludeList.Select(x => x.Value).ToList();
                // A PDO counts as assigned when it names a sync manager; a mandatory PDO is
                // treated as assigned even without one, and this value is passed as the PDO's
                // assigned state.
                var isAssigned = pdo.Sm != null;
                var isMandatory = pdo.Mandatory ?? false;
                var isOnESI = isAssigned;
                if (isMandatory && ! isOnESI)
                {
                    isOnESI = true;
                }

                uint offset = 0;
                if (slotIndex != null)
                {
                    // The PDO index uses its own offset, built from the PDO increments rather than
                    // the index increments used for entries.
                    offset = OffsetUtility.GetSlotPdoOffset(slotIndex.Value, slotGroup.SlotPdoIncrement, slotInfo.SlotPdoIncrement, slotGroup.SlotGroupPdoIncrement, slotInfo.SlotGroupPdoIncrement, pdo.Index.DependOnSlot, pdo.Index.DependOnSlotGroup);
                }

                var pdoInfo = new PdoInfo(
                        type,
                        Guid.NewGuid(),
                        ModifySymbol.NativeNoChange,
                        pdo.Index.Value + offset,
                        pdoName,
                        excludes,
                        entries,
                        isMandatory,
                        isFixed,
                        slotIndex,
                        isOnESI,
                        Pdo_Changed);
                pdoInfos.Add(pdoInfo);
            }

            // dst is kept ordered by DependingSlotIndex, where null counts as -1. The batch goes
            // to the front if its slot sorts before the first item, otherwise into the first gap
            // where the previous item is below and the next is above the slot, otherwise at the
            // end. For example, with depending slots [null, null, 1, 3] and slot 2, the gap at
            // position 3 is found and the batch goes between slots 1 and 3.
            if (pdoInfos.Any())
            {
                if (dst.Count > 0)
                {
                    var slotIndexFromEsi = slotIndex == null ? -1L : slotIndex.Value;
                    var pos = 1;
                    var dependingSlotIndexFromDst = dst[0].DependingSlotIndex == null ? -1L : dst[0].DependingSlotIndex.Value;
                    if (slotIndexFromEsi < dependingSlotIndexFromDst)
                    {
                        pos = 0;
                    }
                    else
                    {
                        for (pos = 1; pos < dst.Count; pos++)
                        {
                            var smallDependingSlotIndexFromDst = dst[pos - 1].DependingSlotIndex == null ? -1L : dst[pos - 1].DependingSlotIndex.Value;
                            var bigDependingSlotIndexFromDst = dst[pos].DependingSlotIndex == null ? -1L : dst[pos].DependingSlotIndex.Value;
                            if (slotIndex.Value > smallDependingSlotIndexFromDst && slotIndex.Value < bigDependingSlotIndexFromDst)
                            {
                                break;
                            }
                        }
                    }

                    if (pos < dst.Count)
                    {
                        dst.InsertRange(pos, pdoInfos);
                    }
                    else
                    {
                        dst.AddRange(pdoInfos);
                    }
                }
                else
                {
                    dst.AddRange(pdoInfos);
                }

                if (triggerChangedEvent)
                {
                    // Only slot changes after construction pass true here; resets and base loads
                    // rely on the diff events.
                    Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(type, WhatHappenToPdo.WhatHappen.PdoAdded, pdoInfos, null));
                }
            }
        }

        /// <summary>
        /// Returns null once the device has been collected.
        /// </summary>
        private NodeInfo_ECAT_DeviceBase GetWeakDevice()
        {
            _weakDevice.TryGetTarget(out NodeInfo_ECAT_DeviceBase device);
            return device;
        }

        /// <summary>
        /// <see langword="private"/> <see langword="void"/> <see cref="PdoMappingImpl"/>.<see cref="RemovePdoBySlotIndex(uint)"/>
        /// </summary>
        /// <param name="slotIndex"></param>
        private void RemovePdoBySlotIndex(uint slotIndex)
        {
            // Only PDOs tied to this slot are removed; base PDOs with no depending slot stay. The
            // query is materialized before removal so the source is not enumerated while it
            // changes, and PdoRemoved is raised only for a list that actually lost PDOs.
            var rxPdos = RxPdos.Where(x => x.DependingSlotIndex != null && x.DependingSlotIndex.Value == slotIndex).ToList();
            if (rxPdos.Any())
            {
                RxPdosInternal.RemoveRange(rxPdos);

                Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(
                        PdoMappingType.RxPdo,
                        WhatHappenToPdo.WhatHappen.PdoRemoved,
                        rxPdos,
                        null));
            }

            var txPdos = TxPdos.Where(x => x.DependingSlotIndex != null && x.DependingSlotIndex.Value == slotIndex).ToList();
            if (txPdos.Any())
            {
                TxPdosInternal.RemoveRange(txPdos);

                Changed?.Invoke(GetWeakDevice(), new WhatHappenToPdo(
                    PdoMappingType.TxPdo,
                    WhatHappenToPdo.WhatHappen.PdoRemoved,
                    txPdos,
                    null));
            }
        }

        /// <summary>
        /// <see langword="private"/> <see langword="void"/> <see cref="PdoMappingImpl"/>.<see cref="AddPdoBySlotNo(uint, Slots, SlotInfo, PdoMappingType, bool)"/>
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <param name="slotGroup"></param>
        /// <param name="slotInfo"></param>
        /// <param name="pdoMappingType"></param>
        /// <param name="triggerChangedEvent"></param>
        private void AddPdoBySlotNo(uint slotIndex, Slots slotGroup, SlotInfo slotInfo, PdoMappingType pdoMappingType, bool triggerChangedEvent)
        {
            var device = GetWeakDevice();
            if (device == null || device.DeviceInfo == null)
            {
                return;
            }

            // The slot's module ident comes from OdImpl; if that lookup fails, nothing is added.
            var result = device.OdImpl.GetModuleIdentBySlotIndex(slotIndex);
            if (!result.Result)
            {
                return;
            }

            // Both module lists are read, but each is used only if pdoMappingType selects it
            // below.
            EsiReader.GetPdoListsByModuleIdent(device.DeviceInfo, result.ReturnValue, out IReadOnlyList<IPdoType> modularRxPdo, out IReadOnlyList<IPdoType> modularTxPdo);

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.RxPdo)
            {
                GetPdoFromEsi(RxPdosInternal, modularRxPdo, PdoMappingType.RxPdo, slotIndex, slotGroup, slotInfo, triggerChangedEvent);
            }

            if (pdoMappingType == PdoMappingType.TxOrRxPdo || pdoMappingType == PdoMappingType.TxPdo)
            {
                GetPdoFromEsi(TxPdosInternal, modularTxPdo, PdoMappingType.TxPdo, slotIndex, slotGroup, slotInfo, triggerChangedEvent);
            }
        }

        /// <summary>
        /// <see langword="private"/> <see langword="void"/> <see cref="PdoMappingImpl"/>.<see cref="Pdo_Changed(WhatHappenToPdo)"/>
        /// </summary>
        /// <param name="w"></param>
        private void Pdo_Changed(WhatHappenToPdo w)
        {
            // Re-raises a single PDO's own change with the device as sender, so listeners see one
            // source for all events.
            Changed?.Invoke(GetWeakDevice(), w);
        }

        /// <summary>
        /// Keeps slot-dependent PDOs in step with the slot module list. Add, Replace and Reset read
        /// NewItems, and Remove reads OldItems; Move is ignored.
        /// </summary>
        private void SlotChangedNotify(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            void HandleSlotChange(uint slotIndex, System.Collections.Specialized.NotifyCollectionChangedAction action)
            {
                // The slot is looked up by index in the device's full slot list, so the current
                // module state decides what happens, whatever the action.
                var slotInfo = GetWeakDevice().Slots.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);
                if (slotInfo == null)
                {
                    return;
                }

                // A slot without a module only loses its PDOs.
                if (slotInfo.Module == null)
                {
                    RemovePdoBySlotIndex(slotIndex);
                    return;
                }

                // Replace and Reset remove the slot's PDOs before adding the new module's, so the
                // old module's PDOs are not left alongside; Add only inserts.
                if (action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace || action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    RemovePdoBySlotIndex(slotIndex);
                    AddPdoBySlotNo(slotIndex, GetWeakDevice().Slots, slotInfo, PdoMappingType.TxOrRxPdo, true);
                }
                else
                {
                    AddPdoBySlotNo(slotIndex, GetWeakDevice().Slots, slotInfo, PdoMappingType.TxOrRxPdo, true);
                }
            }

            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    // A Reset usually carries no NewItems, so the empty fallback makes it a no-op
                    // rather than a null dereference.
                    foreach (SlotInfo newItem in e.NewItems ?? new List<SlotInfo>())
                    {
                        HandleSlotChange(newItem.Index, e.Action);
                    }

                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (SlotInfo newItem in e.OldItems)
                    {
                        HandleSlotChange(newItem.Index, e.Action);
                    }

                    break;
            }
        }
    }
}
