/*
 * Shows the modules of one rack in a tree list with columns for module number, name, enable flag
 * and input/output device ranges, and turns keyboard, mouse and context-menu actions into events
 * for the host. UpdateFocus asks ViewController.CreateViewController for a controller chosen by
 * the main module's device type. That controller builds a BindingList of row view models and keeps
 * it in step with rack notifications by adding, inserting, replacing or removing rows. Each row
 * view model wraps a module, a function-card slot, a data-exchange block or a physical slot,
 * formats range text, and raises PropertyChanged again when the underlying device range or image
 * mode changes. AttachNodeInfoShell must run before Initialize or UpdateFocus, because both read
 * the node operator through the shell. UiState decides whether range dialogs, enable toggling and
 * the context menu respond.
 */
namespace Obledex.Diagram.Base.DeviceView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using DevExpress.Utils;
    using DevExpress.Utils.Extensions;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraTab;
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;

    using Obledex.Diagram.Shared;
    using SolsaVel.Common.CustomUI.Appearance;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.CustomUI;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using DataType = SolsaVel.Define.Enum.DataType;
    using SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
    using SolsaVel.Language;
    using SolsaVel.Network;
    using SolsaVel.Network.DeviceBase;
    using SolsaVel.Network.Operator;
    using SolsaVel.Network.Structure;
    using SolsaVel.ProjectFile.V0008;
    using Obledex.Diagram.Base.DeviceView.Properties;

    /// <summary>
    /// Holds at most one view controller at a time. Every refocus disposes the old controller
    /// before creating a new one, so rack subscriptions and per-row handlers never pile up across
    /// rack switches.
    /// </summary>
    public sealed class UserControl_RackInfo : DevExpress.XtraEditors.XtraUserControl, ICaption
    {
        /// <summary>
        /// Controller for the rack now shown. It is replaced in UpdateFocus and disposed there and
        /// in Dispose. It stays null until the first UpdateFocus gets past its early returns, and
        /// SetFocusRow returns early while it is null.
        /// </summary>
        private ViewController _viewController;
        /// <summary>
        /// Set only by AttachNodeInfoShell. Every node-operator lookup in the control and in its
        /// nested controllers and view models goes through this shell.
        /// </summary>
        private NodeInfoShell _nodeInfoShell;

        /// <summary>
        /// Read-only, non-focusable editor that CustomNodeCellEdit assigns to every cell it does
        /// not give a special editor, such as the number and name columns or range cells that
        /// cannot be set.
        /// </summary>
        private RepositoryItemTextEdit _textEdit;
        /// <summary>
        /// Shared by every Enable cell whose row can be enabled. CustomNodeCellEdit sets its
        /// ReadOnly flag each time it is asked for a cell, so the flag follows the node's online
        /// mode at the moment of that request.
        /// </summary>
        private RepositoryItemCheckEdit _checkEdit;

        /// <summary>
        /// Editor for Enable cells whose row cannot be enabled. Its display text is forced to
        /// empty, so such rows show a blank cell instead of the nullable bool value.
        /// </summary>
        private RepositoryItemTextEdit _textEditForEnable;

        /// <summary>
        /// Button editor for input device range cells. DisableTextEditor stops typing in the cell,
        /// so the only action is the click that opens the range dialog.
        /// </summary>
        private RepositoryItemButtonEdit _buttonEditInput;
        /// <summary>
        /// Same as the input button editor but wired to the output range dialog.
        /// </summary>
        private RepositoryItemButtonEdit _buttonEditOutput;

        /// <summary>
        /// Focused column captured just before DataSource is replaced in UpdateFocus.
        /// FocusedColumnChanged restores it once when the tree reports a focus change with no old
        /// column, then clears it.
        /// </summary>
        private TreeListColumn _focusedColumnBeforeDataSourceChange;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.PopupMenu popupMenu;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapseAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpandAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCut;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCopy;
        private DevExpress.XtraBars.BarButtonItem barButtonItemPaste;
        private DevExpress.XtraBars.BarButtonItem barButtonItemDelete;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRun;
        private DevExpress.XtraBars.BarButtonItem barButtonItemStop;
        private DevExpress.XtraBars.BarButtonItem barButtonItemModuleState;
        private DevExpress.XtraBars.BarButtonItem barButtonItemDiagnosis;
        private DevExpress.XtraBars.BarSubItem barButtonItemCommunicationSoftware;
        private DevExpress.XtraBars.BarSubItem barSubItemReplace;
        private DevExpress.XtraBars.BarButtonItem barButtonSameType;
        private DevExpress.XtraBars.BarButtonItem barButtonAllType;
        private DevExpress.XtraBars.BarButtonItem barButtonItemAdd;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeListGroupInfoList;

        /// <summary>
        /// Starts as EvenRead, which is the only state in which the range dialogs open and the
        /// check editor toggles Enable. Edit blocks the range editors in ShowingEditor, and Operate
        /// stops right-click menus in MouseClick.
        /// </summary>
        public UiState UiState { get; private set; } = UiState.EvenRead;

        /// <summary>
        /// The order matters: InitializeComponent creates the tree list and the designer wiring,
        /// CurrentFocus must exist before any focus update copies into it, and the repository items
        /// are built before any cell asks for an editor.
        /// </summary>
        public UserControl_RackInfo()
        {
            InitializeComponent();

            this.CurrentFocus = new BuildingBlock();

            this.treeListGroupInfoList.ForceInitialize();
            // The indicator width is given in logical units and scaled for the current DPI, so 40
            // becomes 80 device pixels at 200 percent scaling.
            this.treeListGroupInfoList.IndicatorWidth = DPI.LogicalToDeviceUnits(40);

            _textEdit = new RepositoryItemTextEdit()
            {
                AllowFocused = false,
                ReadOnly = true,
                UseReadOnlyAppearance = false,
            };

            _checkEdit = new RepositoryItemCheckEdit();
            // Enable is toggled on MouseDown in CheckEdit_MouseDown rather than through the normal
            // editor commit, so one click flips the value and commits it at once.
            _checkEdit.MouseDown += this.CheckEdit_MouseDown;

            _textEditForEnable = new RepositoryItemTextEdit()
            {
                AllowFocused = false,
                ReadOnly = true,
                UseReadOnlyAppearance = true
            };
            // Blanks every value shown through this editor, whatever the underlying Enable value
            // is.
            _textEditForEnable.CustomDisplayText += (testSender, textEventArgs) =>
            {
                textEventArgs.DisplayText = string.Empty;
            };

            _buttonEditInput = new RepositoryItemButtonEdit()
            {
                TextEditStyle = TextEditStyles.DisableTextEditor,
            };
            // A click on the input range button opens Form_DeviceRangeSetting for the focused
            // row's input range.
            _buttonEditInput.Click += InputDeviceRange_ButtonEdit_Click;

            _buttonEditOutput = new RepositoryItemButtonEdit()
            {
                TextEditStyle = TextEditStyles.DisableTextEditor,
            };
            // A click on the output range button opens the same dialog for the output range.
            _buttonEditOutput.Click += OutputDeviceRange_ButtonEdit_Click;

            // Wired here rather than in the designer. The handler restores the column remembered
            // in UpdateFocus after the data source changes.
            this.treeListGroupInfoList.FocusedColumnChanged += this.TreeListGroupInfoList_FocusedColumnChanged;
        }

        /// <summary>
        /// Raised from SetFocusedNode with the focused row's BuildingBlock after every key-up and
        /// mouse click on the tree.
        /// </summary>
        public event Action<BuildingBlock> Notify_UpdateFocus;

        public event Action Notify_Delete;

        public event Action Notify_Cut;

        public event Action Notify_Copy;

        /// <summary>
        /// Called with true to paste (Ctrl+V or the Paste menu item) and with false to ask whether
        /// pasting is possible. ShowMenuAdd and ShowMenuEdit show Paste only when the false call
        /// returns true, and no subscriber counts as false.
        /// </summary>
        public event Func<bool, bool> Notify_Paste;

        public event Action<BuildingBlock> Notify_MouseDoubleClick;

        public event Action<BuildingBlock> Notify_BarButtonItemAdd_ItemClick;

        /// <summary>
        /// The bool is always true when raised from the "same type" replace item.
        /// </summary>
        public event Action<BuildingBlock, bool> Notify_BarButtonSameType_ItemClick;

        /// <summary>
        /// The bool is always false when raised from the "all types" replace item.
        /// </summary>
        public event Action<BuildingBlock, bool> Notify_BarButtonAllType_ItemClick;

        public event Action Notify_BarButtonItemRun_ItemClick;

        public event Action Notify_BarButtonItemStop_ItemClick;

        public event Action<BuildingBlock> Notify_BarButtonItemModuleState_ItemClick;

        public event Action<BuildingBlock> Notify_BarButtonItemDiagnosis_ItemClick;

        public string Caption => UserInterface.RackInformation;

        /// <summary>
        /// This instance is never replaced. UpdateFocus copies values into it with CopyFrom, so
        /// anyone holding the reference sees the latest focus.
        /// </summary>
        public BuildingBlock CurrentFocus { get; }

        /// <summary>
        /// Must be called before Initialize, UpdateFocus or any event that reaches the node
        /// operator, since those read _nodeInfoShell without a null check.
        /// </summary>
        public void AttachNodeInfoShell(NodeInfoShell nodeInfoShell)
        {
            _nodeInfoShell = nodeInfoShell;
        }

        /// <summary>
        /// Loads the rack for the given focus, turns on cell editing and focused-cell appearance,
        /// expands every node, centres the headers and the first column, and decides whether the
        /// Enable column is visible. When the main module's hardware configuration implements
        /// IModuleEnable, the column follows its power-on I/O allocation mode and is updated again
        /// on each change of that mode. Otherwise the column is hidden.
        /// </summary>
        public void Initialize(BuildingBlock focus)
        {
            this.UpdateFocus(focus);

            this.treeListGroupInfoList.OptionsBehavior.Editable = true;
            this.treeListGroupInfoList.OptionsSelection.EnableAppearanceFocusedCell = true;

            this.treeListGroupInfoList.ExpandAll();

            this.treeListGroupInfoList.Columns.ForEach(x =>
            {
                x.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            });

            // Also run from the Resize handler, so column widths are recomputed whenever the
            // control changes size.
            this.treeListGroupInfoList.ColumnBestFitAndFixedWidth(0);

            this.treeListGroupInfoList.Columns[0].AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;

            var mainBaseModule = _nodeInfoShell.GetNodeOperator().GetMainModuleBase();
            if (mainBaseModule != null)
            {
                var ioEnableValue = mainBaseModule.FieldBus.HardwareConfiguration as IModuleEnable;
                if (ioEnableValue != null)
                {
                    // Subscribes with this control as the key, so later changes of the power-on
                    // mode show or hide the Enable column without a reload.
                    ioEnableValue.IoAllocationSettingWhenPowerOnChanged.Subscribe(this, this.UpdateVisibleEnableColumn);
                    this.UpdateVisibleEnableColumn(ioEnableValue.GetIoAllocationSettingWhenPowerOnMode());
                    // Returns so the hide call below runs only when there is no main module or its
                    // configuration does not implement IModuleEnable.
                    return;
                }
            }

            this.SetEnableColumnVisibility(false);
        }

        /// <summary>
        /// Rebuilds the tree for a new focus. A null focus returns before BeginUpdate, so no update
        /// is left open. Every later path runs the finally block, which ends the update and copies
        /// NodeId even when the inner check returns. For example, a focus with a NodeId but default
        /// RackId, default ModuleId and null SlotIndex keeps the old rows, updates only
        /// CurrentFocus.NodeId and expands everything.
        /// </summary>
        public void UpdateFocus(BuildingBlock focus)
        {
            if (focus == null)
            {
                return;
            }

            try
            {
                this.treeListGroupInfoList.BeginUpdate();
                // There is nothing to locate when the node id is unset or when rack, module and
                // slot are all unset. The finally block still runs after this return.
                if (focus == null || focus.NodeId == default || (focus.RackId == default && focus.ModuleId == default && focus.SlotIndex == null))
                {
                    return;
                }

                var nodeOperator = _nodeInfoShell.GetNodeOperator();
                // A focus that names a module or slot but no rack is resolved to the rack at index
                // 0. This writes into the caller's BuildingBlock, not into a copy.
                if (focus.RackId == default)
                {
                    focus.RackId = nodeOperator.GetRackIdByRackIndex(0);
                }

                this.CurrentFocus.CopyFrom(focus);
                // The old controller is disposed first so that its rack notifications and the
                // PropertyChanged handlers of its rows are released before the rows are dropped
                // from the tree.
                _viewController?.Dispose();
                _viewController = ViewController.CreateViewController(_nodeInfoShell, focus);
                // Saved before the rebind, because replacing DataSource resets the focused column.
                // FocusedColumnChanged puts it back.
                _focusedColumnBeforeDataSourceChange = this.treeListGroupInfoList.FocusedColumn;
                this.treeListGroupInfoList.DataSource = _viewController.GetViewModelList();
                // Assigned only after the controller is built, so the ExpandTreeList call inside
                // its constructor does nothing. The finally block expands the tree instead, and
                // later notifications that add child rows call this delegate.
                _viewController.ExpandTreeList = () =>
                {
                    this.treeListGroupInfoList.SafeInvoke(() => this.treeListGroupInfoList.ExpandAll());
                };

                // The single tab page shows the name of the rack now loaded.
                this.xtraTabPage1.Text = nodeOperator.GetRackName(this.CurrentFocus.RackId);
            }
            finally
            {
                // Runs on every path after the null check, including the early return for an
                // incomplete focus, so CurrentFocus always carries the latest node id.
                this.CurrentFocus.NodeId = focus.NodeId;
                // Only a focus that names a module or a slot picks a row. A rack-only focus just
                // expands the tree and leaves the row focus to the tree list.
                if (focus.ModuleId != default || focus.SlotIndex != null)
                {
                    this.CurrentFocus.CopyFrom(focus);
                    this.treeListGroupInfoList.ExpandAll();
                    // ExpandAll runs first so that a child row, such as a function card under its
                    // module, is already expanded when SetFocusRow finds it and calls
                    // MakeNodeVisible.
                    this.SetFocusRow();
                }
                else
                {
                    this.treeListGroupInfoList.ExpandAll();
                }

                // Matches the BeginUpdate in the try block, so the tree repaints once after the
                // data source, focus and expansion have all changed.
                this.treeListGroupInfoList.EndUpdate();
            }
        }

        /// <summary>
        /// Only the DefaultAndNoModuleEnabled and Setting modes show the Enable column. Any other
        /// mode hides it.
        /// </summary>
        private void UpdateVisibleEnableColumn(IoAllocationSettingWhenPowerOnMode ioAllocationSettingWhenPowerOnMode)
        {
            switch (ioAllocationSettingWhenPowerOnMode)
            {
                case IoAllocationSettingWhenPowerOnMode.DefaultAndNoModuleEnabled:
                case IoAllocationSettingWhenPowerOnMode.Setting:
                    this.SetEnableColumnVisibility(true);
                    break;
                default:
                    this.SetEnableColumnVisibility(false);
                    break;
            }
        }

        /// <summary>
        /// Changes the column only while the focused node's record is a VM_RackInfo, so with no
        /// focused row, or a record of another type, the visibility stays as it was. The column is
        /// looked up by field name, and nothing happens if the tree has no Enable column.
        /// </summary>
        private void SetEnableColumnVisibility(bool visible)
        {
            var data = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode);
            if (!(data is VM_RackInfo))
            {
                return;
            }

            var column = this.treeListGroupInfoList.Columns.FirstOrDefault(x => x.FieldName == nameof(VM_RackInfo.Enable));
            if (column == null)
            {
                return;
            }

            column.Visible = visible;
        }

        /// <summary>
        /// Chooses the editor for each cell as the tree asks for it. Range cells get a button
        /// editor only when the row allows that range to be set, and otherwise fall through to the
        /// read-only text editor. Enable cells get the check editor or the blank editor. Nodes
        /// whose record is not a VM_RackInfo keep the tree's default editor.
        /// </summary>
        private void TreeListGroupInfoList_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            var vm = this.treeListGroupInfoList.GetDataRecordByNode(e.Node) as VM_RackInfo;
            if (vm == null)
            {
                return;
            }

            switch (e.Column.FieldName)
            {
                case nameof(vm.InputDeviceRange):
                    if (vm.CanSetInputDeviceRangeValue)
                    {
                        e.RepositoryItem = _buttonEditInput;
                        return;
                    }
                    break;
                case nameof(vm.OutputDeviceRange):
                    if (vm.CanSetOutputDeviceRangeValue)
                    {
                        e.RepositoryItem = _buttonEditOutput;
                        return;
                    }
                    break;
                case nameof(vm.Enable):
                    // CanEnable is recomputed on each request, so a change of power-on mode or of
                    // the module's Enabled value shows up the next time the cell asks for its
                    // editor. ShowingEditor then reads the refreshed value.
                    vm.UpdateCanEnable();
                    if (vm.CanEnable)
                    {
                        var nodeOperator = _nodeInfoShell.GetNodeOperator();
                        // In online mode the check box still shows the value but cannot be
                        // changed. Because the editor is shared, this flag is set again for every
                        // Enable cell.
                        if (nodeOperator.IsOnlineMode())
                        {
                            _checkEdit.ReadOnly = true;
                        }
                        else
                        {
                            _checkEdit.ReadOnly = false;
                        }

                        e.RepositoryItem = _checkEdit;
                        return;
                    }

                    // Returns here so the Enable cell never falls through to the default text
                    // editor.
                    e.RepositoryItem = _textEditForEnable;
                    return;
            }

            e.RepositoryItem = _textEdit;
        }

        /// <summary>
        /// Toggles the focused row's Enable in one click and commits it at once, but only in
        /// EvenRead. The focused node is used, not the node under the mouse. Since Enable is a
        /// nullable bool, negating null gives null, so a row without an enable value stays
        /// unchanged.
        /// </summary>
        private void CheckEdit_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.UiState != UiState.EvenRead)
            {
                return;
            }

            var vm = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode) as VM_RackInfo;
            if (vm == null)
            {
                return;
            }

            vm.Enable = !vm.Enable;
            // Commits the current edit so the tree does not hold an editor value that differs from
            // the model value just written.
            this.treeListGroupInfoList.EndCurrentEdit();
        }

        /// <summary>
        /// Moves the tree focus to the row that matches CurrentFocus. On a virtual rack the match
        /// is by ModuleBase reference, or, when a function-card port id is set, by the
        /// FunctionCardSlot with that physical port in the module's card box. On an entity rack the
        /// match is by slot index. The row found is then scrolled into view.
        /// </summary>
        private void SetFocusRow()
        {
            if (_viewController == null)
            {
                return;
            }

            var nodeOperator = _nodeInfoShell.GetNodeOperator();
            // Both controller kinds expose a BindingList (of VM_RackInfo or of VM_SlotRackInfo),
            // and covariance lets either be read as IEnumerable<VM_RackInfo>.
            var viewModelList = _viewController.GetViewModelList() as IEnumerable<VM_RackInfo>;
            if (_viewController.RackType == RackType.VirtualRack)
            {
                // Fetched once and compared by reference with each module row's ModuleBase.
                var focusedModuleBase = nodeOperator.GetModuleBase(this.CurrentFocus.RackId, this.CurrentFocus.ModuleId);

                // 一般的模組
                if (this.CurrentFocus.FunctionCardPhysicalPortId == null)
                {
                    var focusNode = viewModelList.OfType<VM_ModuleRackInfo>().FirstOrDefault(x => x.ModuleBase == focusedModuleBase);
                    this.treeListGroupInfoList.FocusedNode = this.treeListGroupInfoList.FindNode(x => this.treeListGroupInfoList.GetDataRecordByNode(x) as VM_ModuleRackInfo == focusNode);
                }
                // 功能卡模組
                else
                {
                    // Finds the slot object for the focused port so the function-card row can be
                    // matched by reference to the same FunctionCardSlot.
                    var functionCardSlot = nodeOperator.GetFunctionCardBox(this.CurrentFocus.RackId, this.CurrentFocus.ModuleId).FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == this.CurrentFocus.FunctionCardPhysicalPortId);
                    var focusNode = viewModelList.OfType<VM_FunctionCardRackInfo>().FirstOrDefault(x => x.FunctionCardSlot == functionCardSlot);
                    this.treeListGroupInfoList.FocusedNode = this.treeListGroupInfoList.FindNode(x => this.treeListGroupInfoList.GetDataRecordByNode(x) as VM_FunctionCardRackInfo == focusNode);
                }
            }
            else if (_viewController.RackType == RackType.EntityRack)
            {
                // Entity-rack rows are matched only by SlotIndex, which each row's BuildingBlock
                // carries from InitViewModel or AddedModuleNotify.
                var focusNode = viewModelList.OfType<VM_SlotRackInfo>().FirstOrDefault(x => x.Focus.SlotIndex == this.CurrentFocus.SlotIndex);
                this.treeListGroupInfoList.FocusedNode = this.treeListGroupInfoList.FindNode(x => this.treeListGroupInfoList.GetDataRecordByNode(x) as VM_SlotRackInfo == focusNode);
            }

            // Scrolls the tree so the newly focused node is on screen after the full expansion in
            // UpdateFocus.
            this.treeListGroupInfoList.MakeNodeVisible(this.treeListGroupInfoList.FocusedNode);
        }

        /// <summary>
        /// Context-menu Collapse All, wired in the designer to barButtonItemCollapseAll.
        /// </summary>
        private void BarButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.treeListGroupInfoList.CollapseAll();
        }

        /// <summary>
        /// Context-menu Expand All, wired in the designer to barButtonItemExpandAll.
        /// </summary>
        private void BarButtonItem2_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.treeListGroupInfoList.ExpandAll();
        }

        /// <summary>
        /// Key-up fires after arrow keys or paging have moved the focus, so the host learns about
        /// the new row.
        /// </summary>
        private void TreeListGroupInfoList_KeyUp(object sender, KeyEventArgs e)
        {
            this.SetFocusedNode();
        }

        /// <summary>
        /// Reports the focused row to the host through Notify_UpdateFocus. The handler may change
        /// the tree, so the index of the first visible node is saved beforehand and written back
        /// afterwards, which keeps the scroll position. Both steps sit inside a Begin/EndUpdate
        /// pair, so only one repaint happens.
        /// </summary>
        private void SetFocusedNode()
        {
            if (this.treeListGroupInfoList.FocusedNode == null)
            {
                return;
            }

            this.treeListGroupInfoList.BeginUpdate();
            var topVisibleNodeIndex = this.treeListGroupInfoList.TopVisibleNodeIndex;
            var vm = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode) as VM_RackInfo;
            // Sends the row's own BuildingBlock, not CurrentFocus.
            this.Notify_UpdateFocus?.Invoke(vm.Focus);
            this.treeListGroupInfoList.TopVisibleNodeIndex = topVisibleNodeIndex;
            this.treeListGroupInfoList.EndUpdate();
        }

        /// <summary>
        /// Paints every cell of the focused node in the skin's selection colour.
        /// </summary>
        private void TreeListGroupInfoList_NodeCellStyle(object sender, DevExpress.XtraTreeList.GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Focused)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
            }
        }

        /// <summary>
        /// Decides whether an in-place editor may open. Only the input range, output range and
        /// Enable columns can ever open one. The range columns are closed in Edit state and when
        /// the row does not allow setting that range. Enable follows CanEnable as last refreshed by
        /// CustomNodeCellEdit. Every other column is always cancelled, so number and name cells
        /// stay read-only.
        /// </summary>
        private void TreeListGroupInfoList_ShowingEditor(object sender, CancelEventArgs e)
        {
            var tree = sender as DevExpress.XtraTreeList.TreeList;
            if (tree == null)
            {
                e.Cancel = true;
                return;
            }

            var vm = this.treeListGroupInfoList.GetDataRecordByNode(tree.FocusedNode) as VM_RackInfo;
            if (vm == null)
            {
                e.Cancel = true;
                return;
            }

            switch (tree.FocusedColumn.FieldName)
            {
                case nameof(VM_RackInfo.InputDeviceRange):
                    if (this.UiState == UiState.Edit)
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (vm.CanSetInputDeviceRangeValue)
                    {
                        e.Cancel = false;
                        return;
                    }

                    e.Cancel = true;
                    return;
                case nameof(VM_RackInfo.OutputDeviceRange):
                    if (this.UiState == UiState.Edit)
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (vm.CanSetOutputDeviceRangeValue)
                    {
                        e.Cancel = false;
                        return;
                    }

                    e.Cancel = true;
                    return;
                // No UiState check here, so the Enable check box can open in any state. The toggle
                // itself in CheckEdit_MouseDown still requires EvenRead.
                case nameof(VM_RackInfo.Enable):
                    if (vm.CanEnable)
                    {
                        e.Cancel = false;
                        return;
                    }

                    e.Cancel = true;
                    return;
                default:
                    e.Cancel = true;
                    return;
            }
        }

        /// <summary>
        /// Maps Delete, Ctrl+X, Ctrl+C and Ctrl+V to the host events, but only while some node is
        /// focused. The first matching key wins.
        /// </summary>
        private void TreeListGroupInfoList_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.treeListGroupInfoList.FocusedNode == null)
            {
                return;
            }

            if (e.KeyCode == Keys.Delete)
            {
                this.Notify_Delete?.Invoke();
                return;
            }

            if (e.Control && e.KeyCode == Keys.X)
            {
                this.Notify_Cut?.Invoke();
                return;
            }

            if (e.Control && e.KeyCode == Keys.C)
            {
                this.Notify_Copy?.Invoke();
                return;
            }

            // Passes true, meaning perform the paste, not just test whether pasting is possible.
            if (e.Control && e.KeyCode == Keys.V)
            {
                this.Notify_Paste?.Invoke(true);
            }
        }

        /// <summary>
        /// A left double-click on a VM_RackInfo row raises Notify_MouseDoubleClick with
        /// CurrentFocus, the control's stored focus, rather than with the row's own BuildingBlock.
        /// </summary>
        private void TreeListGroupInfoList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (!(this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode) is VM_RackInfo))
                {
                    return;
                }

                this.Notify_MouseDoubleClick?.Invoke(this.CurrentFocus);
            }
        }

        private void BarButtonItemCut_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_Cut?.Invoke();
        }

        private void BarButtonItemCopy_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_Copy?.Invoke();
        }

        private void BarButtonItemPaste_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_Paste?.Invoke(true);
        }

        private void BarButtonItemDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_Delete?.Invoke();
        }

        /// <summary>
        /// Sends the focused row's BuildingBlock so the host knows which empty slot or
        /// function-card port should receive the new module.
        /// </summary>
        private void BarButtonItemAdd_ItemClick(object sender, ItemClickEventArgs e)
        {
            var vm = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode) as VM_RackInfo;
            if (vm == null)
            {
                return;
            }

            this.Notify_BarButtonItemAdd_ItemClick?.Invoke(vm.Focus);
        }

        private void BarButtonSameType_ItemClick(object sender, ItemClickEventArgs e)
        {
            var vm = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode) as VM_RackInfo;
            if (vm == null)
            {
                return;
            }

            // true marks the same-type variant of the replace command.
            var isSet = true;
            this.Notify_BarButtonSameType_ItemClick?.Invoke(vm.Focus, isSet);
        }

        private void BarButtonAllType_ItemClick(object sender, ItemClickEventArgs e)
        {
            var vm = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode) as VM_RackInfo;
            if (vm == null)
            {
                return;
            }

            // false marks the all-types variant, so the host can tell the two replace items apart
            // with one handler signature.
            var isSet = false;
            this.Notify_BarButtonAllType_ItemClick?.Invoke(vm.Focus, isSet);
        }

        private void BarButtonItemRun_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_BarButtonItemRun_ItemClick?.Invoke();
        }

        private void BarButtonItemStop_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_BarButtonItemStop_ItemClick?.Invoke();
        }

        /// <summary>
        /// Sends the focused row's BuildingBlock to the host for the module-state view.
        /// </summary>
        private void BarButtonItemModuleState_ItemClick(object sender, ItemClickEventArgs e)
        {
            var vm = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode) as VM_RackInfo;
            if (vm == null)
            {
                return;
            }

            this.Notify_BarButtonItemModuleState_ItemClick?.Invoke(vm.Focus);
        }

        /// <summary>
        /// Sends the focused row's BuildingBlock to the host for the diagnosis view.
        /// </summary>
        private void BarButtonItemDiagnosis_ItemClick(object sender, ItemClickEventArgs e)
        {
            var vm = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode) as VM_RackInfo;
            if (vm == null)
            {
                return;
            }

            this.Notify_BarButtonItemDiagnosis_ItemClick?.Invoke(vm.Focus);
        }

        /// <summary>
        /// Vetoes every collapse. Together with ShowButtons being off, rows stay expanded once
        /// expanded.
        /// </summary>
        private void TreeListGroupInfoList_BeforeCollapse(object sender, DevExpress.XtraTreeList.BeforeCollapseEventArgs e)
        {
            e.CanCollapse = false;
        }

        /// <summary>
        /// Keeps column widths matched to the control's width.
        /// </summary>
        private void TreeListGroupInfoList_Resize(object sender, EventArgs e)
        {
            this.treeListGroupInfoList.ColumnBestFitAndFixedWidth(0);
        }

        /// <summary>
        /// After a rebind the tree reports a focus change with no old column. The column saved in
        /// UpdateFocus is restored only if it still belongs to the tree, and it is then cleared so
        /// the restore happens once.
        /// </summary>
        private void TreeListGroupInfoList_FocusedColumnChanged(object sender, DevExpress.XtraTreeList.FocusedColumnChangedEventArgs e)
        {
            if (e.OldColumn == null && _focusedColumnBeforeDataSourceChange != null && this.treeListGroupInfoList.Columns.Contains(_focusedColumnBeforeDataSourceChange))
            {
                this.treeListGroupInfoList.FocusedColumn = _focusedColumnBeforeDataSourceChange;
                _focusedColumnBeforeDataSourceChange = null;
            }
        }

        /// <summary>
        /// Designer components and the base control are released first. Then the current view
        /// controller is disposed, which disposes its rows and unsubscribes it from the rack
        /// notifications.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);

            _viewController?.Dispose();
        }

        #region Component Designer generated code

        /// <summary>
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_RackInfo));
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonItemExpandAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCollapseAll = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItemReplace = new DevExpress.XtraBars.BarSubItem();
            this.barButtonSameType = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonAllType = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemAdd = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCut = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCopy = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemPaste = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDelete = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRun = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemStop = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemModuleState = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDiagnosis = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCommunicationSoftware = new DevExpress.XtraBars.BarSubItem();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.treeListGroupInfoList = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListGroupInfoList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExpandAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCollapseAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemReplace, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAdd, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCut),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRun),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemModuleState),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDiagnosis),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCommunicationSoftware)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.Name = "popupMenu";
            // 
            // barButtonItemExpandAll
            // 
            resources.ApplyResources(this.barButtonItemExpandAll, "barButtonItemExpandAll");
            this.barButtonItemExpandAll.Id = 2;
            this.barButtonItemExpandAll.Name = "barButtonItemExpandAll";
            this.barButtonItemExpandAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem2_ItemClick);
            // 
            // barButtonItemCollapseAll
            // 
            resources.ApplyResources(this.barButtonItemCollapseAll, "barButtonItemCollapseAll");
            this.barButtonItemCollapseAll.Id = 1;
            this.barButtonItemCollapseAll.Name = "barButtonItemCollapseAll";
            this.barButtonItemCollapseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem1_ItemClick);
            // 
            // barSubItemReplace
            // 
            resources.ApplyResources(this.barSubItemReplace, "barSubItemReplace");
            this.barSubItemReplace.Id = 20;
            this.barSubItemReplace.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonSameType),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonAllType)});
            this.barSubItemReplace.Name = "barSubItemReplace";
            // 
            // barButtonSameType
            // 
            resources.ApplyResources(this.barButtonSameType, "barButtonSameType");
            this.barButtonSameType.Id = 21;
            this.barButtonSameType.Name = "barButtonSameType";
            this.barButtonSameType.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonSameType_ItemClick);
            // 
            // barButtonAllType
            // 
            resources.ApplyResources(this.barButtonAllType, "barButtonAllType");
            this.barButtonAllType.Id = 22;
            this.barButtonAllType.Name = "barButtonAllType";
            this.barButtonAllType.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonAllType_ItemClick);
            // 
            // barButtonItemAdd
            // 
            resources.ApplyResources(this.barButtonItemAdd, "barButtonItemAdd");
            this.barButtonItemAdd.Id = 23;
            this.barButtonItemAdd.Name = "barButtonItemAdd";
            this.barButtonItemAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemAdd_ItemClick);
            // 
            // barButtonItemCut
            // 
            resources.ApplyResources(this.barButtonItemCut, "barButtonItemCut");
            this.barButtonItemCut.Id = 3;
            this.barButtonItemCut.Name = "barButtonItemCut";
            this.barButtonItemCut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCut_ItemClick);
            // 
            // barButtonItemCopy
            // 
            resources.ApplyResources(this.barButtonItemCopy, "barButtonItemCopy");
            this.barButtonItemCopy.Id = 4;
            this.barButtonItemCopy.Name = "barButtonItemCopy";
            this.barButtonItemCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCopy_ItemClick);
            // 
            // barButtonItemPaste
            // 
            resources.ApplyResources(this.barButtonItemPaste, "barButtonItemPaste");
            this.barButtonItemPaste.Id = 5;
            this.barButtonItemPaste.Name = "barButtonItemPaste";
            this.barButtonItemPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemPaste_ItemClick);
            // 
            // barButtonItemDelete
            // 
            resources.ApplyResources(this.barButtonItemDelete, "barButtonItemDelete");
            this.barButtonItemDelete.Id = 6;
            this.barButtonItemDelete.Name = "barButtonItemDelete";
            this.barButtonItemDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDelete_ItemClick);
            // 
            // barButtonItemRun
            // 
            resources.ApplyResources(this.barButtonItemRun, "barButtonItemRun");
            this.barButtonItemRun.Id = 7;
            this.barButtonItemRun.ImageOptions.Image = global::Obledex.Diagram.Base.DeviceView.Properties.Resources.checkbox_16x16;
            this.barButtonItemRun.Name = "barButtonItemRun";
            this.barButtonItemRun.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemRun_ItemClick);
            // 
            // barButtonItemStop
            // 
            resources.ApplyResources(this.barButtonItemStop, "barButtonItemStop");
            this.barButtonItemStop.Id = 8;
            this.barButtonItemStop.ImageOptions.Image = global::Obledex.Diagram.Base.DeviceView.Properties.Resources.close_16x16;
            this.barButtonItemStop.Name = "barButtonItemStop";
            this.barButtonItemStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStop_ItemClick);
            // 
            // barButtonItemModuleState
            // 
            resources.ApplyResources(this.barButtonItemModuleState, "barButtonItemModuleState");
            this.barButtonItemModuleState.Id = 9;
            this.barButtonItemModuleState.ImageOptions.Image = global::Obledex.Diagram.Base.DeviceView.Properties.Resources.report_16x16;
            this.barButtonItemModuleState.Name = "barButtonItemModuleState";
            this.barButtonItemModuleState.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemModuleState_ItemClick);
            // 
            // barButtonItemDiagnosis
            // 
            resources.ApplyResources(this.barButtonItemDiagnosis, "barButtonItemDiagnosis");
            this.barButtonItemDiagnosis.Id = 10;
            this.barButtonItemDiagnosis.ImageOptions.Image = global::Obledex.Diagram.Base.DeviceView.Properties.Resources.parameters_16x16;
            this.barButtonItemDiagnosis.Name = "barButtonItemDiagnosis";
            this.barButtonItemDiagnosis.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDiagnosis_ItemClick);
            // 
            // barButtonItemCommunicationSoftware
            // 
            resources.ApplyResources(this.barButtonItemCommunicationSoftware, "barButtonItemCommunicationSoftware");
            this.barButtonItemCommunicationSoftware.Id = 11;
            this.barButtonItemCommunicationSoftware.Name = "barButtonItemCommunicationSoftware";
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemCollapseAll,
            this.barButtonItemExpandAll,
            this.barButtonItemCut,
            this.barButtonItemCopy,
            this.barButtonItemPaste,
            this.barButtonItemDelete,
            this.barButtonItemRun,
            this.barButtonItemStop,
            this.barButtonItemModuleState,
            this.barButtonItemDiagnosis,
            this.barButtonItemCommunicationSoftware,
            this.barSubItemReplace,
            this.barButtonSameType,
            this.barButtonAllType,
            this.barButtonItemAdd});
            this.barManager.MaxItemId = 24;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager;
            // 
            // treeListGroupInfoList
            // 
            this.treeListGroupInfoList.ActiveFilterEnabled = false;
            this.treeListGroupInfoList.AlwaysExpanded = false;
            this.treeListGroupInfoList.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.treeListGroupInfoList, "treeListGroupInfoList");
            this.treeListGroupInfoList.Name = "treeListGroupInfoList";
            this.treeListGroupInfoList.OptionsBehavior.SmartMouseHover = false;
            this.treeListGroupInfoList.OptionsCustomization.AllowColumnMoving = false;
            this.treeListGroupInfoList.OptionsCustomization.AllowFilter = false;
            this.treeListGroupInfoList.OptionsCustomization.AllowSort = false;
            this.treeListGroupInfoList.OptionsMenu.EnableColumnMenu = false;
            this.treeListGroupInfoList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListGroupInfoList.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListGroupInfoList.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListGroupInfoList.OptionsView.ShowButtons = false;
            this.treeListGroupInfoList.OptionsView.ShowIndicator = false;
            this.treeListGroupInfoList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeListGroupInfoList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeListGroupInfoList_CustomNodeCellEdit);
            this.treeListGroupInfoList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListGroupInfoList_NodeCellStyle);
            this.treeListGroupInfoList.BeforeCollapse += new DevExpress.XtraTreeList.BeforeCollapseEventHandler(this.TreeListGroupInfoList_BeforeCollapse);
            this.treeListGroupInfoList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListGroupInfoList_ShowingEditor);
            this.treeListGroupInfoList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeListGroupInfoList_KeyDown);
            this.treeListGroupInfoList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TreeListGroupInfoList_KeyUp);
            this.treeListGroupInfoList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeListGroupInfoList_MouseClick);
            this.treeListGroupInfoList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TreeListGroupInfoList_MouseDoubleClick);
            this.treeListGroupInfoList.Resize += new System.EventHandler(this.TreeListGroupInfoList_Resize);
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.xtraTabControl1.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.xtraTabControl1, "xtraTabControl1");
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1});
            // 
            // xtraTabPage1
            // 
            resources.ApplyResources(this.xtraTabPage1, "xtraTabPage1");
            this.xtraTabPage1.Controls.Add(this.treeListGroupInfoList);
            this.xtraTabPage1.Name = "xtraTabPage1";
            // 
            // UserControl_RackInfo
            // 
            this.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("UserControl_RackInfo.Appearance.Font")));
            this.Appearance.Options.UseFont = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_RackInfo";
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListGroupInfoList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Changes the state only when it differs from the current one. The new state takes effect
        /// on the next click, key or editor request, because nothing is refreshed here.
        /// </summary>
        public void SetUiState(UiState uiState)
        {
            if (this.UiState == uiState)
            {
                return;
            }

            this.UiState = uiState;
        }

        /// <summary>
        /// Opens the input device range dialog for the focused row, only in EvenRead. It first
        /// reports the row to the host through SetFocusedNode, then reads the row's module and
        /// stops if that module's hardware configuration did not compile. The dialog is modal and
        /// owned by this control.
        /// </summary>
        private void InputDeviceRange_ButtonEdit_Click(object sender, EventArgs e)
        {
            if (this.UiState != UiState.EvenRead)
            {
                return;
            }

            var vm = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode) as VM_RackInfo;
            if (vm == null)
            {
                return;
            }

            this.SetFocusedNode();

            var nodeOperator = _nodeInfoShell.GetNodeOperator();
            var moduleBase = nodeOperator.GetModuleBase(vm.Focus.RackId, vm.Focus.ModuleId);
            if (!moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
            {
                return;
            }

            var nodeId = this.CurrentFocus.NodeId;
            // For DeviceType.AH500 hardware the dialog is given the module id, and for any other
            // device type it is given the focused rack id.
            var baseId = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.AH500 ? moduleBase.Id : this.CurrentFocus.RackId;
            var dataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
            var startValue = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue.ToString();
            // Start and size are passed as strings, and the size is the word fill size rather than
            // the raw Size. For example, a start of 100 is passed as "100".
            var size = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize.ToString();

            new Form_DeviceRangeSetting(
                _nodeInfoShell,
                nodeId,
                baseId,
                dataType,
                startValue,
                size,
                DeviceRangeInOut.Input).ShowDialog(this);
        }
        /// <summary>
        /// Output counterpart of the input range click. It reads the Output range and passes
        /// DeviceRangeInOut.Output. It does not call SetFocusedNode first.
        /// </summary>
        private void OutputDeviceRange_ButtonEdit_Click(object sender, EventArgs e)
        {
            if (this.UiState != UiState.EvenRead)
            {
                return;
            }

            var vm = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode) as VM_RackInfo;
            if (vm == null)
            {
                return;
            }

            var nodeOperator = _nodeInfoShell.GetNodeOperator();
            var baseModule = nodeOperator.GetModuleBase(vm.Focus.RackId, vm.Focus.ModuleId);
            if (!baseModule.FieldBus.HardwareConfiguration.Compile.Result)
            {
                return;
            }

            var nodeId = this.CurrentFocus.NodeId;
            var baseId = baseModule.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.AH500 ? baseModule.Id : this.CurrentFocus.RackId;
            var dataType = baseModule.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
            var startValue = baseModule.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue.ToString();
            var size = baseModule.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize.ToString();

            new Form_DeviceRangeSetting(
                _nodeInfoShell,
                nodeId,
                baseId,
                dataType,
                startValue,
                size,
                DeviceRangeInOut.Output).ShowDialog(this);
        }

        /// <summary>
        /// Every click reports the focused row to the host. Right-clicks then build the context
        /// menu from scratch: all top-level items are hidden, and only those that fit the rack
        /// kind, online state and row are made visible. Any early return leaves the popup unshown.
        /// </summary>
        private void TreeListGroupInfoList_MouseClick(object sender, MouseEventArgs e)
        {
            this.SetFocusedNode();
            // In Operate state the click is still reported to the host, but no context menu is
            // built.
            if (this.UiState == UiState.Operate)
            {
                return;
            }

            if (e.Button == MouseButtons.Right)
            {
                // Only top-level links are hidden by this loop. The replace sub-menu's own items
                // are set by ShowMenuAdd and ShowMenuEdit.
                foreach (BarItemLink item in this.popupMenu.ItemLinks)
                {
                    item.Item.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                var item1 = this.treeListGroupInfoList.GetDataRecordByNode(this.treeListGroupInfoList.FocusedNode);
                var vm = item1 as VM_RackInfo;
                if (vm == null)
                {
                    return;
                }

                // Virtual rack: a missing module or a group master gives no menu. Online,
                // function-card rows give no menu and modules get the online items. Offline, an
                // empty card slot gets Add, an occupied slot gets the edit menu for its card type,
                // and a module that is not the main module gets the edit menu.
                if (_viewController.RackType == RackType.VirtualRack)
                {
                    var nodeOperator = _nodeInfoShell.GetNodeOperatorAS();
                    var modulebase = nodeOperator.GetModuleBase(vm.Focus.RackId, vm.Focus.ModuleId);
                    if (modulebase == null || modulebase.IsGroupMaster)
                    {
                        return;
                    }

                    var isFunctionCard = vm is VM_FunctionCardRackInfo;
                    if (nodeOperator.IsOnlineMode())
                    {
                        // 如果是功能卡的無法進行Online動作
                        if (isFunctionCard)
                        {
                            return;
                        }

                        this.ShowAsMenuOnline(modulebase);
                    }
                    else
                    {
                        if (isFunctionCard)
                        {
                            // The slot is found by the physical port id that InitViewModel or the
                            // notify handlers stored in the row's BuildingBlock.
                            var functionCardSlot = nodeOperator.GetFunctionCardBox(vm.Focus.RackId, vm.Focus.ModuleId).FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == vm.Focus.FunctionCardPhysicalPortId);
                            if (functionCardSlot.Type == FunctionCardSlotType.None)
                            {
                                this.ShowMenuAdd();
                            }
                            else
                            {
                                this.ShowMenuEdit(functionCardSlot.Type);
                            }
                        }
                        else if (!modulebase.IsMainModule)
                        {
                            // Called with the default card type None, so a module row gets the
                            // full cut, copy and replace set unless IsTwoSlotFunctionCard says
                            // otherwise for that type.
                            this.ShowMenuEdit();
                        }
                    }
                }
                else if (_viewController.RackType == RackType.EntityRack)
                {
                    // Entity rack: modulebase is null for an empty slot, and ShowAhMenuOnline then
                    // shows nothing. Rows that are not slot rows return without a menu.
                    var nodeOperator = _nodeInfoShell.GetNodeOperatorAH();
                    var modulebase = nodeOperator.GetModuleBase(vm.Focus.RackId, vm.Focus.ModuleId);

                    var moduleVM = vm as VM_SlotRackInfo;
                    if (moduleVM == null)
                    {
                        return;
                    }

                    if (nodeOperator.IsOnlineMode())
                    {
                        // Redundancy is checked by the row's module id, and it hides Run and Stop
                        // inside ShowAhMenuOnline.
                        this.ShowAhMenuOnline(modulebase, nodeOperator.IsInRedundantRack(vm.Focus.ModuleId));
                    }
                    else
                    {
                        // Looked up by slot index rather than by module id, because an empty slot
                        // row has a default ModuleId.
                        var slotModuleBase = nodeOperator.GetSlotModuleBase(moduleVM.Focus.RackId, moduleVM.Focus.SlotIndex);
                        // 沒有模組，顯示新增
                        if (slotModuleBase == null)
                        {
                            this.ShowMenuAdd();
                        }
                        else
                        {
                            // Power and main-module slots give no offline menu at all.
                            if (slotModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Power)
                            {
                                return;
                            }

                            if (slotModuleBase.IsMainModule)
                            {
                                return;
                            }

                            this.ShowMenuEdit();
                        }
                    }
                }
                else
                {
                    // Only VirtualRack and EntityRack are assigned by the two controllers, so any
                    // other value stops here with an exception.
                    throw new NotImplementedException();
                }

                // Cursor.Position is in screen coordinates, which ShowPopup takes, so the menu
                // opens at the mouse.
                this.popupMenu.ShowPopup(Cursor.Position);
            }
        }

        /// <summary>
        /// Menu for an empty position: only Add is shown, plus Paste when the host answers true to
        /// Notify_Paste(false). Run, Stop, state and diagnosis stay hidden from the reset in the
        /// click handler.
        /// </summary>
        private void ShowMenuAdd()
        {
            this.barButtonAllType.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barButtonSameType.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barSubItemReplace.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barButtonItemCut.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barButtonItemCopy.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barButtonItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barButtonItemAdd.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            if (this.Notify_Paste?.Invoke(false) == true)
            {
                this.barButtonItemPaste.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            }
            else
            {
                this.barButtonItemPaste.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
        }

        /// <summary>
        /// Menu for an occupied position. Cut, Copy and the replace sub-menu with both items are
        /// hidden for two-slot function cards and shown otherwise. Delete is always shown, Add is
        /// always hidden, and Paste depends on the host's answer to Notify_Paste(false).
        /// </summary>
        private void ShowMenuEdit(FunctionCardSlotType functionCardSlotType = FunctionCardSlotType.None)
        {
            if (FunctionCardMap.IsTwoSlotFunctionCard(functionCardSlotType))
            {
                this.barButtonItemCut.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItemCopy.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barSubItemReplace.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonAllType.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonSameType.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
            else
            {
                this.barButtonItemCut.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                this.barButtonItemCopy.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                this.barSubItemReplace.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                this.barButtonAllType.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                this.barButtonSameType.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            }
            this.barButtonItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            this.barButtonItemAdd.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            if (this.Notify_Paste?.Invoke(false) == true)
            {
                this.barButtonItemPaste.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            }
            else
            {
                this.barButtonItemPaste.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
        }

        /// <summary>
        /// Online items for a virtual rack. The main module gets Run and Stop, with their Enabled
        /// flags left as they are, and nothing else. A network module or network scanner gets
        /// Module State and Diagnosis only while its state is Running or RunningError. Any other
        /// module gets no visible items.
        /// </summary>
        private void ShowAsMenuOnline(ModuleBase modulebase)
        {
            if (modulebase.IsMainModule)
            {
                this.barButtonItemRun.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                this.barButtonItemStop.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                return;
            }

            if (modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AsmNetworkModule ||
                modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AsmNetworkScanner)
            {
                if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Running ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningError)
                {
                    this.barButtonItemModuleState.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    this.barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
            }
        }

        /// <summary>
        /// Online items for an entity rack, in three parts: Run/Stop, Diagnosis and Module State. A
        /// null module shows nothing. The main module is handled entirely in the first part and
        /// returns from there. Other modules go through all three parts. A module in a redundant
        /// rack has Run and Stop hidden but can still get Diagnosis and Module State.
        /// </summary>
        private void ShowAhMenuOnline(ModuleBase modulebase, bool isRedundantModule = false)
        {
            if (modulebase == null)
            {
                return;
            }

            // CPU
            if (modulebase.IsMainModule)
            {
                // A main module in a redundant rack gets no online items at all.
                if (isRedundantModule)
                {
                    this.barButtonItemRun.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                    this.barButtonItemStop.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                    return;
                }

                this.barButtonItemRun.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                this.barButtonItemStop.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                // The stop-like and self-tuning-local states allow only Run, the running-like and
                // self-tuning-remote states allow only Stop, and any other state disables both
                // while keeping them visible.
                if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopLocal ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopTestingRemote ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopTestingLocal ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.SyncSelfTuningLocal ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopRemote)
                {
                    this.barButtonItemRun.Enabled = true;
                    this.barButtonItemStop.Enabled = false;
                }
                else if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningLocal ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningTestingRemote ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningTestingLocal ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.SyncSelfTuningRemote ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningRemote)
                {
                    this.barButtonItemRun.Enabled = false;
                    this.barButtonItemStop.Enabled = true;
                }
                else
                {
                    this.barButtonItemRun.Enabled = false;
                    this.barButtonItemStop.Enabled = false;
                }

                return;
            }
            else
            {
                if (isRedundantModule)
                {
                    this.barButtonItemRun.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                    this.barButtonItemStop.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
                else
                {
                    this.barButtonItemRun.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    this.barButtonItemStop.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    // For non-main modules only StopLocal enables Run and only RunningLocal
                    // enables Stop. StopRemote, StopTestingLocal and every other state leave both
                    // visible but disabled.
                    if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopRemote ||
                        modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopTestingLocal)
                    {
                        this.barButtonItemRun.Enabled = false;
                        this.barButtonItemStop.Enabled = false;
                    }
                    else if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopLocal)
                    {
                        this.barButtonItemRun.Enabled = true;
                        this.barButtonItemStop.Enabled = false;
                    }
                    else if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningLocal)
                    {
                        this.barButtonItemRun.Enabled = false;
                        this.barButtonItemStop.Enabled = true;
                    }
                    else
                    {
                        this.barButtonItemRun.Enabled = false;
                        this.barButtonItemStop.Enabled = false;
                    }
                }
            }

            // Diagnosis
            if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopLocal ||
                modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopTestingLocal ||
                modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopRemote ||
                modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningLocal ||
                modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningTestingLocal ||
                modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningRemote)
            {
                // Diagnosis is considered only in the six listed stop and running states. Any
                // other state hides it in the else branch below.
                var mc = modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;
                if (modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AsmNetworkScanner)
                {
                    // The module code is parsed as a hex UInt16 and bit 10 is tested. For example,
                    // "0400" gives 0x0400, shifting right by 10 gives 1, and Diagnosis is shown,
                    // while "03FF" gives 0 and Diagnosis is hidden.
                    if (((mc.ConvertHexStringToUInt16() >> 10) & 0x01) == 1)
                    {
                        this.barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    }
                    else
                    {
                        this.barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                    }
                }
                else if (mc.Equals(ModuleMachineCode.AS04MC.GetPrimaryKeyword()) ||
                    mc.Equals(ModuleMachineCode.AS02MTCL.GetPrimaryKeyword()))
                {
                    // These two module codes never get Diagnosis, even in the listed states.
                    this.barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
                else
                {
                    this.barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
            }
            else
            {
                this.barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }

            // ModuleState
            if (modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AsmNetworkModule ||
                modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AsmNetworkScanner ||
                modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.DigitalInput)
            {
                // Module State is shown for network modules, network scanners and digital inputs
                // only in the same six states used for Diagnosis. Every other module type has it
                // hidden.
                if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopLocal ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopTestingLocal ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.StopRemote ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningLocal ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningTestingLocal ||
                    modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RunningRemote)
                {
                    this.barButtonItemModuleState.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    return;
                }

                this.barButtonItemModuleState.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                return;
            }
            else
            {
                this.barButtonItemModuleState.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
        }

        /// <summary>
        /// Set by each controller's constructor and read by SetFocusRow and the right-click handler
        /// to choose how rows are matched and which menus apply.
        /// </summary>
        public enum RackType
        {
            VirtualRack,
            EntityRack,
        }

        /// <summary>
        /// Base for the objects that own the row list bound to the tree. It keeps the shell, the
        /// focus and the ModuleBase named by the focus. ExpandTreeList and SetFocusRow are
        /// callbacks filled in by the owner, and Dispose clears them so a disposed controller no
        /// longer holds the control.
        /// </summary>
        public abstract class ViewController : IDisposable
        {
            public ViewController(NodeInfoShell nodeInfoShell, BuildingBlock focus)
            {
                this.NodeInfoShell = nodeInfoShell;
                this.Focus = focus;

                var nodeOperator = nodeInfoShell.GetNodeOperator();
                // Resolved once at construction from the focus's rack and module ids.
                this.ModuleBase = nodeOperator.GetModuleBase(focus.RackId, focus.ModuleId);
            }

            public BuildingBlock Focus { get; }

            public ModuleBase ModuleBase { get; }

            /// <summary>
            /// Invoked after rows are added that need expanding. It is still null while the derived
            /// constructor runs InitViewModel.
            /// </summary>
            public Action ExpandTreeList { get; set; } = null;

            public Action<VM_RackInfo> SetFocusRow { get; set; } = null;

            public RackType RackType { get; protected set; }

            protected NodeInfoShell NodeInfoShell { get; }

            /// <summary>
            /// Picks the controller from the main module's device type: DeviceType.AS300 gives the
            /// virtual rack controller with a module-per-row list, DeviceType.AH500 gives the
            /// entity rack controller with a slot-per-row list, and any other type throws
            /// NotImplementedException. A main module must exist, since its configuration is read
            /// without a null check.
            /// </summary>
            public static ViewController CreateViewController(NodeInfoShell nodeInfoShell, BuildingBlock focus)
            {
                var mainModule = nodeInfoShell.GetNodeOperator().GetMainModuleBase();
                switch (mainModule.FieldBus.HardwareConfiguration.ProductInfo.DeviceType)
                {
                    case DeviceType.AS300:
                        return new VirtualRackViewController(nodeInfoShell, focus);

                    case DeviceType.AH500:
                        return new EntityRackViewController(nodeInfoShell, focus);
                    default:
                        throw new NotImplementedException();
                }
            }

            public abstract object GetViewModelList();

            public virtual void Dispose()
            {
                this.ExpandTreeList = null;
                this.SetFocusRow = null;
            }
        }

        /// <summary>
        /// Stores the typed BindingList and returns it as object. The owner assigns it straight to
        /// the tree's DataSource, and SetFocusRow reads it back as IEnumerable&lt;VM_RackInfo&gt;.
        /// </summary>
        private abstract class GenericViewController<T> : ViewController
            where T : VM_RackInfo
        {
            public GenericViewController(NodeInfoShell nodeInfoShell, BuildingBlock focus)
                : base(nodeInfoShell, focus)
            {
            }

            public BindingList<T> ViewModelList { get; protected set; } = null;

            public override object GetViewModelList() => this.ViewModelList;
        }

        /// <summary>
        /// Rows for a virtual rack. Each module gets a row followed by one child row per
        /// function-card slot, sorted by physical port, and a data-exchange child row for
        /// As01DeviceNet or As04Sil configurations. Children point to their module through
        /// ParentID, which matches the tree list's default ID and ParentID field names, so nesting
        /// does not depend on the order in the flat list. Append, insert and remove notifications
        /// for the focused rack keep the list current.
        /// </summary>
        private class VirtualRackViewController : GenericViewController<VM_RackInfo>
        {
            private readonly IVirtualRackNotify _virtualRackEventNotify;
            private readonly NodeOperatorAS _nodeOperator;

            public VirtualRackViewController(NodeInfoShell nodeInfoShell, BuildingBlock focus)
                : base(nodeInfoShell, focus)
            {
                this.RackType = RackType.VirtualRack;
                this.ViewModelList = new BindingList<VM_RackInfo>();
                _nodeOperator = nodeInfoShell.GetNodeOperatorAS();
                // The notify object is fetched for the rack in the focus, so only changes to that
                // rack reach this controller.
                _virtualRackEventNotify = _nodeOperator.GetVirtualRackNotify(this.Focus.RackId);
                _virtualRackEventNotify.AppendedModuleNotify.Subscribe(this, this.AppendedModuleNotify);
                _virtualRackEventNotify.InsertedModuleNotify.Subscribe(this, this.InsertedModuleNotify);
                _virtualRackEventNotify.RemoveModuleNotify.Subscribe(this, this.RemoveModuleNotify);

                this.InitViewModel();
            }

            /// <summary>
            /// Each row is disposed so it detaches from the device-range and image-mode events it
            /// subscribed to, and then the three rack subscriptions are released.
            /// </summary>
            public override void Dispose()
            {
                this.ViewModelList?.ForEach(x => x.Dispose());
                _virtualRackEventNotify.AppendedModuleNotify.Unsubscribe(this);
                _virtualRackEventNotify.InsertedModuleNotify.Unsubscribe(this);
                _virtualRackEventNotify.RemoveModuleNotify.Unsubscribe(this);
            }

            private void InitViewModel()
            {
                // List events are off during the refill, and a single ResetBindings afterwards
                // makes the tree rebuild once instead of once per added row.
                this.ViewModelList.RaiseListChangedEvents = false;
                this.ViewModelList.Clear();

                var modulelist = _nodeOperator.GetRackInfo(this.Focus.RackId).GetModuleBaseList();
                foreach (var modulebase in modulelist)
                {
                    var vmModule = new VM_ModuleRackInfo(this.NodeInfoShell, modulebase, _nodeOperator.GetBuildingBlockByModuleBase(modulebase));
                    this.ViewModelList.Add(vmModule);
                    // Sorting by physical port id gives each module's card rows a fixed order
                    // whatever order the card box stores them in.
                    var functionCardSlotList = _nodeOperator.GetFunctionCardBox(this.Focus.RackId, modulebase.Id).FunctionCardSlotList.OrderBy(x => x.PhysicalPortId);
                    foreach (var functionCardSlot in functionCardSlotList)
                    {
                        // A BuildingBlock is requested for each slot and given that slot's port
                        // id. SetFocusRow and the right-click handler use this id to find the same
                        // slot again.
                        var buildingBlock = _nodeOperator.GetBuildingBlockByModuleBase(modulebase);
                        buildingBlock.FunctionCardPhysicalPortId = functionCardSlot.PhysicalPortId;
                        var functionCardModule = new VM_FunctionCardRackInfo(this.NodeInfoShell, functionCardSlot, buildingBlock) { ParentID = vmModule.ID };
                        this.ViewModelList.Add(functionCardModule);
                    }

                    // Only these two configuration types get a data-exchange row. DeviceNet uses
                    // its DataExchange range and As04Sil uses its ProcessDataDeviceRange.
                    if (modulebase.FieldBus.HardwareConfiguration is As01DeviceNet as01DeviceNet)
                    {
                        var vmModuleDeviceRange = new VM_DataExchangeRackInfo(this.NodeInfoShell, as01DeviceNet.DataExchange, vmModule.Focus) { ParentID = vmModule.ID };
                        this.ViewModelList.Add(vmModuleDeviceRange);
                    }
                    else if (modulebase.FieldBus.HardwareConfiguration is As04Sil as04Sil)
                    {
                        var vmModuleDeviceRange = new VM_DataExchangeRackInfo(this.NodeInfoShell, as04Sil.ProcessDataDeviceRange, vmModule.Focus) { ParentID = vmModule.ID };
                        this.ViewModelList.Add(vmModuleDeviceRange);
                    }
                }

                this.ViewModelList.RaiseListChangedEvents = true;
                this.ViewModelList.ResetBindings();
                // During construction this delegate is still null. It takes effect only if
                // InitViewModel runs again after UpdateFocus has assigned it.
                this.ExpandTreeList?.Invoke();
            }

            /// <summary>
            /// Adds a row for a module appended at either end of the rack. Left inserts at index 0
            /// and Right adds at the end. Its child rows are always added at the end of the flat
            /// list, and ParentID places them under the new module. The tree is expanded only when
            /// a function-card row or a DeviceNet row was added. The As04Sil row does not set
            /// needExpand.
            /// </summary>
            private void AppendedModuleNotify(AppendedModuleEventArgs args)
            {
                var modulebase = _nodeOperator.GetModuleBase(args.RackId, args.ModuleId);
                // A fresh BuildingBlock is built from the notification's ids, unlike
                // InitViewModel, which asks the operator for one.
                var vmModule = new VM_ModuleRackInfo(this.NodeInfoShell, modulebase, new BuildingBlock { NodeId = this.Focus.NodeId, RackId = args.RackId, ModuleId = args.ModuleId });

                switch (args.Direction)
                {
                    case AppendDirection.Left:
                        this.ViewModelList.Insert(0, vmModule);
                        break;
                    case AppendDirection.Right:
                        this.ViewModelList.Add(vmModule);
                        break;
                }

                var needExpand = false;
                var functionCardSlotList = _nodeOperator.GetFunctionCardBox(args.RackId, args.ModuleId).FunctionCardSlotList.OrderBy(x => x.PhysicalPortId);
                foreach (var functionCardSlot in functionCardSlotList)
                {
                    var buildingBlock = _nodeOperator.GetBuildingBlockByModuleBase(modulebase);
                    buildingBlock.FunctionCardPhysicalPortId = functionCardSlot.PhysicalPortId;
                    var functionCardModule = new VM_FunctionCardRackInfo(this.NodeInfoShell, functionCardSlot, buildingBlock) { ParentID = vmModule.ID };
                    this.ViewModelList.Add(functionCardModule);
                    needExpand = true;
                }

                if (modulebase.FieldBus.HardwareConfiguration is As01DeviceNet as01DeviceNet)
                {
                    var vmModuleDeviceRange = new VM_DataExchangeRackInfo(this.NodeInfoShell, as01DeviceNet.DataExchange, vmModule.Focus) { ParentID = vmModule.ID };
                    this.ViewModelList.Add(vmModuleDeviceRange);
                    needExpand = true;
                }
                else if (modulebase.FieldBus.HardwareConfiguration is As04Sil as04Sil)
                {
                    var vmModuleDeviceRange = new VM_DataExchangeRackInfo(this.NodeInfoShell, as04Sil.ProcessDataDeviceRange, vmModule.Focus) { ParentID = vmModule.ID };
                    this.ViewModelList.Add(vmModuleDeviceRange);
                }

                // Asks the owner to focus the new module row. The owner in this document never
                // sets this delegate, so the call then does nothing.
                this.SetFocusRow?.Invoke(vmModule);

                if (needExpand)
                {
                    this.ExpandTreeList?.Invoke();
                }
            }

            /// <summary>
            /// Adds a row for a module inserted beside another one. The destination row's index is
            /// found, Left inserts at that index and Right inserts right after it. For example,
            /// with rows [A, A's card, B], inserting to the right of A puts the new row at index 1,
            /// between A and its card, and its own children still nest correctly through ParentID.
            /// </summary>
            private void InsertedModuleNotify(InsertedModuleEventArgs args)
            {
                var modulebase = _nodeOperator.GetModuleBase(args.RackId, args.SrcModuleId);
                var dstModulebase = _nodeOperator.GetModuleBase(args.RackId, args.DstModuleId);
                var vmModule = new VM_ModuleRackInfo(this.NodeInfoShell, modulebase, new BuildingBlock { NodeId = this.Focus.NodeId, RackId = args.RackId, ModuleId = args.SrcModuleId });
                // FirstOrDefault returns the first row with the destination module id, which is
                // the module row itself, because its children come after it in every fill path.
                var dstModuleIndex = this.ViewModelList.IndexOf(this.ViewModelList.FirstOrDefault(x => x.Focus.ModuleId == args.DstModuleId));
                switch (args.Direction)
                {
                    case AppendDirection.Left:
                        this.ViewModelList.Insert(dstModuleIndex, vmModule);
                        break;
                    case AppendDirection.Right:
                        this.ViewModelList.Insert(dstModuleIndex + 1, vmModule);
                        break;
                }

                var needExpand = false;
                var functionCardSlotList = _nodeOperator.GetFunctionCardBox(args.RackId, args.SrcModuleId).FunctionCardSlotList.OrderBy(x => x.PhysicalPortId);
                foreach (var functionCardSlot in functionCardSlotList)
                {
                    var buildingBlock = _nodeOperator.GetBuildingBlockByModuleBase(modulebase);
                    buildingBlock.FunctionCardPhysicalPortId = functionCardSlot.PhysicalPortId;
                    var functionCardModule = new VM_FunctionCardRackInfo(this.NodeInfoShell, functionCardSlot, buildingBlock) { ParentID = vmModule.ID };
                    this.ViewModelList.Add(functionCardModule);
                    needExpand = true;
                }

                if (modulebase.FieldBus.HardwareConfiguration is As01DeviceNet as01DeviceNet)
                {
                    var vmModuleDeviceRange = new VM_DataExchangeRackInfo(this.NodeInfoShell, as01DeviceNet.DataExchange, vmModule.Focus) { ParentID = vmModule.ID };
                    this.ViewModelList.Add(vmModuleDeviceRange);
                    needExpand = true;
                }
                else if (modulebase.FieldBus.HardwareConfiguration is As04Sil as04Sil)
                {
                    var vmModuleDeviceRange = new VM_DataExchangeRackInfo(this.NodeInfoShell, as04Sil.ProcessDataDeviceRange, vmModule.Focus) { ParentID = vmModule.ID };
                    this.ViewModelList.Add(vmModuleDeviceRange);
                }

                this.SetFocusRow?.Invoke(vmModule);

                if (needExpand)
                {
                    this.ExpandTreeList?.Invoke();
                }
            }

            /// <summary>
            /// Removes every row whose focus names the removed module: the module row and its card
            /// and data-exchange children, since they all carry that module's id.
            /// </summary>
            private void RemoveModuleNotify(RemoveModuleEventArgs args)
            {
                var viewmodels = this.ViewModelList.Where(x => x.Focus.ModuleId == args.ModuleId);
                if (!viewmodels.Any())
                {
                    return;
                }

                // ToList takes a snapshot first, because removing rows from the list while the
                // lazy Where query is still running over it would break the enumeration.
                foreach (var viewmodel in viewmodels.ToList())
                {
                    this.ViewModelList.Remove(viewmodel);
                }
            }
        }

        /// <summary>
        /// Rows for an entity rack: one row per physical slot, a fixed count taken from the
        /// operator. Removals replace a row with an empty placeholder instead of shrinking the
        /// list, so row index and slot index stay the same. When the rack has no notify object, the
        /// list is built once and never updated.
        /// </summary>
        private class EntityRackViewController : GenericViewController<VM_SlotRackInfo>
        {
            private readonly IEntityRackNotify _entityRackEventNotify;
            private readonly NodeOperatorAH _nodeOperator;

            public EntityRackViewController(NodeInfoShell nodeInfoShell, BuildingBlock focus)
                : base(nodeInfoShell, focus)
            {
                this.RackType = RackType.EntityRack;
                this.ViewModelList = new BindingList<VM_SlotRackInfo>();
                _nodeOperator = nodeInfoShell.GetNodeOperatorAH();
                _entityRackEventNotify = _nodeOperator.GetEntityRackNotify(this.Focus.RackId);
                if (_entityRackEventNotify != null)
                {
                    _entityRackEventNotify.AddedModuleNotify.Subscribe(this, this.AddedModuleNotify);
                    _entityRackEventNotify.RemoveModuleNotify.Subscribe(this, this.RemoveModuleNotify);
                }

                this.InitViewModel();
            }

            public override void Dispose()
            {
                this.ViewModelList?.ForEach(x => x.Dispose());
                if (_entityRackEventNotify != null)
                {
                    _entityRackEventNotify.AddedModuleNotify.Unsubscribe(this);
                    _entityRackEventNotify.RemoveModuleNotify.Unsubscribe(this);
                }
            }

            /// <summary>
            /// For a rack of size 8, rows are made for slots 0 through 7. An empty slot gets a null
            /// module and a default ModuleId, while its SlotIndex is still set so SetFocusRow and
            /// the menu can find it.
            /// </summary>
            private void InitViewModel()
            {
                this.ViewModelList.RaiseListChangedEvents = false;
                this.ViewModelList.Clear();

                var size = _nodeOperator.GetRackSlotSize(this.Focus.RackId);
                for (var i = 0; i < size; i++)
                {
                    var module = _nodeOperator.GetSlotModuleBase(this.Focus.RackId, i);
                    // Each row's BuildingBlock is a copy of the controller's focus with only the
                    // module id and slot index replaced, so node and rack ids are kept.
                    var buildingBlock = new BuildingBlock(this.Focus)
                    {
                        ModuleId = module?.Id ?? default,
                        SlotIndex = i,
                    };

                    var vmModule = new VM_SlotRackInfo(this.NodeInfoShell, module, buildingBlock);
                    this.ViewModelList.Add(vmModule);
                }

                this.ViewModelList.RaiseListChangedEvents = true;
                this.ViewModelList.ResetBindings();
                this.ExpandTreeList?.Invoke();
            }

            /// <summary>
            /// Each removed module row is swapped for an empty row at the same index, and the
            /// placeholder reuses the old row's BuildingBlock. The slot keeps its position and slot
            /// index, and so does the removed ModuleId.
            /// </summary>
            private void RemoveModuleNotify(RemoveModuleEventArgs args)
            {
                var viewModels = this.ViewModelList.Where(x => x.Focus.ModuleId == args.ModuleId);
                if (!viewModels.Any())
                {
                    return;
                }

                foreach (var viewmodel in viewModels.ToList())
                {
                    var dummy = new VM_SlotRackInfo(this.NodeInfoShell, null, viewmodel.Focus);

                    var index = this.ViewModelList.IndexOf(viewmodel);
                    this.ViewModelList.Remove(viewmodel);
                    this.ViewModelList.Insert(index, dummy);
                }
            }

            /// <summary>
            /// Places a newly added module in its slot row. When the operator knows no slot for the
            /// module, the notification is ignored. For example, with 8 rows, slot 3 replaces row 3
            /// in place, while slot 8 gives 8 − 8 = 0, so the row is appended.
            /// </summary>
            private void AddedModuleNotify(AddedModuleEventArgs args)
            {
                var module = _nodeOperator.GetModuleBase(args.RackId, args.ModuleId);

                var slotIndex = _nodeOperator.GetSlotIndex(args.RackId, args.ModuleId);
                if (!slotIndex.HasValue)
                {
                    return;
                }

                var vmModule = new VM_SlotRackInfo(
                    this.NodeInfoShell,
                    module,
                    new BuildingBlock
                    {
                        NodeId = this.Focus.NodeId,
                        RackId = args.RackId,
                        SlotIndex = slotIndex,
                        ModuleId = args.ModuleId
                    });

                if (this.ViewModelList.Count - slotIndex.Value <= 0)
                {
                    this.ViewModelList.Add(vmModule);
                }
                else
                {
                    // The placeholder at that slot is removed and the new row is inserted at the
                    // same index, so the row list stays indexed by slot.
                    this.ViewModelList.RemoveAt(slotIndex.Value);
                    this.ViewModelList.Insert(slotIndex.Value, vmModule);
                }

                this.SetFocusRow?.Invoke(vmModule);
            }
        }

        /// <summary>
        /// Base row for the tree. Columns come from the Display attributes on its properties, and
        /// AutoGenerateField = false keeps helper properties out of the column set. ID and ParentID
        /// build the hierarchy. Subclasses supply the range texts and editability, and hook into
        /// the change events that raise PropertyChanged.
        /// </summary>
        public abstract class VM_RackInfo : PropertyObservable, IDisposable
        {
            public VM_RackInfo()
            {
                // Pre-increment makes the first ID 1, so 0 is never a row ID and ParentID 0 marks
                // a root row. The counter is static and shared by every row type, so IDs do not
                // repeat between lists built in the same process.
                this.ID = ++_autoId;
                this.ParentID = 0;
            }

            public int ID { get; set; }

            public int ParentID { get; set; }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Module))]
            public virtual string ModuleNo { get; }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.ModuleName))]
            public virtual string ModuleName { get; }

            /// <summary>
            /// Nullable because a module may have no enable value at all. A null value makes
            /// CanEnable false in VM_ModuleRackInfo.
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Enable))]
            public virtual bool? Enable { get; set; }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.InputDeviceRange))]
            public virtual string InputDeviceRange { get; set; }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.OutputDeviceRange))]
            public virtual string OutputDeviceRange { get; set; }

            /// <summary>
            /// Decides whether the Enable cell gets the check editor. It is false unless a
            /// subclass's UpdateCanEnable sets it.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public virtual bool CanEnable { get; protected set; }

            [Display(AutoGenerateField = false)]
            public BuildingBlock Focus { get; protected set; }

            [Display(AutoGenerateField = false)]
            public abstract bool CanSetInputDeviceRangeValue { get; }

            [Display(AutoGenerateField = false)]
            public abstract bool CanSetOutputDeviceRangeValue { get; }

            /// <summary>
            /// Shared counter behind ID. It only grows and is never reset.
            /// </summary>
            protected static int _autoId { get; set; }

            public abstract void Dispose();

            /// <summary>
            /// No-op by default. Rows that are never enableable keep CanEnable at false.
            /// </summary>
            public virtual void UpdateCanEnable()
            {
            }

            /// <summary>
            /// Computes the last address of a range. For X and Y the count is in bits, 16 per word:
            /// num = start × 16 + size − 1, the end word is num / 16 and the end bit is num % 16.
            /// With start 2 and size 20, num is 51, which gives word 3, bit 3. For D the end is
            /// start + size − 1, so start 100 and size 8 end at 107. Any other type returns (0, 0).
            /// Size must be at least 1, or the unsigned subtraction wraps.
            /// </summary>
            protected (uint EndOffset, uint EndSuffixValue) GetEndValue(DataType dataType, uint startValue, uint size)
            {
                uint endOffset = 0;
                uint endSuffixValue = 0;
                switch (dataType)
                {
                    case DataType.X:
                    case DataType.Y:
                        {
                            var num = startValue * 16 + size - 1;
                            endOffset = num / 16;
                            endSuffixValue = num % 16;
                            break;
                        }
                    case DataType.D:
                        {
                            endOffset = startValue + size;
                            endOffset--;
                            break;
                        }
                }

                return (endOffset, endSuffixValue);
            }

            /// <summary>
            /// A range always begins at bit 0 of its start word, so only the word offset comes from
            /// the value.
            /// </summary>
            protected (uint StartOffset, uint StartSuffixValue) GetStartValue(uint startValue)
            {
                uint startOffset = startValue;
                uint startSuffixValue = 0;
                return (startOffset, startSuffixValue);
            }
        }

        /// <summary>
        /// Row for one module of a virtual rack. Whether the main module's configuration is an
        /// As524cVariantCpuBase decides three things: bit addresses are hidden, the IEC alias name
        /// with a "W" suffix is used as the type label, and D ranges end by Size instead of
        /// WordCountFillSize. It listens to the module's input and output device ranges and to
        /// image-mode changes so its range texts refresh.
        /// </summary>
        private class VM_ModuleRackInfo : VM_RackInfo
        {
            private readonly bool _showBitAddress;
            private readonly bool _useIecAliasName;
            private readonly bool _isAs524cVariant;
            private readonly NodeInfoShell _nodeInfoShell;

            public VM_ModuleRackInfo(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, BuildingBlock buildingBlock)
            {
                _nodeInfoShell = nodeInfoShell;
                this.ModuleBase = moduleBase;
                this.Focus = buildingBlock;

                var mainModule = nodeInfoShell.GetNodeOperator().GetMainModuleBase();
                if (mainModule.FieldBus.HardwareConfiguration is As524cVariantCpuBase)
                {
                    _showBitAddress = false;
                    _useIecAliasName = true;
                    _isAs524cVariant = true;
                }
                else
                {
                    _showBitAddress = true;
                    _useIecAliasName = false;
                }

                // Subscriptions are made only when a hardware configuration exists, and Dispose
                // applies the same check before removing them.
                if (this.ModuleBase.FieldBus.HardwareConfiguration != null)
                {
                    this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.PropertyChanged += this.ViewModel_InputPropertyChanged;
                    this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.PropertyChanged += this.ViewModel_OutputPropertyChanged;
                    this.ModuleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Subscribe(this, this.ImageChangeNotify);
                }

                this.UpdateCanEnable();
            }

            /// <summary>
            /// Checked in order: no module gives an empty string, the main module gets the CPU
            /// label, a group master gets the Remote label, a power module gets the Power label,
            /// and otherwise the operator's module number is used. When the operator cannot locate
            /// the module, the result is empty.
            /// </summary>
            public override string ModuleNo
            {
                get
                {
                    if (this.ModuleBase is null)
                    {
                        return string.Empty;
                    }

                    if (this.ModuleBase.IsMainModule)
                    {
                        return UserInterface.ModuleCpu;
                    }

                    if (this.ModuleBase.IsGroupMaster)
                    {
                        return UserInterface.Remote;
                    }

                    if (this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Power)
                    {
                        return UserInterface.Power;
                    }

                    if (_nodeInfoShell.GetNodeOperator().GetModuleLocation(this.ModuleBase, out _, out var moduleNo))
                    {
                        return moduleNo.ToString();
                    }

                    return string.Empty;
                }
            }

            public override string ModuleName
            {
                get
                {
                    return this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                }
            }

            /// <summary>
            /// NONE for an unconfigured module, or when compiling failed and ErrorInfo1 is either
            /// Code1_Module or not a CompileFailedState at all. Any other failure code still shows
            /// the formatted range.
            /// </summary>
            public override string InputDeviceRange
            {
                get
                {
                    // Module state is unconfigured
                    if (this.ModuleBase != null && this.ModuleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.UnConfigured)
                    {
                        return "NONE";
                    }

                    // Configured and compilation failed with error code 1 - no device range assigned
                    if (this.ModuleBase != null && !this.ModuleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (this.ModuleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState compileFailedState)
                        {
                            if (compileFailedState == CompileFailedState.Code1_Module)
                            {
                                return "NONE";
                            }
                        }
                        else
                        {
                            return "NONE";
                        }
                    }

                    var di = this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input;
                    return this.GetRangeText(di);
                }
            }

            public override string OutputDeviceRange
            {
                get
                {
                    // Module state is unconfigured
                    if (this.ModuleBase != null && this.ModuleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.UnConfigured)
                    {
                        return "NONE";
                    }

                    // Configured and compilation failed with error code 1 - no device range assigned
                    if (this.ModuleBase != null && !this.ModuleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (this.ModuleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState compileFailedState)
                        {
                            if (compileFailedState == CompileFailedState.Code1_Module)
                            {
                                return "NONE";
                            }
                        }
                        else
                        {
                            return "NONE";
                        }
                    }

                    var di = this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output;
                    return this.GetRangeText(di);
                }
            }

            /// <summary>
            /// Reads and writes the Enabled flag of the module's product info directly, so a toggle
            /// in the grid changes the configuration at once.
            /// </summary>
            public override bool? Enable
            {
                get
                {
                    return this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled;
                }
                set
                {
                    var enableValue = value;
                    this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled = enableValue;
                }
            }

            [Display(AutoGenerateField = false)]
            public ModuleBase ModuleBase { get; }

            /// <summary>
            /// False when the node operator is null. Otherwise the device-range service decides for
            /// this module's input range in the focused rack.
            /// </summary>
            public override bool CanSetInputDeviceRangeValue
            {
                get
                {
                    var nodeOperator = _nodeInfoShell.GetNodeOperator();
                    return nodeOperator?.DeviceRange.CanSetModuleDeviceRangeStartValue(this.Focus.RackId, this.ModuleBase, DeviceRangeInOut.Input) ?? false;
                }
            }

            public override bool CanSetOutputDeviceRangeValue
            {
                get
                {
                    var nodeOperator = _nodeInfoShell.GetNodeOperator();
                    return nodeOperator?.DeviceRange.CanSetModuleDeviceRangeStartValue(this.Focus.RackId, this.ModuleBase, DeviceRangeInOut.Output) ?? false;
                }
            }

            public override void Dispose()
            {
                if (this.ModuleBase.FieldBus.HardwareConfiguration != null)
                {
                    this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.PropertyChanged -= this.ViewModel_InputPropertyChanged;
                    this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.PropertyChanged -= this.ViewModel_OutputPropertyChanged;
                    this.ModuleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Unsubscribe(this);
                }
            }

            /// <summary>
            /// Sets CanEnable from the main module's power-on allocation mode. In
            /// DefaultAndNoModuleEnabled, only modules on the main module's rack with a non-null
            /// Enabled qualify. In Setting, any module except a group master with a non-null
            /// Enabled qualifies. Without IModuleEnable it is false. For any other mode CanEnable
            /// keeps its previous value, which starts as false.
            /// </summary>
            public override void UpdateCanEnable()
            {
                var nodeOperator = _nodeInfoShell.GetNodeOperator();
                if (nodeOperator.GetMainModuleBase().FieldBus.HardwareConfiguration is IModuleEnable ioEnableValue)
                {
                    if (ioEnableValue.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.DefaultAndNoModuleEnabled)
                    {
                        // ----- 主模組下的模組才能顯示啟用欄位 -----
                        if (!nodeOperator.IsMainModuleRack(this.Focus.RackId))
                        {
                            this.CanEnable = false;
                        }
                        else
                        {
                            this.CanEnable = this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled != null;
                        }
                    }
                    else if (ioEnableValue.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.Setting)
                    {
                        // ----- 設定的才能顯示啟用欄位 -----
                        if (this.ModuleBase.IsGroupMaster)
                        {
                            // 主站不可設定是否啟用
                            this.CanEnable = false;
                        }
                        else
                        {
                            this.CanEnable = this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled != null;
                        }
                    }
                }
                else
                {
                    this.CanEnable = false;
                }
            }

            /// <summary>
            /// Only changes of StartValue or Size alter the shown text, so other property changes
            /// of the range do not trigger a refresh.
            /// </summary>
            private void ViewModel_InputPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (this.NeedToFireDeviceRangePropertyChanged(e.PropertyName))
                {
                    this.OnPropertyChanged(nameof(this.InputDeviceRange));
                }
            }

            private void ViewModel_OutputPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (this.NeedToFireDeviceRangePropertyChanged(e.PropertyName))
                {
                    this.OnPropertyChanged(nameof(this.OutputDeviceRange));
                }
            }

            private bool NeedToFireDeviceRangePropertyChanged(string propertyName)
            {
                return propertyName == nameof(DeviceRangeInformation.StartValue) || propertyName == nameof(DeviceRangeInformation.Size);
            }

            /// <summary>
            /// An image-mode change can affect both ranges, so both columns are told to refresh.
            /// </summary>
            private void ImageChangeNotify()
            {
                this.OnPropertyChanged(nameof(this.InputDeviceRange));
                this.OnPropertyChanged(nameof(this.OutputDeviceRange));
            }

            /// <summary>
            /// Formats one device range for display. Power modules, a null range and a Size below 1
            /// give NONE. X and Y show bit addresses unless they are hidden. D shows a word span.
            /// Any other data type gives N/A.
            /// </summary>
            private string GetRangeText(DeviceRangeInformation deviceRangeInfo)
            {
                if (this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Power)
                {
                    return "NONE";
                }

                if (deviceRangeInfo is null || deviceRangeInfo.Size < 1)
                {
                    return "NONE";
                }

                // The type label is either the IEC alias plus "W" for the variant CPU, or the data
                // type's display name.
                var dataType = _useIecAliasName ? deviceRangeInfo.DataType.GetIecAliasName() + "W" : deviceRangeInfo.DataType.GetDisplayName();
                string text;
                switch (deviceRangeInfo.DataType)
                {
                    case DataType.X:
                    case DataType.Y:
                        (var startOffset, var startSuffixValue) = this.GetStartValue(deviceRangeInfo.StartValue);
                        (var endOffset, var endSuffixValue) = this.GetEndValue(deviceRangeInfo.DataType, deviceRangeInfo.StartValue, deviceRangeInfo.Size);
                        // With bit addresses, start 2 and size 20 give "<label>2.0 - <label>3.3".
                        // Without them the same range reads "<label>2 - <label>3", and start 2
                        // with size 16 ends in word 2, so it collapses to "<label>2".
                        if (_showBitAddress)
                        {
                            text = $"{dataType}{startOffset}.{startSuffixValue} - {dataType}{endOffset}.{endSuffixValue}";
                        }
                        else
                        {
                            if (startOffset == endOffset)
                            {
                                text = $"{dataType}{startOffset}";
                            }
                            else
                            {
                                text = $"{dataType}{startOffset} - {dataType}{endOffset}";
                            }
                        }

                        break;
                    case DataType.D:
                        (startOffset, startSuffixValue) = this.GetStartValue(deviceRangeInfo.StartValue);

                        // For D the variant CPU counts words by Size and others by
                        // WordCountFillSize. For example, start 100 with a count of 8 gives
                        // "<label>100 - <label>107", and a count of 1 gives just "<label>100".
                        if (_isAs524cVariant)
                        {
                            (endOffset, endSuffixValue) = this.GetEndValue(deviceRangeInfo.DataType, deviceRangeInfo.StartValue, deviceRangeInfo.Size);
                        }
                        else
                        {
                            (endOffset, endSuffixValue) = this.GetEndValue(deviceRangeInfo.DataType, deviceRangeInfo.StartValue, deviceRangeInfo.WordCountFillSize);
                        }

                        if (startOffset == endOffset)
                        {
                            text = $"{dataType}{startOffset}";
                        }
                        else
                        {
                            text = $"{dataType}{startOffset} - {dataType}{endOffset}";
                        }

                        break;
                    default:
                        text = "N/A";
                        break;
                }

                return text;
            }
        }

        /// <summary>
        /// Row for one function-card slot under a module on a virtual rack. An empty slot has a
        /// null HardwareConfigurationWithoutFwValue, which gives a generic name and NONE ranges. It
        /// listens to the card's device range and to the parent module's image mode. It never
        /// overrides ModuleNo, so its number cell shows the base property's null, and CanEnable is
        /// always false.
        /// </summary>
        private class VM_FunctionCardRackInfo : VM_RackInfo
        {
            private readonly NodeInfoShell _nodeInfoShell;
            private readonly ModuleBase _moduleBase;

            public VM_FunctionCardRackInfo(
                NodeInfoShell nodeInfoShell,
                FunctionCardSlot functionCardSlot,
                BuildingBlock buildingBlock)
            {
                _nodeInfoShell = nodeInfoShell;
                this.FunctionCardSlot = functionCardSlot;
                this.Focus = buildingBlock;
                // Only an occupied slot has a device range to listen to. An empty slot registers
                // nothing here, and Dispose applies the same check.
                if (this.FunctionCardSlot.HardwareConfigurationWithoutFwValue != null)
                {
                    this.FunctionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.PropertyChanged += this.ViewModel_PropertyChanged;
                }

                var nodeOperator = nodeInfoShell.GetNodeOperator();
                _moduleBase = nodeOperator.GetModuleBase(buildingBlock.RackId, buildingBlock.ModuleId);
                // The parent module is resolved from the row's BuildingBlock. Its compile result
                // also decides whether the card's ranges are shown.
                if (_moduleBase.FieldBus.HardwareConfiguration != null)
                {
                    _moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Subscribe(this, this.ImageChangeNotify);
                }

                this.UpdateCanEnable();
            }

            /// <summary>
            /// Falls back to the generic function-card label when the slot is empty or the card has
            /// no DdfInfo. Otherwise it shows the product type string.
            /// </summary>
            public override string ModuleName
            {
                get
                {
                    if (this.FunctionCardSlot.HardwareConfigurationWithoutFwValue == null)
                    {
                        return UserInterface.FunctionCard;
                    }

                    if (this.FunctionCardSlot.HardwareConfigurationWithoutFwValue.DdfInfo == null)
                    {
                        return UserInterface.FunctionCard;
                    }

                    return this.FunctionCardSlot.HardwareConfigurationWithoutFwValue.DdfInfo.Product.ProductInformation.ProdType;
                }
            }

            /// <summary>
            /// In order: an empty slot gives NONE, the parent's compile failure follows the same
            /// rule as module rows, and a start value of 0 means no range is assigned. Otherwise
            /// the span has the fixed INPUT_LENGTH: a start of 500 ends at 500 + INPUT_LENGTH − 1,
            /// with the input type's display name before both numbers.
            /// </summary>
            public override string InputDeviceRange
            {
                get
                {
                    if (this.FunctionCardSlot.HardwareConfigurationWithoutFwValue == null)
                    {
                        return "NONE";
                    }

                    // Configured and compilation failed with error code 1 - no device range assigned
                    if (_moduleBase != null && !_moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (_moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState compileFailedState)
                        {
                            if (compileFailedState == CompileFailedState.Code1_Module)
                            {
                                return "NONE";
                            }
                        }
                        else
                        {
                            return "NONE";
                        }
                    }

                    if (this.FunctionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue == 0)
                    {
                        return "NONE";
                    }

                    var startRegister = this.FunctionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                    var endRegister = startRegister + FunctionCardDeviceRange.INPUT_LENGTH - 1;
                    var dataType = this.FunctionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputType;
                    return $"{dataType.GetDisplayName()}{startRegister} - {dataType.GetDisplayName()}{endRegister}";
                }
            }

            /// <summary>
            /// Same rules as the input range, with OUTPUT_LENGTH and the output type. The compile
            /// check comes before the empty-slot check, which gives the same result for an empty
            /// slot.
            /// </summary>
            public override string OutputDeviceRange
            {
                get
                {
                    // Configured and compilation failed with error code 1 - no device range assigned
                    if (_moduleBase != null && !_moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (_moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState compileFailedState)
                        {
                            if (compileFailedState == CompileFailedState.Code1_Module)
                            {
                                return "NONE";
                            }
                        }
                        else
                        {
                            return "NONE";
                        }
                    }

                    if (this.FunctionCardSlot.HardwareConfigurationWithoutFwValue == null)
                    {
                        return "NONE";
                    }

                    if (this.FunctionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue == 0)
                    {
                        return "NONE";
                    }

                    var startRegister = this.FunctionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue;
                    var endRegister = startRegister + FunctionCardDeviceRange.OUTPUT_LENGTH - 1;
                    var dataType = this.FunctionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputType;
                    return $"{dataType.GetDisplayName()}{startRegister} - {dataType.GetDisplayName()}{endRegister}";
                }
            }

            [Display(AutoGenerateField = false)]
            public FunctionCardSlot FunctionCardSlot { get; }

            public override bool CanSetInputDeviceRangeValue
            {
                get
                {
                    var nodeOperator = _nodeInfoShell.GetNodeOperator();
                    return nodeOperator?.DeviceRange.CanSetFunctionCardDeviceRangeStartValue(DeviceRangeInOut.Input) ?? false;
                }
            }

            public override bool CanSetOutputDeviceRangeValue
            {
                get
                {
                    var nodeOperator = _nodeInfoShell.GetNodeOperator();
                    return nodeOperator?.DeviceRange.CanSetFunctionCardDeviceRangeStartValue(DeviceRangeInOut.Output) ?? false;
                }
            }

            public override void Dispose()
            {
                if (this.FunctionCardSlot.HardwareConfigurationWithoutFwValue != null)
                {
                    this.FunctionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.PropertyChanged -= this.ViewModel_PropertyChanged;
                }

                if (_moduleBase.FieldBus.HardwareConfiguration != null)
                {
                    _moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Unsubscribe(this);
                }
            }

            public override void UpdateCanEnable()
            {
                this.CanEnable = false;
            }

            /// <summary>
            /// Only start-value changes refresh the text. A start of 0 turns the cell back to NONE.
            /// </summary>
            private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(FunctionCardDeviceRange.InputStartValue))
                {
                    this.OnPropertyChanged(nameof(this.InputDeviceRange));
                    return;
                }

                if (e.PropertyName == nameof(FunctionCardDeviceRange.OutputStartValue))
                {
                    this.OnPropertyChanged(nameof(this.OutputDeviceRange));
                }
            }

            private void ImageChangeNotify()
            {
                this.OnPropertyChanged(nameof(this.InputDeviceRange));
                this.OnPropertyChanged(nameof(this.OutputDeviceRange));
            }
        }

        /// <summary>
        /// Child row for a module's data-exchange block, using the FunctionCardDeviceRange that the
        /// controller passes in. It listens to that range and to the parent module's image mode.
        /// Unlike the module and card rows, any compile failure of the parent hides both ranges,
        /// whatever the failure code. CanEnable is always false.
        /// </summary>
        private class VM_DataExchangeRackInfo : VM_RackInfo
        {
            private readonly NodeInfoShell _nodeInfoShell;
            private readonly ModuleBase _moduleBase;
            /// <summary>
            /// A DeviceNet DataExchange or an As04Sil ProcessDataDeviceRange. The getters read it
            /// for both directions.
            /// </summary>
            private FunctionCardDeviceRange _dataExchange;

            public VM_DataExchangeRackInfo(
                NodeInfoShell nodeInfoShell,
                FunctionCardDeviceRange dataExchange,
                BuildingBlock buildingBlock)
            {
                _nodeInfoShell = nodeInfoShell;
                _dataExchange = dataExchange;
                this.Focus = buildingBlock;
                if (_dataExchange != null)
                {
                    _dataExchange.PropertyChanged += this.ViewModel_PropertyChanged;
                }

                var nodeOperator = nodeInfoShell.GetNodeOperator();
                _moduleBase = nodeOperator.GetModuleBase(buildingBlock.RackId, buildingBlock.ModuleId);
                if (_moduleBase.FieldBus.HardwareConfiguration != null)
                {
                    _moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Subscribe(this, this.ImageChangeNotify);
                }

                this.UpdateCanEnable();
            }

            public override string ModuleName
            {
                get
                {
                    return UserInterface.DataExchange;
                }
            }

            /// <summary>
            /// Starts as NONE and keeps it when compiling failed or the start register is 0.
            /// Otherwise the span has the fixed INPUT_LENGTH, so a start of 200 ends at 200 +
            /// INPUT_LENGTH − 1.
            /// </summary>
            public override string InputDeviceRange
            {
                get
                {
                    var text = "NONE";

                    // Compilation failed - no device range assigned
                    if (!_moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        return text;
                    }

                    var startRegister = _dataExchange.InputStartValue;
                    if (startRegister != 0)
                    {
                        var endRegister = startRegister + FunctionCardDeviceRange.INPUT_LENGTH - 1;
                        var dataType = _dataExchange.InputType;
                        text = $"{dataType.GetDisplayName()}{startRegister} - {dataType.GetDisplayName()}{endRegister}";
                    }

                    return text;
                }
            }

            /// <summary>
            /// Output counterpart: the same rules with OutputStartValue, OUTPUT_LENGTH and
            /// OutputType.
            /// </summary>
            public override string OutputDeviceRange
            {
                get
                {
                    var text = "NONE";

                    // Compilation failed - no device range assigned
                    if (!_moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        return text;
                    }

                    var startRegister = _dataExchange.OutputStartValue;
                    if (startRegister != 0)
                    {
                        var endRegister = startRegister + FunctionCardDeviceRange.OUTPUT_LENGTH - 1;
                        var dataType = _dataExchange.OutputType;
                        text = $"{dataType.GetDisplayName()}{startRegister} - {dataType.GetDisplayName()}{endRegister}";
                    }

                    return text;
                }
            }

            public override bool CanSetInputDeviceRangeValue
            {
                get
                {
                    var nodeOperator = _nodeInfoShell.GetNodeOperator();
                    return nodeOperator?.DeviceRange.CanSetFunctionCardDeviceRangeStartValue(DeviceRangeInOut.Input) ?? false;
                }
            }

            public override bool CanSetOutputDeviceRangeValue
            {
                get
                {
                    var nodeOperator = _nodeInfoShell.GetNodeOperator();
                    return nodeOperator?.DeviceRange.CanSetFunctionCardDeviceRangeStartValue(DeviceRangeInOut.Output) ?? false;
                }
            }

            public override void Dispose()
            {
                if (_dataExchange != null)
                {
                    _dataExchange.PropertyChanged -= this.ViewModel_PropertyChanged;
                }

                if (_moduleBase.FieldBus.HardwareConfiguration != null)
                {
                    _moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Unsubscribe(this);
                }
            }

            public override void UpdateCanEnable()
            {
                this.CanEnable = false;
            }

            private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(FunctionCardDeviceRange.InputStartValue))
                {
                    this.OnPropertyChanged(nameof(this.InputDeviceRange));
                    return;
                }

                if (e.PropertyName == nameof(FunctionCardDeviceRange.OutputStartValue))
                {
                    this.OnPropertyChanged(nameof(this.OutputDeviceRange));
                }
            }

            private void ImageChangeNotify()
            {
                this.OnPropertyChanged(nameof(this.InputDeviceRange));
                this.OnPropertyChanged(nameof(this.OutputDeviceRange));
            }
        }

        /// <summary>
        /// Row for one physical slot of an entity rack, with ModuleBase null when the slot is
        /// empty. Its slot label, range texts and range editability depend on redundancy,
        /// configuration state and compile result. It never calls UpdateCanEnable and hides Enable
        /// from the generated columns, so CanEnable stays false.
        /// </summary>
        private class VM_SlotRackInfo : VM_RackInfo
        {
            private readonly NodeInfoShell _nodeInfoShell;
            /// <summary>
            /// Worked out once when the row is built. Later redundancy changes show up only when
            /// rows are rebuilt.
            /// </summary>
            private readonly bool _isRedundantRackModule;
            /// <summary>
            /// Slots up to this index get no I/O number. It is the larger of the indexes returned
            /// by the Power lookup and the CPUModule lookup on this rack.
            /// </summary>
            private readonly int _maxNoShowIndicatorSlotIndex = -1;

            public VM_SlotRackInfo(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, BuildingBlock buildingBlock)
            {
                _nodeInfoShell = nodeInfoShell;
                this.ModuleBase = moduleBase;
                this.Focus = buildingBlock;

                var nodeOperator = nodeInfoShell.GetNodeOperatorAH();
                _isRedundantRackModule = nodeOperator.IsRedundantRackId(this.Focus.RackId);

                var size = nodeOperator.FindIndexMatchSlotSupportType(this.Focus.RackId, DetailModuleType.Power, true);
                var size2 = nodeOperator.FindIndexMatchSlotSupportType(this.Focus.RackId, DetailModuleType.CPUModule, false);
                _maxNoShowIndicatorSlotIndex = Math.Max(size2, size);
                if (this.ModuleBase != null && this.ModuleBase.FieldBus.HardwareConfiguration != null)
                {
                    this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.PropertyChanged += this.ViewModel_InputPropertyChanged;
                    this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.PropertyChanged += this.ViewModel_OutputPropertyChanged;
                    this.ModuleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Subscribe(this, this.ImageChangeNotify);
                }
            }

            /// <summary>
            /// Overrides the column caption so slot-based racks show the Slot title instead of the
            /// module title.
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Slot))]
            public override string ModuleNo
            {
                get
                {
                    if (this.ModuleBase != null && this.ModuleBase.IsMainModule)
                    {
                        return UserInterface.ModuleCpu;
                    }

                    if (this.ModuleBase != null && this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Power)
                    {
                        return UserInterface.Power;
                    }

                    // I/O numbering starts right after the reserved slots. If the last reserved
                    // index is 1, slot 2 shows "I/O 0" and slot 5 shows "I/O 3". Slots at or below
                    // index 1 that hold neither the CPU nor a power module show nothing.
                    var i = this.Focus.SlotIndex.Value - (_maxNoShowIndicatorSlotIndex + 1);
                    if (i < 0)
                    {
                        return string.Empty;
                    }

                    return $"I/O {i}";
                }
            }

            public override string ModuleName
            {
                get
                {
                    if (this.ModuleBase == null)
                    {
                        return string.Empty;
                    }

                    return this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                }
            }

            /// <summary>
            /// Returns NONE, in order, for a redundant rack, an unconfigured module, a compile
            /// failure under the module-row rule, an empty slot, a power module, a missing input
            /// range or a data type other than X and D. X is shown with bit addresses: start 10
            /// with size 8 gives num 167, so it reads "X10.0 - X10.7". D uses the word fill size,
            /// so start 100 with a fill size of 4 reads "D100 - D103".
            /// </summary>
            public override string InputDeviceRange
            {
                get
                {
                    var text = "NONE";

                    // 有冗餘正運轉，不顯示
                    if (_isRedundantRackModule)
                    {
                        return text;
                    }

                    // Module state is unconfigured
                    if (this.ModuleBase != null && this.ModuleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.UnConfigured)
                    {
                        return text;
                    }

                    // Configured and compilation failed with error code 1 - no device range assigned
                    if (this.ModuleBase != null && !this.ModuleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (this.ModuleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState compileFailedState)
                        {
                            if (compileFailedState == CompileFailedState.Code1_Module)
                            {
                                return text;
                            }
                        }
                        else
                        {
                            return text;
                        }
                    }

                    if (this.ModuleBase is null)
                    {
                        return text;
                    }

                    var di = this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input;
                    if (this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Power)
                    {
                        return text;
                    }

                    if (di is null)
                    {
                        return text;
                    }

                    (uint startOffset, uint startSuffixValue) startValue;
                    (uint endOffset, uint endSuffixValue) endValue;
                    switch (di.DataType)
                    {
                        case DataType.X:
                            startValue = this.GetStartValue(di.StartValue);
                            endValue = this.GetEndValue(di.DataType, di.StartValue, di.Size);
                            text = $"{DataType.X}{startValue.startOffset}.{startValue.startSuffixValue} - {DataType.X}{endValue.endOffset}.{endValue.endSuffixValue}";
                            break;
                        case DataType.D:
                            startValue = this.GetStartValue(di.StartValue);
                            endValue = this.GetEndValue(di.DataType, di.StartValue, di.WordCountFillSize);
                            text = $"{DataType.D}{startValue.startOffset} - {DataType.D}{endValue.endOffset}";
                            break;
                        default:
                            return text;
                    }

                    return text;
                }
            }

            /// <summary>
            /// Same sequence as the input range, but on the output range and with Y instead of X.
            /// Start 3 with size 32 gives num 79, which reads "Y3.0 - Y4.15".
            /// </summary>
            public override string OutputDeviceRange
            {
                get
                {
                    var text = "NONE";

                    // 有冗餘正運轉，不顯示
                    if (_isRedundantRackModule)
                    {
                        return text;
                    }

                    // Module state is unconfigured
                    if (this.ModuleBase != null && this.ModuleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.UnConfigured)
                    {
                        return text;
                    }

                    // Configured and compilation failed with error code 1 - no device range assigned
                    if (this.ModuleBase != null && !this.ModuleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (this.ModuleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState compileFailedState)
                        {
                            if (compileFailedState == CompileFailedState.Code1_Module)
                            {
                                return text;
                            }
                        }
                        else
                        {
                            return text;
                        }
                    }

                    if (this.ModuleBase is null)
                    {
                        return text;
                    }

                    var di = this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output;
                    if (this.ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Power)
                    {
                        return text;
                    }

                    if (di is null)
                    {
                        return text;
                    }

                    (uint startOffset, uint startSuffixValue) startValue;
                    (uint endOffset, uint endSuffixValue) endValue;
                    switch (di.DataType)
                    {
                        case DataType.Y:
                            startValue = this.GetStartValue(di.StartValue);
                            endValue = this.GetEndValue(di.DataType, di.StartValue, di.Size);
                            text = $"{DataType.Y}{startValue.startOffset}.{startValue.startSuffixValue} - {DataType.Y}{endValue.endOffset}.{endValue.endSuffixValue}";
                            break;
                        case DataType.D:
                            startValue = this.GetStartValue(di.StartValue);
                            endValue = this.GetEndValue(di.DataType, di.StartValue, di.WordCountFillSize);
                            text = $"{DataType.D}{startValue.startOffset} - {DataType.D}{endValue.endOffset}";
                            break;
                        default:
                            return text;
                    }

                    return text;
                }
            }

            /// <summary>
            /// Hidden from the generated columns and backed by its own auto-property, so slot rows
            /// never reach the module's Enabled flag.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public override bool? Enable { get; set; }

            [Display(AutoGenerateField = false)]
            public ModuleBase ModuleBase { get; }

            /// <summary>
            /// False for an empty slot, a missing configuration, a missing operator, a redundant
            /// rack or an unconfigured module. When compiling failed, a device-range failure
            /// (Code2_DeviceRange) still defers to the device-range service, while any other
            /// failure returns false. With a good compile the service decides.
            /// </summary>
            public override bool CanSetInputDeviceRangeValue
            {
                get
                {
                    if (this.ModuleBase == null)
                    {
                        return false;
                    }

                    if (this.ModuleBase.FieldBus.HardwareConfiguration == null)
                    {
                        return false;
                    }

                    var nodeOperator = _nodeInfoShell.GetNodeOperatorAH();
                    if (nodeOperator == null)
                    {
                        return false;
                    }

                    if (nodeOperator.IsRedundantRackId(this.Focus.RackId))
                    {
                        return false;
                    }

                    if (this.ModuleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.UnConfigured)
                    {
                        return false;
                    }

                    if (!this.ModuleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (this.ModuleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState compileFailedState)
                        {
                            if (compileFailedState == CompileFailedState.Code2_DeviceRange)
                            {
                                return nodeOperator.DeviceRange.CanSetModuleDeviceRangeStartValue(this.Focus.RackId, this.ModuleBase, DeviceRangeInOut.Input);
                            }
                        }

                        return false;
                    }

                    return nodeOperator.DeviceRange.CanSetModuleDeviceRangeStartValue(this.Focus.RackId, this.ModuleBase, DeviceRangeInOut.Input);
                }
            }

            /// <summary>
            /// Output counterpart of the input check, with the same gate order and
            /// DeviceRangeInOut.Output.
            /// </summary>
            public override bool CanSetOutputDeviceRangeValue
            {
                get
                {
                    if (this.ModuleBase == null)
                    {
                        return false;
                    }

                    if (this.ModuleBase.FieldBus.HardwareConfiguration == null)
                    {
                        return false;
                    }

                    var nodeOperator = _nodeInfoShell.GetNodeOperatorAH();
                    if (nodeOperator == null)
                    {
                        return false;
                    }

                    if (nodeOperator.IsRedundantRackId(this.Focus.RackId))
                    {
                        return false;
                    }

                    if (this.ModuleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.UnConfigured)
                    {
                        return false;
                    }

                    if (!this.ModuleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        if (this.ModuleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState compileFailedState)
                        {
                            if (compileFailedState == CompileFailedState.Code2_DeviceRange)
                            {
                                return nodeOperator.DeviceRange.CanSetModuleDeviceRangeStartValue(this.Focus.RackId, this.ModuleBase, DeviceRangeInOut.Output);
                            }
                        }

                        return false;
                    }

                    return nodeOperator.DeviceRange.CanSetModuleDeviceRangeStartValue(this.Focus.RackId, this.ModuleBase, DeviceRangeInOut.Output);
                }
            }

            /// <summary>
            /// Removes the three subscriptions only when the constructor could have made them: a
            /// module and its hardware configuration must both exist.
            /// </summary>
            public override void Dispose()
            {
                if (this.ModuleBase != null && this.ModuleBase.FieldBus.HardwareConfiguration != null)
                {
                    this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.PropertyChanged -= this.ViewModel_InputPropertyChanged;
                    this.ModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.PropertyChanged -= this.ViewModel_OutputPropertyChanged;
                    this.ModuleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Unsubscribe(this);
                }
            }

            private void ViewModel_InputPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (this.NeedToFireDeviceRangePropertyChanged(e.PropertyName))
                {
                    this.OnPropertyChanged(nameof(this.InputDeviceRange));
                }
            }

            private void ViewModel_OutputPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (this.NeedToFireDeviceRangePropertyChanged(e.PropertyName))
                {
                    this.OnPropertyChanged(nameof(this.OutputDeviceRange));
                }
            }

            /// <summary>
            /// Matches the module-row rule: only StartValue or Size changes of a range alter the
            /// shown text.
            /// </summary>
            private bool NeedToFireDeviceRangePropertyChanged(string propertyName)
            {
                return propertyName == nameof(DeviceRangeInformation.StartValue) || propertyName == nameof(DeviceRangeInformation.Size);
            }

            /// <summary>
            /// Image-mode changes refresh both range columns of the slot row.
            /// </summary>
            private void ImageChangeNotify()
            {
                this.OnPropertyChanged(nameof(this.InputDeviceRange));
                this.OnPropertyChanged(nameof(this.OutputDeviceRange));
            }
        }
    }
}
