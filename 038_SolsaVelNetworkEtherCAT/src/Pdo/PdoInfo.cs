/*
 * Represents one PDO of a mapping type with its ordered entry list, assignment flag and
 * modification state, and reports changes through ChangedCallback as a WhatHappenToPdo. Entry
 * changes go through AddEntry, RemoveEntry and UpdateEntriesByReference. Entries in Add are
 * deleted outright when removed, while others are only marked Remove and stay in the list, so a
 * key can appear twice when a removed entry is added back. UpdateEntriesByReference reconciles the
 * list with another PdoInfo inside a suspended scope, during which OnPdoInfoChanged drops per-step
 * callbacks, and then sends summary events.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.EtherCAT.Pdo
{
    public class PdoInfo : PropertyObservable
    {
        /// <summary>
        /// Mutable list owned by this PDO; PdoEntries is built over it, and entry changes are made
        /// here by the methods below so that callbacks fire.
        /// </summary>
        private readonly PdoEntryCollection _pdoEntries;
        private string _name;
        private ModifySymbol _modifySymbol;
        private bool _isAssigned;
        /// <summary>
        /// Tracks open SuspendeUpdate scopes; while one is open OnPdoInfoChanged returns without
        /// calling the callback.
        /// </summary>
        private SuspendableObjectManager suspendableObjectManager = new SuspendableObjectManager();

        internal PdoInfo(
            PdoMappingType type,
            Guid id, ModifySymbol initialModifySymbol,
            ulong index, string name, List<ulong> excludes,
            List<PdoEntryInfo> pdoEntries,
            bool mandatory,
            bool isFixed,
            uint? dependingSlotIndex,
            bool isAssigned,
            Action<WhatHappenToPdo> changeCallback)
        {
            this.ChangedCallback = changeCallback;

            this.Id = id;
            this.MappingType = type;
            this.Index = index;
            _name = name;
            this.Mandatory = mandatory;
            this.Fixed = isFixed;
            this.DependingSlotIndex = dependingSlotIndex;

            // A null excludes list becomes an empty read-only list, so Excludes is never null.
            this.Excludes = excludes == null ? new List<ulong>().AsReadOnly() : excludes.AsReadOnly();

            _pdoEntries = new PdoEntryCollection(this.Id);
            this.PdoEntries = new ReadOnlyPdoEntryCollection(_pdoEntries);

            if (pdoEntries != null && pdoEntries.Any())
            {
                _pdoEntries.AddRange(pdoEntries);
            }

            // The field is seeded with NativeNoChange before the property is set, so
            // PropertyChanged is raised only when initialModifySymbol differs from it.
            _modifySymbol = ModifySymbol.NativeNoChange;

            this.ModifySymbol = initialModifySymbol;
            _isAssigned = isAssigned;
            // A mandatory PDO is always assigned, whatever isAssigned says.
            if (mandatory)
            {
                _isAssigned = true;
            }
        }
        public Guid Id { get; }

        public PdoMappingType MappingType { get; }

        public bool IsAssigned
        {
            get
            {
                return _isAssigned;
            }
            set
            {
                if (_isAssigned == value)
                {
                    return;
                }

                // Unassigning a mandatory PDO is ignored silently, with no notification and no
                // callback.
                if (this.Mandatory && !value)
                {
                    return;
                }

                _isAssigned = value;
                OnPropertyChanged(nameof(this.IsAssigned));
                OnPdoInfoChanged(new WhatHappenToPdo(this.MappingType, WhatHappenToPdo.WhatHappen.PdoAssignedStateChanged, new List<PdoInfo> { this }, null));
            }
        }

        public ModifySymbol ModifySymbol
        {
            get
            {
                return _modifySymbol;
            }
            private set
            {
                if (_modifySymbol == value)
                {
                    return;
                }
                _modifySymbol = value;
                OnPropertyChanged("ModifySymbol");
            }
        }

        public bool IsNative
        {
            get
            {
                return _modifySymbol != ModifySymbol.Add;
            }
        }

        public ulong Index { get; }

        public string IndexDescription
        {
            get
            {
                return "0x" + this.Index.ToString("X4");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value)
                {
                    return;
                }
                _name = value;
                OnPropertyChanged(nameof(this.Name));
                // Marks the PDO Edit unless it is Add, then reports PdoRenamed with no entries.
                ChangeModifySymbol(ModifySymbol.Edit);
                OnPdoInfoChanged(new WhatHappenToPdo(this.MappingType, WhatHappenToPdo.WhatHappen.PdoRenamed, new List<PdoInfo> { this }, null));
            }
        }

        public IReadOnlyList<ulong> Excludes { get; }

        public ReadOnlyPdoEntryCollection PdoEntries { get; }

        public bool Mandatory { get; private set; }

        public bool Fixed { get; }

        public uint? DependingSlotIndex { get; }


        /// <summary>
        /// Only OnPdoInfoChanged reads it; the constructor sets it, which is how DeepClone attaches
        /// its changeCallback.
        /// </summary>
        internal Action<WhatHappenToPdo> ChangedCallback { private get; set; }



        public void AddEntry(PdoEntryInfo newEntry)
        {
            // Matches by index and subindex in any state, so a same-key entry already marked
            // Remove is found too.
            var existingDuplicatedEntry = _pdoEntries.FirstOrDefault(x => x.Index == newEntry.Index && x.Subindex == newEntry.Subindex);

            if (existingDuplicatedEntry != null)
            {
                var idxOfExistingDuplicatedEntry = _pdoEntries.IndexOf(existingDuplicatedEntry);
                var maxMoveToIndex = _pdoEntries.Count() - 1;

                // When no live (non-Remove) entry follows the duplicate, it already sits at the
                // end of the live entries and is updated in place; otherwise the key is moved to
                // the end.
                if (!_pdoEntries.Skip(idxOfExistingDuplicatedEntry + 1).Any(x => x.ModifySymbol != ModifySymbol.Remove))
                {
                    maxMoveToIndex = idxOfExistingDuplicatedEntry;
                }

                if (maxMoveToIndex != idxOfExistingDuplicatedEntry)
                {
                    if (existingDuplicatedEntry.ModifySymbol != ModifySymbol.Remove)
                    {
                        // RemoveEntry deletes an Add entry outright or marks a native one Remove,
                        // and fires its own PdoEntryRemoved callback before the PdoEntryAdded one
                        // below.
                        RemoveEntry(existingDuplicatedEntry);
                    }

                    // A live entry with the same key takes the data and is moved to the end;
                    // without one, newEntry itself is appended. Example: live A at 0x6040:0
                    // followed by B, adding A' marks native A Remove and appends A', giving
                    // A(Remove), B, A'.
                    existingDuplicatedEntry = _pdoEntries.FirstOrDefault(x => x.Index == newEntry.Index && x.Subindex == newEntry.Subindex && x.ModifySymbol != ModifySymbol.Remove);

                    if (existingDuplicatedEntry == null)
                    {
                        _pdoEntries.Add(newEntry);
                    }
                    else
                    {
                        _ = existingDuplicatedEntry.CopyFrom(newEntry);
                        _pdoEntries.Move(_pdoEntries.IndexOf(existingDuplicatedEntry), _pdoEntries.Count() - 1);
                    }
                }
                else
                {
                    // CopyFrom turns a native target Edit when newEntry is Add.
                    _ = existingDuplicatedEntry.CopyFrom(newEntry);
                }
            }
            else
            {
                _pdoEntries.Add(newEntry);
            }

            // The event carries newEntry even when its data was copied into an entry already in
            // the list.
            OnPdoInfoChanged(new WhatHappenToPdo(this.MappingType, WhatHappenToPdo.WhatHappen.PdoEntryAdded, new List<PdoInfo> { this }, new List<PdoEntryInfo> { newEntry }));
        }

        /// <summary>
        /// Brings this PDO's entries in line with reference, matching entries by index and
        /// subindex; reference entries in NativeNoChange are left out of the second pass.
        /// </summary>
        public void UpdateEntriesByReference(PdoInfo reference)
        {
            List<PdoEntryInfo> removedEntiries = new List<PdoEntryInfo>();
            List<PdoEntryInfo> addedEntiries = new List<PdoEntryInfo>();

            // Per-step callbacks from RemoveEntry, AddEntry and UpdateEntryByReference are dropped
            // while this scope is open; only the summary events after it are sent.
            using (this.SuspendeUpdate())
            {
                // Entries whose key is absent from reference are collected first and removed after
                // the loop, so the list isn't changed while it is enumerated.
                foreach (var entry in _pdoEntries)
                {
                    var refEntryExists = reference._pdoEntries.Any(x => x.Index == entry.Index && x.Subindex == entry.Subindex);
                    if (!refEntryExists)
                    {
                        removedEntiries.Add(entry);
                    }
                }

                RemoveEntries(removedEntiries);


                foreach (var refEntry in reference._pdoEntries)
                {
                    if (refEntry.ModifySymbol == ModifySymbol.NativeNoChange)
                    {
                        continue; // Not modified
                    }

                    var existingEntry = _pdoEntries.FirstOrDefault(x => x.Index == refEntry.Index && x.Subindex == refEntry.Subindex);
                    if (existingEntry == null)
                    {
                        AddEntry(refEntry);
                        addedEntiries.Add(refEntry);
                    }
                    else
                    {
                        var doMove = false;

                        // First above, We get rid of those existing entries not planned for remaining.

                        var existingEntriesSameIndex = _pdoEntries.Where(x => x.Index == refEntry.Index && x.Subindex == refEntry.Subindex).ToArray();
                        var iExistingEntriesSameIndex = existingEntriesSameIndex.Count();

                        if (existingEntry.ModifySymbol != ModifySymbol.Add)
                        {
                            // The reference added this key anew: the local native entry is
                            // removed, and either refEntry is added when it was the only match or
                            // the second match becomes the entry to update.
                            if (refEntry.ModifySymbol == ModifySymbol.Add)
                            {
                                if (existingEntry.ModifySymbol != ModifySymbol.Remove)
                                {
                                    RemoveEntry(existingEntry);
                                }

                                if (iExistingEntriesSameIndex == 1)
                                {
                                    AddEntry(refEntry);
                                    addedEntiries.Add(refEntry);
                                    continue;
                                }
                                else
                                {
                                    // We should find the item re-added.
                                    existingEntry = existingEntriesSameIndex[1];
                                }
                            }
                            else
                            {
                                // A reference entry that is not Add updates a native local entry;
                                // with doMove set the entry keeps its position.
                                doMove = true;
                            }
                        }

                        // Copies data and state; its own callback is dropped because updates are
                        // suspended.
                        UpdateEntryByReference(refEntry, existingEntry);

                        if (!doMove)
                        {
                            // Other updated entries are moved to the end one by one, so they end
                            // up in the reference's order.
                            var oldIdx = _pdoEntries.IndexOf(existingEntry);
                            var maxIdx = _pdoEntries.Count() - 1;
                            _pdoEntries.Move(oldIdx, maxIdx);
                        }
                        else
                        {
                            // Surplus same-key entries after the first are removed unless the
                            // reference marks this key Remove.
                            if (iExistingEntriesSameIndex > 1 && refEntry.ModifySymbol != ModifySymbol.Remove)
                            {
                                var redundantItems = existingEntriesSameIndex.Skip(1).ToArray();

                                RemoveEntries(redundantItems);
                            }
                        }
                    }
                }
            }

            // The removed summary lists only entries dropped in the first pass and is skipped when
            // empty; the added summary is always sent, even with an empty list.
            if (removedEntiries.Any())
            {
                OnPdoInfoChanged(new WhatHappenToPdo(this.MappingType, WhatHappenToPdo.WhatHappen.PdoEntryRemoved, new List<PdoInfo>() { this }, removedEntiries));
            }
            OnPdoInfoChanged(new WhatHappenToPdo(this.MappingType, WhatHappenToPdo.WhatHappen.PdoEntryAdded, new List<PdoInfo>() { this }, addedEntiries));
        }

        public void RemoveEntry(PdoEntryInfo toBeRemoved)
        {
            // An Add entry never existed natively, so it is deleted outright; any other entry is
            // kept and marked Remove.
            if (toBeRemoved.ModifySymbol == ModifySymbol.Add)
            {
                _pdoEntries.Remove(toBeRemoved);
            }
            else
            {
                toBeRemoved.ChangeModifyState(ModifySymbol.Remove);
            }
            OnPdoInfoChanged(new WhatHappenToPdo(this.MappingType, WhatHappenToPdo.WhatHappen.PdoEntryRemoved, new List<PdoInfo>() { this }, new List<PdoEntryInfo>() { toBeRemoved }));
        }

        public void RemoveEntries(IEnumerable<PdoEntryInfo> toBeRemoved)
        {
            foreach (var remove in toBeRemoved)
            {
                RemoveEntry(remove);
            }
        }

        /// <summary>
        /// Add is sticky: a newly added PDO stays Add however it is edited.
        /// </summary>
        public void ChangeModifySymbol(ModifySymbol newSymbol)
        {
            if (this.ModifySymbol == ModifySymbol.Add)
            {
                return;
            }

            this.ModifySymbol = newSymbol;
        }

        public override string ToString()
        {
            return "PDO @0x" + this.Index.ToString("X4");
        }

        public PdoInfo DeepClone()
        {
            return this.DeepClone(null);
        }

        /// <summary>
        /// Builds a separate copy with a new Guid, deep-cloned entries that each get their own new
        /// Guid, and copied excludes, wired to changeCallback; the parameterless overload passes
        /// null, so that copy reports nothing. The initializer restores the name and state fields
        /// directly after the constructor, without notifications.
        /// </summary>
        internal PdoInfo DeepClone(Action<WhatHappenToPdo> changeCallback)
        {
            return new PdoInfo(
                this.MappingType,
                Guid.NewGuid(),
                this.ModifySymbol,
                this.Index,
                this.Name,
                this.Excludes.Select(item => item).ToList(),
                this._pdoEntries.Select(item => item.DeepClone()).ToList(),
                this.Mandatory,
                this.Fixed,
                this.DependingSlotIndex,
                _isAssigned,
                changeCallback)
            {
                _name = _name,
                _modifySymbol = _modifySymbol,
            };
        }

        private SuspendableObject SuspendeUpdate()
        {
            return this.suspendableObjectManager.GetSuspendableObject();
        }

        private void OnPdoInfoChanged(WhatHappenToPdo whatHappenToPdo)
        {
            // Events raised while suspended are discarded, not queued; with no callback set
            // nothing happens.
            if (this.suspendableObjectManager.IsSuspended)
            {
                return;
            }

            this.ChangedCallback?.Invoke(whatHappenToPdo);
        }

        private void UpdateEntryByReference(PdoEntryInfo refEntry, PdoEntryInfo existingEntry)
        {
            // States are captured before CopyFrom overwrites them: leaving Remove reports an add,
            // a reference in Remove over a live entry reports a removal, other data changes report
            // an edit, and no change reports nothing.
            var oldAction = existingEntry.ModifySymbol;
            var newAction = refEntry.ModifySymbol;

            var changed = existingEntry.CopyFrom(refEntry);
            WhatHappenToPdo.WhatHappen whatHappen;

            if (oldAction == ModifySymbol.Remove && newAction != ModifySymbol.Remove)
            {
                whatHappen = WhatHappenToPdo.WhatHappen.PdoEntryAdded;
            }
            else if (oldAction != ModifySymbol.Remove && newAction == ModifySymbol.Remove)
            {
                whatHappen = WhatHappenToPdo.WhatHappen.PdoEntryRemoved;
            }
            else if (changed)
            {
                whatHappen = WhatHappenToPdo.WhatHappen.PdoEntryEdited;
            }
            else
            {
                return;
            }

            OnPdoInfoChanged(new WhatHappenToPdo(this.MappingType, whatHappen, new List<PdoInfo> { this }, new List<PdoEntryInfo>() { existingEntry }));
        }
    }
}
