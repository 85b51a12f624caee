/*
 * Edits the tappet table of a ViewModel_XtraUserControl_TappetTableEx in a DevExpress TreeList
 * whose rows are either VM_TableTappetGroup or VM_TableTappetData records; the record type of a
 * row decides its editor, its colours and which columns may be edited. BindingControls must run
 * once the view model is set: it binds either every group with their points as children or only
 * the first group's points, and it subscribes to the view model's TappetTableHandler callbacks.
 * Toolbar buttons, the I, T, A, D and Delete keys, and the context menu turn the focused or
 * clicked record into insert, add or remove calls on the view model, which then calls back to
 * refresh the tree. Focus runs both ways: FocusedNodeChanged writes vm.FocusNode, and the focus
 * callback moves the tree focus to vm.FocusNode by GId.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.ECam.UI
{
    public partial class XtraUserControl_TappetTableEx : XtraUserControlBase
    {
        /// <summary>
        /// When false, FocusedNodeChanged does not push the tree's focus into the view model.
        /// RefreshTreeList clears it while rebinding, so focus moves caused by RefreshDataSource
        /// and ExpandAll do not overwrite vm.FocusNode.
        /// </summary>
        private bool isUpdateFocus = true;
        private bool isRedrawFocus = true;

        public XtraUserControl_TappetTableEx()
        {
            InitializeComponent();
            // Cells are painted by hand in CustomDrawNodeCell, and double buffering keeps that
            // repaint from flickering.
            DoubleBuffered = true;
        }

        /// <summary>
        /// Adds a tappet point relative to the focused row. In single-group mode with no focus, the
        /// point goes to the end of the first group; with a point focused, it goes right after that
        /// point. In multi-group mode a focused group gets a point appended and a focused point
        /// gets one inserted after it. Any other case does nothing, for example no focus in
        /// multi-group mode.
        /// </summary>
        public void BarButtonItem_InsertTappetNode_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_VModelPtr == null)
                return;
            var vm = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;
            var tpList = vm.TappetItemList;
            var treeList = TreeList_TappetTable;
            var node = treeList.FocusedNode;
            if (vm.IsAllowMultiTappetGroup == false)
            {
                // This shortcut applies only when nothing is focused and a first item exists; an
                // empty list falls through to the record lookup below.
                if (node == null && tpList.Count > 0)
                {
                    var sec = tpList.First() as VM_TableTappetGroup;
                    if (sec != null)
                    {
                        // Insert to first group
                        vm.AddNodeTappetDataOnGroup(sec.Group);
                        return;
                    }
                }

                var obj = treeList.GetDataRecordByNode(node);
                var tblTpData = obj as VM_TableTappetData;
                if (tblTpData != null)
                {
                    vm.InsertNodeTappetDataAfter(tblTpData.NodeTpData);
                    return;
                }
            }
            else
            {
                var obj = treeList.GetDataRecordByNode(node);
                var tpgroup = obj as VM_TableTappetGroup;
                if (tpgroup != null)
                {
                    vm.AddNodeTappetDataOnGroup(tpgroup.Group);
                    return;
                }

                var tblTpData = obj as VM_TableTappetData;
                if (tblTpData != null)
                {
                    vm.InsertNodeTappetDataAfter(tblTpData.NodeTpData);
                    return;
                }
            }
        }

        /// <summary>
        /// Inserts a group after the focused group. When a point or nothing is focused, null is
        /// passed instead, and the view model decides where a group goes when no anchor is given.
        /// </summary>
        public void BarButtonItem_AddTappetGroup_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_VModelPtr == null)
                return;
            var vm = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;
            var treeList = TreeList_TappetTable;
            var node = treeList.FocusedNode;
            var tpgroupAfter = treeList.GetDataRecordByNode(node) as VM_TableTappetGroup;
            if (tpgroupAfter != null)
            {
                vm.InsertTappetGroup(tpgroupAfter.Group);
                return;
            }

            vm.InsertTappetGroup(null);
        }

        /// <summary>
        /// Sets the data source by mode and wires the view model's callbacks to this control. It
        /// returns before binding anything when no view model is set, so the refresh handlers below
        /// are subscribed only when _VModelPtr is non-null.
        /// </summary>
        protected override void BindingControls()
        {
            if (_VModelPtr == null)
                return;
            var vModel = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;

            // data binding
            if (vModel.IsAllowMultiTappetGroup)
            {
                // Multi-group mode: the top-level rows are the groups, and each group's
                // SubItemList property supplies its child point rows.
                TreeList_TappetTable.DataSource = vModel.TappetItemList;
                TreeList_TappetTable.ChildListFieldName = "SubItemList";
            }
            else
            {
                // Single-group mode shows only the first group's points as a flat list, so the
                // group-only columns are hidden. With an empty TappetItemList no data source is
                // set at all.
                if (vModel.TappetItemList.Count > 0)
                {
                    TreeList_TappetTable.DataSource = vModel.TappetItemList.First().SubItemList;
                    TreeList_TappetTable.KeyFieldName = "SubItemList";

                    TreeListColumn_GroupID.Visible = false;
                    TreeListColumn_IsShown.Visible = false;
                    TreeListColumn_ShownColor.Visible = false;
                }
            }

            // Called by the view model after it changes FocusNode. It finds the row record that
            // wraps the point or group and focuses the tree node with the matching GId. A null
            // FocusNode clears the tree focus, and an object with no matching record leaves the
            // focus unchanged.
            vModel.TappetTableHandler.RefreshFocusNodeHandler += () =>
            {
                if (vModel.FocusNode != null)
                {
                    var nodeTp = vModel.FocusNode as NodeTappetData;
                    if (nodeTp != null)
                    {
                        var targetVmtp = vModel.FindVmTappetData(nodeTp);
                        if (targetVmtp != null)
                            TreeList_TappetTable.FocusedNode = TreeList_TappetTable.FindNodeByFieldValue("GId", targetVmtp.GId);
                    }
                    else
                    {
                        var nodeTpGrp = vModel.FocusNode as NodeTappetDataGroup;
                        if (nodeTpGrp != null)
                        {
                            var targetVmtp = vModel.FindVmTappetGroup(nodeTpGrp);
                            if (targetVmtp != null)
                                TreeList_TappetTable.FocusedNode = TreeList_TappetTable.FindNodeByFieldValue("GId", targetVmtp.GId);
                        }
                    }
                }
                else
                {
                    TreeList_TappetTable.FocusedNode = null;
                }
            };

            // The view model calls these after it adds, removes or changes items, so the tree
            // reflects the new list without rebinding.
            vModel.TappetTableHandler.RefreshTreeListHandler += RefreshTreeList;
            vModel.TappetTableHandler.RefreshCurrentNodeHandler += RefreshCurrentNode;
            vModel.TappetTableHandler.ExpendTreeNodesHandler += ExpendTreeNodes;

            // ShowingEditor limits editing to a fixed set of columns for each row type.
            TreeList_TappetTable.ShowingEditor += TreeList_TappetTable_ShowingEditor;
            // Expands every group at first so all points are visible.
            TreeList_TappetTable.ExpandAll();
        }

        /// <summary>
        /// While online the whole tree is read-only. The context menu checks the same ReadOnly flag
        /// to leave out its editing items.
        /// </summary>
        protected override void OnlineEventUpdate(bool isOnline)
        {
            TreeList_TappetTable.OptionsBehavior.ReadOnly = isOnline;
        }

        /// <summary>
        /// Gate for opening an editor. On group rows only IsShown and ShownColor may be edited. On
        /// point rows only MasterPosition and the two pass-direction columns may be edited, so
        /// SlavePosition, ID and GroupID stay read-only. Rows of any other record type are not
        /// cancelled here.
        /// </summary>
        private void TreeList_TappetTable_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (_VModelPtr == null)
                return;
            var vm = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;

            var treeList = sender as TreeList;

            TreeListNode pNode = treeList.FocusedNode;

            if (treeList.GetDataRecordByNode(pNode) is VM_TableTappetGroup)
            {
                var fieldName = treeList.FocusedColumn.FieldName;
                if (fieldName != TreeListColumn_IsShown.FieldName && fieldName != TreeListColumn_ShownColor.FieldName)
                {
                    e.Cancel = true;
                }
            }
            else if (treeList.GetDataRecordByNode(pNode) is VM_TableTappetData)
            {
                var fieldName = treeList.FocusedColumn.FieldName;
                if (fieldName != TreeListColumn_PassInPositiveDirection.FieldName &&
                    fieldName != TreeListColumn_PassInNegativeDirection.FieldName &&
                    fieldName != TreeListColumn_MasterPosition.FieldName)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Supplies a new editor for each cell on every call. Group rows get a check box for
        /// IsShown, a colour picker for ShownColor and read-only text elsewhere. Point rows get
        /// masked text for MasterPosition, a drop-down list for each pass direction and read-only
        /// text elsewhere.
        /// </summary>
        private void TreeList_TappetTable_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (_VModelPtr == null)
                return;
            var vm = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;

            var treeList = sender as TreeList;

            if (treeList.GetDataRecordByNode(e.Node) is VM_TableTappetGroup)
            {
                var fieldName = e.Column.FieldName;
                if (fieldName == TreeListColumn_IsShown.FieldName)
                {
                    var item = new RepositoryItemCheckEdit();
                    // Commits as soon as the check box toggles: PostEditor writes the value into
                    // the record and EndCurrentEdit closes the edit, so the view model sees the
                    // change before focus leaves the cell. Begin and EndUpdate wrap this in a
                    // single repaint.
                    item.EditValueChanged += (object ss, EventArgs ee) =>
                    {
                        treeList.BeginUpdate();
                        treeList.PostEditor();
                        treeList.EndCurrentEdit();
                        treeList.EndUpdate();
                    };
                    e.RepositoryItem = item;
                    return;
                }
                else if (fieldName == TreeListColumn_ShownColor.FieldName)
                {
                    var item = new RepositoryItemColorPickEdit
                    {
                        ColorDialogType = ColorDialogType.Advanced,
                        ShowWebColors = false,
                        ShowSystemColors = false,
                        ShowMoreColorsButton = true,
                        ShowAutomaticButton = true
                    };
                    // Commits a picked colour right away, in the same steps as the check box
                    // above.
                    item.EditValueChanged += (object ss, EventArgs ee) =>
                    {
                        treeList.BeginUpdate();
                        treeList.PostEditor();
                        treeList.EndCurrentEdit();
                        treeList.EndUpdate();
                    };

                    // Limits the colour dialog to its RGB tab and gives the dialog a localized
                    // title.
                    item.ColorDialogOptions.ShowTabs = ShowTabs.RGBModel;
                    item.ColorPickDialogShowing += (object sender33, ColorPickDialogShowingEventArgs e33) =>
                    {
                        e33.Form.Text = ResourceGeneral.DialogSelectColors;
                    };
                    e.RepositoryItem = item;
                    return;
                }

                e.RepositoryItem = new RepositoryItemTextEdit
                {
                    ReadOnly = true,
                    AllowFocused = false,
                    UseReadOnlyAppearance = true
                };
            }
            else if (treeList.GetDataRecordByNode(e.Node) is VM_TableTappetData)
            {
                var fieldName = e.Column.FieldName;

                if (fieldName == TreeListColumn_MasterPosition.FieldName)
                {
                    var tb = new RepositoryItemTextEdit();
                    // The regex mask allows an optional minus sign, digits, then an optional
                    // fraction of 1 to 7 digits after the current culture's decimal separator. The
                    // separator is escaped so that "." is not a wildcard. With "." as separator,
                    // "-12.5" is accepted, and an eighth fractional digit cannot be typed.
                    tb.Mask.MaskType = MaskType.RegEx;
                    tb.Mask.EditMask = @"[-]?[0-9]+(\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + @"[0-9]{1,7})?";
                    e.RepositoryItem = tb;
                    return;
                }
                else if (fieldName == TreeListColumn_PassInPositiveDirection.FieldName)
                {
                    var combobox = new RepositoryItemComboBox();
                    // The drop-down list allows picking only from the listed names, not typing
                    // free text.
                    combobox.TextEditStyle = TextEditStyles.DisableTextEditor;
                    // The combo box is used only when the view model returns a name list.
                    // Otherwise no RepositoryItem is set and the column's default editor applies.
                    if (vm.GetPassInPositiveDirectionNamesWithCurture() != null)
                    {
                        combobox.Items.AddRange(vm.GetPassInPositiveDirectionNamesWithCurture().ToList());
                        e.RepositoryItem = combobox;
                        // The list value is committed through the same PostEditor and
                        // EndCurrentEdit steps, with change events in buffered firing mode.
                        e.RepositoryItem.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
                        e.RepositoryItem.EditValueChanged += (object ss, EventArgs ee) =>
                        {
                            treeList.BeginUpdate();
                            treeList.PostEditor();
                            treeList.EndCurrentEdit();
                            treeList.EndUpdate();
                        };
                        return;
                    }
                }
                else if (fieldName == TreeListColumn_PassInNegativeDirection.FieldName)
                {
                    var combobox = new RepositoryItemComboBox();
                    combobox.TextEditStyle = TextEditStyles.DisableTextEditor;
                    // This branch works the same way as the positive-direction branch, but it
                    // fetches the name list only once.
                    var items = vm.GetPassInNegativeDirectionNamesWithCurture();
                    if (items != null)
                    {
                        combobox.Items.AddRange(items.ToList());
                        e.RepositoryItem = combobox;
                        e.RepositoryItem.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
                        e.RepositoryItem.EditValueChanged += (object ss, EventArgs ee) =>
                        {
                            treeList.BeginUpdate();
                            treeList.PostEditor();
                            treeList.EndCurrentEdit();
                            treeList.EndUpdate();
                        };
                        return;
                    }
                }
                else
                {
                    // 只讀其他欄位
                    e.RepositoryItem = new RepositoryItemTextEdit
                    {
                        ReadOnly = true,
                        AllowFocused = false,
                        UseReadOnlyAppearance = true
                    };
                }
            }
        }

        /// <summary>
        /// Paints cells by hand. Group rows are light blue, and deep sky blue when focused. On
        /// point rows, the focused row is deep sky blue, the ID column is light blue and
        /// SlavePosition is light gray; other point cells keep default drawing. A record of neither
        /// type keeps the initial white fill with black text.
        /// </summary>
        private void TreeList_TappetTable_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (_VModelPtr == null)
                return;
            var vm = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;

            var treeList = sender as TreeList;

            var backColor = Brushes.White;
            var foreColor = Brushes.Black;
            // Cleared only for point cells that need no colour of their own, so that the grid
            // draws them itself.
            bool isChange = true;

            if (treeList.GetDataRecordByNode(e.Node) is VM_TableTappetGroup)
            {
                if (e.Node == (sender as TreeList).FocusedNode)
                {
                    backColor = Brushes.DeepSkyBlue;
                    foreColor = Brushes.Black;
                }
                else
                {
                    backColor = Brushes.LightBlue;
                    foreColor = Brushes.Black;
                }
            }
            else if (treeList.GetDataRecordByNode(e.Node) is VM_TableTappetData)
            {
                var fieldName = e.Column.FieldName;

                if (e.Node == (sender as TreeList).FocusedNode)
                {
                    backColor = Brushes.DeepSkyBlue;
                    foreColor = Brushes.Black;
                }
                else if (fieldName == TreeListColumn_ID.FieldName)
                {
                    backColor = Brushes.LightBlue;
                    foreColor = Brushes.Black;
                }
                else if (fieldName.Equals(TreeListColumn_SlavePosition.FieldName))
                {
                    backColor = Brushes.LightGray;
                    foreColor = Brushes.Black;
                }
                else
                {
                    isChange = false;
                }
            }

            // IsShown and ShownColor are never painted here, so the check box and colour swatch
            // keep their editor rendering. For example, a focused point row's MasterPosition cell
            // gets a DeepSkyBlue fill, while its IsShown cell does not.
            var columnName = e.Column.FieldName;
            if (isChange && !columnName.Equals(TreeListColumn_IsShown.FieldName) && !columnName.Equals(TreeListColumn_ShownColor.FieldName))
            {
                // Fills the cell, then draws the cell text with the appearance's font and string
                // format. Handled stops the default drawing from painting over it.
                e.Cache.FillRectangle(backColor, e.Bounds);
                e.Cache.DrawString(
                    e.CellText,
                    e.Appearance.Font,
                    foreColor,
                    e.Bounds,
                    e.Appearance.GetStringFormat());
                e.Handled = true;
            }
        }

        /// <summary>
        /// Pushes the tree focus into the view model: a point row sets vm.FocusNode to its
        /// NodeTpData, a group row sets it to its Group, and anything else sets null. This is
        /// skipped while isUpdateFocus is false, during RefreshTreeList.
        /// </summary>
        private void TreeList_TappetTable_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (isUpdateFocus && _VModelPtr != null)
            {
                var vm = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;

                var tree = TreeList_TappetTable;
                var node = tree.FocusedNode;
                var vmTpData = tree.GetDataRecordByNode(node);

                if (vmTpData is VM_TableTappetData)
                {
                    var vmTpReal = vmTpData as VM_TableTappetData;
                    vm.FocusNode = vmTpReal.NodeTpData;
                }
                else if (vmTpData is VM_TableTappetGroup)
                {
                    var vmTpReal = vmTpData as VM_TableTappetGroup;
                    vm.FocusNode = vmTpReal.Group;
                }
                else
                {
                    vm.FocusNode = null;
                }
            }
        }

        private void TreeList_TappetTable_KeyDown(object sender, KeyEventArgs e)
        {
            var vm = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;
            if (vm == null)
                return;
            if (!vm.ViewController.CanEdit)
                return;
            var treeList = TreeList_TappetTable;
            var node = treeList.FocusedNode;
            var vmObj = treeList.GetDataRecordByNode(node);

            if (e.KeyCode.Equals(Keys.I))
            {
                // Insert a Tappet Data
                if (vmObj != null)
                {
                    var tblTpData = vmObj as VM_TableTappetData;
                    if (tblTpData != null)
                    {
                        vm.InsertNodeTappetDataAfter(tblTpData.NodeTpData);
                    }
                    else if (vmObj != null)
                    {
                        var tpgroup = vmObj as VM_TableTappetGroup;
                        if (tpgroup != null)
                        {
                            vm.InsertTappetGroup(tpgroup.Group);
                        }
                    }
                }
            }
            else if (e.KeyCode.Equals(Keys.T))
            {
                // Add a Tappet Data
                if (vmObj != null)
                {
                    var tblTpData = vmObj as VM_TableTappetData;
                    if (tblTpData != null)
                    {
                        vm.AddNodeTappetDataOnGroup(tblTpData.SuperGroup.Group);
                    }
                    else if (vmObj != null)
                    {
                        var tpgroup = vmObj as VM_TableTappetGroup;
                        if (tpgroup != null)
                        {
                            vm.AddNodeTappetDataOnGroup(tpgroup.Group);
                        }
                    }
                }
            }
            else if (e.KeyCode.Equals(Keys.A))
            {
                // Add a Tappet Group
                if (vmObj != null && vmObj is VM_TableTappetGroup)
                {
                    vm.InsertTappetGroup(null);
                }
            }
            else if (e.KeyCode.Equals(Keys.Delete) || e.KeyCode.Equals(Keys.D))
            {
                // Delete a Tappet
                if (vmObj != null)
                {
                    var tblTpData = vmObj as VM_TableTappetData;
                    if (tblTpData != null)
                    {
                        vm.RemoveNodeTappetData(tblTpData.NodeTpData);
                    }
                    else if (vmObj != null)
                    {
                        var tpgroup = vmObj as VM_TableTappetGroup;
                        if (tpgroup != null)
                        {
                            vm.RemoveTappetGroup(tpgroup.Group);
                        }
                    }
                }
            }
            else
            {
                // Other keys return here before SuppressKeyPress, so they keep their normal
                // TreeList handling.
                return;
            }

            // Any of the shortcut keys is consumed even when no row is focused, so it does not
            // also reach the tree or an editor.
            e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Rebinds after a change to the structure of the list. Each group's SubItemList raises a
        /// reset, then the tree reloads its data source and expands all nodes. isUpdateFocus stays
        /// false for the whole sequence so that focus shifts during the reload do not write back
        /// into vm.FocusNode.
        /// </summary>
        private void RefreshTreeList()
        {
            isUpdateFocus = false;
            // 刷新绑定
            foreach (var tpItem in ((ViewModel_XtraUserControl_TappetTableEx)_VModelPtr).TappetItemList)
            {
                tpItem.SubItemList.ResetBindings();
            }

            TreeList_TappetTable.RefreshDataSource();

            TreeList_TappetTable.ExpandAll();
            isUpdateFocus = true;
        }

        /// <summary>
        /// Expands every node of the tree, so points under newly added groups show up.
        /// </summary>
        private void ExpendTreeNodes()
        {
            TreeList_TappetTable.ExpandAll();
        }

        /// <summary>
        /// When vm.FocusNode is set, this resets the bound list: the group list in multi-group
        /// mode, or the first group's points otherwise. When it is null, only the row for obj is
        /// redrawn. A point row is found by its GId and a group row by its GroupID, and any other
        /// obj does nothing.
        /// </summary>
        private void RefreshCurrentNode(object obj)
        {
            var vm = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;

            if (vm.FocusNode != null)
            {
                if (vm.IsAllowMultiTappetGroup)
                {
                    vm.TappetItemList.ResetBindings();
                }
                else
                {
                    if (vm.TappetItemList.Count > 0)
                    {
                        vm.TappetItemList.First().SubItemList.ResetBindings();
                    }
                }
            }
            else
            {
                var vmData = obj as VM_TableTappetData;
                if (vmData != null)
                {
                    var nodeTable = TreeList_TappetTable.FindNodeByFieldValue("GId", vmData.GId);
                    TreeList_TappetTable.RefreshNode(nodeTable);
                }
                else
                {
                    var vmTpGroup = obj as VM_TableTappetGroup;
                    if (vmTpGroup != null)
                    {
                        var nodeTable = TreeList_TappetTable.FindNodeByFieldValue("GroupID", vmTpGroup.GroupID);
                        TreeList_TappetTable.RefreshNode(nodeTable);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the context menu on every opening after clearing the default items. A click on
        /// empty space offers expand all and collapse all. A group cell offers add, insert and
        /// remove items unless the tree is read-only, plus expand or collapse items when the group
        /// has children. A point cell offers add-after and remove items, and other hit types get an
        /// empty menu.
        /// </summary>
        private void TreeList_TappetTable_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            var vModel = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;
            if (vModel == null)
                return;
            var treeList = sender as TreeList;
            e.Menu.Items.Clear();

            if (e.HitInfo.HitInfoType == HitInfoType.Empty)
            {
                // Expend
                var item1 = new DXMenuItem(ResourceGeneral.MenuItemFullExpand, (ss, ee) => treeList.ExpandAll())
                {
                    ImageOptions = { SvgImage = DevExpress.Utils.Svg.CommonSvgImages.Get(DevExpress.Utils.Svg.CommonSvgImages.Column.OpenedBuiltIn) }
                };
                e.Menu.Items.Add(item1);
                var item2 = new DXMenuItem(ResourceGeneral.MenuItemFullCollapse, (ss, ee) => treeList.CollapseAll())
                {
                    ImageOptions = { SvgImage = DevExpress.Utils.Svg.CommonSvgImages.Get(DevExpress.Utils.Svg.CommonSvgImages.Column.ClosedBuiltIn) }
                };
                e.Menu.Items.Add(item2);

                e.Allow = true;
                return;
            }
            if (e.HitInfo.HitInfoType == HitInfoType.Cell)
            {
                // Master
                object hit = treeList.GetDataRecordByNode(e.HitInfo.Node);
                var vmTpGroup = hit as VM_TableTappetGroup;
                if (vmTpGroup != null)
                {
                    if (!TreeList_TappetTable.OptionsBehavior.ReadOnly)
                    {
                        // Each lambda captures the record that was clicked when the menu opened,
                        // so the action targets that row even if focus moves later.
                        var itemAdd = new DXMenuItem(ResourceECam.MenuItem_AddATappetPoint, (ss, ee) => vModel.AddNodeTappetDataOnGroup(vmTpGroup.Group))
                        {
                            ImageOptions = { Image = ResourceComponentECamUIMsg.BOP_Add_16 }
                        };
                        e.Menu.Items.Add(itemAdd);
                        var itemInsert = new DXMenuItem(ResourceECam.MenuItem_InsertATrack, (ss, ee) => vModel.InsertTappetGroup(vmTpGroup.Group))
                        {
                            BeginGroup = true
                        };
                        e.Menu.Items.Add(itemInsert);
                        var itemRemove = new DXMenuItem(ResourceECam.MenuItem_RemoveATrack, (ss, ee) => vModel.RemoveTappetGroup(vmTpGroup.Group));
                        e.Menu.Items.Add(itemRemove);
                    }
                    if (e.HitInfo.Node.HasChildren)
                    {
                        if (e.HitInfo.Node.Expanded)
                        {
                            var item1 = new DXMenuItem(ResourceGeneral.MenuItemCollapse, (ss, ee) => e.HitInfo.Node.CollapseAll())
                            {
                                ImageOptions = { SvgImage = DevExpress.Utils.Svg.CommonSvgImages.Get(DevExpress.Utils.Svg.CommonSvgImages.Column.ClosedBuiltIn) },
                                BeginGroup = true
                            };
                            e.Menu.Items.Add(item1);
                            var item2 = new DXMenuItem(ResourceGeneral.MenuItemFullCollapse, (ss, ee) => treeList.CollapseAll())
                            {
                                ImageOptions = { SvgImage = DevExpress.Utils.Svg.CommonSvgImages.Get(DevExpress.Utils.Svg.CommonSvgImages.Column.ClosedBuiltIn) }
                            };
                            e.Menu.Items.Add(item2);
                        }
                        else
                        {
                            var item1 = new DXMenuItem(ResourceGeneral.MenuItemExpand, (ss, ee) => e.HitInfo.Node.ExpandAll())
                            {
                                ImageOptions = { SvgImage = DevExpress.Utils.Svg.CommonSvgImages.Get(DevExpress.Utils.Svg.CommonSvgImages.Column.OpenedBuiltIn) }
                            };
                            e.Menu.Items.Add(item1);
                            var item2 = new DXMenuItem(ResourceGeneral.MenuItemFullExpand, (ss, ee) => treeList.ExpandAll())
                            {
                                ImageOptions = { SvgImage = DevExpress.Utils.Svg.CommonSvgImages.Get(DevExpress.Utils.Svg.CommonSvgImages.Column.OpenedBuiltIn) }
                            };
                            e.Menu.Items.Add(item2);
                        }

                        // e.Allow is set for a group row only when it has children; a group with
                        // no children sets no Allow in this branch.
                        e.Allow = true;
                    }

                    return;
                }
                var vmTpData = hit as VM_TableTappetData;
                if (vmTpData != null)
                {
                    if (!TreeList_TappetTable.OptionsBehavior.ReadOnly)
                    {
                        var itemAdd = new DXMenuItem(ResourceECam.MenuItem_AddATappetPoint, (ss, ee) => vModel.InsertNodeTappetDataAfter(vmTpData.NodeTpData))
                        {
                            ImageOptions = { Image = ResourceComponentECamUIMsg.BOP_Add_16 }
                        };
                        e.Menu.Items.Add(itemAdd);
                        var itemRemove = new DXMenuItem(ResourceECam.MenuItem_RemoveTappetPoint, (ss, ee) => vModel.RemoveNodeTappetData(vmTpData.NodeTpData))
                        {
                            ImageOptions = { Image = ResourceComponentECamUIMsg.BOP_Delete_16 }
                        };
                        e.Menu.Items.Add(itemRemove);
                    }
                    // Point rows always allow the menu, but it has no items while the tree is
                    // read-only.
                    e.Allow = true;
                    return;
                }
            }
        }

        /// <summary>
        /// On any mouse press, this marks the view model as the controller's current child view
        /// model.
        /// </summary>
        private void TreeList_TappetTable_MouseDown(object sender, MouseEventArgs e)
        {
            var vModel = (ViewModel_XtraUserControl_TappetTableEx)_VModelPtr;
            if (vModel == null)
                return;

            vModel.ViewController.CurrentChildrenViewModel = vModel;

            // A right click on a cell first moves the focus to that row, so FocusedNodeChanged
            // updates vm.FocusNode before the context menu opens for the same row.
            if (e.Button == MouseButtons.Right)
            {
                var tl = sender as TreeList;
                if (tl != null)
                {
                    var info = tl.CalcHitInfo(e.Location);
                    if (info.Node != null && info.HitInfoType == HitInfoType.Cell)
                        tl.FocusedNode = info.Node;
                }
            }
        }
    }
}
