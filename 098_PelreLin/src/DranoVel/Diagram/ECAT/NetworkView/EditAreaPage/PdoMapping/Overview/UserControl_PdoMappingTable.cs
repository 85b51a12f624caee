/*
 * Shows one device's Rx or Tx PDO mapping as an always-expanded tree list, with a toolbar button
 * that opens an edit dialog and one that resets the mapping to defaults. UpdateFocus(device,
 * uiState) stores the device and UI state. It sets editability, text colour and button states from
 * the device's PDO mapping, then replaces the view controller and binds its view model list as the
 * tree's data source. MappingType must be set before that call, because it picks the Rx or Tx
 * branch everywhere. Bar items whose Enabled value changes while the control is hidden are
 * recorded and written again when it becomes visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using DevExpress.Utils.Behaviors;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Overview
{
    public partial class UserControl_PdoMappingTable : XtraUserControl, ISkinChangeable
    {
        /// <summary>
        /// Holds the tree's view state across the edit dialog: saved before the dialog opens,
        /// restored only when the dialog returns OK.
        /// </summary>
        private readonly TreeListViewState _treeListViewState;

        /// <summary>
        /// Bar items whose Enabled value changed while the control was not visible; VisibleChanged
        /// flushes and clears this set.
        /// </summary>
        private readonly HashSet<BarItem> _dirtyBarItems = new HashSet<BarItem>();

        /// <summary>
        /// Set only by UpdateFocus(device, uiState); the draw, cell-edit, double-click and bar-item
        /// handlers read it directly, so they rely on that call having supplied a device.
        /// </summary>
        private NodeInfo_ECAT_DeviceBase _device;

        public UserControl_PdoMappingTable()
        {
            InitializeComponent();

            // The agent supplies the shared tree list handlers; it gets its ViewController later,
            // each time UpdateFocus builds a new one.
            TreeListAgent = new CommonEditAreaTreeListAgent<UserControl_PdoMappingTable_ViewModel>(treeList1, null);

            bar2.OptionsBar.DisableCustomization = true;
            // These override the designer values: the tree is kept expanded and users cannot sort,
            // while UpdateFocus applies a custom sort in code.
            treeList1.AlwaysExpanded = true;
            treeList1.OptionsCustomization.AllowSort = false;
            treeList1.CustomColumnSort += TreeList1_CustomColumnSort;

            _treeListViewState = new TreeListViewState(treeList1);

            // Reading Handle creates the window handle now, so IsHandleCreated is already true and
            // UpdateFocus can rebind data before the control is first shown.
            var h = Handle;
        }

        internal PdoMappingType MappingType { get; set; }

        internal CommonEditAreaTreeListAgent<UserControl_PdoMappingTable_ViewModel> TreeListAgent { get; }

        internal UserControl_PdoMappingTable_ViewController ViewController { get; set; }
        internal UiState UiState { get; set; }

        /// <summary>
        /// Only the InContent state allows editors, double-click editing and enabled bar buttons.
        /// </summary>
        private bool IsEnabled => UiState == UiState.InContent;

        public void UpdateFocus(NodeInfo_ECAT_DeviceBase device, UiState uiState)
        {
            _device = device;
            UiState = uiState;

            UpdateFocus();
        }

        /// <summary>
        /// Example: an editable Rx mapping with two PDOs, in InContent, enables both buttons; an
        /// editable Rx mapping with no PDOs enables only the reset button.
        /// </summary>
        public void UpdateFocus()
        {
            if (_device != null && MappingType == PdoMappingType.RxPdo)
            {
                treeList1.OptionsBehavior.Editable = _device.PdoMapping.IsRxPdosEditable;
                if (_device.PdoMapping.IsRxPdosEditable)
                {
                    treeList1.ForeColor = AutoColorDefine.FromSkin.HAS_EDITED;
                }
                else
                {
                    treeList1.ForeColor = Color.Empty;
                }

                // The edit button also needs at least one PDO to act on; the reset button needs
                // only editability.
                var enabled1 = _device.PdoMapping.RxPdos.Any() && _device.PdoMapping.IsRxPdosEditable;
                var enabled2 = _device.PdoMapping.IsRxPdosEditable;

                SetBarItemEnabled(barButtonItem1, enabled1);
                SetBarItemEnabled(barButtonItem2, enabled2);
            }
            else if (_device != null && MappingType == PdoMappingType.TxPdo)
            {
                treeList1.OptionsBehavior.Editable = _device.PdoMapping.IsTxPdosEditable;
                if (_device.PdoMapping.IsTxPdosEditable)
                {
                    treeList1.ForeColor = AutoColorDefine.FromSkin.HAS_EDITED;
                }
                else
                {
                    treeList1.ForeColor = Color.Empty;
                }

                var enabled1 = _device.PdoMapping.TxPdos.Any() && _device.PdoMapping.IsTxPdosEditable;
                var enabled2 = _device.PdoMapping.IsTxPdosEditable;

                SetBarItemEnabled(barButtonItem1, enabled1);
                SetBarItemEnabled(barButtonItem2, enabled2);
            }

            // The toolbar and colours above are updated even without a handle; only the data
            // rebinding waits for one.
            if (!IsHandleCreated || treeList1 == null || treeList1.Disposing)
            {
                return;
            }

            try
            {
                // BeginUpdate is matched by EndUpdate in the finally block, so the early return
                // for a null device still ends the update.
                treeList1.BeginUpdate();

                // The data source is detached before the old controller is disposed, so the tree
                // is not left bound to its list.
                treeList1.DataSource = null;
                ViewController?.Dispose();

                if (_device == null)
                {
                    Enabled = false;
                    return;
                }

                // An invalid device still gets a controller and data; the control is only
                // disabled.
                Enabled = _device.IsValidDevice;

                ViewController = new UserControl_PdoMappingTable_ViewController(_device, MappingType);

                TreeListAgent.ViewController = ViewController;

                // Clears any sort left by the previous device when the new controller needs none.
                if (!ViewController.NeedSort)
                {
                    treeList1.OptionsCustomization.AllowSort = false;
                    treeList1.ClearSorting();
                }

                treeList1.DataSource = ViewController.ViewModelList;
            }
            finally
            {
                // The sort is applied after EndUpdate. Column 1 is the Index column (Name, Index,
                // Length), and Custom mode routes its comparisons through CustomColumnSort to the
                // view controller.
                treeList1?.EndUpdate();

                if (ViewController != null
                    && ViewController.NeedSort)
                {
                    treeList1.BeginSort();
                    treeList1.Columns[1].SortIndex = 0;
                    treeList1.Columns[1].SortMode = ColumnSortMode.Custom;
                    treeList1.OptionsCustomization.AllowSort = false;
                    treeList1.EndSort();
                }

                // Rebinding rebuilds the nodes, so they are expanded again here.
                treeList1?.ExpandAll();
            }
        }

        /// <summary>
        /// A Light skin gets the dark icons and any other skin gets the light ones.
        /// </summary>
        public void ChangeSkin()
        {
            if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == SolsaVel.Define.Enum.EnvironmentSettingThemeStyle.Light)
            {
                barButtonItem1.ImageOptions.Image = Resources.popup_edit_dark_16x16;
                barButtonItem2.ImageOptions.Image = Resources.popup_sort_dark_16x16;
            }
            else
            {
                barButtonItem1.ImageOptions.Image = Resources.popup_edit_light_16x16;
                barButtonItem2.ImageOptions.Image = Resources.popup_sort_light_16x16;
            }
        }

        /// <summary>
        /// Repeats the last stored call now that the control has loaded.
        /// </summary>
        private void UserControl_PdoMappingTable_Load(object sender, EventArgs e)
        {
            UpdateFocus(_device, UiState);
        }

        /// <summary>
        /// Outside InContent it returns without touching e.Cancel; CustomNodeCellEdit decides
        /// read-only state separately.
        /// </summary>
        private void TreeList1_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            TreeListAgent.Common_TreeList_ShowingEditor(sender, e);
        }

        private void TreeList1_ShownEditor(object sender, EventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            TreeListAgent.Common_TreeList_ShownEditor(sender, e);
        }

        private void TreeList1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            ViewController?.PdoMappingTable_CustomColumnSort(sender, e);
        }

        /// <summary>
        /// After the shared drawing, every cell of a non-editable Rx or Tx table gets the
        /// cannot-edit background.
        /// </summary>
        private void TreeList1_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            TreeListAgent.Common_TreeList_CustomDrawNodeCell(sender, e);

            if (MappingType == PdoMappingType.RxPdo)
            {
                if (!_device.PdoMapping.IsRxPdosEditable)
                {
                    e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                }
            }
            else if (MappingType == PdoMappingType.TxPdo)
            {
                if (!_device.PdoMapping.IsTxPdosEditable)
                {
                    e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                }
            }
        }

        /// <summary>
        /// The view model supplies the editor for each field. When the mapping is not editable the
        /// editor is disabled, and read-only unless in InContent. When it is editable the editor is
        /// always enabled and writable.
        /// </summary>
        private void TreeList1_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (!((sender as TreeList).GetDataRecordByNode(e.Node) is UserControl_PdoMappingTable_ViewModel vm))
            {
                return;
            }

            var fieldName = e.Column.FieldName;

            e.RepositoryItem = vm.CustomNodeCellEdit(fieldName);

            if (vm.MappingType == PdoMappingType.RxPdo)
            {
                if (!_device.PdoMapping.IsRxPdosEditable)
                {
                    e.RepositoryItem.ReadOnly = !IsEnabled;
                    e.RepositoryItem.Enabled = false;
                }
                else
                {
                    e.RepositoryItem.ReadOnly = false;
                    e.RepositoryItem.Enabled = true;
                }
            }
            else if (vm.MappingType == PdoMappingType.TxPdo)
            {
                if (!_device.PdoMapping.IsTxPdosEditable)
                {
                    e.RepositoryItem.ReadOnly = !IsEnabled;
                    e.RepositoryItem.Enabled = false;
                }
                else
                {
                    e.RepositoryItem.ReadOnly = false;
                    e.RepositoryItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Marking the event handled makes the view model's Visible flag the only filter for its
        /// row; other nodes keep the default filtering.
        /// </summary>
        private void TreeList1_CustomRowFilter(object sender, CustomRowFilterEventArgs e)
        {
            if (!((sender as TreeList).GetDataRecordByNode(e.Node) is UserControl_PdoMappingTable_ViewModel vm))
            {
                return;
            }

            e.Visible = vm.Visible;
            e.Handled = true;
        }

        private void TreeList1_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            TreeListAgent.Common_TreeList_NodeCellStyle(sender, e);
        }

        /// <summary>
        /// Acts on the focused node. Its enabled state already reflects CanEditEntries through
        /// FocusedNodeChanged.
        /// </summary>
        private void BarButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (treeList1.FocusedNode == null
                || treeList1.GetDataRecordByNode(treeList1.FocusedNode) is not UserControl_PdoMappingTable_ViewModel vm)
            {
                return;
            }

            EnterEditPdo(vm);
        }

        /// <summary>
        /// The UI state and editability are checked before the hit test. The hit test uses the
        /// mouse position when the event is handled.
        /// </summary>
        private void TreeList1_DoubleClick(object sender, EventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (MappingType == PdoMappingType.RxPdo
                && !_device.PdoMapping.IsRxPdosEditable)
            {
                return;
            }

            if (MappingType == PdoMappingType.TxPdo
                && !_device.PdoMapping.IsTxPdosEditable)
            {
                return;
            }

            // Only a double-click on a row opens the dialog; clicks on empty space have no node.
            var hi = (sender as TreeList).CalcHitInfo(
                (sender as TreeList).PointToClient(MousePosition));

            if (hi.Node == null
                || treeList1.GetDataRecordByNode(hi.Node) is not UserControl_PdoMappingTable_ViewModel vm)
            {
                return;
            }

            EnterEditPdo(vm);
        }

        /// <summary>
        /// A fixed PDO, or an entry whose parent PDO is fixed, is never opened for editing.
        /// </summary>
        private void EnterEditPdo(UserControl_PdoMappingTable_ViewModel vm)
        {
            if ((vm is UserControl_PdoMappingTable_ViewModel_Pdo
                    pdoVm && pdoVm.Data.Fixed)
                || (vm is UserControl_PdoMappingTable_ViewModel_PdoEntryInfo
                    pdoEntryInfoVm && pdoEntryInfoVm.ParentData.Fixed))
            {
                return;
            }

            try
            {
                treeList1.BeginUpdate();

                _treeListViewState.SaveState();

                if (ViewController.OpenEditPdoDialog(vm) == DialogResult.OK)
                {
                    _treeListViewState.LoadState();
                }
            }
            finally
            {
                treeList1.EndUpdate();
            }
        }

        /// <summary>
        /// The requested flag is ANDed with IsEnabled and with the Rx or Tx editability. For
        /// example, outside InContent the result is always false. An unchanged value returns early
        /// and is not recorded as dirty.
        /// </summary>
        private void SetBarItemEnabled(BarItem b, bool enabled)
        {
            enabled = IsEnabled && enabled;

            if (MappingType == PdoMappingType.RxPdo)
            {
                enabled = _device.PdoMapping.IsRxPdosEditable && enabled;
            }
            else if (MappingType == PdoMappingType.TxPdo)
            {
                enabled = _device.PdoMapping.IsTxPdosEditable && enabled;
            }

            if (b.Enabled == enabled)
            {
                return;
            }

            b.Enabled = enabled;

            if (!Visible)
            {
                _dirtyBarItems.Add(b);
            }
        }

        /// <summary>
        /// With no focused view model, the edit button is disabled. Otherwise it follows
        /// CanEditEntries, replacing the value UpdateFocus set, still subject to
        /// SetBarItemEnabled's checks.
        /// </summary>
        private void TreeList1_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (treeList1.FocusedNode == null
                || treeList1.GetDataRecordByNode(treeList1.FocusedNode) is not
                    UserControl_PdoMappingTable_ViewModel focusedViewModel)
            {
                SetBarItemEnabled(barButtonItem1, false);
                return;
            }

            SetBarItemEnabled(barButtonItem1, ViewController.CanEditEntries(focusedViewModel));
        }

        /// <summary>
        /// Asks for confirmation first, with No as the default button; anything but Yes leaves the
        /// mapping unchanged.
        /// </summary>
        private void BarButtonItem2_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (MyRestrictMessageBox.ShowDialog(
                    SolsaVel.Language.Message.SetDefaultConfirm + Environment.NewLine +
                    SolsaVel.Language.Message.ECAT_PDO_REMOVE_WARNING,
                    SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2)
                != DialogResult.Yes)
            {
                return;
            }

            try
            {
                treeList1.BeginUpdate();

                ViewController?.ResetToDefault();
            }
            finally
            {
                treeList1.EndUpdate();
            }
        }
        
        private void TreeList1_NodeChanged(object sender, NodeChangedEventArgs e)
        {
            // 不知道為何有時候子節點會自己Collapsed 所以NodeChanged時再ExpandAll一次
            treeList1.ExpandAll();
        }

        /// <summary>
        /// Only showing the control matters. Each dirty item is flipped and flipped back, so it
        /// ends on the value it had while a change is written to it again now that it is visible.
        /// </summary>
        private void UserControl_PdoMappingTable_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
            {
                return;
            }

            try
            {
                SuspendLayout();

                foreach (var barItem in _dirtyBarItems)
                {
                    barItem.Enabled = !barItem.Enabled;
                    barItem.Enabled = !barItem.Enabled;
                }
            }
            finally
            {
                // Cleared in finally so the same items are not flipped again on the next show,
                // even if a write throws.
                _dirtyBarItems.Clear();

                ResumeLayout();
            }
        }
    }
}
