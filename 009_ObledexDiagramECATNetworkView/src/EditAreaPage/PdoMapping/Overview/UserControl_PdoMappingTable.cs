/*
 * Shows one PDO mapping direction of an EtherCAT device (Rx or Tx, chosen by MappingType) as an
 * always-expanded tree list, with an edit button and a reset-to-default button. UpdateFocus stores
 * the network and device and applies the device's editability to the tree and both buttons. Once a
 * window handle exists, it replaces the view controller and rebinds the tree to that controller's
 * view-model list, sorting the second column when the controller asks for it. Editor choice,
 * styling, drawing and filtering are handed to the view models and the shared tree-list agent,
 * while editing and reset go through the view controller. Button Enabled changes made while the
 * control is hidden are recorded and re-applied once it becomes visible.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.Utils.Behaviors;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.EtherCAT;
using Message = SolsaVel.Language.Message;
using Obledex.Diagram.ECAT.NetworkView.Properties;

namespace Obledex.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Overview
{
    public class UserControl_PdoMappingTable : XtraUserControl, ISkinChangeable
    {
        #region "Constructors"

        public UserControl_PdoMappingTable()
        {
            InitializeComponent();

            // The agent has no view controller at first; UpdateFocus gives it each new controller
            // it builds.
            TreeListAgent = new CommonEditAreaTreeListAgent<UserControl_PdoMappingTable_ViewModel>(treeList1, null);
            bar2.OptionsBar.DisableCustomization = true;
            // This runs after InitializeComponent, so it overrides the designer's AlwaysExpanded =
            // false.
            treeList1.AlwaysExpanded = true;
            // Users can never sort from the headers; the only sort is the one UpdateFocus applies
            // in code.
            treeList1.OptionsCustomization.AllowSort = false;
            // 2025/6/4 需求單-0015646：【ECAT】ECAT編輯區增加PDO index排序功能 (s) （是否排序透過member變數鎖住）
            treeList1.CustomColumnSort += TreeList1_CustomColumnSort;
            // Used by EnterEditPdo to save the tree's state before the edit dialog and restore it
            // after.
            _treeListViewState = new TreeListViewState(treeList1);
            // UpdateFocus returns before binding while IsHandleCreated is false, so forcing the
            // handle here lets an early UpdateFocus call bind data.
            _ = Handle; // 此行要加, 否則會造成某些機器上無法正確執行 InternalFormIntakeController.ImportFrom() 中 (_hostControl as UserControl_PdoMappingTable)?.UpdateFocus(null, null); 而造成 _xmlLoadFlag.SetFlag(XmlLoadFlags.PdoMappingTable, false); 一直執行不到的問題.
        }

        #endregion

        #region "Fields"

        private readonly TreeListViewState _treeListViewState;
        /// <summary>
        /// The last network and device given to UpdateFocus are kept so the Load handler can bind
        /// again with the same values.
        /// </summary>
        private SolsaVel.Network.EtherCAT.Network _network;
        private NodeInfo_ECAT_DeviceBase _device;

        private IContainer components;
        private MyRestrictTreeList treeList1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnLength;
        private BehaviorManager behaviorManager1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;

        #endregion

        #region "Properties"

        /// <summary>
        /// Must be set before UpdateFocus, which uses it to pick the Rx or Tx editability flag and
        /// to build the view controller.
        /// </summary>
        internal PdoMappingType MappingType { get; set; }

        internal CommonEditAreaTreeListAgent<UserControl_PdoMappingTable_ViewModel> TreeListAgent { get; }

        internal UserControl_PdoMappingTable_ViewController ViewController { get; set; }

        #endregion

        #region "Methods"

        public void UpdateFocus(SolsaVel.Network.EtherCAT.Network network, NodeInfo_ECAT_DeviceBase device)
        {
            // Stored before the handle check, so a call made before the handle exists is replayed
            // by the Load handler.
            _network = network;
            _device = device;

            // 20250709 需求編號-0016340【ECAT】新增子模組部分功能轉移至母機 (s)
            if (_device != null && MappingType == PdoMappingType.RxPdo)
            {
                // Applied before the handle check so the lock takes effect even when binding is
                // deferred; with a null device the previous editability stays as it was.
                treeList1.OptionsBehavior.Editable = _device.PdoMapping.IsRxPdosEditable;
                SetBarItemEnabled(barButtonItem1, _device.PdoMapping.IsRxPdosEditable);
                SetBarItemEnabled(barButtonItem2, _device.PdoMapping.IsRxPdosEditable);
            }
            else if (_device != null && MappingType == PdoMappingType.TxPdo)
            {
                treeList1.OptionsBehavior.Editable = _device.PdoMapping.IsTxPdosEditable;
                SetBarItemEnabled(barButtonItem1, _device.PdoMapping.IsTxPdosEditable);
                SetBarItemEnabled(barButtonItem2, _device.PdoMapping.IsTxPdosEditable);
            }
            // 20250709 需求編號-0016340【ECAT】新增子模組部分功能轉移至母機 (e)

            if (!IsHandleCreated || treeList1 == null || treeList1.Disposing)
            {
                // Nothing is bound yet; the Load handler calls UpdateFocus again with the stored
                // values.
                return;
            }

            try
            {
                // Paired with EndUpdate in the finally block, so the early return for a null
                // device still ends the update.
                treeList1.BeginUpdate();
                // The tree is unbound before the old controller is disposed, so it no longer shows
                // that controller's view models.
                treeList1.DataSource = null;

                ViewController?.Dispose();

                if (device == null)
                {
                    // With no device the tree stays empty and the whole control is disabled.
                    Enabled = false;
                    return;
                }

                Enabled = true;
                // A new controller is built for every call, even for the same device, from the
                // network, device and current MappingType.
                ViewController = new UserControl_PdoMappingTable_ViewController(network, device, MappingType);
                TreeListAgent.ViewController = ViewController;
                // 2025/6/4 需求單-0015646：【ECAT】ECAT編輯區增加PDO index排序功能 (s)
                if (!ViewController.NeedSort)
                {
                    treeList1.OptionsCustomization.AllowSort = false;
                    treeList1.ClearSorting();
                }
                // 2025/6/4 需求單-0015646：【ECAT】ECAT編輯區增加PDO index排序功能 (e)
                treeList1.DataSource = ViewController.ViewModelList;
            }
            finally
            {
                treeList1?.EndUpdate();
                // 2025/6/4 需求單-0015646：【ECAT】ECAT編輯區增加PDO index排序功能 (s)
                if (ViewController != null && ViewController.NeedSort) {
                    treeList1.BeginSort();
                    treeList1.Columns[1].SortIndex = 0;
                    treeList1.Columns[1].SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                    treeList1.OptionsCustomization.AllowSort = false;
                    treeList1.EndSort();
                }
                // 2025/6/4 需求單-0015646：【ECAT】ECAT編輯區增加PDO index排序功能 (e)
                treeList1?.ExpandAll();
            }
        }

        public void ChangeSkin()
        {
            // Only the Dark theme gets the dark icons; every other skin value uses the light ones.
            if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == SolsaVel.Define.Enum.EnvironmentSettingThemeStyle.Dark)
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

        private void UserControl_PdoMappingTable_Load(object sender, System.EventArgs e)
        {
            // Replays the last UpdateFocus arguments now that the control is loading and has a
            // handle.
            UpdateFocus(_network, _device);
        }

        private void TreeList1_ShowingEditor(object sender, CancelEventArgs e)
        {
            TreeListAgent.Common_TreeList_ShowingEditor(sender, e);
        }

        private void TreeList1_ShownEditor(object sender, System.EventArgs e)
        {
            TreeListAgent.Common_TreeList_ShownEditor(sender, e);
        }

        /// <summary>
        /// 2025/6/4 需求單-0015646：【ECAT】ECAT編輯區增加PDO index排序功能 (s) （函式是另增）
        /// </summary>
        private void TreeList1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // With no controller the event is left unhandled, and the tree falls back to its
            // default comparison.
            ViewController?.PdoMappingTable_CustomColumnSort(sender, e);
        }

        private void TreeList1_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            TreeListAgent.Common_TreeList_CustomDrawNodeCell(sender, e);
        }

        private void TreeList1_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            // Records that are not view models keep the column's default editor.
            if ((sender as TreeList).GetDataRecordByNode(e.Node) is not UserControl_PdoMappingTable_ViewModel vm)
            {
                return;
            }

            string fieldName = e.Column.FieldName;
            // The view model chooses the editor per bound field, i.e. "IsAssignedOrName", "Index"
            // or "Length".
            e.RepositoryItem = vm.CustomNodeCellEdit(fieldName);
        }

        private void TreeList1_CustomRowFilter(object sender, CustomRowFilterEventArgs e)
        {
            if ((sender as TreeList).GetDataRecordByNode(e.Node) is not UserControl_PdoMappingTable_ViewModel vm)
            {
                return;
            }

            // Handled = true makes the view model's Visible flag alone decide whether the row
            // shows.
            e.Visible = vm.Visible;
            e.Handled = true;
        }

        private void TreeList1_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            TreeListAgent.Common_TreeList_NodeCellStyle(sender, e);
        }

        private void BarButtonItem1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (treeList1.FocusedNode == null)
            {
                return;
            }

            // Only rows backed by a view model can be edited.
            if (treeList1.GetDataRecordByNode(treeList1.FocusedNode) is not UserControl_PdoMappingTable_ViewModel vm)
            {
                return;
            }

            EnterEditPdo(vm);
        }

        private void TreeList1_DoubleClick(object sender, System.EventArgs e)
        {
            // 20250709 需求編號-0016340【ECAT】新增子模組部分功能轉移至母機 (s)
            if (MappingType == PdoMappingType.RxPdo && !_device.PdoMapping.IsRxPdosEditable)
            {
                return;
            }
            else if (MappingType == PdoMappingType.TxPdo && !_device.PdoMapping.IsTxPdosEditable)
            {
                return;
            }
            // 20250709 需求編號-0016340【ECAT】新增子模組部分功能轉移至母機 (e)

            TreeListHitInfo info = (sender as TreeList).CalcHitInfo((sender as TreeList).PointToClient(MousePosition));
            if (info.Node == null)
            {
                return;
            }

            if (treeList1.GetDataRecordByNode(info.Node) is not UserControl_PdoMappingTable_ViewModel vm)
            {
                return;
            }

            EnterEditPdo(vm);
        }

        private void EnterEditPdo(UserControl_PdoMappingTable_ViewModel vm)
        {
            // Fixed PDOs, and entries whose parent PDO is fixed, are never opened for editing.
            if (vm is UserControl_PdoMappingTable_ViewModel_Pdo { Data.Fixed: true })
            {
                return;
            }
            if (vm is UserControl_PdoMappingTable_ViewModel_PdoEntryInfo { ParentData.Fixed: true })
            {
                return;
            }

            try
            {
                treeList1.BeginUpdate();
                // The state is restored only when the dialog returns OK; after Cancel the tree is
                // left as it is.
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
        /// Bar items whose Enabled value changed while the control was hidden; the set holds each
        /// item once however many times it changed.
        /// </summary>
        readonly System.Collections.Generic.HashSet<DevExpress.XtraBars.BarItem> _dirtyBarItems = new System.Collections.Generic.HashSet<DevExpress.XtraBars.BarItem>();

        private void SetBarItemEnabled(DevExpress.XtraBars.BarItem b, bool enabled)
        {
            // 20250709 需求編號-0016340【ECAT】新增子模組部分功能轉移至母機 (s)
            if (_device != null && MappingType == PdoMappingType.RxPdo)
            {
                // The requested state is ANDed with the device lock. Example: IsRxPdosEditable
                // false and CanEditEntries true gives false, so focus changes cannot re-enable a
                // locked button.
                enabled = (_device.PdoMapping.IsRxPdosEditable) && enabled;
            }
            else if (_device != null && MappingType == PdoMappingType.TxPdo)
            {
                enabled = (_device.PdoMapping.IsTxPdosEditable) && enabled;
            }
            // 20250709 需求編號-0016340【ECAT】新增子模組部分功能轉移至母機 (e)

            if (b.Enabled == enabled)
                return;
            // The early return above means unchanged items are never marked dirty.
            b.Enabled = enabled;
            // Changes made while hidden are re-applied by the VisibleChanged handler.
            if (!Visible)
                _dirtyBarItems.Add(b);
        }

        private void TreeList1_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (treeList1.FocusedNode == null)
            {
                // Only the edit button follows the focus; the reset button is left alone.
                SetBarItemEnabled(barButtonItem1, false);
                return;
            }

            if (treeList1.GetDataRecordByNode(treeList1.FocusedNode) is not UserControl_PdoMappingTable_ViewModel vm)
            {
                SetBarItemEnabled(barButtonItem1, false);
                return;
            }

            // The controller decides per row whether its entries may be edited.
            SetBarItemEnabled(barButtonItem1, ViewController.CanEditEntries(vm));
        }

        private void BarButtonItem2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // No is the default button, and any answer other than Yes leaves the mapping
            // unchanged.
            if (MyRestrictMessageBox.ShowDialog(Message.SetDefaultConfirm, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                treeList1.BeginUpdate();

                // The reset runs inside BeginUpdate/EndUpdate, so the tree redraws once after it
                // finishes.
                ViewController?.ResetToDefault();
            }
            finally
            {
                treeList1.EndUpdate();
            }
        }

        private void TreeList1_NodeChanged(object sender, NodeChangedEventArgs e)
        {
            // Keeps nodes added by edits or resets expanded.
            treeList1.ExpandAll();
        }
        private void UserControl_PdoMappingTable_VisibleChanged(object sender, System.EventArgs e)
        {
            // Visible changed to true 時, 把 _dirtyBarItems 裡面的 BarItem 的 Enabled 設定 toggle 一下, 讓他們在 Visible = true 時可以正確顯示
            if (!Visible)
                return;

            try
            {
                SuspendLayout();
                foreach (DevExpress.XtraBars.BarItem b in _dirtyBarItems)
                {
                    // Two flips leave the value unchanged, yet each one is still a real assignment
                    // to Enabled.
                    b.Enabled = !b.Enabled;
                    b.Enabled = !b.Enabled;
                }
            }
            finally
            {
                // Cleared in finally so the same items are not toggled again on the next show.
                _dirtyBarItems.Clear();
                ResumeLayout();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // The current view controller is disposed together with the designer components.
                ViewController?.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the three columns bind to "IsAssignedOrName", "Index" and "Length" in
        /// that order, which is the order the Columns[1] sort depends on, and the constructor later
        /// overrides AlwaysExpanded.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UserControl_PdoMappingTable));
            treeList1 = new MyRestrictTreeList();
            treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumnIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumnLength = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            barManager1 = new DevExpress.XtraBars.BarManager(components);
            bar2 = new DevExpress.XtraBars.Bar();
            barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            behaviorManager1 = new BehaviorManager(components);
            ((ISupportInitialize)treeList1).BeginInit();
            ((ISupportInitialize)barManager1).BeginInit();
            ((ISupportInitialize)behaviorManager1).BeginInit();
            SuspendLayout();
            // 
            // treeList1
            // 
            treeList1.AlwaysExpanded = false;
            treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                treeListColumnName,
                treeListColumnIndex,
                treeListColumnLength});
            resources.ApplyResources(treeList1, "treeList1");
            treeList1.Name = "treeList1";
            treeList1.OptionsBehavior.SmartMouseHover = false;
            treeList1.OptionsCustomization.AllowColumnMoving = false;
            treeList1.OptionsCustomization.AllowFilter = false;
            treeList1.OptionsCustomization.AllowSort = false;
            treeList1.OptionsFind.AllowFindPanel = false;
            treeList1.OptionsMenu.EnableColumnMenu = false;
            treeList1.OptionsMenu.ShowAutoFilterRowItem = false;
            treeList1.OptionsMenu.ShowExpandCollapseItems = false;
            treeList1.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
            treeList1.OptionsSelection.SelectNodesOnRightClick = true;
            treeList1.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            treeList1.CustomNodeCellEdit += TreeList1_CustomNodeCellEdit;
            treeList1.NodeCellStyle += TreeList1_NodeCellStyle;
            treeList1.NodeChanged += TreeList1_NodeChanged;
            treeList1.FocusedNodeChanged += TreeList1_FocusedNodeChanged;
            treeList1.ShownEditor += TreeList1_ShownEditor;
            treeList1.CustomDrawNodeCell += TreeList1_CustomDrawNodeCell;
            treeList1.ShowingEditor += TreeList1_ShowingEditor;
            treeList1.CustomRowFilter += TreeList1_CustomRowFilter;
            treeList1.DoubleClick += TreeList1_DoubleClick;
            // 
            // treeListColumnName
            // 
            treeListColumnName.AppearanceCell.Font = (Font)resources.GetObject("treeListColumnName.AppearanceCell.Font");
            treeListColumnName.AppearanceCell.Options.UseFont = true;
            treeListColumnName.AppearanceHeader.Font = (Font)resources.GetObject("treeListColumnName.AppearanceHeader.Font");
            treeListColumnName.AppearanceHeader.Options.UseFont = true;
            treeListColumnName.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(treeListColumnName, "treeListColumnName");
            treeListColumnName.FieldName = "IsAssignedOrName";
            treeListColumnName.Name = "treeListColumnName";
            // 
            // treeListColumnIndex
            // 
            treeListColumnIndex.AppearanceCell.Font = (Font)resources.GetObject("treeListColumnIndex.AppearanceCell.Font");
            treeListColumnIndex.AppearanceCell.Options.UseFont = true;
            treeListColumnIndex.AppearanceHeader.Font = (Font)resources.GetObject("treeListColumnIndex.AppearanceHeader.Font");
            treeListColumnIndex.AppearanceHeader.Options.UseFont = true;
            treeListColumnIndex.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnIndex.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(treeListColumnIndex, "treeListColumnIndex");
            treeListColumnIndex.FieldName = "Index";
            treeListColumnIndex.Name = "treeListColumnIndex";
            // 
            // treeListColumnLength
            // 
            treeListColumnLength.AppearanceCell.Font = (Font)resources.GetObject("treeListColumnLength.AppearanceCell.Font");
            treeListColumnLength.AppearanceCell.Options.UseFont = true;
            treeListColumnLength.AppearanceHeader.Font = (Font)resources.GetObject("treeListColumnLength.AppearanceHeader.Font");
            treeListColumnLength.AppearanceHeader.Options.UseFont = true;
            treeListColumnLength.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnLength.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(treeListColumnLength, "treeListColumnLength");
            treeListColumnLength.FieldName = "Length";
            treeListColumnLength.Name = "treeListColumnLength";
            // 
            // barManager1
            // 
            barManager1.AllowCustomization = false;
            barManager1.AllowMoveBarOnToolbar = false;
            barManager1.AllowQuickCustomization = false;
            barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
                bar2});
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.Form = this;
            barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                barButtonItem1,
                barButtonItem2});
            barManager1.MainMenu = bar2;
            barManager1.MaxItemId = 2;
            // 
            // bar2
            // 
            bar2.BarName = "Main menu";
            bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            bar2.DockCol = 0;
            bar2.DockRow = 0;
            bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, barButtonItem1, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
                new DevExpress.XtraBars.LinkPersistInfo(barButtonItem2)});
            bar2.OptionsBar.AllowQuickCustomization = false;
            bar2.OptionsBar.DisableCustomization = true;
            bar2.OptionsBar.DrawDragBorder = false;
            bar2.OptionsBar.DrawSizeGrip = true;
            bar2.OptionsBar.MinHeight = 16;
            bar2.OptionsBar.MultiLine = true;
            bar2.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(bar2, "bar2");
            // 
            // barButtonItem1
            // 
            resources.ApplyResources(barButtonItem1, "barButtonItem1");
            barButtonItem1.Id = 0;
            barButtonItem1.ImageOptions.Image = Resources.popup_edit_light_16x16;
            barButtonItem1.Name = "barButtonItem1";
            barButtonItem1.ItemClick += BarButtonItem1_ItemClick;
            // 
            // barButtonItem2
            // 
            resources.ApplyResources(barButtonItem2, "barButtonItem2");
            barButtonItem2.Id = 1;
            barButtonItem2.ImageOptions.Image = Resources.popup_sort_light_16x16;
            barButtonItem2.Name = "barButtonItem2";
            barButtonItem2.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            barButtonItem2.ItemClick += BarButtonItem2_ItemClick;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            resources.ApplyResources(barDockControlTop, "barDockControlTop");
            barDockControlTop.Manager = barManager1;
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(barDockControlBottom, "barDockControlBottom");
            barDockControlBottom.Manager = barManager1;
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(barDockControlLeft, "barDockControlLeft");
            barDockControlLeft.Manager = barManager1;
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            resources.ApplyResources(barDockControlRight, "barDockControlRight");
            barDockControlRight.Manager = barManager1;
            // 
            // UserControl_PdoMappingTable
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(treeList1);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "UserControl_PdoMappingTable";
            Load += UserControl_PdoMappingTable_Load;
            VisibleChanged += UserControl_PdoMappingTable_VisibleChanged;
            ((ISupportInitialize)treeList1).EndInit();
            ((ISupportInitialize)barManager1).EndInit();
            ((ISupportInitialize)behaviorManager1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

    }
}
