/*
 * Shows an EtherNet/IP scanner port's data exchange table as a grid, with a toolbar, popup menu
 * and bound status captions. UpdateFocus must run first. It stores the network and table, swaps in
 * a new ViewController and rebinds the grid and captions to it, then reapplies enablement, column
 * settings and UI state. UpdateUiEnableState enables buttons from UiState and the connection
 * count. ShowEditForm finds the slave node that owns the focused entry and opens a modal settings
 * dialog. CellMerge joins rows that share an entry Id, but only in the identity columns.
 */
using Message = SolsaVel.Language.Message;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Project;
using SolsaVel.Common.CustomUI;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed partial class UserControl_DataExchangeTable : XtraUserControl, ISkinChangeable
    {
        /// <summary>
        /// Starts as Edit, and only SetUiState replaces it. UpdateUiEnableState reads it to choose
        /// which buttons are live, and ShowEditForm passes it to the settings dialog.
        /// </summary>
        public UiState UiState { get; private set; } = UiState.Edit;

        /// <summary>
        /// UpdateFocus overwrites PortId on this object with the table's PortId, so the caller's
        /// building block is changed, not a copy.
        /// </summary>
        private BuildingBlock _scannerBuildingBlock;
        /// <summary>
        /// Null until the first UpdateFocus, and rebuilt on every later call. UpdateUiEnableState
        /// falls back to the grid row count while it is null.
        /// </summary>
        private ViewController _viewController;
        /// <summary>
        /// Null until UpdateFocus. ShowEditForm dereferences it without a check, so it must not run
        /// before UpdateFocus.
        /// </summary>
        private IDataExchangeTable _dataExchangeTable = null;
        /// <summary>
        /// Null until UpdateFocus. It is used for the master node type, the scanner module lookup
        /// and the slave node search.
        /// </summary>
        private SolsaVel.Network.EtherNetIP.Network _network = null;

        private RepositoryItemTextEdit _repositoryItemTextReadOnly;
        private RepositoryItemPictureEdit _repositoryItemImage;

        private IContainer components;
        private MyGridControl DataExchangeGridCtrl;
        private MyGridView DataExchangeGridView;
        private BarManager barManager;
        private Bar bar1;
        private BarButtonItem barButtonDelete;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarButtonItem barButtonMoveUp;
        private BarButtonItem barButtonMoveDown;
        private BarButtonItem barButtonDeleteAll;
        private BarEditItem barComboBoxMode;
        private BarButtonItem barButtonAdd;
        private Bar bar2;
        private BarButtonItem barButtonEdit;
        private BarButtonItem barButtonCopy;
        private BarStaticItem barItemCIPConnUsed;
        private BarStaticItem barItemTCPConnUsed;
        private BarStaticItem barItemTheoreticalRate;
        private BarStaticItem barStaticItem1;
        private BarStaticItem barStaticItem2;
        private BarStaticItem barItemAssumeScanTime;
        private BarEditItem barEditItemAssumeScanTime;
        private BarStaticItem barItemCIPConn;
        private BarStaticItem barItemTCPConn;
        private BarStaticItem barItemPps;
        private BarStaticItem barItemUnit;
        private Bar bar3;
        private BarButtonItem barButtonItem1;
        private BarStaticItem barStaticItemRPI;
        private BarStaticItem barItemRPI;
        private BarStaticItem barStaticItemMulticast;
        private BarStaticItem barItemMulticast;
        private BarStaticItem barStaticItemTimeout;
        private BarStaticItem barItemTimeout;
        private BarStaticItem barStaticItemTriggrtMode;
        private BarStaticItem barItemTriggerMode;
        private BarButtonItem barButtonSortByIp;
        private PopupMenu popupMenu;
        private BarButtonItem barButtonPopupMenuAdd;
        private BarButtonItem barButtonPopupMenuEdit;
        private BarButtonItem barButtonPopupMenuMoveUp;
        private BarButtonItem barButtonPopupMenuMoveDown;
        private BarButtonItem barButtonPopupMenuCopy;
        private BarButtonItem barButtonPopupMenuDelete;
        private BarButtonItem barButtonPopupMenuDeleteAll;
        private BarButtonItem barButtonPopupMenuSortByIp;
        private GridViewColumnHeaderExtender gridViewColumnHeaderExtender;
        private RepositoryItemSpinEdit repositoryItemSpinEditAssumeScanTime;

        private readonly HashSet<BarItem> _dirtyBarItems = new HashSet<BarItem>();

        /// <summary>
        /// InitializeComponent creates the grid, bars and extender that every other method touches.
        /// The two repository items are built here in code, and VisibleChanged stays hooked for the
        /// control's lifetime.
        /// </summary>
        internal UserControl_DataExchangeTable()
        {
            InitializeComponent();

            _repositoryItemTextReadOnly = new RepositoryItemTextEdit { AllowFocused = false, ReadOnly = true, UseReadOnlyAppearance = true };
            _repositoryItemImage = new RepositoryItemPictureEdit { PictureAlignment = ContentAlignment.MiddleCenter };

            this.VisibleChanged += UserControl_DataExchangeTable_VisibleChanged;
        }

        public void UpdateFocus(SolsaVel.Network.EtherNetIP.Network network, NodeInfo_EIP_Base nodeInfoEip, BuildingBlock buildingBlock, IDataExchangeTable dataExchangeTable)
        {
            // BeginUpdate and EndUpdate wrap the whole rebinding so the grid repaints once. The
            // finally block also runs ForceInitialize when a step throws partway through.
            DataExchangeGridCtrl.BeginUpdate();
            try
            {
                _network = network;
                _scannerBuildingBlock = buildingBlock;
                _scannerBuildingBlock.PortId = dataExchangeTable.PortId;
                _dataExchangeTable = dataExchangeTable;

                // Bindings are cleared before the old controller is disposed, so no caption still
                // reads from a disposed object. WinForms also throws if a second binding is added
                // for the same property.
                barItemCIPConn.DataBindings.Clear();
                barItemTCPConn.DataBindings.Clear();
                barEditItemAssumeScanTime.DataBindings.Clear();
                barItemPps.DataBindings.Clear();
                if (_viewController != null)
                {
                    // The handler is removed before Dispose, so the old controller cannot raise
                    // PropertyChanged into this control afterwards.
                    _viewController.PropertyChanged -= ViewController_PropertyChanged;
                    _viewController.Dispose();
                }
                //  Create a dependency relationship.
                _viewController = new ViewController(_network, buildingBlock, dataExchangeTable);
                _viewController.PropertyChanged += ViewController_PropertyChanged;
                // The grid rows come from the new controller's ViewModelList. CellMerge casts each
                // row to VM_DataExchangeTable.
                DataExchangeGridCtrl.DataSource = _viewController.ViewModelList;

                barItemCIPConn.DataBindings.Add("Caption", _viewController, "CIPConnectionQuantity");
                barItemTCPConn.DataBindings.Add("Caption", _viewController, "TCPConnectionQuantity");
                // This binding is two-way, with formatting off and OnPropertyChanged mode. A value
                // typed into the scan-time spin edit is written to AssumeScanTime as soon as the
                // edit value changes, not only on validation.
                barEditItemAssumeScanTime.DataBindings.Add("EditValue", _viewController.DataExchangeTable, "AssumeScanTime", false, DataSourceUpdateMode.OnPropertyChanged);

                // String barEditItemAssumeScanTime
                string caption = string.Empty;
                // The caption suggests "4000" when the master node's info is NodeInfo_AS and
                // "8000" for any other master type.
                if (_network.MasterNode.NodeInfoBase is NodeInfo_AS)
                {
                    caption = string.Format(Message.EIPTheoreticalRateSuggest, "4000");
                }
                else
                {
                    caption = string.Format(Message.EIPTheoreticalRateSuggest, "8000");
                }
                barEditItemAssumeScanTime.Caption = caption;

                // The connection limit comes from the EDS info of the scanner's module. The TCP
                // limit shown is half of it by integer division, so a maximum of 15 CIP
                // connections shows 7 for TCP.
                int maxConn = EdsReader.GetMaxConnection(_network.GetModuleBaseByBuildingBlock(_scannerBuildingBlock).FieldBus.EtherNetIp.EdsInfo);
                barItemCIPConnUsed.Caption = string.Format("{0} ({1}: {2}):", UserInterface.CIPConnectionUsed, UserInterface.Max, maxConn);
                barItemTCPConnUsed.Caption = string.Format("{0} ({1}: {2}):", UserInterface.TCPConnectionUsed, UserInterface.Max, (maxConn / 2));

                barItemPps.DataBindings.Add("Caption", _viewController, "Pps");


                // The RPI, Multicast, Timeout and TriggerMode captions are cleared right before
                // rebinding, for the same duplicate-binding reason as above.
                barItemRPI.DataBindings.Clear();
                barItemRPI.DataBindings.Add("Caption", _viewController, "Rpi");

                barItemMulticast.DataBindings.Clear();
                barItemMulticast.DataBindings.Add("Caption", _viewController, "Multicast");

                barItemTimeout.DataBindings.Clear();
                barItemTimeout.DataBindings.Add("Caption", _viewController, "Timeout");

                barItemTriggerMode.DataBindings.Clear();
                barItemTriggerMode.DataBindings.Add("Caption", _viewController, "TriggerMode");

                // This runs after the new controller exists, so the count comes from its
                // CIPConnectionQuantity and not from the row-count fallback.
                UpdateUiEnableState();
                SetGridViewColumnAttribute();
                SetUiState(UiState);
                UpdateDataExchangeGridViewColumnWidth();

                //  新增全選 checkbox
                GridColumn gridColumn = DataExchangeGridView.Columns.ColumnByFieldName("Enable");
                // The header checkbox is attached to the Enable column on every UpdateFocus call,
                // after the columns for the new data source are set up.
                gridViewColumnHeaderExtender.AddCheckboxColumn(gridColumn);

                // The focused id is read after the data source swap, so the controller gets the
                // focus within the new row list.
                _viewController.UpdateFocus(GetIdFocused());
            }
            finally
            {
                DataExchangeGridCtrl.EndUpdate();
                DataExchangeGridCtrl.ForceInitialize();
            }
        }

        /// <summary>
        /// This stores the state and refreshes button state and column widths. It does not call
        /// UpdateUiEnableState, which is why UpdateFocus calls that first.
        /// </summary>
        public void SetUiState(UiState uiState)
        {
            UiState = uiState;
            UpdateButtonState();
            UpdateDataExchangeGridViewColumnWidth();
        }

        #region ISkinChangeable

        public void UpdateUiEnableState()
        {
            // The method touches bar items and the header extender, so a call from another thread
            // is marshalled to the UI thread with a blocking Invoke and then returns.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => UpdateUiEnableState()));
                return;
            }
            // With no controller, the count is half the grid's row count, so 5 rows give 2.
            // Otherwise it is the controller's CIP connection quantity.
            int count = (_viewController == null)
                ? DataExchangeGridView.RowCount / 2
                : _viewController.CIPConnectionQuantity;

            if (UiState == UiState.Edit)
            {
                // In Edit state the header checkbox stays editable, and Add and the scan-time
                // editor are always enabled, even with no entries.
                gridViewColumnHeaderExtender.SetCheckBoxReadOnly(false);

                SetBarItemEnabled(barButtonAdd, true);
                SetBarItemEnabled(barEditItemAssumeScanTime, true);

                // With zero entries, every command that needs an existing entry is disabled, and
                // the early return skips the enabling block below.
                if (count == 0)
                {
                    SetBarItemEnabled(barButtonEdit, false);
                    SetBarItemEnabled(barComboBoxMode, false);
                    SetBarItemEnabled(barButtonMoveUp, false);
                    SetBarItemEnabled(barButtonMoveDown, false);
                    SetBarItemEnabled(barButtonDelete, false);
                    SetBarItemEnabled(barButtonDeleteAll, false);
                    SetBarItemEnabled(barButtonCopy, false);
                    SetBarItemEnabled(barButtonSortByIp, false);
                    return;
                }
                else if (count == 1)
                {
                    //  沒有項目能互換
                    SetBarItemEnabled(barButtonMoveUp, false);
                    SetBarItemEnabled(barButtonMoveDown, false);
                    SetBarItemEnabled(barButtonSortByIp, false);
                }
                else
                {
                    // Two or more entries allow reordering and IP sorting.
                    SetBarItemEnabled(barButtonMoveUp, true);
                    SetBarItemEnabled(barButtonMoveDown, true);
                    SetBarItemEnabled(barButtonSortByIp, true);
                }

                // This is reached for one or more entries, so edit, mode, delete, delete-all and
                // copy are enabled for any non-empty table.
                SetBarItemEnabled(barButtonEdit, true);
                SetBarItemEnabled(barComboBoxMode, true);
                SetBarItemEnabled(barButtonDelete, true);
                SetBarItemEnabled(barButtonDeleteAll, true);
                SetBarItemEnabled(barButtonCopy, true);
            }
            else
            {
                // In any state other than Edit, the header checkbox is read-only and every
                // changing command is off. Edit stays enabled when entries exist, so ShowEditForm
                // can still open the dialog with the current UiState.
                gridViewColumnHeaderExtender.SetCheckBoxReadOnly(true);
                SetBarItemEnabled(barButtonAdd, false);
                if (count == 0)
                {
                    SetBarItemEnabled(barButtonEdit, false);
                }
                else
                {
                    SetBarItemEnabled(barButtonEdit, true);
                }
                SetBarItemEnabled(barComboBoxMode, false);
                SetBarItemEnabled(barButtonMoveUp, false);
                SetBarItemEnabled(barButtonMoveDown, false);
                SetBarItemEnabled(barButtonDelete, false);
                SetBarItemEnabled(barButtonDeleteAll, false);
                SetBarItemEnabled(barButtonCopy, false);
                SetBarItemEnabled(barButtonSortByIp, false);
                SetBarItemEnabled(barEditItemAssumeScanTime, false);
            }
        }

        /// <summary>
        /// Let user control init ( view )
        /// </summary>
        public void InitControl()
        {
            // GridView是否显示GroupPanel
            this.DataExchangeGridView.OptionsView.ShowGroupPanel = false;
            // GridView的Cell最左边灰色指示器
            this.DataExchangeGridView.OptionsView.ShowIndicator = false;
            // GridScontrol Menu is enable column menu
            this.DataExchangeGridView.OptionsMenu.EnableColumnMenu = false;

            // The drag border is turned off only for bar1 and bar2. Bar3 keeps its designer
            // setting.
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.DrawDragBorder = false;

            // Turns off the input method editor for this control.
            this.ImeMode = ImeMode.Disable;
        }

        /// <summary>
        /// ユーザコントロール外観
        /// </summary>
        public void ChangeSkin()
        {
            // The Light theme gets the dark icon set, and every other theme gets the light set.
            // The toolbar buttons and their popup-menu twins always receive the same image.
            var style = EnvironmentSettingInfo.Instance.GeneralInfo.Skin;
            if (style == EnvironmentSettingThemeStyle.Light)
            {
                barButtonAdd.ImageOptions.Image = Properties.Resources.popup_add_dark_16x16;
                barButtonEdit.ImageOptions.Image = Properties.Resources.popup_edit_dark_16x16;
                barButtonMoveUp.ImageOptions.Image = Properties.Resources.popup_up_dark_16x16;
                barButtonMoveDown.ImageOptions.Image = Properties.Resources.popup_down_dark_16x16;
                barButtonDelete.ImageOptions.Image = Properties.Resources.popup_delete_dark_16x16;
                barButtonDeleteAll.ImageOptions.Image = Properties.Resources.popup_delete_all_dark_16x16;
                barButtonCopy.ImageOptions.Image = Properties.Resources.popup_copy_dark_16x16;
                barButtonSortByIp.ImageOptions.Image = Properties.Resources.popup_sort_dark_16x16;

                barButtonPopupMenuAdd.ImageOptions.Image = Properties.Resources.popup_add_dark_16x16;
                barButtonPopupMenuEdit.ImageOptions.Image = Properties.Resources.popup_edit_dark_16x16;
                barButtonPopupMenuMoveUp.ImageOptions.Image = Properties.Resources.popup_up_dark_16x16;
                barButtonPopupMenuMoveDown.ImageOptions.Image = Properties.Resources.popup_down_dark_16x16;
                barButtonPopupMenuCopy.ImageOptions.Image = Properties.Resources.popup_copy_dark_16x16;
                barButtonPopupMenuDelete.ImageOptions.Image = Properties.Resources.popup_delete_dark_16x16;
                barButtonPopupMenuDeleteAll.ImageOptions.Image = Properties.Resources.popup_delete_all_dark_16x16;
                barButtonPopupMenuSortByIp.ImageOptions.Image = Properties.Resources.popup_sort_dark_16x16;
            }
            else
            {
                barButtonAdd.ImageOptions.Image = Properties.Resources.popup_add_light_16x16;
                barButtonEdit.ImageOptions.Image = Properties.Resources.popup_edit_light_16x16;
                barButtonMoveUp.ImageOptions.Image = Properties.Resources.popup_up_light_16x16;
                barButtonMoveDown.ImageOptions.Image = Properties.Resources.popup_down_light_16x16;
                barButtonDelete.ImageOptions.Image = Properties.Resources.popup_delete_light_16x16;
                barButtonDeleteAll.ImageOptions.Image = Properties.Resources.popup_delete_all_light_16x16;
                barButtonCopy.ImageOptions.Image = Properties.Resources.popup_copy_light_16x16;
                barButtonSortByIp.ImageOptions.Image = Properties.Resources.popup_sort_light_16x16;

                barButtonPopupMenuAdd.ImageOptions.Image = Properties.Resources.popup_add_light_16x16;
                barButtonPopupMenuEdit.ImageOptions.Image = Properties.Resources.popup_edit_light_16x16;
                barButtonPopupMenuMoveUp.ImageOptions.Image = Properties.Resources.popup_up_light_16x16;
                barButtonPopupMenuMoveDown.ImageOptions.Image = Properties.Resources.popup_down_light_16x16;
                barButtonPopupMenuCopy.ImageOptions.Image = Properties.Resources.popup_copy_light_16x16;
                barButtonPopupMenuDelete.ImageOptions.Image = Properties.Resources.popup_delete_light_16x16;
                barButtonPopupMenuDeleteAll.ImageOptions.Image = Properties.Resources.popup_delete_all_light_16x16;
                barButtonPopupMenuSortByIp.ImageOptions.Image = Properties.Resources.popup_sort_light_16x16;
            }
            // The null-conditional skips the extender's skin update when the field is null.
            gridViewColumnHeaderExtender?.ChangeSkin();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Hides the OnlineState and Message columns. DisableMainUi shows the same two. A column
        /// missing from the view is ignored, and the lookup is by exact field name.
        /// </summary>
        private void NormalUi()
        {
            this.SafeInvoke(() =>
            {
                // Online state
                GridColumn gridColumnOnlineState = DataExchangeGridView.Columns.FirstOrDefault(x => x.FieldName.Equals("OnlineState"));
                if (gridColumnOnlineState != null)
                {
                    gridColumnOnlineState.Visible = false;
                }
                // Message
                GridColumn gridColumnException = DataExchangeGridView.Columns.FirstOrDefault(x => x.FieldName.Equals("Message"));
                if (gridColumnException != null)
                {
                    gridColumnException.Visible = false;
                }
            });
        }

        private void DisableMainUi()
        {
            this.SafeInvoke(() =>
            {
                // Online state
                GridColumn gridColumnOnlineState = DataExchangeGridView.Columns.FirstOrDefault(x => x.FieldName.Equals("OnlineState"));
                if (gridColumnOnlineState != null)
                {
                    gridColumnOnlineState.Visible = true;
                }
                // Message
                GridColumn gridColumnException = DataExchangeGridView.Columns.FirstOrDefault(x => x.FieldName.Equals("Message"));
                if (gridColumnException != null)
                {
                    gridColumnException.Visible = true;
                }
            });
        }

        #endregion

        #region Event

        /// <summary>
        /// Init and skin run before the width update. The width update is wrapped in the view's own
        /// Begin and EndUpdate so the layout settles in one pass.
        /// </summary>
        private void UC_DataExchangeTab_Load(object sender, EventArgs e)
        {
            //  app 一開啟比較快看到畫面
            this.InitControl();
            this.ChangeSkin();

            try
            {
                DataExchangeGridView.BeginUpdate();
                UpdateDataExchangeGridViewColumnWidth();
            }
            finally
            {
                DataExchangeGridView.EndUpdate();
            }
        }

        /// <summary>
        /// Returns silently when no row is focused (Guid.Empty) or when the focused id has no
        /// matching entry in the table.
        /// </summary>
        private void ShowEditForm()
        {
            Guid id = GetIdFocused();
            if (id == Guid.Empty)
            {
                return;
            }

            IDataExchangeInfo oneInfo = _dataExchangeTable.DataExchangeInfoList.FirstOrDefault(x => x.Id.Equals(id));
            if (oneInfo == null)
            {
                return;
            }

            ModuleBase moduleBase = null;
            NodeInfo_EIP_Slave nodeInfoEipSlave = null;
            // Slave nodes without a communication module are skipped, so a later node can still
            // match. When several nodes own the building block, the
            // last match wins.
            foreach (IFieldBusNode nodeInfoEip in _network.Nodes.Where(x => x is NodeInfo_EIP_Slave))
            {
                NodeInfo_EIP_Slave tempNodeInfoEip = nodeInfoEip as NodeInfo_EIP_Slave;
                var targetModuleBase = tempNodeInfoEip.CommunicationModuleBaseList.FirstOrDefault();
                if (targetModuleBase == null)
                {
                    continue;
                }

                // A slave node matches when any of its port building blocks equals the entry's
                // BuildingBlock.
                if (tempNodeInfoEip.GetPortBuildingBlockList().Any(x => x.Equals(oneInfo.BuildingBlock)))
                {
                    moduleBase = targetModuleBase;
                    nodeInfoEipSlave = tempNodeInfoEip;
                }
            }

            // When no slave with a communication module owns the building block, no dialog opens
            // and the focus and Pps are left unchanged.
            if (moduleBase != null)
            {
                {
                    // The dialog is modal and owned by this control. It receives the network, the
                    // matched slave and module, the table, the entry and the current UiState.
                    Form_DataExchangeSetting form = new Form_DataExchangeSetting(_network, nodeInfoEipSlave, moduleBase, _dataExchangeTable, oneInfo, UiState);
                    form.ShowDialog(this);
                }

                // After the dialog closes, the row for the same id is focused again and the
                // controller recomputes Pps.
                SetGridViewRowFocused(id, 2);
                _viewController.UpdatePps();
            }
        }
        #endregion
        #region GridView

        #region Merge

        /// <summary>
        /// When either row is not a VM_DataExchangeTable, Handled stays false and the grid's
        /// default merge comparison decides. In every other case this handler decides by itself.
        /// </summary>
        private void DataExchangeGridView_CellMerge(object sender, CellMergeEventArgs e)
        {
            GridView view = sender as GridView;
            VM_DataExchangeTable vm1 = view.GetRow(e.RowHandle1) as VM_DataExchangeTable;
            if (vm1 == null)
            {
                return;
            }

            VM_DataExchangeTable vm2 = view.GetRow(e.RowHandle2) as VM_DataExchangeTable;
            if (vm2 == null)
            {
                return;
            }

            // Rows from different entries never merge, even when their cell values are equal. For
            // example, two entries with the same adapter IP stay separate.
            if (vm1.Id != vm2.Id)
            {
                e.Merge = false;
                e.Handled = true;
                return;
            }

            //  不同的欄位有不同的合併條件
            if (e.Column.FieldName == "Number" ||
                e.Column.FieldName == "OnlineState" ||
                e.Column.FieldName == "Message" ||
                e.Column.FieldName == "Enable" ||
                e.Column.FieldName == "Tag" ||
                e.Column.FieldName == "AdapterIpAddress" ||
                e.Column.FieldName == "UserDefineName" ||
                e.Column.FieldName == "AdapterName")
            {
                // Within one entry, only these per-entry columns merge into a single cell. A
                // column such as Tag spans all of the entry's rows, while any other column keeps
                // one cell per row.
                e.Merge = true;
            }
            else
            {
                e.Merge = false;
            }
            e.Handled = true;
        }
        #endregion

        #endregion
    }
}
