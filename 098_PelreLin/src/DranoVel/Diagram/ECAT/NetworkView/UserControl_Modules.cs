/*
 * Lets the user assign EtherCAT modules to the slots of one device node: the left tree lists the
 * device's slots, and the right tree lists the modules that can go into the focused slot.
 * UpdateFocus has to run first, directly or from the Load event. It finds the device by the
 * building block's NodeId and builds a ViewController over that device's Slots. The controller
 * turns slots and module groups into row objects with image collections keyed by each row's ID. It
 * also listens to the slot collection, so that a module added or removed on the device node
 * updates the matching slot row. Add and remove (buttons, double-click, Delete key) work only
 * while UiState is Edit, and they call the device node directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties;
using PelreLin.DranoVel.Network.EtherCAT;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.ProjectFile.V0008;
using Message = SolsaVel.Language.Message;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    /// <summary>
    /// Cell editors are always cancelled, so both trees are read-only views; every change goes
    /// through AddModuleToSlot or RemoveModuleToSlot.
    /// </summary>
    internal sealed class UserControl_Modules : DevExpress.XtraEditors.XtraUserControl, ICaption
    {
        /// <summary>
        /// Network searched by node id in UpdateFocus; fixed for the life of the control.
        /// </summary>
        private Network.EtherCAT.Network _network;
        /// <summary>
        /// Rebuilt on each successful UpdateFocus; the old one is disposed first so it stops
        /// listening to the previous device's slots.
        /// </summary>
        private ViewController _viewController;
        /// <summary>
        /// Set only when the focused node is a NodeInfo_ECAT_Device; add and remove act on this
        /// node.
        /// </summary>
        private NodeInfo_ECAT_Device? _deviceNode;
        /// <summary>
        /// Stored before any early return in UpdateFocus, so the Load handler can replay the last
        /// request once the window handle exists.
        /// </summary>
        private BuildingBlock _buildingBlock;

        private System.ComponentModel.IContainer components;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.Utils.Layout.TablePanel tablePanel4;
        private DevExpress.XtraEditors.SearchControl searchControl1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private MyRestrictTreeList treeListModules;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.Utils.Layout.TablePanel tablePanel3;
        private DevExpress.XtraEditors.SimpleButton simpleButtonRemove;
        private DevExpress.XtraEditors.SimpleButton simpleButtonAdd;
        private MyRestrictTreeList treeListSlots;
        private TreeListColumn treeListColumn1;
        private TreeListColumn treeListColumn2;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapseAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpandAll;
        private DevExpress.XtraBars.PopupMenu popupMenu1;

        /// <summary>
        /// ForceInitialize creates the tree columns now, so the header alignment set here replaces
        /// the Center alignment the designer gives the column headers.
        /// </summary>
        public UserControl_Modules(Network.EtherCAT.Network network)
        {
            this.InitializeComponent();
            this._network = network;
            this.treeListSlots.OptionsView.ShowIndicator = false;
            this.treeListSlots.OptionsView.ShowHorzLines = false;
            this.treeListSlots.OptionsView.ShowVertLines = false;
            this.treeListSlots.ForceInitialize();
            foreach (TreeListColumn column in this.treeListSlots.Columns)
            {
                column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Default;
            }
            this.treeListModules.OptionsView.ShowIndicator = false;
            this.treeListModules.OptionsView.ShowHorzLines = false;
            this.treeListModules.OptionsView.ShowVertLines = false;
            this.treeListModules.ForceInitialize();
            foreach (TreeListColumn column2 in this.treeListModules.Columns)
            {
                column2.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Default;
            }
        }

        // 介面 ICaption 已實現
        public string Caption => UserInterface.ModuleTab;
        /// <summary>
        /// Edit mode is the only state that enables the add and remove buttons and actions.
        /// </summary>
        private bool CanEdit => UiState == UiState.Edit;
        internal UiState UiState { get; set; }

        /// <summary>
        /// The order of checks matters. Both arguments are stored first, then it stops if there is
        /// no building block or no window handle yet (the Load event calls back later). It also
        /// stops if the node id is not in the network or is not an EtherCAT device. In those last
        /// cases the previous device and controller stay in place.
        /// </summary>
        public void UpdateFocus(BuildingBlock? buildingBlock, UiState uiState)
        {
            _buildingBlock = buildingBlock;
            UiState = uiState;

            if (buildingBlock is null)
            {
                return;
            }

            if (!IsHandleCreated)
            {
                return;
            }

            // Buttons follow the edit state even when the lookup below then fails; the focus
            // handlers narrow them further per row.
            simpleButtonRemove.Enabled = CanEdit;
            simpleButtonAdd.Enabled = CanEdit;

            var node = _network.Nodes.FirstOrDefault(x => x.Id == _buildingBlock.NodeId);
            if (node is null)
            {
                return;
            }

            if (node is not NodeInfo_ECAT_Device c)
            {
                return;
            }

            _deviceNode = c;

            // Disposing detaches the old controller's CollectionChanged handler, so a stale
            // controller does not keep rewriting rows of a list no longer shown.
            if (_viewController is not null)
            {
                _viewController.Dispose();
            }

            _viewController = new(_deviceNode.Slots);
            // The slot rows are a BindingList, so slot text updates raised by the controller reach
            // the tree without rebinding.
            treeListSlots.DataSource = _viewController.ViewModelSlotList;
            treeListSlots.StateImageList = _viewController.SlotImageCollection;

            // Header alignment is set again after binding, the same way the constructor does it.
            treeListSlots.Columns.ForEach(col =>
            {
                col.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Default;
            });
        }

        /// <summary>
        /// Cancelling every editor keeps the slot text from being edited in place.
        /// </summary>
        private void TreeListSlots_ShowingEditor(object? sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Picks the Remove state and refreshes the candidate module list for the new slot. With no
        /// previous node (first focus) the list is always rebuilt. Otherwise the controller decides
        /// whether the two slot indexes need different lists. Focusing a non-slot row only disables
        /// Remove.
        /// </summary>
        private void TreeListSlots_FocusedNodeChanged(object? sender, FocusedNodeChangedEventArgs e)
        {
            var record = treeListSlots.GetDataRecordByNode(e.Node);
            if (record is ViewModelSlot device)
            {
                simpleButtonRemove.Enabled = device.HasModule && CanEdit;
                if (e.OldNode is not null)
                {
                    var record2 = treeListSlots.GetDataRecordByNode(e.OldNode);
                    if (record2 is ViewModelSlot oldDevice)
                    {
                        if (!_viewController.IsNeedToUpdateModuleList(oldDevice.Index, device.Index))
                        {
                            return;
                        }
                    }
                }

                // GetCanInsertModuleList clears and refills ModuleImageCollection, so the image
                // list is assigned after the new data source.
                treeListModules.DataSource = _viewController.GetCanInsertModuleList(device.Index);
                treeListModules.ExpandAll();
                treeListModules.StateImageList = _viewController.ModuleImageCollection;
                treeListModules.Columns.ForEach(col =>
                {
                    col.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Default;
                });
            }
            else
            {
                simpleButtonRemove.Enabled = false;
            }
        }

        /// <summary>
        /// Gives selected slot rows the skin's selection colour.
        /// </summary>
        private void TreeListSlots_NodeCellStyle(object? sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Selected)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        /// <summary>
        /// Slot images are stored under the row's ID as a string (see InitializeViewModelList), so
        /// the same key finds the image index here.
        /// </summary>
        private void TreeListSlots_GetStateImage(object? sender, GetStateImageEventArgs e)
        {
            var record = treeListSlots.GetDataRecordByNode(e.Node);
            if (record is ViewModelSlot device)
            {
                e.NodeImageIndex = _viewController.SlotImageCollection.Images.Keys.IndexOf(device.ID.ToString());
            }
        }

        /// <summary>
        /// Same key scheme as the slot tree: module and group rows are found by their numeric ID as
        /// a string.
        /// </summary>
        private void TreeListModules_GetStateImage(object? sender, GetStateImageEventArgs e)
        {
            var record = treeListModules.GetDataRecordByNode(e.Node);
            if (record is ViewModelModule device)
            {
                e.NodeImageIndex = _viewController.ModuleImageCollection.Images.Keys.IndexOf(device.ID.ToString());
            }
        }

        /// <summary>
        /// Focused is applied after Selected, so a focused row shows the SELECTED colour even when
        /// it is also selected.
        /// </summary>
        private void TreeListModules_NodeCellStyle(object? sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Selected)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }

            if (e.Node.Focused)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
            }
        }

        /// <summary>
        /// Module rows are never editable in place.
        /// </summary>
        private void TreeListModules_ShowingEditor(object? sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Group rows (IsRoot) are headers and cannot be inserted, so Add is enabled only for
        /// module rows in edit mode.
        /// </summary>
        private void TreeListModules_FocusedNodeChanged(object? sender, FocusedNodeChangedEventArgs e)
        {
            var record = treeListModules.GetDataRecordByNode(e.Node);
            if (record is ViewModelModule device)
            {
                simpleButtonAdd.Enabled = !device.IsRoot && CanEdit;
            }
            else
            {
                simpleButtonAdd.Enabled = false;
            }
        }

        private void SimpleButtonAdd_Click(object sender, EventArgs e)
        {
            AddModuleToSlot();
        }

        /// <summary>
        /// Needs a focused module row that is not a group, and a focused slot row. Replacing an
        /// occupied slot asks for confirmation only when the global prompt setting is on. The ident
        /// text (for example "#x0000001A") is turned into a number through EsiReader and then into
        /// a uint; any failure there ends the method without calling the device.
        /// </summary>
        private void AddModuleToSlot()
        {
            if (!CanEdit)
            {
                return;
            }

            var moduleRecord = treeListModules.GetDataRecordByNode(treeListModules.FocusedNode);
            if (moduleRecord is not ViewModelModule moduleNode)
            {
                return;
            }

            if (moduleNode.IsRoot)
            {
                return;
            }

            var slotRecord = treeListSlots.GetDataRecordByNode(treeListSlots.FocusedNode);
            if (slotRecord is not ViewModelSlot slotNode)
            {
                return;
            }

            // Both names in the prompt show name and ident, so the user can tell the old and new
            // module apart.
            if (slotNode.HasModule)
            {
                if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
                {
                    var slotNodeStr = $"[{slotNode.ModuleName} ({slotNode.ModuleIdent})]";
                    var moduleNodeStr = $"[{moduleNode.Name} ({moduleNode.ModuleIdent})]";
                    var msg = string.Format(Message.ReplaceModuleConfrim, slotNodeStr, moduleNodeStr);
                    if (MyRestrictMessageBox.ShowDialog(msg, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                    {
                        return;
                    }
                }
            }

            var moduleIdentDecimalOutPut = EsiReader.GetDecimalFromHexDec(moduleNode.ModuleIdent);

            // A bad ident is only logged; the user gets no dialog on this path.
            if (!moduleIdentDecimalOutPut.Result)
            {
                Log.Write(Level.Error, moduleIdentDecimalOutPut.ErrorMessage);
                return;
            }

            var moduleIdentDecimal = moduleIdentDecimalOutPut.ReturnValue;

            // Goes through ToString so that whatever numeric type ReturnValue has ends up as a
            // uint; a value outside uint range fails the parse and silently aborts.
            if (!uint.TryParse(moduleIdentDecimal.ToString(), out var moduleIdentDecimalConvert))
            {
                return;
            }

            // The splash form is closed on both paths; on failure it is closed before the error
            // box is shown.
            MySplashScreenManager.ShowForm(UserInterface.AddingModule, "");
            var result = _deviceNode.AddModuleToSlot(slotNode.Index, moduleIdentDecimalConvert, false);
            if (!result.Result)
            {
                MySplashScreenManager.CloseForm();
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            // slotNode.HasModule changes only through the controller's SlotChangedNotify, which
            // reacts to the device's slot collection.
            simpleButtonRemove.Enabled = slotNode.HasModule && CanEdit;

            MySplashScreenManager.CloseForm();

            // Moving focus to the next slot lets repeated adds fill consecutive slots, and
            // triggers the slot focus handler, which refreshes the candidate list.
            FocusNextNode();
        }

        /// <summary>
        /// Double-clicking a module row is another way into the same add path and its checks.
        /// </summary>
        private void TreeListModules_MouseDoubleClick(object? sender, MouseEventArgs e)
        {
            AddModuleToSlot();
        }


        private void SimpleButtonRemove_Click(object sender, EventArgs e)
        {
            RemoveModuleToSlot();
        }

        /// <summary>
        /// Only a focused slot that holds a module is cleared. The confirmation text joins the
        /// slot's display text with a PDO warning and is shown only when the prompt setting is on.
        /// </summary>
        private void RemoveModuleToSlot()
        {
            if (!CanEdit)
            {
                return;
            }

            var slotRecord = treeListSlots.GetDataRecordByNode(treeListSlots.FocusedNode);
            if (slotRecord is not ViewModelSlot slotNode)
            {
                return;
            }

            if (!slotNode.HasModule)
            {
                return;
            }

            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
            {
                var removeModuleCommand = string.Format(Message.RemoveModule, slotNode.Slots);
                var removePdoWarning = Message.ECAT_PDO_REMOVE_WARNING;
                var msg = $"{removeModuleCommand}{Environment.NewLine}{removePdoWarning}";
                if (MyRestrictMessageBox.ShowDialog(this, msg, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                {
                    return;
                }
            }

            MySplashScreenManager.ShowForm(UserInterface.RemovingTheModule, "");
            // No result is checked here; the row updates only through the collection notification
            // that the controller handles.
            _deviceNode.RemoveModuleToSlot(slotNode.Index);
            simpleButtonRemove.Enabled = slotNode.HasModule && CanEdit;
            MySplashScreenManager.CloseForm();

            FocusNextNode();
        }

        /// <summary>
        /// Double-click on a slot and the Delete key both lead to the same remove path.
        /// </summary>
        private void TreeListSlots_MouseDoubleClick(object? sender, MouseEventArgs e)
        {
            RemoveModuleToSlot();
        }

        /// <summary>
        /// Moves focus one slot down. It does nothing when the tree or its focused node is null.
        /// </summary>
        private void FocusNextNode()
        {
            if (treeListSlots is null)
            {
                return;
            }

            if (treeListSlots.FocusedNode is null)
            {
                return;
            }

            treeListSlots.FocusedNode = treeListSlots.FocusedNode.NextNode;
        }

        /// <summary>
        /// Only a right-click opens the popup, which holds the expand-all and collapse-all items.
        /// </summary>
        private void TreeListModules_MouseClick(object? sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            popupMenu1.ShowPopup(Cursor.Position);
        }

        private void BarButtonItemExpandAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            treeListModules.ExpandAll();
        }

        private void BarButtonItemCollapseAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            treeListModules.CollapseAll();
        }

        /// <summary>
        /// Replays UpdateFocus with the stored values, because a call made before the handle
        /// existed stopped early.
        /// </summary>
        private void UserControl_Modules_Load(object sender, EventArgs e)
        {
            UpdateFocus(_buildingBlock, UiState);
        }

        /// <summary>
        /// Keys other than Delete are ignored.
        /// </summary>
        private void TreeListSlots_PreviewKeyDown(object? sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode != Keys.Delete)
            {
                return;
            }

            RemoveModuleToSlot();
        }

        /// <summary>
        /// The controller is disposed first so it detaches from the device's slot collection. The
        /// designer-wired handlers are then removed before the components are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components is not null))
            {
                _viewController?.Dispose();

                // 先解除事件
                treeListModules.GetStateImage -= TreeListModules_GetStateImage;
                treeListModules.NodeCellStyle -= TreeListModules_NodeCellStyle;
                treeListModules.FocusedNodeChanged -= TreeListModules_FocusedNodeChanged;
                treeListModules.ShowingEditor -= TreeListModules_ShowingEditor;
                treeListModules.MouseClick -= TreeListModules_MouseClick;
                treeListModules.MouseDoubleClick -= TreeListModules_MouseDoubleClick;
                simpleButtonRemove.Click -= SimpleButtonRemove_Click;
                simpleButtonAdd.Click -= SimpleButtonAdd_Click;
                treeListSlots.GetStateImage -= TreeListSlots_GetStateImage;
                treeListSlots.NodeCellStyle -= TreeListSlots_NodeCellStyle;
                treeListSlots.FocusedNodeChanged -= TreeListSlots_FocusedNodeChanged;
                treeListSlots.ShowingEditor -= TreeListSlots_ShowingEditor;
                treeListSlots.MouseDoubleClick -= TreeListSlots_MouseDoubleClick;
                barButtonItemCollapseAll.ItemClick -= BarButtonItemCollapseAll_ItemClick;
                barButtonItemExpandAll.ItemClick -= BarButtonItemExpandAll_ItemClick;
                this.Load -= UserControl_Modules_Load;
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. tablePanel1 has five columns: the slot tree in column 1, the add/remove
        /// buttons in column 2 and the module tree in column 3, with 10-pixel margins. The search
        /// box filters treeListModules. The popup menu reuses the collapse-all and expand-all bar
        /// items.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_Modules));
            this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel4 = new DevExpress.Utils.Layout.TablePanel();
            this.searchControl1 = new DevExpress.XtraEditors.SearchControl();
            this.treeListModules = new MyRestrictTreeList();
            this.treeListColumn2 = new TreeListColumn();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel3 = new DevExpress.Utils.Layout.TablePanel();
            this.simpleButtonRemove = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonAdd = new DevExpress.XtraEditors.SimpleButton();
            this.treeListSlots = new MyRestrictTreeList();
            this.treeListColumn1 = new TreeListColumn();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemCollapseAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemExpandAll = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel4)).BeginInit();
            this.tablePanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListModules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).BeginInit();
            this.tablePanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListSlots)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // tablePanel2
            // 
            this.tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 5F)});
            this.tablePanel2.Controls.Add(this.tablePanel4);
            this.tablePanel2.Controls.Add(this.tablePanel1);
            resources.ApplyResources(this.tablePanel2, "tablePanel2");
            this.tablePanel2.Name = "tablePanel2";
            this.tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 35F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            // 
            // tablePanel4
            // 
            this.tablePanel2.SetColumn(this.tablePanel4, 0);
            this.tablePanel4.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 84.7F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15.3F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F)});
            this.tablePanel4.Controls.Add(this.searchControl1);
            this.tablePanel4.Controls.Add(this.labelControl1);
            resources.ApplyResources(this.tablePanel4, "tablePanel4");
            this.tablePanel4.Name = "tablePanel4";
            this.tablePanel2.SetRow(this.tablePanel4, 0);
            this.tablePanel4.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // searchControl1
            // 
            this.searchControl1.Client = this.treeListModules;
            this.tablePanel4.SetColumn(this.searchControl1, 1);
            resources.ApplyResources(this.searchControl1, "searchControl1");
            this.searchControl1.Name = "searchControl1";
            this.searchControl1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Repository.ClearButton(),
                new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControl1.Properties.Client = this.treeListModules;
            this.searchControl1.Properties.NullValuePrompt = resources.GetString("searchControl1.Properties.NullValuePrompt");
            this.tablePanel4.SetRow(this.searchControl1, 0);
            // 
            // treeListModules
            // 
            this.treeListModules.AlwaysExpanded = false;
            this.tablePanel1.SetColumn(this.treeListModules, 3);
            this.treeListModules.Columns.AddRange(new TreeListColumn[] {
                this.treeListColumn2});
            resources.ApplyResources(this.treeListModules, "treeListModules");
            this.treeListModules.Name = "treeListModules";
            this.treeListModules.OptionsBehavior.SmartMouseHover = false;
            this.treeListModules.OptionsCustomization.AllowColumnMoving = false;
            this.treeListModules.OptionsCustomization.AllowFilter = false;
            this.treeListModules.OptionsCustomization.AllowSort = false;
            this.treeListModules.OptionsMenu.EnableColumnMenu = false;
            this.treeListModules.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListModules.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListModules.OptionsSelection.SelectNodesOnRightClick = true;
            this.tablePanel1.SetRow(this.treeListModules, 0);
            this.treeListModules.UseDirectXPaint = DefaultBoolean.False;
            this.treeListModules.GetStateImage += new GetStateImageEventHandler(this.TreeListModules_GetStateImage);
            this.treeListModules.NodeCellStyle += new GetCustomNodeCellStyleEventHandler(this.TreeListModules_NodeCellStyle);
            this.treeListModules.FocusedNodeChanged += new FocusedNodeChangedEventHandler(this.TreeListModules_FocusedNodeChanged);
            this.treeListModules.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListModules_ShowingEditor);
            this.treeListModules.MouseClick += new MouseEventHandler(this.TreeListModules_MouseClick);
            this.treeListModules.MouseDoubleClick += new MouseEventHandler(this.TreeListModules_MouseDoubleClick);
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn2.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.FieldName = "Modules";
            this.treeListColumn2.Name = "treeListColumn2";
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = ((Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.tablePanel4.SetColumn(this.labelControl1, 0);
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            this.tablePanel4.SetRow(this.labelControl1, 0);
            // 
            // tablePanel1
            // 
            this.tablePanel2.SetColumn(this.tablePanel1, 0);
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 50F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F)});
            this.tablePanel1.Controls.Add(this.tablePanel3);
            this.tablePanel1.Controls.Add(this.treeListModules);
            this.tablePanel1.Controls.Add(this.treeListSlots);
            resources.ApplyResources(this.tablePanel1, "tablePanel1");
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel2.SetRow(this.tablePanel1, 1);
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 100F)});
            // 
            // tablePanel3
            // 
            this.tablePanel1.SetColumn(this.tablePanel3, 2);
            this.tablePanel3.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
                new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 5F)});
            this.tablePanel3.Controls.Add(this.simpleButtonRemove);
            this.tablePanel3.Controls.Add(this.simpleButtonAdd);
            resources.ApplyResources(this.tablePanel3, "tablePanel3");
            this.tablePanel3.Name = "tablePanel3";
            this.tablePanel1.SetRow(this.tablePanel3, 0);
            this.tablePanel3.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 10F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 40F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 40F),
                new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 90F)});
            // 
            // simpleButtonRemove
            // 
            this.tablePanel3.SetColumn(this.simpleButtonRemove, 0);
            resources.ApplyResources(this.simpleButtonRemove, "simpleButtonRemove");
            this.simpleButtonRemove.ImageOptions.Image = Resources.cancel_32x32;
            this.simpleButtonRemove.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.simpleButtonRemove.Name = "simpleButtonRemove";
            this.tablePanel3.SetRow(this.simpleButtonRemove, 2);
            this.simpleButtonRemove.Click += new EventHandler(this.SimpleButtonRemove_Click);
            // 
            // simpleButtonAdd
            // 
            resources.ApplyResources(this.simpleButtonAdd, "simpleButtonAdd");
            this.tablePanel3.SetColumn(this.simpleButtonAdd, 0);
            this.simpleButtonAdd.ImageOptions.Image = Resources.prev_32x32;
            this.simpleButtonAdd.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.simpleButtonAdd.Name = "simpleButtonAdd";
            this.tablePanel3.SetRow(this.simpleButtonAdd, 1);
            this.simpleButtonAdd.Click += new EventHandler(this.SimpleButtonAdd_Click);
            // 
            // treeListSlots
            // 
            this.treeListSlots.AlwaysExpanded = false;
            this.tablePanel1.SetColumn(this.treeListSlots, 1);
            this.treeListSlots.Columns.AddRange(new TreeListColumn[] {
                this.treeListColumn1});
            resources.ApplyResources(this.treeListSlots, "treeListSlots");
            this.treeListSlots.Name = "treeListSlots";
            this.treeListSlots.OptionsBehavior.SmartMouseHover = false;
            this.treeListSlots.OptionsCustomization.AllowColumnMoving = false;
            this.treeListSlots.OptionsCustomization.AllowFilter = false;
            this.treeListSlots.OptionsCustomization.AllowSort = false;
            this.treeListSlots.OptionsMenu.EnableColumnMenu = false;
            this.treeListSlots.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListSlots.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListSlots.OptionsSelection.SelectNodesOnRightClick = true;
            this.tablePanel1.SetRow(this.treeListSlots, 0);
            this.treeListSlots.UseDirectXPaint = DefaultBoolean.False;
            this.treeListSlots.GetStateImage += new GetStateImageEventHandler(this.TreeListSlots_GetStateImage);
            this.treeListSlots.NodeCellStyle += new GetCustomNodeCellStyleEventHandler(this.TreeListSlots_NodeCellStyle);
            this.treeListSlots.FocusedNodeChanged += new FocusedNodeChangedEventHandler(this.TreeListSlots_FocusedNodeChanged);
            this.treeListSlots.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListSlots_ShowingEditor);
            this.treeListSlots.MouseDoubleClick += new MouseEventHandler(this.TreeListSlots_MouseDoubleClick);
            this.treeListSlots.PreviewKeyDown += new PreviewKeyDownEventHandler(this.TreeListSlots_PreviewKeyDown);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn1.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "Slots";
            this.treeListColumn1.Name = "treeListColumn1";
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.DrawSizeGrip = true;
            this.bar1.OptionsBar.MinHeight = 40;
            this.bar1.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                this.barButtonItemCollapseAll,
                this.barButtonItemExpandAll});
            this.barManager1.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager1;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager1;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager1;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager1;
            // 
            // barButtonItemCollapseAll
            // 
            resources.ApplyResources(this.barButtonItemCollapseAll, "barButtonItemCollapseAll");
            this.barButtonItemCollapseAll.Id = 0;
            this.barButtonItemCollapseAll.Name = "barButtonItemCollapseAll";
            this.barButtonItemCollapseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCollapseAll_ItemClick);
            // 
            // barButtonItemExpandAll
            // 
            resources.ApplyResources(this.barButtonItemExpandAll, "barButtonItemExpandAll");
            this.barButtonItemExpandAll.Id = 1;
            this.barButtonItemExpandAll.Name = "barButtonItemExpandAll";
            this.barButtonItemExpandAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExpandAll_ItemClick);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCollapseAll),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExpandAll)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // UserControl_Modules
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tablePanel2);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_Modules";
            this.Load += new EventHandler(this.UserControl_Modules_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel4)).EndInit();
            this.tablePanel4.ResumeLayout(false);
            this.tablePanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListModules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).EndInit();
            this.tablePanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListSlots)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Adapts a device's Slots to bindable rows and image collections. It subscribes in the
        /// constructor and must be disposed to unsubscribe.
        /// </summary>
        private class ViewController : PropertyObservable, IDisposable
        {
            private Slots _modules;
            public ViewController(Slots modules)
            {
                _modules = modules;
                // Subscribed before the rows are built, so slot changes on the device update the
                // matching ViewModelSlot and its image.
                _modules.SlotHasModuleList.CollectionChanged += this.SlotChangedNotify;

                ViewModelSlotList = new();
                SlotImageCollection = new();
                ModuleImageCollection = new();
                InitializeViewModelList();
            }

            public BindingList<ViewModelSlot> ViewModelSlotList { get; private set; }
            public ImageCollection SlotImageCollection { get; private set; }
            public ImageCollection ModuleImageCollection { get; private set; }
            /// <summary>
            /// Builds a flat list for the tree, in which ParentID ties each module row to its group
            /// row's ID. Groups with no modules are skipped. Each group row is added after its
            /// modules. ModuleImageCollection is cleared first and refilled, keyed by each row's ID
            /// as a string.
            /// </summary>
            public BindingList<ViewModelModule> GetCanInsertModuleList(uint index)
            {
                ModuleImageCollection.Clear();
                var modules = _modules.GetCanInsertModuleList(index);
                var tempViewModelList = new BindingList<ViewModelModule>();
                foreach (var esiGroupModule in modules)
                {
                    if (esiGroupModule.ModuleInfoList.Any())
                    {
                        // Falls back to the unknown-device image when the group has none.
                        Image groupImage = esiGroupModule.GroupImage ?? Resources.ecat_unknown;
                        var groupInfo = new ViewModelModule(esiGroupModule.GroupClass, groupImage);
                        ModuleImageCollection.Images.Add(groupInfo.Image, groupInfo.ID.ToString());

                        foreach (var esiModule in esiGroupModule.ModuleInfoList)
                        {
                            // X8 formats the ident as eight upper-case hex digits, for example 26
                            // becomes "#x0000001A", the same form ViewModelSlot.SetModule uses.
                            var ident = $"#x{esiModule.ModuleIdent:X8}";
                            Image image;
                            // A module without its own image shows its group's image.
                            if (esiModule.ModuleImage is null)
                            {
                                image = groupInfo.Image ?? Resources.ecat_unknown;
                            }
                            else
                            {
                                image = esiModule.ModuleImage;
                            }

                            var temp = new ViewModelModule(esiModule.ModuleName,
                                                    image,
                                                    esiModule.ModuleClass,
                                                    ident,
                                                    esiModule.Description,
                                                    parentID: groupInfo.ID);

                            ModuleImageCollection.Images.Add(temp.Image, temp.ID.ToString());
                            tempViewModelList.Add(temp);
                        }

                        tempViewModelList.Add(groupInfo);
                    }
                }

                return tempViewModelList;
            }

            /// <summary>
            /// Passes the decision straight to Slots; the slot focus handler skips the rebuild when
            /// this returns false.
            /// </summary>
            public bool IsNeedToUpdateModuleList(uint oldIndex, uint newIndex)
            {
                return _modules.IsNeedToUpdateModuleList(oldIndex, newIndex);
            }

            /// <summary>
            /// Only detaches the collection handler; the image collections and lists are left as
            /// they are.
            /// </summary>
            public void Dispose()
            {
                if (_modules is not null)
                {
                    _modules.SlotHasModuleList.CollectionChanged -= this.SlotChangedNotify;
                }
            }

            /// <summary>
            /// Creates one row per slot, in SlotInfoList order. Each slot's image is stored under
            /// the row's Guid string so GetStateImage can find it.
            /// </summary>
            private void InitializeViewModelList()
            {
                ViewModelSlotList.Clear();

                SlotImageCollection.Clear();
                foreach (var slotInfo in _modules.SlotInfoList)
                {
                    var image = _modules.GetSlotImage(slotInfo.Index);
                    var temp = new ViewModelSlot(slotInfo, image);
                    temp.MinInstances = slotInfo.MinInstances;
                    SlotImageCollection.Images.Add(temp.Image, temp.ID.ToString());
                    ViewModelSlotList.Add(temp);
                }
            }

            /// <summary>
            /// Keeps slot rows in step with the device: Add and Replace set the module from each
            /// new item, and Remove clears it. Rows are matched by slot Index. After each change
            /// the row's image is written back into SlotImageCollection under the same key. Other
            /// actions are ignored.
            /// </summary>
            private void SlotChangedNotify(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                var notifyAction = e.Action;
                switch (notifyAction)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        foreach (var rtuSlotInfo in e.NewItems)
                        {
                            var rtuSlotInfoObject = (SlotInfo)rtuSlotInfo;
                            var node = ViewModelSlotList.FirstOrDefault(x => x.Index == rtuSlotInfoObject.Index);
                            if (node is not null)
                            {
                                var module = rtuSlotInfoObject.Module;
                                if (module is null)
                                {
                                    // A new item without a Module leaves the handler at once, so
                                    // later items in the same event are not processed.
                                    return;
                                }
                                node.AddModule(module);
                                var index = SlotImageCollection.Images.Keys.IndexOf(node.ID.ToString());
                                SlotImageCollection.Images[index] = node.Image;
                            }
                        }

                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        foreach (var rtuSlotInfo in e.OldItems)
                        {
                            var rtuSlotInfoObject = (SlotInfo)rtuSlotInfo;
                            var node = ViewModelSlotList.FirstOrDefault(x => x.Index == rtuSlotInfoObject.Index);
                            if (node is not null)
                            {
                                node.RemoveModule();
                                var index = SlotImageCollection.Images.Keys.IndexOf(node.ID.ToString());
                                SlotImageCollection.Images[index] = node.Image;
                            }
                        }

                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Used for both group rows (ParentID 0, IsRoot) and module rows (ParentID set to the
        /// group's ID).
        /// </summary>
        internal class ViewModelModule : PropertyObservable, IDisposable
        {
            /// <summary>
            /// Static and shared by all instances, so IDs are unique across list rebuilds and never
            /// 0, which leaves 0 free to mean no parent.
            /// </summary>
            private static uint _autoID = 1;

            public ViewModelModule(string name, Image image, string moduleClass = "", string ident = "", string description = "", uint parentID = 0)
            {
                ParentID = parentID;
                ID = _autoID++;
                Name = name;
                Image = image;
                this.ModuleClass = moduleClass;
                ModuleIdent = ident;
                Description = description;
            }

            public uint ID { get; }
            public uint ParentID { get; }
            /// <summary>
            /// Text for the "Modules" column: a group shows only its name, and a module shows
            /// something like "Name (#x0000001A) - Description".
            /// </summary>
            public string Modules => IsRoot ? this.Name : $"{this.Name} ({this.ModuleIdent}) - {this.Description}";

            [Display(AutoGenerateField = false)] public string Name { get; }
            [Display(AutoGenerateField = false)] public Image Image { get; }
            [Display(AutoGenerateField = false)] public string ModuleIdent { get; }
            [Display(AutoGenerateField = false)] public string Description { get; }
            [Display(AutoGenerateField = false)] public string ModuleClass { get; }
            /// <summary>
            /// Add uses this to refuse group rows.
            /// </summary>
            [Display(AutoGenerateField = false)] public bool IsRoot => ParentID == 0;

            // 介面 IDisposable 已實現
            public void Dispose()
            {
            }
        }

        /// <summary>
        /// One slot row. Its displayed text and image depend on whether ModuleName and ModuleIdent
        /// are both set.
        /// </summary>
        internal sealed class ViewModelSlot : PropertyObservable, IDisposable
        {
            /// <summary>
            /// Fallback image used when neither the slot nor its module supplies one.
            /// </summary>
            private Image _slotImage = Resources.ecat_unknown;

            /// <summary>
            /// A new Guid per row serves as the image key. The initial module state comes from
            /// slotInfo.Module.
            /// </summary>
            public ViewModelSlot(SlotInfo slotInfo, Image? slotImage = null)
            {
                Index = slotInfo.Index;
                Name = slotInfo.Name;
                _slotImage = slotImage ?? this._slotImage;
                ID = Guid.NewGuid();

                if (slotInfo.Module is null)
                {
                    UnsetModule();
                }
                else
                {
                    SetModule(slotInfo.Module);
                }
            }

            /// <summary>
            /// Text for the "Slots" column. The index is zero-padded to three digits, so slot 3
            /// named "Slot" with no module reads "003 Slot [--]", and with a module it reads "003
            /// Slot [Name (#x0000001A)]".
            /// </summary>
            public string Slots
            {
                get
                {
                    string temp = this.Index.ToString("d3") + " " + this.Name;
                    if (HasModule)
                    {
                        temp += $" [{ModuleName} ({ModuleIdent})]";
                    }
                    else
                    {
                        temp += " [--]";
                    }

                    return temp;
                }
            }

            [Display(AutoGenerateField = false)] public string Name { get; }
            [Display(AutoGenerateField = false)] public Guid ID { get; set; }
            [Display(AutoGenerateField = false)] public uint Index { get; }
            [Display(AutoGenerateField = false)] public Image Image { get; set; }
            [Display(AutoGenerateField = false)] public string ModuleName { get; private set; }
            [Display(AutoGenerateField = false)] public string ModuleIdent { get; private set; }
            /// <summary>
            /// Requires both the name and the ident to be non-empty; UnsetModule clears both.
            /// </summary>
            [Display(AutoGenerateField = false)] public bool HasModule => !string.IsNullOrEmpty(ModuleName) && !string.IsNullOrEmpty(ModuleIdent);
            [Display(AutoGenerateField = false)] public uint MinInstances { get; set; }


            // 介面 IDisposable 已實現
            public void Dispose()
            {
            }

            /// <summary>
            /// A null module changes nothing. Otherwise the row takes the module's values and
            /// raises a change notification for Slots, so the bound tree redraws the text.
            /// </summary>
            public void AddModule(Module? module)
            {
                if (module is null)
                {
                    return;
                }

                SetModule(module);
                OnPropertyChanged(nameof(Slots));
            }

            /// <summary>
            /// Returns the row to the empty state and notifies that Slots changed.
            /// </summary>
            public void RemoveModule()
            {
                UnsetModule();
                OnPropertyChanged(nameof(Slots));
            }



            /// <summary>
            /// The ident uses the same "#x" plus eight hex digits form as the module list. The
            /// image falls back to the slot's own image.
            /// </summary>
            private void SetModule(Module module)
            {
                ModuleName = module.Name;
                ModuleIdent = $"#x{module.Ident:X8}";
                Image = module.Image ?? _slotImage;
            }

            /// <summary>
            /// Empty strings make HasModule false, and the image reverts to the slot image.
            /// </summary>
            private void UnsetModule()
            {
                ModuleName = string.Empty;
                ModuleIdent = string.Empty;
                Image = _slotImage;
            }
        }
    }
}
