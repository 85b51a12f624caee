/*
 * Keeps a flat list of tree rows in step with one direction (Tx or Rx) of an EtherCAT device's PDO
 * mapping. Construction and ResetToDefault build the list through InitializeViewModel, which walks
 * the device's PDO collection. For each PDO it appends a PDO row, a no-entry placeholder row and
 * one row per entry, and the placeholder and entry rows point back to the PDO row through its ID.
 * Handlers on the PDO collection, on each PDO's entry collection and on PDO and entry rows then
 * add, move, remove or refresh rows as the model changes, and apply PDO exclusion rules when a PDO
 * gets assigned. Dispose detaches those handlers, and edit dialogs, cell styling and custom
 * sorting work on the same list.
 */
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Forms;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using DevExpress.XtraTreeList;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Overview
{
    internal sealed class UserControl_PdoMappingTable_ViewController : CommonEditAreaTreeList_ViewController<UserControl_PdoMappingTable_ViewModel>
    {
        /// <summary>
        /// Chooses which of the device's two PDO collections this controller shows; it is fixed at
        /// construction.
        /// </summary>
        public PdoMappingType MappingType { get; }
        public override BindingListEx<UserControl_PdoMappingTable_ViewModel> ViewModelList => _viewModelList;
        public override bool CanUploadFromDevice => false;
        public override bool CanDownloadToDevice => false;
        /// <summary>
        /// Sorting only matters for devices with slot information, where
        /// PdoMappingTable_CustomColumnSort groups PDOs by slot dependency.
        /// </summary>
        public bool NeedSort => _device.HasSlotsInfo;

        internal UserControl_PdoMappingTable_ViewController(NodeInfo_ECAT_DeviceBase device, PdoMappingType type)
        {
            MappingType = type;
            _device = device;
            _viewModelList = new BindingListEx<UserControl_PdoMappingTable_ViewModel>();
            // Both fields must be set before this call, because InitializeViewModel reads
            // MappingType and _device through PdoMappingList.
            InitializeViewModel();
        }

        /// <summary>
        /// Resolves to the device's live Tx or Rx collection on every read, and yields null for any
        /// other MappingType value.
        /// </summary>
        private ObservableCollection<PdoInfo> PdoMappingList
        {
            get
            {
                switch (MappingType)
                {
                    case PdoMappingType.TxPdo:
                        return _device.PdoMapping.TxPdos;

                    case PdoMappingType.RxPdo:
                        return _device.PdoMapping.RxPdos;

                    default: return null;
                }
            }
        }

        /// <summary>
        /// Detaches every handler this controller attached: the PDO collection handler, the entry
        /// collection handler on each PDO and the PropertyChanged handlers on PDO and entry rows.
        /// Placeholder rows are skipped because no handler was attached to them.
        /// </summary>
        public override void Dispose()
        {
            var _ = PdoMappingList;
            PdoMappingList.CollectionChanged -= Pdo_CollectionChanged;
            foreach (var item in PdoMappingList)
            {
                ((INotifyCollectionChanged)item.PdoEntries).CollectionChanged -= PdoEntries_CollectionChanged;
            }

            foreach (var vm in _viewModelList)
            {
                switch (vm)
                {
                    case UserControl_PdoMappingTable_ViewModel_Pdo p:
                        p.PropertyChanged -= ViewModelPdoInfo_PropertyChanged;
                        break;

                    case UserControl_PdoMappingTable_ViewModel_PdoEntryInfo p:
                        p.PropertyChanged -= ViewModelPdoEntryInfo_PropertyChanged;
                        break;
                }
            }
        }

        /// <summary>
        /// Non-row objects get no colours; rows supply a fore and back colour pair for the given
        /// column.
        /// </summary>
        public override void GetCellColor(object viewModel, string columnFieldName, out CellForeColor? foreColor, out CellBackColor? backColor)
        {
            var vm = viewModel as UserControl_PdoMappingTable_ViewModel;
            if (vm is null)
            {
                foreColor = null;
                backColor = null;
            }
            else
            {
                var color = vm.GetCellColor(columnFieldName);
                foreColor = color.Item1;
                backColor = color.Item2;
            }
        }

        public override bool IsCellContentSelectable(object viewModel, string columnFieldName)
        {
            var vm = viewModel as UserControl_PdoMappingTable_ViewModel;
            if (vm is null)
            {
                return false;
            }
            else
            {
                return vm.IsCellContentSelectable(columnFieldName);
            }
        }

        public override bool IsCellEditable(object viewModel, string columnFieldName)
        {
            var vm = viewModel as UserControl_PdoMappingTable_ViewModel;
            if (vm is null)
            {
                return false;
            }
            else
            {
                return vm.IsCellEditable(columnFieldName);
            }
        }

        /// <summary>
        /// Works from either a PDO row or one of its entry rows, since both resolve to the owning
        /// PdoInfo. Other row kinds return Cancel without opening the dialog.
        /// </summary>
        public DialogResult OpenEditPdoDialog(UserControl_PdoMappingTable_ViewModel info)
        {
            var pdoInfo = ExtractPdoInfo(info);
            if (pdoInfo is null)
            {
                return DialogResult.Cancel;
            }

            var form = new Form_PdoSetting(PdoSettingMode.Edit, _device, pdoInfo);
            var dialogResult = form.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                // Only the clone edited in the form is copied back, so a cancelled dialog leaves
                // the PDO untouched. Any change this causes in the PDO's entry collection reaches
                // the rows through PdoEntries_CollectionChanged.
                UpdatePdoSettingFromEditForm(form.Mode, pdoInfo, form.PdoInfoClone);
            }

            return dialogResult;
        }

        /// <summary>
        /// Entries of a fixed PDO cannot be edited, and rows that resolve to no PDO report false.
        /// </summary>
        public bool CanEditEntries(UserControl_PdoMappingTable_ViewModel info)
        {
            var pdoInfo = ExtractPdoInfo(info);
            if (pdoInfo is null)
            {
                return false;
            }

            return !(pdoInfo.Fixed);
        }

        /// <summary>
        /// Rebuilds all rows after the device restores its default mapping for this direction, with
        /// list-change events held back so the view is not refreshed row by row.
        /// </summary>
        public void ResetToDefault()
        {
            var isSucceed = false;
            try
            {
                _viewModelList.RaiseListChangedEvents = false;
                _device.PdoMapping.ResetToDefault(MappingType);
                // The handler is detached here because InitializeViewModel attaches it again,
                // which keeps it from being attached twice to the same collection.
                PdoMappingList.CollectionChanged -= Pdo_CollectionChanged;
                isSucceed = InitializeViewModel();
            }
            finally
            {
                // InitializeViewModel either returns true or throws. Its own finally already turns
                // events back on, so this branch only repeats that after an exception.
                if (isSucceed == false)
                {
                    _viewModelList.RaiseListChangedEvents = true;
                    _viewModelList.ResetBindings();
                }
            }
        }

        /// <summary>
        /// Orders two sibling nodes of the tree. When the device has slots, PDO rows are compared
        /// first: two PDOs without a slot keep their order in the model collection, and a PDO
        /// without a slot sorts before one with a slot. Two slot-bound PDOs are ordered by PDO
        /// Index, for example 0x1A00 against 0x1A02 gives -2, so the first sorts earlier.
        /// </summary>
        internal void PdoMappingTable_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            if (_device.HasSlotsInfo)
            {
                var n1 = (sender as TreeList).GetDataRecordByNode(e.Node1) as UserControl_PdoMappingTable_ViewModel_Pdo;
                if (n1 != null)
                {
                    var n2 = (sender as TreeList).GetDataRecordByNode(e.Node2) as UserControl_PdoMappingTable_ViewModel_Pdo;
                    if (n2 != null)
                    {
                        if (n1.Data.DependingSlotIndex is null && n2.Data.DependingSlotIndex is null)
                        {
                            e.Result = PdoMappingList.IndexOf(n1.Data) - PdoMappingList.IndexOf(n2.Data);
                        }
                        else if (n1.Data.DependingSlotIndex is null)
                        {
                            e.Result = -1;
                        }
                        else if (n2.Data.DependingSlotIndex is null)
                        {
                            e.Result = 1;
                        }
                        else
                        {
                            e.Result = (int)n1.Data.Index - (int)n2.Data.Index;
                        }

                        // Returning here stops a pair of PDO rows from also being run through the
                        // entry comparison below.
                        return;
                    }
                }
            }

            // Entry rows reach this point whether or not the device has slots. They keep the order
            // of the parent PDO's entry collection, and only pairs whose parents share a PDO Index
            // get a result; any other pair leaves e.Result untouched.
            var n3 = (sender as TreeList).GetDataRecordByNode(e.Node1) as UserControl_PdoMappingTable_ViewModel_PdoEntryInfo;
            if (n3 != null)
            {
                var n4 = (sender as TreeList).GetDataRecordByNode(e.Node2) as UserControl_PdoMappingTable_ViewModel_PdoEntryInfo;
                if (n4 != null)
                {
                    if (n3.ParentData.Index == n4.ParentData.Index)
                    {
                        e.Result = n3.ParentData.PdoEntries.IndexOf(n3.Data) - n3.ParentData.PdoEntries.IndexOf(n4.Data);
                    }
                }
            }
        }

        /// <summary>
        /// Clears and refills the row list from the current PDO collection, then raises one bulk
        /// reset instead of one change per row. It also subscribes to the collection so later
        /// additions and removals keep reaching the rows.
        /// </summary>
        private bool InitializeViewModel()
        {
            try
            {
                _viewModelList.RaiseListChangedEvents = false;
                _viewModelList.Clear();

                var pdoMappingList = PdoMappingList;
                pdoMappingList.CollectionChanged += Pdo_CollectionChanged;
                foreach (var data in pdoMappingList)
                {
                    AddPdoToViewModelList(data);
                }

                return true;
            }
            finally
            {
                _viewModelList.RaiseListChangedEvents = true;
                _viewModelList.ResetBindings();
            }
        }

        private UserControl_PdoMappingTable_ViewModel_Pdo GenerateViewModel(PdoInfo v, Guid parentId)
        {
            // Top-level PDO rows are created with Guid.Empty as parent. Exclusion checks hook in
            // through the PropertyChanged subscription below.
            var pdoVm = new UserControl_PdoMappingTable_ViewModel_Pdo(parentId, v, _device.PdoMapping);
            pdoVm.PropertyChanged += ViewModelPdoInfo_PropertyChanged;
            return pdoVm;
        }

        private UserControl_PdoMappingTable_ViewModel_PdoEntryInfo GenerateViewModel(PdoMappingType type, PdoEntryInfo v, PdoInfo w, Guid parentId)
        {
            var pdoEntryVm = new UserControl_PdoMappingTable_ViewModel_PdoEntryInfo(parentId, type, v, w);
            // Each entry row is watched so the placeholder of its PDO can be refreshed when the
            // row changes.
            pdoEntryVm.PropertyChanged += ViewModelPdoEntryInfo_PropertyChanged;
            return pdoEntryVm;
        }

        /// <summary>
        /// Only Add and Remove are handled; other collection actions leave the rows as they are.
        /// Added PDOs flagged for removal get no row.
        /// </summary>
        private void Pdo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    try
                    {
                        // Events are held back while several PDOs are added, and the finally
                        // raises one reset even if adding fails part-way.
                        ViewModelList.RaiseListChangedEvents = false;
                        foreach (PdoInfo newItem in e.NewItems)
                        {
                            if (newItem.ModifySymbol != ModifySymbol.Remove)
                            {
                                AddPdoToViewModelList(newItem);
                            }
                        }
                    }
                    finally
                    {
                        ViewModelList.RaiseListChangedEvents = true;
                        ViewModelList.ResetBindings();
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (PdoInfo oldItem in e.OldItems)
                    {
                        ((INotifyCollectionChanged)oldItem.PdoEntries).CollectionChanged -= PdoEntries_CollectionChanged;
                        RemoveFromViewModelList(oldItem.Id);
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors changes in one PDO's entry collection onto rows. The sender is matched to its
        /// PDO row through PdoId, and the PDO's placeholder is refreshed afterwards whatever the
        /// action was.
        /// </summary>
        private void PdoEntries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender is ReadOnlyPdoEntryCollection coll)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Move:
                        if (e.OldItems.Count == 0)
                        {
                            return;
                        }
                        var firstItem = (PdoEntryInfo)e.OldItems[0];
                        var parent = ViewModelList.Where(x => x.DataId == coll.PdoId).FirstOrDefault();
                        // The anchor row is found by the first moved entry's Id, either as the
                        // row's own DataId or as the parent Id of an entry row. If none is found,
                        // the move is ignored.
                        var firstVm = ViewModelList.FirstOrDefault(x => x.DataId == firstItem.Id || (x is UserControl_PdoMappingTable_ViewModel_PdoEntryInfo && (x as UserControl_PdoMappingTable_ViewModel_PdoEntryInfo).ParentData.Id == firstItem.Id));
                        if (firstVm is null)
                        {
                            return;
                        }

                        // Turns the anchor's list position into the target position by applying
                        // the same shift the entry made in its collection. For example, with the
                        // anchor at row 10 and the entry moved from index 2 to index 0, rows are
                        // inserted from 8 onward.
                        var i = ViewModelList.IndexOf(firstVm) - e.OldStartingIndex + e.NewStartingIndex;
                        var cnt = 0;
                        foreach (PdoEntryInfo item in e.NewItems)
                        {
                            switch (item.ModifySymbol)
                            {
                                default:
                                    var parentVm = ViewModelList.Where(x => x.DataId == coll.PdoId).FirstOrDefault();
                                    if (parentVm is UserControl_PdoMappingTable_ViewModel_Pdo pdoVm)
                                    {
                                        // The old row of each moved entry is removed before a new
                                        // one is inserted. An entry row is only inserted if no row
                                        // under this PDO already has the same Index, Subindex and
                                        // ModifySymbol, and cnt counts only inserted rows so they
                                        // stay contiguous.
                                        RemoveFromViewModelList(item.Id);
                                        if (!(ViewModelList.OfType<UserControl_PdoMappingTable_ViewModel_PdoEntryInfo>()
                                             .Where(x => x.Data != null && x.ParentID == parentVm.ID && x.Data.Index == item.Index && x.Data.Subindex == item.Subindex)
                                             .Any(x => x.ModifySymbol == item.ModifySymbol)))
                                        {
                                            var idx = i + cnt++;
                                            var vm = GenerateViewModel(pdoVm.Data.MappingType, item, pdoVm.Data, pdoVm.ID);
                                            ViewModelList.Insert(idx, vm);
                                        }
                                    }
                                    break;
                            }
                        }

                        break;

                    case NotifyCollectionChangedAction.Add:
                        foreach (PdoEntryInfo item in e.NewItems)
                        {
                            switch (item.ModifySymbol)
                            {
                                // Entries flagged for removal get no row when added.
                                case ModifySymbol.Remove:
                                    break;

                                default:
                                    var parentVm = ViewModelList.Where(x => x.DataId == coll.PdoId).FirstOrDefault();
                                    if (parentVm is UserControl_PdoMappingTable_ViewModel_Pdo pdoVm)
                                    {
                                        // The same duplicate test as in the Move branch, keyed on
                                        // parent, Index, Subindex and ModifySymbol, so an entry
                                        // that already has a row is not shown twice.
                                        if (!(ViewModelList.OfType<UserControl_PdoMappingTable_ViewModel_PdoEntryInfo>()
                                             .Where(x => x.Data != null && x.ParentID == parentVm.ID && x.Data.Index == item.Index && x.Data.Subindex == item.Subindex)
                                             .Any(x => x.ModifySymbol == item.ModifySymbol)))
                                        {
                                            var vm = GenerateViewModel(pdoVm.Data.MappingType, item, pdoVm.Data, pdoVm.ID);
                                            // Unlike Move, Add appends the new row at the end of
                                            // the flat list instead of at a computed position.
                                            ViewModelList.Add(vm);
                                        }
                                    }

                                    break;
                            }
                        }

                        break;

                    case NotifyCollectionChangedAction.Remove:
                        foreach (PdoEntryInfo item in e.OldItems)
                        {
                            RemoveFromViewModelList(item.Id);
                        }
                        break;
                }
            }

            if (sender is ReadOnlyPdoEntryCollection entries)
            {
                // The placeholder is found through the PDO Id of the collection that changed, so
                // that placeholder can update its visibility after entries are added, moved or
                // removed.
                var noEntry = ViewModelList.OfType<UserControl_PdoMappingTable_ViewModel_PdoEntryInfo_NoEntryPlaceholder>()
                    .FirstOrDefault(x => x.ParentData.Id == entries.PdoId);
                if (noEntry != null)
                {
                    noEntry.RefreshVisibility();
                }
            }
        }

        /// <summary>
        /// Applies exclusion rules when a PDO row reports IsAssignedOrName while its PDO is
        /// assigned and lists excluded indices. If any conflicting PDO in the same direction
        /// (assigned or mandatory) is mandatory, the user is warned and this PDO is unassigned
        /// again. Otherwise the user confirms, and either this PDO is unassigned or every
        /// conflicting one is. For example, assigning a PDO that excludes an assigned,
        /// non-mandatory 0x1A01 unassigns 0x1A01 once the user confirms.
        /// </summary>
        private void ViewModelPdoInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is UserControl_PdoMappingTable_ViewModel_Pdo info)
            {
                if (e.PropertyName == nameof(UserControl_PdoMappingTable_ViewModel_Pdo.IsAssignedOrName) &&
                    info.Data.IsAssigned &&
                    info.Data.Excludes.Any())
                {
                    // The current PDO is excluded from its own conflict list, and only PDOs whose
                    // Index appears in its Excludes count.
                    var relations = PdoMappingList.Where(x => x != info.Data && x.MappingType == info.MappingType && (x.IsAssigned || x.Mandatory) && info.Data.Excludes.Any(y => y == x.Index)).ToList();
                    if (relations.Any())
                    {
                        var mandatoryRelations = relations.Where(x => x.Mandatory);
                        if (mandatoryRelations.Any())
                        {
                            var cur = mandatoryRelations.First();
                            MyRestrictMessageBox.ShowDialog(string.Format("Checking this PDO will uncheck another mandatory PDO '{0}'. This operation will be canceled.", cur.Name), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            // If unassigning raises this event again, the IsAssigned check above
                            // stops a second pass.
                            info.Data.IsAssigned = false;
                            return;
                        }
                        else if (NetworkView.Forms.IoMappingResetMessageBox.Instance.AskYesOrNo() != DialogResult.OK)
                        {
                            info.Data.IsAssigned = false;
                        }
                        else
                        {
                            foreach (var item in relations)
                            {
                                item.IsAssigned = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any property change on an entry row refreshes the placeholder that shares its ParentID,
        /// that is, the placeholder of the same PDO.
        /// </summary>
        private void ViewModelPdoEntryInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is UserControl_PdoMappingTable_ViewModel vm)
            {
                if (e.PropertyName == nameof(vm.ModifySymbol))
                {
                    var _ = vm.ModifySymbol;
                }

                var noEntry = ViewModelList.OfType<UserControl_PdoMappingTable_ViewModel_PdoEntryInfo_NoEntryPlaceholder>().FirstOrDefault(x => x.ParentID == vm.ParentID);
                if (noEntry != null)
                {
                    noEntry.RefreshVisibility();
                }
            }
        }

        /// <summary>
        /// Ignores PDOs of the other direction and PDOs that already have a row, so repeated calls
        /// for the same Id add nothing.
        /// </summary>
        private void AddPdoToViewModelList(PdoInfo info)
        {
            if (info.MappingType != MappingType)
            {
                return;
            }

            var curItem = ViewModelList.FirstOrDefault(x => x is UserControl_PdoMappingTable_ViewModel_Pdo p && p.Data.Id == info.Id);
            if (curItem != null)
            {
                return;
            }

            ((INotifyCollectionChanged)info.PdoEntries).CollectionChanged -= PdoEntries_CollectionChanged;
            ((INotifyCollectionChanged)info.PdoEntries).CollectionChanged += PdoEntries_CollectionChanged;
            var pdoVm = GenerateViewModel(info, Guid.Empty);
            ViewModelList.Add(pdoVm);
            // Every PDO gets a placeholder row right after its own row, and that row decides for
            // itself when to show the "no entry" text.
            var noEntryVm = new UserControl_PdoMappingTable_ViewModel_PdoEntryInfo_NoEntryPlaceholder(
                pdoVm.ID, info.MappingType,
                SolsaVel.Language.Common.ECAT_PdoHasNoEntry_WithParentheses, info);
            ViewModelList.Add(noEntryVm);
            foreach (var pdoEntry in info.PdoEntries)
            {
                // The test is on the PDO's ModifySymbol, not the entry's, so a PDO flagged for
                // removal shows its row and placeholder but no entry rows.
                switch (info.ModifySymbol)
                {
                    case ModifySymbol.Remove:
                        break;

                    default:
                        var vm = GenerateViewModel(info.MappingType, pdoEntry, info, pdoVm.ID);
                        if (vm != null)
                        {
                            ViewModelList.Add(vm);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a row to the PdoInfo it belongs to: a PDO row gives its own data and an entry row
        /// gives its parent PDO. Other rows give null, and callers treat that as "nothing to edit".
        /// </summary>
        private PdoInfo ExtractPdoInfo(UserControl_PdoMappingTable_ViewModel vm)
        {
            switch (vm)
            {
                case UserControl_PdoMappingTable_ViewModel_Pdo p: return p.Data;
                case UserControl_PdoMappingTable_ViewModel_PdoEntryInfo pe: return pe.ParentData;
                default: return null;
            }
        }

        private void UpdatePdoSettingFromEditForm(PdoSettingMode mode, PdoInfo pdoInfo, PdoInfo editedData)
        {
            pdoInfo.UpdateEntriesByReference(editedData);
        }

        /// <summary>
        /// Removes every row whose DataId matches, together with every entry row whose parent PDO
        /// has that Id, so passing a PDO Id clears the PDO and its entries in one call. The matches
        /// are copied to a list first so that removing rows does not disturb the enumeration, and
        /// each row is disposed before it leaves the list.
        /// </summary>
        private void RemoveFromViewModelList(Guid dataId)
        {
            var vms = ViewModelList.Where(x =>
               x.DataId == dataId ||
               (x is UserControl_PdoMappingTable_ViewModel_PdoEntryInfo && (x as UserControl_PdoMappingTable_ViewModel_PdoEntryInfo).ParentData.Id == dataId)).ToList();
            if (vms is null || !vms.Any())
            {
                return;
            }

            foreach (var vm in vms)
            {
                vm.Dispose();
                ViewModelList.Remove(vm);
            }
        }

        private readonly NodeInfo_ECAT_DeviceBase _device;
        /// <summary>
        /// Flat row list shared by all handlers. PDO rows have Guid.Empty as parent, and their
        /// placeholder and entry rows point to them through ParentID.
        /// </summary>
        private BindingListEx<UserControl_PdoMappingTable_ViewModel> _viewModelList;
    }
}
