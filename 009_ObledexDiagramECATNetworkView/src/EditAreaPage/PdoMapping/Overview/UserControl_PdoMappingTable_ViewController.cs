/*
 * Keeps a flat, bindable list of view models for one device's TxPDO or RxPDO mapping. Each PDO of
 * the chosen mapping type adds a PDO row, a "no entry" placeholder row and one row per entry, and
 * child rows carry the PDO row's ID as their ParentID. Building the list subscribes to the PDO
 * collection and to each PDO's entry collection, so PDOs or entries that are later added, removed
 * or moved in the model show up in the list. Row PropertyChanged handlers apply PDO exclusion
 * rules and refresh placeholder visibility. Dispose detaches these handlers, and ResetToDefault
 * rebuilds the list after the device mapping is reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.EtherCAT.Pdo;
using DevExpress.XtraTreeList;
using MoreLinq;

namespace Obledex.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Overview
{
	internal sealed class UserControl_PdoMappingTable_ViewController : CommonEditAreaTreeList_ViewController<UserControl_PdoMappingTable_ViewModel>
	{
		#region Constructors

		/// <summary>
		/// MappingType must be assigned before InitializeViewModel runs, because PdoMappingList
		/// chooses the Tx or Rx collection from it.
		/// </summary>
		internal UserControl_PdoMappingTable_ViewController(Network network, NodeInfo_ECAT_DeviceBase device, PdoMappingType type)
		{
			this.MappingType = type;
			this._device = device;
			this._network = network;

			this._viewModelList = new BindingListEx<UserControl_PdoMappingTable_ViewModel>();

			this.InitializeViewModel();
		}

		#endregion Constructors

		#region Readonly fields

		private readonly NodeInfo_ECAT_DeviceBase _device;
		private readonly Network _network;

		#endregion Readonly fields

		#region Fields

		/// <summary>
		/// Rows are added in parent-then-children order, and the Move branch of
		/// PdoEntries_CollectionChanged computes insert positions from indexes in this list.
		/// </summary>
		private BindingListEx<UserControl_PdoMappingTable_ViewModel> _viewModelList;

		#endregion Fields

		#region Properties

		public PdoMappingType MappingType { get; }

		public override BindingListEx<UserControl_PdoMappingTable_ViewModel> ViewModelList
		{
			get { return this._viewModelList; }
		}

		public override bool CanUploadFromDevice
		{
			get
			{
				return false;
			}
		}

		public override bool CanDownloadToDevice
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Uses the same condition as PdoMappingTable_CustomColumnSort, where slot information
		/// changes how PDO rows are ordered.
		/// </summary>
		public bool NeedSort
		{
			get { return this._device.HasSlotsInfo; }
		}

		#endregion Properties

		#region Privates

		/// <summary>
		/// Returns the TxPdos or RxPdos collection for MappingType and null for any other value, so
		/// callers depend on MappingType being one of these two.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<PdoInfo> PdoMappingList
		{
			get
			{
				switch (this.MappingType)
				{
					case PdoMappingType.TxPdo:
					{
						return this._device.PdoMapping.TxPdos;
					}
					case PdoMappingType.RxPdo:
					{
						return this._device.PdoMapping.RxPdos;
					}
				}

				return default;
			}
		}

		#endregion Privates

		#region Public methods

		public override void Dispose() 
		{
			// The entry handlers are detached from the PDOs currently in the model.
			// Pdo_CollectionChanged is detached from the PDO list as well.
			var pdoMappingList = this.PdoMappingList;
			pdoMappingList.CollectionChanged -= this.Pdo_CollectionChanged;
			foreach (var data in pdoMappingList)
			{
				data.PdoEntries.CollectionChanged -= this.PdoEntries_CollectionChanged;
			}

			// Handlers are removed by concrete type, matching the two GenerateViewModel overloads
			// that attached them; any other row type had no handler attached here.
			foreach (var vm in this._viewModelList)
			{
				if (vm is UserControl_PdoMappingTable_ViewModel_Pdo viewModelPdoInfo)
				{
					viewModelPdoInfo.PropertyChanged -= this.ViewModelPdoInfo_PropertyChanged;
				}
				else if (vm is UserControl_PdoMappingTable_ViewModel_PdoEntryInfo viewModelPdoEntryInfo)
				{
					viewModelPdoEntryInfo.PropertyChanged -= this.ViewModelPdoEntryInfo_PropertyChanged;
				}
			}
		}

		public override void GetCellColor(object viewModel, string columnFieldName, out CellForeColor? foreColor, out CellBackColor? backColor)
		{
			// Objects that are not view models of this table get null colors, so default styling
			// applies.
			if (!(viewModel is UserControl_PdoMappingTable_ViewModel vm))
			{
				foreColor = default(CellForeColor?);
				backColor = default(CellBackColor?);

				return;
			}

			(CellForeColor FORE, CellBackColor BACK) = vm.GetCellColor(columnFieldName);
			foreColor = FORE;
			backColor = BACK;
		}

		public override bool IsCellContentSelectable(object viewModel, string columnFieldName)
		{
			if (!(viewModel is UserControl_PdoMappingTable_ViewModel vm))
			{
				return false;
			}

			return vm.IsCellContentSelectable(columnFieldName);
		}

		public override bool IsCellEditable(object viewModel, string columnFieldName)
		{
			if (!(viewModel is UserControl_PdoMappingTable_ViewModel vm))
			{
				return false;
			}

			return vm.IsCellEditable(columnFieldName);
		}

		/// <summary>
		/// An entry row resolves to its parent PDO, so editing from an entry edits the whole PDO.
		/// The dialog works on a clone, and changes are copied back only when it returns OK.
		/// </summary>
		public DialogResult OpenEditPdoDialog(UserControl_PdoMappingTable_ViewModel info)
		{
			var pdoInfo = this.ExtractPdoInfo(info);
			if (pdoInfo == null)
			{
				return DialogResult.Cancel;
			}

			var form = new Form_PdoSetting(PdoSettingMode.Edit, this._device, pdoInfo);
			var dialogResult = form.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				this.UpdatePdoSettingFromEditForm(form.Mode, pdoInfo, form.PdoInfoClone);
			}

			return dialogResult;
		}

		/// <summary>
		/// Rows that do not resolve to a PDO, and PDOs marked Fixed, cannot have their entries
		/// edited.
		/// </summary>
		public bool CanEditEntries(UserControl_PdoMappingTable_ViewModel info)
		{
			var pdoInfo = this.ExtractPdoInfo(info);
			if (pdoInfo == null)
			{
				return false;
			}

			return !pdoInfo.Fixed;
		}

		public void ResetToDefault()
		{
			var hasResetViewModel = false;

			// Events are suppressed so that changes raised during the reset do not each refresh
			// the grid.
			try
			{
				this._viewModelList.RaiseListChangedEvents = false;

				this._device.PdoMapping.ResetToDefault(this.MappingType, this._network.AllowTriggerSlaveDetailedChanged);
				// InitializeViewModel subscribes Pdo_CollectionChanged again, so it is removed
				// first to keep a single subscription.
				this.PdoMappingList.CollectionChanged -= this.Pdo_CollectionChanged;

				hasResetViewModel = this.InitializeViewModel();
			}
			finally
			{
				// InitializeViewModel always returns true and restores notifications itself, so
				// this branch runs only when an exception stops the reset before that point.
				if (!hasResetViewModel)
				{
					this._viewModelList.RaiseListChangedEvents = true;
					this._viewModelList.ResetBindings();
				}
			}
		}

		/// <summary>
		/// Specify how to sort column PDO Index in <see cref="UserControl_PdoMappingTable"/>.
		/// </summary>
		/// <remarks>
		/// This method is expected to be invoked only when the treeList is applied to display with slot indexes.<br/>
		/// And then only the node representing a <see cref="PdoInfo" /> or its <see cref="PdoEntryInfo" /> should be rearranged by <see cref="PdoInfo.Index"/> or <see cref="PdoEntryInfo.Index"/>, respectively.
		/// </remarks>
		internal void PdoMappingTable_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
		{
            // With slot information, PDOs that have no DependingSlotIndex keep their model order
            // and sort before slot PDOs, and slot PDOs sort by Index. Example: non-slot PDOs at
            // list positions 3 and 1 give 2, which puts the second one first. Slot PDOs with Index
            // 0x1A01 and 0x1A00 give 1.
            if (this._device.HasSlotsInfo)
            {
				var vm1 = (sender as TreeList).GetDataRecordByNode(e.Node1) as UserControl_PdoMappingTable_ViewModel_Pdo;
				// Node2 is only looked up when Node1 is a PDO row, so any other pair falls through
				// to the entry comparison below.
				var vm2 = vm1 != null ? (sender as TreeList).GetDataRecordByNode(e.Node2) as UserControl_PdoMappingTable_ViewModel_Pdo : null;
				if (vm1 != null && vm2 != null)
				{
					if (vm1.Data.DependingSlotIndex == null && vm2.Data.DependingSlotIndex == null)
					{
						e.Result = this.PdoMappingList.IndexOf(vm1.Data) - this.PdoMappingList.IndexOf(vm2.Data);
						return;
					}

					if (vm1.Data.DependingSlotIndex == null)
					{
						e.Result = -1;
						return;
					}

					if (vm2.Data.DependingSlotIndex == null)
					{
						e.Result = 1;
						return;
					}

					e.Result = (int)vm1.Data.Index - (int)vm2.Data.Index;
					return;
				}
			}

			// Entry rows under PDOs with the same Index keep the order of the parent's PdoEntries
			// collection. Any other pair leaves e.Result unchanged.
			if (((TreeList)sender).GetDataRecordByNode(e.Node1) is UserControl_PdoMappingTable_ViewModel_PdoEntryInfo vm1__)
			{
				if (((TreeList)sender).GetDataRecordByNode(e.Node2) is UserControl_PdoMappingTable_ViewModel_PdoEntryInfo vm2__ && vm1__.ParentData.Index == vm2__.ParentData.Index)
				{
					e.Result = vm1__.ParentData.PdoEntries.IndexOf(vm1__.Data) - vm1__.ParentData.PdoEntries.IndexOf(vm2__.Data);
				}
			}
		}

		#endregion Public methods

		#region Privates methods

		/// <summary>
		/// Clears and refills the list with notifications suppressed, so the bound grid receives
		/// one ResetBindings instead of one notification per Add. It always returns true.
		/// </summary>
		private bool InitializeViewModel()
		{
			try
			{
				this._viewModelList.RaiseListChangedEvents = false;
				this._viewModelList.Clear();

				var pdoMappingList = this.PdoMappingList;
				pdoMappingList.CollectionChanged += this.Pdo_CollectionChanged;
				foreach (PdoInfo pdoInfo in pdoMappingList)
				{
					this.AddPdoToViewModelList(pdoInfo);
				}
			}
			finally
			{
				this._viewModelList.RaiseListChangedEvents = true;
				this._viewModelList.ResetBindings();
			}

			return true;
		}

		/// <summary>
		/// PDO rows are top-level rows, so callers pass Guid.Empty as their parent.
		/// </summary>
		private UserControl_PdoMappingTable_ViewModel_Pdo GenerateViewModel(PdoInfo v, Guid parentId)
		{
			var outCome = new UserControl_PdoMappingTable_ViewModel_Pdo(parentId, v, this._device.PdoMapping);
			outCome.PropertyChanged += this.ViewModelPdoInfo_PropertyChanged;
			return outCome;
		}

		private UserControl_PdoMappingTable_ViewModel_PdoEntryInfo GenerateViewModel(PdoMappingType type, PdoEntryInfo v, PdoInfo w, Guid parentId)
		{
			var outCome = new UserControl_PdoMappingTable_ViewModel_PdoEntryInfo(parentId, type, v, w);
			outCome.PropertyChanged += this.ViewModelPdoEntryInfo_PropertyChanged;
			return outCome;
		}

		/// <summary>
		/// Add skips PDOs flagged Remove, and AddPdoToViewModelList also drops PDOs of the other
		/// mapping type and PDOs already present. Remove detaches the entry handler, then deletes
		/// the PDO's rows. Other actions are ignored.
		/// </summary>
		private void Pdo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
				{
					try
					{
						this.ViewModelList.RaiseListChangedEvents = false;
						foreach (PdoInfo newItem in e.NewItems)
						{
							if (newItem.ModifySymbol != ModifySymbol.Remove)
							{
								this.AddPdoToViewModelList(newItem);
							}
						}
					}
					finally
					{
						this.ViewModelList.RaiseListChangedEvents = true;
						this.ViewModelList.ResetBindings();
					}

					break;
				}
				case NotifyCollectionChangedAction.Remove:
				{
					foreach (PdoInfo oldItem in e.OldItems)
					{
						oldItem.PdoEntries.CollectionChanged -= this.PdoEntries_CollectionChanged;
						this.RemoveFromViewModelList(oldItem.Id);
					}

					break;
				}
			}
		}

		private void PdoEntries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The entry collection's PdoId is needed to find the parent row, so other senders are
			// ignored.
			if (!(sender is ReadOnlyPdoEntryCollection coll))
			{
				return;
			}

			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Move:
				{
					if (e.OldItems.Count == 0)
					{
						return;
					}

					var firstItem = (PdoEntryInfo)e.OldItems[0];

					// Finds the first row whose DataId is the moved entry's Id, or an entry row
					// whose parent has that Id, and uses it as the anchor position.
					var oldParent = this._viewModelList.FirstOrDefault(x => x.DataId == firstItem.Id || (x is UserControl_PdoMappingTable_ViewModel_PdoEntryInfo i && i.ParentData.Id == firstItem.Id));

					if (oldParent == null)
					{
						return;
					}

					// Shifts the anchor by the collection's move distance. Example: anchor at row
					// 10, OldStartingIndex 2 and NewStartingIndex 4 give inserts starting at row
					// 12.
					var index = this._viewModelList.IndexOf(oldParent) - e.OldStartingIndex + e.NewStartingIndex;
					var idx = 0;
					foreach (PdoEntryInfo newItem in e.NewItems)
                    {
						var parentVm = this._viewModelList.Where(x => x.DataId == coll.PdoId).FirstOrDefault();
                        if (parentVm is UserControl_PdoMappingTable_ViewModel_Pdo vmPdo)
                        {
							// Each moved entry's row is removed and then reinserted. Reinsertion
							// is skipped if the same PDO already has a row with the same Index,
							// Subindex and ModifySymbol, and skipped entries do not advance idx.
							this.RemoveFromViewModelList(newItem.Id);
							if (this.ViewModelList.OfType<UserControl_PdoMappingTable_ViewModel_PdoEntryInfo>()
							                      .Where(x => x.Data != null && x.ParentID == parentVm.ID && x.Data.Index == newItem.Index && x.Data.Subindex == newItem.Subindex)
							                      .Any(x => x.Data.ModifySymbol == newItem.ModifySymbol))
							{
								continue;
							}

                            var newItemIndex = index + idx++;
                            var vm = this.GenerateViewModel(vmPdo.Data.MappingType, newItem, vmPdo.Data, vmPdo.ID);
							this._viewModelList.Insert(newItemIndex, vm);
                        }
                    }

					break;
				}
				case NotifyCollectionChangedAction.Add:
				{
					foreach (PdoEntryInfo newItem in e.NewItems)
					{
                        // Entries flagged Remove get no row.
                        if (newItem.ModifySymbol == ModifySymbol.Remove)
                        {
							continue;
                        }

						var parentVm = this._viewModelList.Where(x => x.DataId == coll.PdoId).FirstOrDefault();
						// New rows are added only under an existing PDO row and only if no row
						// with the same Index, Subindex and ModifySymbol is already there. They go
						// to the end of the flat list, and only ParentID links them to their PDO.
						if (parentVm is UserControl_PdoMappingTable_ViewModel_Pdo vmPdo && !this._viewModelList.OfType<UserControl_PdoMappingTable_ViewModel_PdoEntryInfo>()
                                                                                                               .Where(x => x.Data != null && x.ParentID == parentVm.ID && x.Data.Index == newItem.Index && x.Data.Subindex == newItem.Subindex)
                                                                                                               .Any(x => x.Data.ModifySymbol == newItem.ModifySymbol))
                        {
							var vm = this.GenerateViewModel(vmPdo.Data.MappingType, newItem, vmPdo.Data, vmPdo.ID);
							this._viewModelList.Add(vm);
						}
					}

					break;
				}
				case NotifyCollectionChangedAction.Remove:
				{
					// Removes each entry's own row and any entry rows whose parent has that Id.
					foreach (PdoEntryInfo vm in e.OldItems)
					{
						this.RemoveFromViewModelList(vm.Id);
					}

					break;
				}
			}

			if (!(sender is ReadOnlyPdoEntryCollection entries))
			{
				return;
			}

			// After any change the entry count may differ, so the placeholder of the affected PDO
			// re-evaluates whether it should be visible.
			var pdoEntryInfo_NoEntryPlaceholder = this._viewModelList.OfType<UserControl_PdoMappingTable_ViewModel_PdoEntryInfo_NoEntryPlaceholder>()
			                                                         .Where(x => x.ParentData.Id == entries.PdoId).FirstOrDefault();
			if (pdoEntryInfo_NoEntryPlaceholder != null)
			{
				pdoEntryInfo_NoEntryPlaceholder.RefreshVisibility();
			}
		}

		private void ViewModelPdoInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (!(sender is UserControl_PdoMappingTable_ViewModel_Pdo info))
			{
				return;
			}

			// Reacts only when a PDO becomes assigned and it lists exclusions. If reverting the
			// PDO below raises this event again, the IsAssigned check returns early.
			if (e.PropertyName != "IsAssignedOrName" || !info.Data.IsAssigned || !info.Data.Excludes.Any())
			{
				return;
			}

			// Selects the other assigned PDOs of the same mapping type whose Index appears in this
			// PDO's Excludes. The query is lazy and runs again for each loop.
			var excludedPdoInfo_List = this.PdoMappingList.Where(x => x != info.Data && x.MappingType == info.MappingType && x.IsAssigned && info.Data.Excludes.Any(y => y == x.Index));
			// All conflicts are checked for Mandatory before any are unassigned. One mandatory
			// conflict reverts this PDO and leaves every other PDO unchanged.
			foreach (var excluded in excludedPdoInfo_List)
			{
				if (excluded.Mandatory)
				{
					MyRestrictMessageBox.ShowDialog(
						String.Format("Checking this PDO will uncheck another mandatory PDO '{0}'. This operation will be canceled.", excluded.Name),
						"Warning",
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);

					info.Data.IsAssigned = false;

					return;
				}
			}

			foreach (var excluded in excludedPdoInfo_List)
			{
				excluded.IsAssigned = false;
			}
		}

		/// <summary>
		/// Any change to an entry row refreshes the placeholder that shares its ParentID, since
		/// visibility may depend on that entry.
		/// </summary>
		private void ViewModelPdoEntryInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (!(sender is UserControl_PdoMappingTable_ViewModel vm))
			{
				return;
			}

			var pdoEntryInfo_NoEntryPlaceholder = _viewModelList.OfType<UserControl_PdoMappingTable_ViewModel_PdoEntryInfo_NoEntryPlaceholder>()
			                                                    .Where(x => x.ParentID == vm.ParentID).FirstOrDefault();
			if (pdoEntryInfo_NoEntryPlaceholder != null)
			{
				pdoEntryInfo_NoEntryPlaceholder.RefreshVisibility();
			}
		}

		private void AddPdoToViewModelList(PdoInfo info)
		{
			// PDOs of the other mapping type are ignored, and a PDO whose Id already has a row is
			// not added twice.
			if (info.MappingType != this.MappingType)
			{
				return;
			}

			if (this._viewModelList.Any(x => x is UserControl_PdoMappingTable_ViewModel_Pdo vm && vm.Data.Id == info.Id))
			{
				return;
			}

			// Removing before adding keeps exactly one subscription when a PDO is added again, for
			// example after a reset.
			info.PdoEntries.CollectionChanged -= this.PdoEntries_CollectionChanged;
			info.PdoEntries.CollectionChanged += this.PdoEntries_CollectionChanged;

			var viewModel_Pdo = this.GenerateViewModel(info, Guid.Empty);
			this._viewModelList.Add(viewModel_Pdo);

			// The placeholder is a child of the PDO row and receives the PDO's data, so entry
			// changes can refresh it.
			var noEntryPlaceholder = new UserControl_PdoMappingTable_ViewModel_PdoEntryInfo_NoEntryPlaceholder(viewModel_Pdo.ID, info.MappingType, SolsaVel.Language.Common.ECAT_PdoHasNoEntry_WithParentheses, info);
			this._viewModelList.Add(noEntryPlaceholder);

			foreach (PdoEntryInfo pdoEntry in info.PdoEntries)
			{
				// This tests the PDO's flag, not the entry's: a PDO flagged Remove still gets its
				// row and placeholder but no entry rows.
				if (info.ModifySymbol == ModifySymbol.Remove)
				{
					continue;
				}

				var vm = this.GenerateViewModel(info.MappingType, pdoEntry, info, viewModel_Pdo.ID);
				if (vm == default)
				{
					continue;
				}

				this._viewModelList.Add(vm);
			}
		}

		/// <summary>
		/// Returns the PDO itself for PDO rows, the parent PDO for entry rows, and null for any
		/// other row.
		/// </summary>
		private PdoInfo ExtractPdoInfo(UserControl_PdoMappingTable_ViewModel vm)
		{
			if (vm is UserControl_PdoMappingTable_ViewModel_Pdo vmPdo)
			{
				return vmPdo.Data;
			}
			else if (vm is UserControl_PdoMappingTable_ViewModel_PdoEntryInfo vmPdoEntryInfo)
			{
				return vmPdoEntryInfo.ParentData;
			}

			return null;
		}

		private void UpdatePdoSettingFromEditForm(PdoSettingMode mode, PdoInfo pdoInfo, PdoInfo editedData)
		{
            // Only the entries are taken from the edited clone, through UpdateEntriesByReference.
            pdoInfo.UpdateEntriesByReference(editedData);
		}

		private void RemoveFromViewModelList(Guid dataId)
		{
			// Materialising with ToList lets rows be removed from _viewModelList without changing
			// the sequence being enumerated.
			var vmList = this._viewModelList.Where(x => x.DataId == dataId || (x is UserControl_PdoMappingTable_ViewModel_PdoEntryInfo i && i.ParentData.Id == dataId))
			                                .ToList();
			if (vmList == null || !vmList.Any())
			{
				return;
			}

			foreach (var vm in vmList)
			{
				// Each row is disposed before removal, so it releases its own resources while it
				// is still in the list.
				vm.Dispose();
				this._viewModelList.Remove(vm);
			}
		}

		#endregion Privates methods
	}
}
