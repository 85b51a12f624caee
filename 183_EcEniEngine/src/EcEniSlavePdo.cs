/*
 * Builds editable views of one EtherCAT slave's process data configuration and writes edits back
 * into the configuration objects behind them. Create fills the sync manager and FMMU views from
 * SlaveConfig.Information, and Read turns the input and output PDO lists from SlaveConfig.Settings
 * into Pdo and PdoEntry views that keep a link to their EcInfoPdo and EcInfoPdoEntry objects. Add,
 * Write, Delete, WritePdos, ClearPdos, ChangeAssignment and the move methods edit those underlying
 * lists, tell the slave's gateway when one exists, and usually finish with
 * Slave.Device.UpdateDependencies. For imported safety slaves or slaves with the MDP feature, most
 * edits target the Information lists instead of the Settings lists. InputPdos and OutputPdos are
 * snapshots that no edit method in this class rebuilds, so Read must run again before they show an
 * edit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DraneZa;
using EcEniEngine.EniGenerator;
using System.Collections.ObjectModel;

namespace EcEniEngine
{
    /// <summary>
    /// Instances come only from Create, because the constructor is private.
    /// </summary>
    public class EcEniSlavePdo
    {
        public EcEniSlave Slave { get; private set; }

        /// <summary>
        /// Builds a new list on every get, inputs first and then outputs, so a returned collection
        /// does not follow later reassignment of InputPdos or OutputPdos.
        /// </summary>
        public ReadOnlyCollection<Pdo> Pdos
        {
            get
            {
                var list = new List<Pdo>();
                list.AddRange(InputPdos);
                list.AddRange(OutputPdos);
                return list.AsReadOnly();
            }
        }

        /// <summary>
        /// Replaced as a whole by Read; lookups such as FindPdo and IsOutputPdo search whatever
        /// collection is stored here at the time.
        /// </summary>
        public ReadOnlyCollection<Pdo> InputPdos { get; set; }
        public ReadOnlyCollection<Pdo> OutputPdos { get; set; }

        public ReadOnlyCollection<SyncManager> SyncManagers { get; set; }

        public ReadOnlyCollection<SyncUnit> SyncUnits { get; set; }

        public ReadOnlyCollection<Fmmu> Fmmus { get; set; }

        /// <summary>
        /// Starts every collection empty so callers never see null before Create or Read fills
        /// them; InputPdos and OutputPdos wrap the same empty list.
        /// </summary>
        private EcEniSlavePdo(EcEniSlave slave)
        {
            this.Slave = slave;

            // let all be empty
            var list = new List<Pdo>();
            this.InputPdos = list.AsReadOnly();
            this.OutputPdos = list.AsReadOnly();
            this.SyncManagers = new List<SyncManager>().AsReadOnly();
            this.SyncUnits = new List<SyncUnit>().AsReadOnly();
            this.Fmmus = new List<Fmmu>().AsReadOnly();
        }

        public static EcEniSlavePdo Create(EcEniSlave slave)
        {
            // When the assert helper returns true for the non-null check, Create returns null
            // instead of an object.
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "EcSlavePdo: slave is null!"))
                return null;

            var slavePdo = new EcEniSlavePdo(slave);

            // If Information has no sync manager list, SyncManagers stays the empty collection
            // from the constructor.
            if (slave.SlaveConfig.Information.SyncManagers != null)
            {
                var list1 = new List<SyncManager>();
                foreach (var ecSyncManager in slave.SlaveConfig.Information.SyncManagers)
                {
                    // The type is cast by numeric value, so ESyncManagerType must keep the same
                    // numbering as the configuration's sync manager type.
                    var item = new SyncManager()
                    {
                        Type = (ESyncManagerType)ecSyncManager.Type,
                        DefaultSize = ecSyncManager.DefaultSize,
                        MinSize = ecSyncManager.MinSize,
                        MaxSize = ecSyncManager.MaxSize,
                        Virtual = ecSyncManager.Virtual,
                        StartAddress = ecSyncManager.StartAddress
                    };

                    list1.Add(item);
                }

                slavePdo.SyncManagers = list1.AsReadOnly();
            }

            // Same pattern as the sync managers: a null FMMU list leaves Fmmus empty, and the type
            // is cast by numeric value into EFmmuType.
            if (slave.SlaveConfig.Information.Fmmus != null)
            {
                var list2 = new List<Fmmu>();
                foreach (var ecFmmu in slave.SlaveConfig.Information.Fmmus)
                {
                    var item = new Fmmu()
                    {
                        Type = (EFmmuType)ecFmmu.Type,
                        Sm = ecFmmu.Sm,
                        Su = ecFmmu.Su
                    };
                    list2.Add(item);
                }
                slavePdo.Fmmus = list2.AsReadOnly();
            }

            return slavePdo;
        }

        /// <summary>
        /// Inputs are read before outputs; both calls replace the snapshots with freshly converted
        /// views.
        /// </summary>
        public void Read()
        {
            this.InputPdos = this.ReadPdos(false);
            this.OutputPdos = this.ReadPdos(true);

            // Sync units are rebuilt only when the source list exists and its count differs from
            // the current views. With 3 views and 3 source units the old views are kept even if
            // the units changed.
            if (Slave.SlaveConfig.Information.SyncUnits != null && SyncUnits.Count != Slave.SlaveConfig.Information.SyncUnits.Count)
            {
                var list = new List<SyncUnit>();
                foreach (var ecSyncUnit in Slave.SlaveConfig.Information.SyncUnits)
                {
                    // Idx comes from IndexOf, which returns the first equal item, so two equal
                    // units in the source list would both get the lower position.
                    var item = new SyncUnit()
                    {
                        EcSyncUnit = ecSyncUnit,
                        Idx = Slave.SlaveConfig.Information.SyncUnits.IndexOf(ecSyncUnit),
                        Content = ecSyncUnit.Content
                    };
                    list.Add(item);
                }
                this.SyncUnits = list.AsReadOnly();
            }
        }

        /// <summary>
        /// Linear search of the Read snapshot for the chosen direction; the first PDO with that
        /// index wins, and null means none.
        /// </summary>
        public Pdo FindPdo(uint pdoIndex, bool isOutput)
        {
            var pdos = isOutput ? this.OutputPdos : this.InputPdos;
            foreach (Pdo pdo in pdos)
            {
                if (pdo.Index != pdoIndex)
                    continue;
                return pdo;
            }
            return null;
        }

        /// <summary>
        /// Matches on the wrapped EcInfoPdo rather than the index, so it finds the view that
        /// ConvertPdo made from that object.
        /// </summary>
        internal Pdo FindPdo(EcInfoPdo infoPdo, bool isOutput)
        {
            var pdos = isOutput ? this.OutputPdos : this.InputPdos;
            foreach (var pdo in pdos)
            {
                if (pdo.EcPdo != infoPdo)
                    continue;
                return pdo;
            }
            return null;
        }

        /// <summary>
        /// Finds the PDO by its wrapped object first, then looks for the entry in two passes.
        /// </summary>
        internal PdoEntry FindPdoEntry(EcInfoPdo infoPdo, EcInfoPdoEntry infoPdoEntry, bool isOutput)
        {
            var pdo = FindPdo(infoPdo, isOutput);
            if (pdo == null)
                return null;

            // find from same object
            foreach (var pdoEntry in pdo.PdoEntries)
            {
                // The first pass matches the wrapped entry object itself.
                if (pdoEntry.EcPdoEntry != infoPdoEntry)
                    continue;
                return pdoEntry;
            }

            // else use index at least
            foreach (var pdoEntry in pdo.PdoEntries)
            {
                // The second pass falls back to Index plus Subindex; a null Subindex on both sides
                // counts as a match.
                if (pdoEntry.Index != infoPdoEntry.Index)
                    continue;
                if (pdoEntry.Subindex != infoPdoEntry.Subindex)
                    continue;
                return pdoEntry;
            }
            return null;
        }

        /// <summary>
        /// Trusts the wrapped object's Type when there is one; a view with no wrapped object counts
        /// as output only if that same instance is in the OutputPdos snapshot. The view's own
        /// IsOutput property is not consulted.
        /// </summary>
        public bool IsOutputPdo(Pdo pdo)
        {
            if (pdo.EcPdo != null)
            {
                return (pdo.EcPdo.Type == EcPdoType.EOutput);
            }
            foreach (var pdo2 in this.OutputPdos)
            {
                if (pdo2 == pdo)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns positions in SyncManagers, not counts of matching types. Example: types
        /// [MboxOut, MboxIn, Outputs, Inputs] and an input PDO with ExcludedSm [] gives [3]; with
        /// ExcludedSm [3] it gives an empty list.
        /// </summary>
        public List<uint> GetSyncManagersOfPdo(Pdo pdo)
        {
            var syncManagerType = IsOutputPdo(pdo) ? ESyncManagerType.EOutputs : ESyncManagerType.EInputs;
            uint syncManagerIndex = 0;
            List<uint> assignedSyncManagers = new List<uint>();
            foreach (SyncManager syncManager in this.SyncManagers)
            {
                if (syncManager != null && syncManager.Type == syncManagerType)
                {
                    bool allow = true;
                    foreach (uint excludedSm in pdo.ExcludedSm)
                    {
                        if (syncManagerIndex == excludedSm)
                        {
                            allow = false;
                            break;
                        }
                    }
                    if (allow)
                        assignedSyncManagers.Add(syncManagerIndex);
                }
                // Advances for every slot, including null and other types, so the value always
                // equals the position in the list.
                syncManagerIndex = syncManagerIndex + 1;
            }
            return assignedSyncManagers;
        }

        /// <summary>
        /// Always reads the Settings lists, even for slaves whose edits go to the Information
        /// lists; a null list yields an empty collection.
        /// </summary>
        private ReadOnlyCollection<Pdo> ReadPdos(bool isOutput)
        {
            var list = new List<Pdo>();

            var ecInfoPdos = isOutput ? this.Slave.SlaveConfig.Settings.OutputPdos : this.Slave.SlaveConfig.Settings.InputPdos;
            if (ecInfoPdos == null)
                return list.AsReadOnly();
            foreach (var ecInfoPdo in ecInfoPdos)
            {
                var item = ConvertPdo(ecInfoPdo, isOutput);
                list.Add(item);
            }

            return list.AsReadOnly();
        }
        /// <summary>
        /// Creates a new EcInfoPdo of the chosen direction, attaches it to the view, appends it to
        /// the owning list and lets Write copy all fields into it; the result is Write's result.
        /// </summary>
        public bool Add(Pdo pdo, List<uint> excluded, List<PdoEntry> pdoEntries, bool isOutput, bool skipUpdateDependencies = false)
        {
            var ecInfoPdo = new EcInfoPdo(isOutput ? EcPdoType.EOutput : EcPdoType.EInput);

            // When the view names a sync manager, the matching sync unit is looked up and, if
            // found, stored on both the view and the new object.
            if (pdo.Sm != null)
            {
                var su = Slave.SlaveConfig.Information.GetSyncUnitForSm(pdo.Sm.Value);
                if (su != null)
                    pdo.Su = ecInfoPdo.Su = su;
            }
            // Must come before the list append below, because EcPdo reads EcPdoObject and would
            // otherwise add null.
            pdo.EcPdoObject = ecInfoPdo;

            List<EcInfoPdo> pdos;
            pdos = isOutput ? Slave.SlaveConfig.Settings.OutputPdos : Slave.SlaveConfig.Settings.InputPdos;
            // Imported safety slaves and MDP slaves keep their PDOs in the Information lists, so
            // the target list is switched.
            if (Slave.SlaveConfig.Settings.IsImportedSafetySlave || Slave.IsSupported(EcEniSlave.EFeature.EMdp))
                pdos = isOutput ? Slave.SlaveConfig.Information.OutputPdos : Slave.SlaveConfig.Information.InputPdos;

            pdos.Add(pdo.EcPdo);

            // The gateway hears about the addition while the new object is already in the list but
            // its fields still hold defaults; Write fills them next.
            if (Slave.Gateway != null) Slave.Gateway.NotifyObjectChanged(EcEniGateway.EObjectType.EPdoAdd, pdo, excluded, pdoEntries, isOutput);

            if (Write(pdo, excluded, pdoEntries, skipUpdateDependencies))
                return true;
            return false;
        }

        /// <summary>
        /// Finds the underlying object by Index in the list for the view's direction, removes the
        /// first match and returns false if no match exists.
        /// </summary>
        public bool Delete(Pdo pdo)
        {
            var pdos = IsOutputPdo(pdo) ? Slave.SlaveConfig.Settings.OutputPdos : Slave.SlaveConfig.Settings.InputPdos;
            if (Slave.SlaveConfig.Settings.IsImportedSafetySlave || Slave.IsSupported(EcEniSlave.EFeature.EMdp))
                pdos = IsOutputPdo(pdo) ? Slave.SlaveConfig.Information.OutputPdos : Slave.SlaveConfig.Information.InputPdos;

            var ecInfoPdo = pdos.FirstOrDefault(p => p.Index == pdo.Index);
            if (ecInfoPdo == null)
                return false;

            pdos.Remove(ecInfoPdo);

            if (Slave.Gateway != null) Slave.Gateway.NotifyObjectChanged(EcEniGateway.EObjectType.EPdoRemove, pdo);

            // Runs unconditionally after a removal; Delete has no skip flag.
            Slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Copies the view's fields into its wrapped EcInfoPdo, so it returns false for a view that
        /// has never been attached by ConvertPdo or Add.
        /// </summary>
        public bool Write(Pdo pdo, List<uint> excluded, List<PdoEntry> pdoEntries, bool skipUpdateDependencies = false)
        {
            if (pdo.EcPdo == null)
                return false;

            // Gateway gets a before-edit notice while the object still holds its old values, and
            // an edit notice after all changes.
            if (Slave.Gateway != null) Slave.Gateway.NotifyObjectChanged(EcEniGateway.EObjectType.EPdoBeforeEdit, pdo, excluded, pdoEntries);

            var ecInfoPdo = pdo.EcPdo;

            ecInfoPdo.Fixed = pdo.Fixed;
            ecInfoPdo.Mandatory = pdo.Mandatory;
            ecInfoPdo.Virtual = pdo.Virtual;

            ecInfoPdo.Index = pdo.Index;
            ecInfoPdo.Name = pdo.Name;

            ecInfoPdo.Sm = pdo.Sm;
            ecInfoPdo.Su = pdo.Su;

            // A null excluded list keeps the current exclusions; a non-null list replaces them,
            // but only when the object already has an Exclude list.
            if (excluded != null)
            {
                if (ecInfoPdo.Exclude != null)
                {
                    ecInfoPdo.Exclude.Clear();
                    foreach (var ex in excluded)
                    {
                        ecInfoPdo.Exclude.Add(new EcInfoPdoExclude() { Index = ex });
                    }
                }
            }
            // A null entry list leaves entries and the Virtual flag as they are; otherwise all
            // entries are rebuilt in the given order.
            if (ecInfoPdo.PdoEntries != null)
            {
                if (pdoEntries != null)
                {
                    ecInfoPdo.PdoEntries.Clear();
                    foreach (var pdoEntry in pdoEntries)
                    {
                        // Reusing an existing EcInfoPdoEntry keeps the object that FindPdoEntry
                        // matches in its first pass; entries without one get a new object.
                        var ecInfoPdoEntry = pdoEntry.EcPdoEntry ?? new EcInfoPdoEntry();
                        ecInfoPdoEntry.Name = pdoEntry.Name;
                        ecInfoPdoEntry.CustomProcessVariableName = pdoEntry.CustomProcessVariableName;
                        ecInfoPdoEntry.Index = pdoEntry.Index;
                        // When the stored entry has no subindex and the view's is null or 0, the
                        // view's value is kept only if a Datatype is set. Example: new entry,
                        // Subindex 0, no Datatype, stored as null; with a Datatype, stored as 0.
                        // Other cases copy the view's value.
                        if ((!ecInfoPdoEntry.Subindex.HasValue) && (pdoEntry.Subindex ?? 0) == 0)
                        {
                            ecInfoPdoEntry.Subindex = ((pdoEntry.Datatype != null) ? pdoEntry.Subindex : null);
                        }
                        else
                        {
                            ecInfoPdoEntry.Subindex = pdoEntry.Subindex;
                        }
                        ecInfoPdoEntry.BitLen = pdoEntry.BitLen;
                        ecInfoPdoEntry.Datatype = pdoEntry.Datatype;
                        // Swap mode is cast by numeric value between the two enums, so their
                        // numbering must match.
                        ecInfoPdoEntry.SwapData = (EcPdoEntrySwapDataType)((int)pdoEntry.SwapData);
                        // An empty comment is stored as null.
                        ecInfoPdoEntry.Comment = (string.IsNullOrEmpty(pdoEntry.Comment) ? null : pdoEntry.Comment);
                        ecInfoPdoEntry.EnabledForExport = pdoEntry.EnabledForExport;
                        ecInfoPdoEntry.RootVarName = pdoEntry.RootVarName;
                        ecInfoPdoEntry.IsInWatchlist = pdoEntry.IsInWatchlist;

                        ecInfoPdo.PdoEntries.Add(ecInfoPdoEntry);
                    }

                    // Compares the view's current entry count with the new list. Example: 2
                    // entries to 0 sets Virtual to true; 0 to 3 turns true back to null; equal
                    // counts keep the value copied from the view.
                    if (pdo.PdoEntries.Count != pdoEntries.Count)
                    {
                        if (pdoEntries.Count == 0)
                        {
                            // is changed to virtual
                            if (ecInfoPdo.Virtual == null || ecInfoPdo.Virtual == false)
                                ecInfoPdo.Virtual = true;
                        }
                        else
                        {
                            // back to normal
                            if (ecInfoPdo.Virtual == true)
                                ecInfoPdo.Virtual = null;
                        }
                    }
                }
            }

            // Runs after the entries are rebuilt and before EnableUsedSyncManager, which skips
            // PDOs whose BitLen is 0.
            ecInfoPdo.CalcBitLen();

            EnableUsedSyncManager(ecInfoPdo);

            if (Slave.Gateway != null) Slave.Gateway.NotifyObjectChanged(EcEniGateway.EObjectType.EPdoEdit, pdo, excluded, pdoEntries);

            // Callers that edit several PDOs can pass true and run the dependency update once at
            // the end.
            if (!skipUpdateDependencies)
            {
                Slave.Device.UpdateDependencies();
            }
            return true;
        }

        /// <summary>
        /// Applies a full PDO list for one direction in three phases: delete, add new views, then
        /// write existing views. The dictionaries are keyed by Pdo instance, since Pdo does not
        /// override equality, so callers must use the same instances as in pdoList.
        /// </summary>
        public bool WritePdos(List<Pdo> pdoList, Dictionary<Pdo, List<uint>> pdoExcluded, Dictionary<Pdo, List<PdoEntry>> pdoEntries, bool isOutput)
        {
            // separate into new pdos and existing pdos to be changed
            var newPdos = pdoList.Where(p => p.EcPdo == null).ToList();
            var existingPdos = pdoList.Where(p => p.EcPdo != null).ToList();

            // delete removed pdos
            var pdos = isOutput ? this.OutputPdos : this.InputPdos;
            // Iterates the Read snapshot, which Delete does not change, so removals do not disturb
            // this loop.
            foreach (var pdo in pdos)
            {
                // skip if pdo is not in list
                if (!newPdos.Any(p => p.Index == pdo.Index && p.IsOutput == pdo.IsOutput) && pdoList.Any(p => p.Index == pdo.Index && p.IsOutput == pdo.IsOutput))
                    continue;
                // delete if pdo is not in new list
                if (!Delete(pdo))
                {
                    // An early false return leaves deletions already made in place.
                    return false;
                }
            }

            // prepare/generate all necessary PdoInfo objects
            Slave.Device.VerifyUpdateDependencies(false);

            // add new pdos
            foreach (var pdo in newPdos)
            {
                // Refuses a new PDO whose index and direction already appear in the Pdos view.
                if (Pdos.Any(p => p.Index == pdo.Index && p.IsOutput == pdo.IsOutput))
                {
                    return false;
                }

                List<uint> excluded = null;
                if (pdoExcluded != null && pdoExcluded.ContainsKey(pdo))
                    excluded = pdoExcluded[pdo];

                List<EcEniSlavePdo.PdoEntry> pdoEntryList = null;
                if (pdoEntries != null && pdoEntries.ContainsKey(pdo))
                    pdoEntryList = pdoEntries[pdo];

                // Add runs a full dependency update through Write for each new PDO, since
                // skipUpdateDependencies keeps its default.
                if (!Add(pdo, excluded, pdoEntryList, isOutput))
                {
                    return false;
                }
            }

            // prepare/generate all necessary PdoInfo objects
            Slave.Device.VerifyUpdateDependencies(false);

            // write changes to existing pdos
            foreach (var pdo in existingPdos)
            {
                List<uint> excluded = null;
                if (pdoExcluded != null && pdoExcluded.ContainsKey(pdo))
                    excluded = pdoExcluded[pdo];

                List<EcEniSlavePdo.PdoEntry> pdoEntryList = null;
                if (pdoEntries != null && pdoEntries.ContainsKey(pdo))
                    pdoEntryList = pdoEntries[pdo];

                // Existing views are written after all additions, each with its own dependency
                // update.
                if (!Write(pdo, excluded, pdoEntryList, skipUpdateDependencies: false))
                {
                    return false;
                }
            }

            // final check
            Slave.Device.VerifyUpdateDependencies(false);

            return true;
        }

        /// <summary>
        /// Empties the whole list for one direction, choosing Settings or Information by the same
        /// rule as Add, without gateway notification.
        /// </summary>
        public void ClearPdos(bool isOutput, bool skipUpdateDependencies = false)
        {
            List<EcInfoPdo> pdos;
            pdos = isOutput ? Slave.SlaveConfig.Settings.OutputPdos : Slave.SlaveConfig.Settings.InputPdos;
            if (Slave.SlaveConfig.Settings.IsImportedSafetySlave || Slave.IsSupported(EcEniSlave.EFeature.EMdp))
                pdos = isOutput ? Slave.SlaveConfig.Information.OutputPdos : Slave.SlaveConfig.Information.InputPdos;

            pdos.Clear();
            if (!skipUpdateDependencies)
                Slave.Device.UpdateDependencies();
        }

        /// <summary>
        /// With tryOnly it only reports whether the call would change the assignment. Example:
        /// current Sm 2, request 2 gives false, request 3 gives true, request null gives true;
        /// current null with request null gives false.
        /// </summary>
        public bool ChangeAssignment(
            Pdo pdo,
            uint? syncManager,
            bool tryOnly = false)
        {
            bool result;
            bool tmp;
            if (tryOnly)
            {
                if (syncManager != null)
                {
                    uint? tmpSm = pdo.EcPdo.Sm;
                    tmp = (tmpSm == null || tmpSm.Value != syncManager.Value);
                }
                else
                {
                    tmp = (pdo.EcPdo.Sm != null);
                }
                result = tmp;
            }
            else
            {
                // The gateway is told before the early returns below, so it is notified even when
                // nothing changes.
                if (Slave.Gateway != null) Slave.Gateway.NotifyObjectChanged(EcEniGateway.EObjectType.EPdoChangeAssignment, pdo, syncManager);

                if (syncManager != null)
                {
                    uint? tmpSm = pdo.EcPdo.Sm;
                    // Already on the requested sync manager: returns true without a dependency
                    // update.
                    if ((tmpSm != null) && tmpSm.Value == syncManager.Value)
                    {
                        result = true;
                        return result;
                    }
                    bool assignOut = IsOutputPdo(pdo);
                    pdo.EcPdo.Sm = syncManager;
                    // Each PDO listed as excluded by this one is looked up by index in the same
                    // direction's snapshot and unassigned through the bool overload, which calls
                    // back here with null.
                    foreach (uint exclude in pdo.Excluded)
                    {
                        var pdos = assignOut ? OutputPdos : InputPdos;
                        var p = pdos.FirstOrDefault(master => master.Index == exclude);
                        if (p != null)
                            ChangeAssignment(p, false);
                    }
                }
                else
                {
                    uint? tmpSm = pdo.EcPdo.Sm;
                    if (tmpSm == null)
                    {
                        result = true;
                        return result;
                    }
                    // Unassigning only clears Sm; an already unassigned PDO returned true above
                    // without a dependency update.
                    pdo.EcPdo.Sm = null;
                }

                Slave.Device.UpdateDependencies();
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Turns a yes/no assignment into a sync manager number. Assigning fails if the view
        /// already has an Sm, if there is no sync manager list, or if LookupFirstOf finds no sync
        /// manager of the PDO's direction; unassigning passes null.
        /// </summary>
        public bool ChangeAssignment(Pdo pdo, bool isAssigned, bool tryOnly = false)
        {
            uint? syncManager = null;
            if (isAssigned)
            {
                if (pdo.Sm != null)
                    return false;

                bool isOutPdo = IsOutputPdo(pdo);
                var syncManagers = Slave.SlaveConfig.Information.SyncManagers;
                if (syncManagers == null)
                    return false;
                int syncManager_ = EcInfoSyncManager.LookupFirstOf(syncManagers, isOutPdo ? EcSyncManagerType.EOutputs : EcSyncManagerType.EInputs);
                if (syncManager_ == -1)
                    return false;
                syncManager = (uint)syncManager_;
            }
            return ChangeAssignment(pdo, syncManager, tryOnly);

        }

        /// <summary>
        /// Rebuilds the Information list for one direction in the order of the given views, matched
        /// by Index. Example: list [A, B, C] and views [C, A] give [C, A]; B is removed and views
        /// with no match are skipped.
        /// </summary>
        public bool MovePdos(IEnumerable<EcEniSlavePdo.Pdo> pdos, bool isOutput)
        {
            var ecPdoList = isOutput ? Slave.SlaveConfig.Information.OutputPdos : Slave.SlaveConfig.Information.InputPdos;

            // Get existing EcPdo objects, preserving current order of list
            var ecPdoAssociatedList = new List<EcInfoPdo>();
            foreach (var pdo in pdos)
            {
                var ecPdo = ecPdoList.FirstOrDefault(p => p.Index == pdo.Index);
                if (ecPdo == null)
                    continue;
                ecPdoAssociatedList.Add(ecPdo);
            }

            // Replace whole list in original ecPdoList (use same instance!)
            ecPdoList.Clear();
            ecPdoList.AddRange(ecPdoAssociatedList);

            // The configuration's own dependency data is refreshed before the device-wide update.
            Slave.SlaveConfig.UpdateDependency();
            Slave.Device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// Moves the wrapped object within the Information list for its direction; with tryOnly it
        /// only checks the move and skips the updates.
        /// </summary>
        public bool MovePdo(Pdo pdo, int step, bool tryOnly = false)
        {
            var pdos = IsOutputPdo(pdo) ? Slave.SlaveConfig.Information.OutputPdos : Slave.SlaveConfig.Information.InputPdos;

            if (!EcEniSlavePdo.MoveItem(pdos, pdo.EcPdo, step, tryOnly))
                return false;

            if (!tryOnly)
            {
                Slave.SlaveConfig.UpdateDependency();
                Slave.Device.UpdateDependencies();
            }

            return true;
        }

        /// <summary>
        /// Moves the entry in a copy of the view's list and writes that copy back through Write, so
        /// the underlying entries are reordered while pdo.PdoEntries keeps its old order. The count
        /// is unchanged, so Virtual is not touched.
        /// </summary>
        public bool MovePdoEntry(Pdo pdo, PdoEntry pdoEntry, int step, bool tryOnly = false)
        {
            var pdoEntryList = pdo.PdoEntries.ToList();

            if (!EcEniSlavePdo.MoveItem(pdoEntryList, pdoEntry, step, tryOnly))
                return false;

            if (!tryOnly)
                return this.Write(pdo, null, pdoEntryList, false);

            return true;
        }

        /// <summary>
        /// Only reorders the caller's list; nothing is written back.
        /// </summary>
        public bool MovePdoEntry(List<PdoEntry> pdoEntries, PdoEntry pdoEntry, int step, bool tryOnly = false)
        {
            return MoveItem(pdoEntries, pdoEntry, step, tryOnly);
        }

        /// <summary>
        /// Shared helper: tryOnly asks EcListHelper whether the move is possible, otherwise
        /// EcListHelper performs it.
        /// </summary>
        public static bool MoveItem(IList items, Object item, int step, bool tryOnly = false)
        {
            if (tryOnly)
                return EcListHelper.CanMoveItem(items, item, step);
            return EcListHelper.MoveItem(items, item, step);
        }

        /// <summary>
        /// Orders by Index ascending; equal indices compare as 0, and List.Sort is not stable, so
        /// their relative order may change.
        /// </summary>
        private static int ComparePdo(EcInfoPdo p1, EcInfoPdo p2)
        {
            if (p1.Index > p2.Index)
                return 1;
            if (p1.Index < p2.Index)
                return -1;
            return 0;
        }

        /// <summary>
        /// Sorts only the Settings list, with no gateway notice or dependency update.
        /// </summary>
        public void Sort(bool isOutput)
        {
            var pdoList = isOutput ? Slave.SlaveConfig.Settings.OutputPdos : Slave.SlaveConfig.Settings.InputPdos;

            pdoList.Sort(ComparePdo);
        }

        /// <summary>
        /// Views without a wrapped object are ignored.
        /// </summary>
        public void EnableUsedSyncManager(Pdo pdo)
        {
            if (pdo.EcPdo == null)
                return;

            EnableUsedSyncManager(pdo.EcPdo);
        }

        /// <summary>
        /// Enables the sync manager a PDO is assigned to, but only for slaves with CoE PDO
        /// assignment and without MDP, and only for a PDO with data bits and an Sm. Example: Sm 2,
        /// four sync managers, the third disabled, so it is enabled and dependencies are updated;
        /// an Sm of 4 or more is ignored.
        /// </summary>
        private void EnableUsedSyncManager(EcInfoPdo pdo)
        {
            if (Slave.IsSupported(EcEniSlave.EFeature.EMdp))
                return;
            if (!Slave.IsSupported(EcEniSlave.EFeature.ECoePdoAssign))
                return;

            if (pdo.BitLen == 0)
                return;
            if (!pdo.Sm.HasValue)
                return;

            int idx = (int)pdo.Sm.Value;
            var syncManagers = Slave.SlaveConfig.Information.SyncManagers;
            if (idx < syncManagers.Count && syncManagers[idx].Enable == false)
            {
                syncManagers[idx].Enable = true;
                Slave.Device.UpdateDependencies();
            }
        }


        /// <summary>
        /// Creates a detached view of an EcInfoPdo, keeping a link to it and to each entry object.
        /// When isOutput is null the direction comes from the object's Type, and Oversampling is
        /// true only when both OsFac and OsIndexInc are set.
        /// </summary>
        internal static Pdo ConvertPdo(EcInfoPdo ecInfoPdo, bool? isOutput = null)
        {
            var pdo = new Pdo()
            {
                EcPdoObject = ecInfoPdo,
                ExcludedSm = ecInfoPdo.ExcludedSm,
                Fixed = ecInfoPdo.Fixed,
                Mandatory = ecInfoPdo.Mandatory,
                Virtual = ecInfoPdo.Virtual,
                Sm = ecInfoPdo.Sm,
                Su = ecInfoPdo.Su,
                Index = ecInfoPdo.Index,
                Name = ecInfoPdo.Name,
                Excluded = ecInfoPdo.Exclude.Select(ex => ex.Index).ToList(),
                BitLen = ecInfoPdo.BitLen,
                IsOutput = isOutput ?? (ecInfoPdo.Type == EcPdoType.EOutput),
                MdpGenerated = ecInfoPdo.MdpGenerated,
                DependOnSlot = ecInfoPdo.DependOnSlot,
                DependOnSlotGroup = ecInfoPdo.DependOnSlotGroup,
                Oversampling = ecInfoPdo.OsFac != null && ecInfoPdo.OsIndexInc != null
            };

            var pdoEntries = new List<PdoEntry>();
            foreach (var ecPdoEntry in ecInfoPdo.PdoEntries)
            {
                var item = new PdoEntry()
                {
                    EcPdoEntryObject = ecPdoEntry,
                    Name = ecPdoEntry.Name,
                    CustomProcessVariableName = ecPdoEntry.CustomProcessVariableName,
                    Index = ecPdoEntry.Index,
                    Subindex = ecPdoEntry.Subindex,
                    BitLen = ecPdoEntry.BitLen,
                    Comment = ecPdoEntry.Comment,
                    EnabledForExport = ecPdoEntry.EnabledForExport,
                    Datatype = ecPdoEntry.Datatype,
                    RootVarName = ecPdoEntry.RootVarName,
                    IsInWatchlist = ecPdoEntry.IsInWatchlist,
                    SwapData = (ESwapDataType)ecPdoEntry.SwapData,
                    DependOnSlot = ecPdoEntry.DependOnSlot,
                    DependOnSlotGroup = ecPdoEntry.DependOnSlotGroup
                };
                pdoEntries.Add(item);
            }
            pdo.PdoEntries = pdoEntries;

            return pdo;
        }

        /// <summary>
        /// Finds the first init command whose comment starts with "set fmmu", the index and a
        /// space; the space keeps index 1 from matching a command for index 10. Returns null
        /// without dependency data or a match.
        /// </summary>
        public FmmuInfo GetFmmuInfo(int idx)
        {
            if (Slave.SlaveConfig.Dependency == null)
                return null;

            var initCommand = Slave.SlaveConfig.Dependency.InitCommands.FirstOrDefault(e => e.Comment != null && e.Comment.StartsWith(string.Format("set fmmu {0} ", idx)));
            if (initCommand == null)
                return null;

            var data = initCommand.Data;
            // Little-endian decode of the first 10 data bytes. Example: bytes 0 to 3 = 00 10 00 00
            // give LogicalStartAddress 0x00001000.
            var fmmuInfo = new FmmuInfo()
            {
                LogicalStartAddress = (uint)data[3] << 24 | (uint)data[2] << 16 | (uint)data[1] << 8 | data[0],
                ByteLength = (uint)data[5] << 8 | data[4],
                LogicalStartBit = data[6],
                LogicalEndBit = data[7],
                PhysicalAddress = (uint)data[9] << 8 | data[8]
            };
            return fmmuInfo;
        }

        /// <summary>
        /// Same lookup as GetFmmuInfo for the text "set sm" plus index and space, decoding the
        /// first 8 data bytes little-endian.
        /// </summary>
        public SmInfo GetSmInfo(int idx)
        {
            if (Slave.SlaveConfig.Dependency == null)
                return null;

            var initCommand = Slave.SlaveConfig.Dependency.InitCommands.FirstOrDefault(e => e.Comment != null && e.Comment.StartsWith(string.Format("set sm {0} ", idx)));
            if (initCommand == null)
                return null;

            var data = initCommand.Data;
            var smInfo = new SmInfo()
            {
                StartAddress = (uint)data[1] << 8 | data[0],
                Length = (uint)data[3] << 8 | data[2],
                ControlRegister = data[4],
                StatusRegister = data[5],
                Activate = data[6],
                PdiControl = data[7]
            };
            return smInfo;
        }

        /// <summary>
        /// Numbering must match the configuration's FMMU type, because Create casts between them by
        /// value.
        /// </summary>
        public enum EFmmuType
        {
            EUndefined = 0,
            EOutputs = 1,
            EInputs = 2,
            EMboxstate = 3
        }

        /// <summary>
        /// Adapts a read-only PDO list to EcListHelper's item list interface; a list rejected by
        /// the assert helper raises ArgumentNullException.
        /// </summary>
        public class ItemListPdo : EcListHelper.IItemList
        {
            private readonly ReadOnlyCollection<EcEniSlavePdo.Pdo> _list;
            public ItemListPdo(ReadOnlyCollection<EcEniSlavePdo.Pdo> list)
            {
                if (DraneZa.Logger.InternalError.AssertListArgument(list, "EcEniSlavePdo.ItemListPdo: list is null!"))
                    throw new System.ArgumentNullException("list");
                this._list = list;
            }
            public EcListHelper.IItem Get(int idx)
            {
                return this._list[idx];
            }
            public int Size()
            {
                return this._list.Count;
            }
        }
        /// <summary>
        /// Numbering must match the configuration's sync manager type and is used for the type
        /// tests in GetSyncManagersOfPdo.
        /// </summary>
        public enum ESyncManagerType
        {
            EUndefined = 0,
            EMboxOut = 1,
            EMboxIn = 2,
            EOutputs = 3,
            EInputs = 4
        }

        /// <summary>
        /// Cast to and from the configuration's swap type by numeric value in ConvertPdo and Write.
        /// </summary>
        public enum ESwapDataType
        {
            ENoSwap = 0,
            ESwapHbLb = 1,
            ESwapHwLw = 2,
            ESwapBoth = 3
        }

        /// <summary>
        /// Editable view of one PDO; EcPdoObject holds the linked EcInfoPdo, and EcPdo casts it, so
        /// storing any other type there makes that cast fail.
        /// </summary>
        public class Pdo : EcListHelper.IItem
        {
            internal EcInfoPdo EcPdo { get { return (EcInfoPdo)this.EcPdoObject; } }
            public object EcPdoObject { get; set; }

            public List<PdoEntry> PdoEntries { get; set; }
            public List<uint> ExcludedSm { get; set; }


            // copyable:
            public bool Fixed { get; set; }
            public bool? Mandatory { get; set; }
            public bool? Virtual { get; set; }
            public uint? Sm { get; set; }
            public uint? Su { get; set; }
            public uint Index { get; set; }
            public string Name { get; set; }
            public List<uint> Excluded { get; set; }
            public uint BitLen { get; set; }
            public bool IsOutput { get; set; }
            public bool MdpGenerated { get; set; }
            public bool DependOnSlot { get; set; }
            public bool DependOnSlotGroup { get; set; }
            public bool Oversampling { get; set; }

            /// <summary>
            /// Every list starts empty, so a new view can be filled and passed to Add without null
            /// checks.
            /// </summary>
            public Pdo()
            {
                PdoEntries = new List<PdoEntry>();
                Excluded = new List<uint>();
                ExcludedSm = new List<uint>();
            }
            /// <summary>
            /// Copies entries and Excluded, but the clone shares ExcludedSm and EcPdoObject with
            /// the original, so writing the clone edits the same EcInfoPdo.
            /// </summary>
            public Pdo Clone()
            {
                var pdo = (Pdo)this.MemberwiseClone();
                pdo.PdoEntries = PdoEntries.Select(pdoEntry => pdoEntry.Clone()).ToList();
                pdo.Excluded = Excluded.ToList();
                return pdo;
            }

            public string ToListItem()
            {
                return string.Format("0x{0:X4} [{1}]", Index, IsOutput ? "OUT" : "IN");
            }

            /// <summary>
            /// Concatenates the fields as text and hashes the string; DependOnSlot,
            /// DependOnSlotGroup, Oversampling and the linked object are left out, so views
            /// differing only there hash alike.
            /// </summary>
            public int ToHashItem()
            {
                string item = "";
                item += PdoEntries.Aggregate<PdoEntry, string>("", (c, e) => c + e.ToHashItem().ToString());
                item += ExcludedSm == null ? "" : ExcludedSm.Aggregate<uint, string>("", (c, e) => c + e.ToString());
                item += Fixed.ToString();
                item += Mandatory == null ? "" : Mandatory.ToString();
                item += Virtual == null ? "" : Virtual.ToString();
                item += Sm == null ? "" : Sm.ToString();
                item += Su == null ? "" : Su.ToString();
                item += Index.ToString();
                item += string.IsNullOrEmpty(Name) ? "" : Name;
                item += Excluded == null ? "" : Excluded.Aggregate<uint, string>("", (c, e) => c + e.ToString());
                item += BitLen.ToString();
                item += IsOutput.ToString();
                item += MdpGenerated.ToString();
                return item.GetHashCode();
            }

            public override string ToString()
            {
                return string.Format("0x{0:X4}: {1}", Index, Name ?? "---");
            }

            /// <summary>
            /// Sums the entry bit lengths of the view. Example: entries of 16, 8 and 1 bits give
            /// 25.
            /// </summary>
            public void CalcBitLen()
            {
                this.BitLen = (uint)PdoEntries.Sum(e => e.BitLen);
            }

        }

        /// <summary>
        /// Editable view of one PDO entry, linked to its EcInfoPdoEntry through EcPdoEntryObject.
        /// </summary>
        public class PdoEntry : EcListHelper.IItem
        {
            internal EcInfoPdoEntry EcPdoEntry { get { return (EcInfoPdoEntry)this.EcPdoEntryObject; } }
            public object EcPdoEntryObject { get; set; }

            // copyable:
            public string Name { get; set; }
            public string CustomProcessVariableName { get; set; }
            public uint Index { get; set; }
            public uint? Subindex { get; set; }
            public uint BitLen { get; set; }
            public string Comment { get; set; }
            public bool? EnabledForExport { get; set; }
            public string Datatype { get; set; }
            public ESwapDataType SwapData { get; set; }
            public string RootVarName { get; set; }
            public bool IsInWatchlist { get; set; }
            public bool DependOnSlot { get; set; }
            public bool DependOnSlotGroup { get; set; }

            /// <summary>
            /// A memberwise copy is enough for the value and string fields, but the clone keeps the
            /// same linked entry object.
            /// </summary>
            public PdoEntry Clone()
            {
                var o = (PdoEntry)this.MemberwiseClone();
                return o;
            }

            /// <summary>
            /// The subindex is printed in decimal after a 0x prefix. Example: Index 0x6000,
            /// Subindex 17 gives "0x6000-0x0017"; a null Subindex prints as 0.
            /// </summary>
            public string ToListItem()
            {
                return string.Format("0x{0:X4}-0x{1:D4}", Index, Subindex ?? 0);
            }

            /// <summary>
            /// A null Subindex hashes as uint.MaxValue, so it differs from subindex 0;
            /// DependOnSlot, DependOnSlotGroup and EnabledForExport are not included.
            /// </summary>
            public int ToHashItem()
            {
                string item = "";
                item += string.IsNullOrEmpty(Name) ? "" : Name;
                item += string.IsNullOrEmpty(CustomProcessVariableName) ? "" : CustomProcessVariableName;
                item += Index.ToString();
                item += (Subindex ?? uint.MaxValue).ToString();
                item += BitLen.ToString();
                item += string.IsNullOrEmpty(Comment) ? "" : Comment;
                item += Datatype;
                item += SwapData.ToString();
                item += string.IsNullOrEmpty(RootVarName) ? "" : RootVarName;
                item += IsInWatchlist.ToString();
                return item.GetHashCode();
            }

            public override string ToString()
            {
                // Example: Index 0x6000, Subindex 1, no name gives "0x6000:01: ---".
                return string.Format("0x{0:X4}:{1:D2}: {2}", Index, Subindex ?? 0, Name ?? "---");
            }

        }

        /// <summary>
        /// Snapshot of one sync manager taken by Create; it has no Enable flag, so
        /// EnableUsedSyncManager changes the configuration object directly.
        /// </summary>
        public class SyncManager
        {
            public ESyncManagerType Type { get; set; }
            public uint? DefaultSize { get; set; }
            public uint? MinSize { get; set; }
            public uint? MaxSize { get; set; }
            public bool? Virtual { get; set; }
            public uint StartAddress { get; set; }
        }

        /// <summary>
        /// Idx is the unit's position in the Information list as found by IndexOf in Read.
        /// </summary>
        public class SyncUnit
        {
            internal EcInfoSyncUnit EcSyncUnit { get; set; }

            public int Idx { get; set; }
            public string Content { get; set; }
        }

        /// <summary>
        /// Snapshot of one FMMU taken by Create, with the sync manager and sync unit numbers it
        /// refers to.
        /// </summary>
        public class Fmmu
        {
            public EFmmuType Type { get; set; }
            public uint? Sm { get; set; }
            public uint? Su { get; set; }
        }

        /// <summary>
        /// Values decoded by GetFmmuInfo from the data of a matching init command.
        /// </summary>
        public class FmmuInfo
        {
            public uint LogicalStartAddress { get; set; }
            public uint ByteLength { get; set; }
            public uint LogicalStartBit { get; set; }
            public uint LogicalEndBit { get; set; }
            public uint PhysicalAddress { get; set; }
        }

        /// <summary>
        /// Values decoded by GetSmInfo: two 16-bit fields followed by four single bytes.
        /// </summary>
        public class SmInfo
        {
            public uint StartAddress { get; set; }
            public uint Length { get; set; }
            public byte ControlRegister { get; set; }
            public byte StatusRegister { get; set; }
            public byte Activate { get; set; }
            public byte PdiControl { get; set; }
        }
    }
}
