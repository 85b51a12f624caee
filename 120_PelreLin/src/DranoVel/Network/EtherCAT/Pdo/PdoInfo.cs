/*
 * Models one EtherCAT PDO and keeps its entry list in step with user edits and with a reference
 * PDO, reporting changes through one callback. The PDO and each entry carry a ModifySymbol.
 * Entries added at run time are marked Add and are deleted outright when removed, while other
 * entries are only marked Remove and stay in the list. AddEntry, RemoveEntry and the Name and
 * IsAssigned setters send a WhatHappenToPdo to ChangedCallback through OnPdoInfoChanged.
 * UpdateEntriesByReference opens a suspend scope while it removes, adds, updates and reorders
 * entries, then sends summary reports if the PDO is assigned.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PelreLin.DranoVel.Network.EtherCAT.Pdo
{
    public class PdoInfo : PropertyObservable
    {
        /// <summary>
        /// Only this class changes the entries; outside code sees them through the read-only
        /// PdoEntries wrapper built over this same collection.
        /// </summary>
        private readonly PdoEntryCollection _pdoEntries;
        /// <summary>
        /// Shared by SuspendeUpdate and OnPdoInfoChanged: while it reports IsSuspended, change
        /// notifications are dropped, not queued.
        /// </summary>
        SuspendableObjectManager suspendableObjectManager = new SuspendableObjectManager();

        private string _name;
        private ModifySymbol _modifySymbol;
        private bool _isAssigned;

        internal PdoInfo(PdoMappingType type, Guid id, ModifySymbol initialModifySymbol, ulong index, string name, List<ulong> excludes, List<PdoEntryInfo> pdoEntries, bool mandatory, bool isFixed, uint? dependingSlotIndex, bool isAssigned, Action<WhatHappenToPdo> changeCallback)
        {
            ChangedCallback = changeCallback;
            Id = id;
            MappingType = type;
            Index = index;
            _name = name;
            Mandatory = mandatory;
            Fixed = isFixed;
            DependingSlotIndex = dependingSlotIndex;

            // A null excludes list becomes an empty read-only list, so Excludes is never null.
            Excludes = excludes == null ? new List<ulong>().AsReadOnly() : excludes.AsReadOnly();
            _pdoEntries = new PdoEntryCollection(Id);
            PdoEntries = new ReadOnlyPdoEntryCollection(_pdoEntries);
            if (pdoEntries != null && pdoEntries.Any())
                _pdoEntries.AddRange(pdoEntries);

            // 作用:在資料庫中且在初始化時被觸發,等同於 new 一個 PdoInfo 的動作
            // Native: 不使用 ObjectChangedPdoEvent 來告知,而是只建立 ENI
            // Add   : 使用 ObjectChangedPdoEvent 來告知,且只建立 ENI
            // Remove: 不使用 ObjectChangedPdoEvent 來告知,也不產生 ENI
            _modifySymbol = ModifySymbol.NativeNoChange; // 可寫可不寫,因為 private setter 的關係
            // Because _modifySymbol was just set to NativeNoChange, PropertyChanged is raised here
            // only when initialModifySymbol differs from it.
            ModifySymbol = initialModifySymbol; // PdoInfo 本身是 Add Edit Remove NativeNormal 任一種
            _isAssigned = isAssigned;
            // A mandatory PDO always starts assigned, whatever isAssigned says, and the IsAssigned
            // setter keeps it that way.
            if (mandatory)
                _isAssigned = true;
        }

        public Guid Id { get; }

        public PdoMappingType MappingType { get; }

        public bool IsAssigned
        {
            get { return _isAssigned; }
            set
            {
                // Setting the same value, or unassigning a mandatory PDO, returns early and raises
                // neither PropertyChanged nor the callback.
                if (// 指定相同狀態
                    _isAssigned == value ||
                    // 強制指定的 Pdo 不能被取消指定
                    (Mandatory && value == false))
                    return;

                _isAssigned = value;
                OnPropertyChanged(nameof(IsAssigned));
                OnPdoInfoChanged(
                    WhatHappenToPdo.GetPdoAssignedStateChanged(MappingType, this));
            }
        }

        public ModifySymbol ModifySymbol
        {
            get { return _modifySymbol; }
            private set
            {
                if (_modifySymbol == value)
                    return;

                _modifySymbol = value;
                OnPropertyChanged(nameof(ModifySymbol));
            }
        }

        /// <summary>
        /// Every symbol other than Add counts as native, including Edit and Remove.
        /// </summary>
        public bool IsNative => _modifySymbol != ModifySymbol.Add;


        public ulong Index { get; }

        /// <summary>
        /// Formats at least four uppercase hex digits; for example, index 5632 gives "0x1600".
        /// </summary>
        public string IndexDescription => "0x" + Index.ToString("X4");

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value) return;

                // A rename marks the PDO Edit unless it is an Add PDO, because ChangeModifySymbol
                // ignores requests once the symbol is Add. The rename callback is raised either
                // way.
                _name = value;
                OnPropertyChanged(nameof(Name));

                // 改名後的設定:
                // ModifySymbol 的更新方式也要被告知到 PdoInfo
                ChangeModifySymbol(ModifySymbol.Edit);

                // Edit: 不使用 ObjectChangedPdoEvent 來告知,而是只建立 ENI
                OnPdoInfoChanged(
                    WhatHappenToPdo.GetPdoRenamed(MappingType, new List<PdoInfo>(1) { this }));
            }
        }

        public IReadOnlyList<ulong> Excludes { get; }

        public ReadOnlyPdoEntryCollection PdoEntries { get; }

        public bool Mandatory { get; private set; }

        public bool Fixed { get; }

        public uint? DependingSlotIndex { get; }

        /// <summary>
        /// Null is allowed, and OnPdoInfoChanged then sends nothing; only code in this assembly can
        /// set it, and only this class reads it.
        /// </summary>
        internal Action<WhatHappenToPdo> ChangedCallback { private get; set; }

        public void AddEntry(PdoEntryInfo newEntry)
        {
            // 取得同樣 index 和 subindex 的 entry,這種 entry 可能有三種狀態
            // 如果狀態是 ModifySymbol.Add,這可能是上一次操作時加入的 entry
            // 如果狀態是 ModifySymbol.NativeNormal,這可能是建構 PDO 時傳來的 entry
            // 如果狀態是 ModifySymbol.Remove,這可能是上一次操作時移除的 entry,我們需要 newEntry 來復原為 ModifySymbol.NativeNormal
            // 之後因為 entries 可能會重複,所以就要把重複的過濾掉
            var entrySameIndex = _pdoEntries.FirstOrDefault(x => x.Index == newEntry.Index && x.Subindex == newEntry.Subindex);
            if (entrySameIndex != null)
            {
                // The first match may be in any state, including Remove. If only Remove entries
                // follow it, the new data is copied into it in place. Otherwise the match is
                // removed and the entry ends up at the end of the list.
                var idxOfTheFirstValidEntry = _pdoEntries.IndexOf(entrySameIndex);
                var indexToBeInsert = _pdoEntries.Count() - 1; // 最後一個的 index
                if (_pdoEntries.Skip(idxOfTheFirstValidEntry + 1).Any(x => x.ModifySymbol != ModifySymbol.Remove) == false)
                    indexToBeInsert = idxOfTheFirstValidEntry;

                // Example: entries [A native, B native] and a new A. Here A is followed by a live
                // B, so A is marked Remove, which raises its own removed callback. No live A
                // remains, so the new entry is appended, giving [A Remove, B, new A].
                if (indexToBeInsert != idxOfTheFirstValidEntry)
                {
                    // Skipped for an entry already marked Remove; an Add entry here is deleted
                    // outright by RemoveEntry, not marked.
                    if (entrySameIndex.ModifySymbol != ModifySymbol.Remove)
                        RemoveEntry(entrySameIndex);

                    entrySameIndex = _pdoEntries.FirstOrDefault(x => x.Index == newEntry.Index && x.Subindex == newEntry.Subindex && x.ModifySymbol != ModifySymbol.Remove);

                    if (entrySameIndex == null) // 完全沒有存在過
                        _pdoEntries.Add(newEntry);
                    else
                    {
                        // Reached when the first match was already Remove and a later live entry
                        // has the same key; that entry takes the new data and moves to the end.
                        entrySameIndex.CopyFrom(newEntry);
                        _pdoEntries.Move(_pdoEntries.IndexOf(entrySameIndex), _pdoEntries.Count() - 1);
                    }
                }
                else
                {
                    entrySameIndex.CopyFrom(newEntry);
                }
            }
            else
            {
                // 加入新 entry
                _pdoEntries.Add(newEntry);
            }

            // The added callback names newEntry even when its data was copied into an existing
            // entry instead of inserting it.
            OnPdoInfoChanged(
                WhatHappenToPdo.GetPdoEntriesAdded(MappingType, this, new List<PdoEntryInfo>(1) { newEntry }));
        }

        public void UpdateEntriesByReference(PdoInfo reference)
        {
            List<PdoEntryInfo> entriesToBeRemoved = new List<PdoEntryInfo>();
            List<PdoEntryInfo> entriesToBeAdded = new List<PdoEntryInfo>();
            List<PdoEntryInfo> entriesWillBeChanged = new List<PdoEntryInfo>();

            // 再建立一次有用的實際資料
            List<PdoEntryInfo> validThisPdoEntries = _pdoEntries.Where(x => x.ModifySymbol != ModifySymbol.Add).ToList();
            // Reference entries marked Remove are ignored, and for duplicate Index and Subindex
            // keys only the first occurrence is kept.
            List<PdoEntryInfo> validReferencePdoEntries = reference._pdoEntries.Where(x => x.ModifySymbol != ModifySymbol.Remove).Distinct(new EntryIndexSunindexComparer()).ToList();
            IEnumerable<PdoEntryInfo> newValidPdoEntryList = Enumerable.Empty<PdoEntryInfo>();

            //保存原本 PDO 資料順序, 新追加的項目一定會追加在最後
            using (SuspendeUpdate())
            {
                // 需要刪除的那筆資料，是只有存在原始的PDO，
                // 不存在新模組提供的資料。
                foreach (var entry in _pdoEntries)
                {
                    if (validReferencePdoEntries.Any(x => x.Index == entry.Index && x.Subindex == entry.Subindex) == false)
                    {
                        entriesToBeRemoved.Add(entry);
                   
                    }
                }

                // Entries are collected first and removed after the loop, so the collection is not
                // changed while it is enumerated. Add entries are deleted and the others are
                // marked Remove.
                RemoveEntries(entriesToBeRemoved);

                // 需要新增的資料
                var oldEntries = _pdoEntries.ToList();
                // Entries marked Remove still count as present here, so this list holds only
                // reference keys that appear nowhere in the PDO.
                entriesToBeAdded.AddRange(validReferencePdoEntries.Except(oldEntries, new EntryIndexSunindexComparer()));

                AddUpdatingEntries(entriesToBeAdded, validThisPdoEntries, validReferencePdoEntries);

                // The snapshot is taken before the moves below; it holds the same entry objects,
                // in their order before the moves.
                newValidPdoEntryList = _pdoEntries.ToList();
                // Remove-marked entries stay in the collection, so the target positions below are
                // offset by their count.
                var removedCount = _pdoEntries.Count(x => x.ModifySymbol == ModifySymbol.Remove);
                // 為了讓移除的 entry 能全部沈底消失掉,我們必須全面再處理一次剩下的 entry
                // 都是要依照 reference 的順序來做的
                // 處理性質分為兩種:「更新」「新增」
                // 「刪除」在上面已經有大部分處理過,也就是所有已經存在的資料,狀態都會變成 Remove,但是你有看到上面加入了判斷可以避免嗎?
                // 因為用 remove 這個動作會用到此段落的程式碼避免無限迴圈
                foreach (var refEntry in validReferencePdoEntries)
                {
                    var entryWillBeChanged = _pdoEntries
                        .Where(x => x.ModifySymbol != ModifySymbol.Remove)
                        .FirstOrDefault(x => x.EqualIndexAndSubindex(refEntry));

                    // Only Add entries are refreshed and moved, and native entries keep their
                    // place. For example, a reference entry at position 2 with one Remove-marked
                    // entry gives target index 3.
                    if (entryWillBeChanged.ModifySymbol == ModifySymbol.Add)
                    {
                        // 目的是取回 entryWillBeChanged 現在的位置,為了要搬移到 refEntrys 的位置
                        int indexOfEntryWillBeChanged = _pdoEntries.IndexOf(entryWillBeChanged);
                        Debug.Assert(indexOfEntryWillBeChanged != -1);
                        if (indexOfEntryWillBeChanged != -1)
                        {
                            // 更新
                            UpdateEntryByReference(refEntry, entryWillBeChanged);

                            // 搬移
                            // 因為上面有移除項目了,所以 index 必須再加上 "被移除項目" 的數量
                            var toBeNewIndex = validReferencePdoEntries.IndexOf(refEntry) + removedCount;

                            if (toBeNewIndex != indexOfEntryWillBeChanged)
                                _pdoEntries.Move(indexOfEntryWillBeChanged, toBeNewIndex);

                        }
                    }
                }
            }

            // 到這前面已經將項目重新整理完畢,把需要更新的都更新了,實際資料都是正確的
            // 這個區塊只是要讓通知 PdoMapping 更新 UI 用的
            if (IsAssigned)
            {
                // Sent only for an assigned PDO, after the suspend scope has closed: removed, then
                // added, then the live entries together with the reference list.
                OnPdoInfoChanged(
                    WhatHappenToPdo.GetPdoEntriesRemoved(MappingType, this, entriesToBeRemoved));
                OnPdoInfoChanged(
                    WhatHappenToPdo.GetPdoEntriesAdded(MappingType, this, entriesToBeAdded));
                OnPdoInfoChanged(
                    WhatHappenToPdo.GetPdoPdoUpdatedAllEntries(MappingType, this, newValidPdoEntryList.Where(x => x.ModifySymbol != ModifySymbol.Remove), validReferencePdoEntries));
            }
        }

        public void RemoveEntry(PdoEntryInfo toBeRemoved)
        {
            // An Add entry exists only through edits and is deleted. Any other entry is marked
            // Remove and stays in the list, where a later AddEntry with the same key can find it.
            if (toBeRemoved.ModifySymbol == ModifySymbol.Add)
                _pdoEntries.Remove(toBeRemoved);
            else
                toBeRemoved.ChangeModifyState(ModifySymbol.Remove);

            OnPdoInfoChanged(
                    WhatHappenToPdo.GetPdoEntriesRemoved(MappingType, this, new List<PdoEntryInfo>(1) { toBeRemoved }));
        }

        public void RemoveEntries(IEnumerable<PdoEntryInfo> toBeRemoved)
        {
            // Each entry raises its own removed callback through RemoveEntry.
            foreach (var entry in toBeRemoved)
                RemoveEntry(entry);
        }

        public void ChangeModifySymbol(ModifySymbol newSymbol)
        {
            // 能變成 Add 的前提是只允許在建構子初始化過程
            if (ModifySymbol == ModifySymbol.Add)
                return;

            ModifySymbol = newSymbol;
        }

        public override string ToString()
        {
            return "PDO @0x" + Index.ToString("X4");
        }

        public PdoInfo DeepClone()
        {
            return DeepClone(null);
        }

        internal PdoInfo DeepClone(Action<WhatHappenToPdo> changeCallback)
        {
            // The clone gets a new Id, a copied Excludes list and deep-cloned entries. The public
            // overload passes no callback, so that clone reports nothing until one is set. The
            // object initializer then writes the name and symbol fields directly, raising no
            // PropertyChanged.
            return new PdoInfo(MappingType, Guid.NewGuid(), ModifySymbol,
                               Index, Name,
                               Excludes.Select(item => item).ToList(),
                               _pdoEntries.Select(item => item.DeepClone()).ToList(),
                               Mandatory,
                               Fixed,
                               DependingSlotIndex,
                               _isAssigned,
                               changeCallback)

            { _name = _name, _modifySymbol = _modifySymbol };
        }

        private IEnumerable<PdoEntryInfo> AddUpdatingEntries(IEnumerable<PdoEntryInfo> entriesToAdd,
                                      IEnumerable<PdoEntryInfo> originEntries,
                                      IEnumerable<PdoEntryInfo> newPdoEntries)
        {
            // Native entries whose relative order matches the reference are updated in place and
            // are not re-added.
            List<PdoEntryInfo> entriesDoNotChangePosition = GetOriginEntriesWhichIsAtOriginalPosition(originEntries, newPdoEntries);
            List<PdoEntryInfo> realEntriesToAdd = entriesToAdd.Except(entriesDoNotChangePosition, new EntryIndexSunindexComparer()).ToList();
            // The Add entries are listed before the loop below deletes some of them, so the later
            // intersections still see them.
            List<PdoEntryInfo> addedPdoEntries = _pdoEntries.Where(x => x.ModifySymbol == ModifySymbol.Add).ToList();

            // An Add entry whose key is already held by an in-order native entry is a duplicate,
            // so it is deleted.
            foreach (var item in _pdoEntries.Where(x => x.ModifySymbol == ModifySymbol.Add).Intersect(entriesDoNotChangePosition, new EntryIndexSunindexComparer()).ToList())
            {
                _pdoEntries.Remove(item);
            }

            // Native entries that the reference also holds but that are out of order.
            var intersectEntries = originEntries.Except(entriesDoNotChangePosition, new EntryIndexSunindexComparer()).Intersect(newPdoEntries, new EntryIndexSunindexComparer()).ToList();

            //That common item will need to be updated.
            var needToBeUpdateEntries = addedPdoEntries.Intersect(intersectEntries, new EntryIndexSunindexComparer()).ToList();
            //Only exist in the new Pdo Enries
            var newPdoEntriesOnly = intersectEntries.Except(addedPdoEntries, new EntryIndexSunindexComparer()).ToList();

            foreach (var (addedNeedingToUpdate, newPdoEntry) in needToBeUpdateEntries
                .Join(newPdoEntries, addedNeedingToUpdate => addedNeedingToUpdate, newPdoEntry => newPdoEntry, (addedNeedingToUpdate, newPdoEntry) => (addedNeedingToUpdate, newPdoEntry), new EntryIndexSunindexComparer())
                .ToList())
            {
                // Where such an entry already has an Add copy, the copy takes the reference data.
                addedNeedingToUpdate.CopyFrom(newPdoEntry);
            }

            foreach (var entry in newPdoEntriesOnly)
            {
                var newEntry = newPdoEntries.FirstOrDefault(x => x.Index == entry.Index && entry.Subindex == x.Subindex);
                // Otherwise an Add entry is built from the reference data, falling back to the
                // native entry's own data if no reference match is found. The native entry is then
                // marked Remove and AddEntry places the new one.
                if (newEntry != null)
                    newEntry = new PdoEntryInfo(Guid.NewGuid(), ModifySymbol.Add, newEntry.Name, newEntry.Comment, false, newEntry.Index, newEntry.Subindex, newEntry.BitLen, newEntry.Datatype);
                else
                    newEntry = new PdoEntryInfo(Guid.NewGuid(), ModifySymbol.Add, entry.Name, entry.Comment, false, entry.Index, entry.Subindex, entry.BitLen, entry.Datatype);

                RemoveEntry(entry);
                AddEntry(newEntry);
            }

            // Reference entries with no counterpart in the PDO are appended through AddEntry.
            foreach (var newEntry in realEntriesToAdd)
            {
                AddEntry(newEntry);
            }

            return entriesDoNotChangePosition;
        }

        private List<PdoEntryInfo> GetOriginEntriesWhichIsAtOriginalPosition(IEnumerable<PdoEntryInfo> originEntries, IEnumerable<PdoEntryInfo> newPdoEntries)
        {
            List<PdoEntryInfo> entriesNotChange = new List<PdoEntryInfo>();
            List<PdoEntryInfo> originPdoEntries = originEntries.ToList();

            foreach (PdoEntryInfo newEntry in newPdoEntries)
            {
                // Keys missing from the remaining origin entries are skipped before popping, so
                // the loop never drains the list looking for them.
                if (originPdoEntries.Any(x => x.EqualIndexAndSubindex(newEntry)) == false)
                    continue;
                // Origin entries are popped from the front until the match, and those popped past
                // are dropped and later count as moved. Example: origin [A, B, C] and new [B, A,
                // C]. B pops A, then B, and keeps B. A is no longer left, so it is skipped. C pops
                // C. The result is [B, C], so A is treated as out of order.
                while (originPdoEntries.Any())
                {
                    var originEntry = originPdoEntries.FirstOrDefault();
                    originPdoEntries.RemoveAt(0);

                    if (originEntry.EqualIndexAndSubindex(newEntry))
                    {
                        // 更新資料(BitLen, DataType, Name)
                        UpdateEntryByReference(newEntry, originEntry);
                        entriesNotChange.Add(originEntry);
                        break;
                    }
                }
            }
            return entriesNotChange;
        }

        [Conditional("DEBUG")]
        void CheckOriginEntriesAreAtStartOfList()
        {
            _ = _pdoEntries.Where(x => x.ModifySymbol != ModifySymbol.Add).ToList().Count;
        }

        SuspendableObject SuspendeUpdate()
        {
            // The returned object is disposed by the using block in UpdateEntriesByReference.
            return suspendableObjectManager.GetSuspendableObject();
        }

        void OnPdoInfoChanged(WhatHappenToPdo whatHappenToPdo)
        {
            if (suspendableObjectManager.IsSuspended == false)
                ChangedCallback?.Invoke(whatHappenToPdo);
        }

        private WhatHappenToPdo.WhatHappen UpdateEntryByReference(PdoEntryInfo refEntry, PdoEntryInfo existingEntry)
        {
            // Both states are read before CopyFrom, so the outcome compares the existing entry's
            // prior state with the reference's.
            var modifySymbol = existingEntry.ModifySymbol; // 存檔用狀態
            var refModifySymbol = refEntry.ModifySymbol;
            var changedResult = existingEntry.CopyFrom(refEntry);

            WhatHappenToPdo whatHappen;
            WhatHappenToPdo.WhatHappen result;
            // A change from Remove to live is reported as added, and from live to Remove as
            // removed. Any other change that CopyFrom reports counts as edited. No change sends
            // nothing and returns Nothing.
            if (modifySymbol == ModifySymbol.Remove &&
                (refModifySymbol != ModifySymbol.Remove))
            {
                result = WhatHappenToPdo.WhatHappen.PdoEntriesAdded;
                whatHappen = WhatHappenToPdo.GetPdoEntriesAdded(MappingType, this, new List<PdoEntryInfo> { existingEntry });
            }
            else if ((modifySymbol != ModifySymbol.Remove) &&
                     refModifySymbol == ModifySymbol.Remove)
            {
                result = WhatHappenToPdo.WhatHappen.PdoEntriesRemoved;
                whatHappen = WhatHappenToPdo.GetPdoEntriesRemoved(MappingType, this, new List<PdoEntryInfo> { existingEntry });
            }
            else if (changedResult)
            {
                result = WhatHappenToPdo.WhatHappen.PdoEntriesEdited;
                whatHappen = WhatHappenToPdo.GetPdoEntriesEdited(MappingType, this, new List<PdoEntryInfo> { existingEntry });
            }
            else // 任何 PDO Entry 的屬性沒發生改變則忽略
                return WhatHappenToPdo.WhatHappen.Nothing;

            OnPdoInfoChanged(whatHappen);
            return result;
        }
    }
}
