/*
 * Shows the CoE object dictionary of one EtherCAT device, or of every slave when no node is given,
 * as rows in a DevExpress tree list where writable values are edited and checked rows are uploaded
 * or downloaded. The control owns a ViewController, which builds a flat BindingList of
 * VM_Parameter rows from the node's parameter list and rebuilds it whenever that list changes.
 * Each VM_Parameter wraps one ParameterInfo and turns its raw fields into the Index, Flags, value
 * and default column strings. UpdateFocus throws the controller away and builds a new one for the
 * newly focused node. The header "check all" state is held as a Boolean? in
 * repositoryItemCheckEditCheckAll.Tag, and the upload and download buttons read it.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Obledex.Diagram.ECAT.NetworkView.EditAreaPage.EditValue;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.Language;
using SolsaVel.Network.EtherCAT;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESI = SolsaVel.Common.Interface.DescriptionFile.ESI;
using ParameterInfo = SolsaVel.Network.EtherCAT.ParameterInfo;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.ECAT.NetworkView
{
    /// <summary>
    /// COE_參數視窗
    /// </summary>
    internal sealed partial class UserControl_MasterCoeObjectDictionaryPage : XtraUserControl, ICaption, ISkinChangeable
    {
        /// <summary>
        /// Kept so that UpdateFocus can pass the same UI parameters to each replacement controller.
        /// </summary>
        private readonly UiParameters _uiParameters;
        /// <summary>
        /// Replaced on every UpdateFocus. The old instance must be disposed first so that it
        /// detaches its CollectionChanged handler from the previous node.
        /// </summary>
        private ViewController _viewController;

        /// <summary>
        /// Turns the column menu and the expand/collapse menu items back on after
        /// InitializeComponent has set both to false.
        /// </summary>
        public UserControl_MasterCoeObjectDictionaryPage(Network network, NodeInfo_ECAT_DeviceBase nodeInfo, UiParameters uiParameters)
        {
            InitializeComponent();

            _uiParameters = uiParameters;
            _viewController = new ViewController(network, nodeInfo, _uiParameters);

            // Binds to the controller's list. Because it is a BindingList, rows added, cleared or
            // reset by the controller show up without any rebinding.
            treeListParameter.DataSource = _viewController.ViewModelList;
            this.treeListParameter.OptionsMenu.EnableColumnMenu = true;
            this.treeListParameter.OptionsMenu.ShowExpandCollapseItems = true;
        }

        public String Caption => UserInterface.Parameter;

        public void ChangeSkin()
        {

        }

        /// <summary>
        /// Order matters here. Dispose the old controller, detach the search control, rebuild the
        /// controller, rebind and size the columns inside BeginUpdate/EndUpdate, then reattach
        /// search and recompute the header check state. A null nodeInfo switches to the all-slaves
        /// view.
        /// </summary>
        public void UpdateFocus(Network network, NodeInfo_ECAT_DeviceBase nodeInfo)
        {
            // 把Event Handler處理掉,因為這種新增刪除節點的動作在UpdateFocus時經常會要重新配置VM綁定的相關資料
            _viewController?.Dispose();
            // Clears any search text and unhooks the search control so that no filter runs against
            // the list while it is being replaced.
            barEditSearch.EditValue = null;
            this.repositoryItemSearchControl1.Client = null;

            _viewController = new ViewController(network, nodeInfo, _uiParameters);

            treeListParameter.BeginUpdate();

            treeListParameter.DataSource = _viewController.ViewModelList;
            // The slave address column is only useful when rows from several slaves are mixed,
            // which happens only when nodeInfo is null.
            treeListColumnSlaveAddress.Visible = nodeInfo == null;
            // Expands before the widths are set. The tree is collapsed again before EndUpdate, so
            // the user always sees the page collapsed.
            treeListParameter.ExpandAll();
            if (treeListColumnSlaveAddress.Visible)
            {
                // Column positions follow the designer order: 0 Index, 1 SlaveAddress, 2 Name, 3
                // Flags, 4 Type, 5 Value, 6 Default. The shares add up to 1.0, so a 1000-pixel
                // tree gives 100, 100, 300, 100, 100, 150 and 150.
                treeListParameter.Columns[0].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
                treeListParameter.Columns[1].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
                treeListParameter.Columns[2].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.3));
                treeListParameter.Columns[3].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
                treeListParameter.Columns[4].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
                treeListParameter.Columns[5].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.15));
                treeListParameter.Columns[6].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.15));
            }
            else
            {
                // Column 1 is hidden here and keeps its width. The other six shares still add up
                // to 1.0, so a 1000-pixel tree gives 100, 300, 100, 100, 200 and 200.
                treeListParameter.Columns[0].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
                treeListParameter.Columns[2].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.3));
                treeListParameter.Columns[3].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
                treeListParameter.Columns[4].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
                treeListParameter.Columns[5].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.2));
                treeListParameter.Columns[6].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.2));
            }

            // 加大第一欄「名稱」的最小寬度
            if (treeListParameter.Nodes.Count == 0)
            {
                // Reached only when the tree has no nodes, so the conditional always gives 130
                // here. Column 0's minimum width is otherwise left unchanged.
                treeListParameter.Columns[0].MinWidth = treeListParameter.Nodes.Count == 0 ? 130 : 110;
            }


            treeListParameter.CollapseAll();
            treeListParameter.EndUpdate();

            // COE增加搜尋功能
            this.repositoryItemSearchControl1.Client = treeListParameter;

            // Sets the header tri-state for the new rows. Without this step the Tag would still
            // describe the previous node's list.
            UpdateCheckAllCheckState();


        }

        /// <summary>
        /// Builds a new button editor on every call. Read-only rows get no MouseDown handler, so
        /// clicking them never opens a value dialog.
        /// </summary>
        public RepositoryItem GetRepositoryItem(VM_Parameter parameter)
        {
            var item = new RepositoryItemButtonEdit()
            {
                ReadOnly = parameter.IsReadOnly,
            };
            if (item.ReadOnly == false)
            {
                item.MouseDown += ButtonEditSettingValue_MouseDown;
            }
            return item;
        }

        /// <summary>
        /// Cancels in-place editing for every column except DisplayValue, for rows that are not
        /// VM_Parameter, and for read-only parameters. Values are changed only through the dialogs
        /// opened from ButtonEditSettingValue_MouseDown.
        /// </summary>
        private void TreeListParameter_ShowingEditor(Object sender, CancelEventArgs e)
        {
            // Read-Only
            if (treeListParameter.FocusedColumn.FieldName != "DisplayValue")
            {
                e.Cancel = true;
                return;
            }
            var vm = treeListParameter.GetDataRecordByNode(treeListParameter.FocusedNode) as VM_Parameter;

            if (vm == null)
            {
                e.Cancel = true;
                return;
            }
            if (treeListParameter.FocusedColumn.FieldName == "DisplayValue" && vm.IsReadOnly)
            {
                e.Cancel = true;
                return;
            }
        }


        /// <summary>
        /// Called for each cell the tree needs an editor for. Only the DisplayValue column gets the
        /// per-row button editor, and every other column keeps its default.
        /// </summary>
        private void TreeListParameter_CustomNodeCellEdit(Object sender, GetCustomNodeCellEditEventArgs e)
        {
            var vm = treeListParameter.GetDataRecordByNode(e.Node) as VM_Parameter;
            if (vm == null)
            {
                return;
            }
            if (e.Column.FieldName == "DisplayValue")
            {
                e.RepositoryItem = GetRepositoryItem(vm);
            }
        }
        /// <summary>
        /// Read-only styling returns early, so a read-only value that differs from its default gets
        /// the read-only background and never the edited foreground color.
        /// </summary>
        private void TreeListParameter_CustomDrawNodeCell(Object sender, CustomDrawNodeCellEventArgs e)
        {
            var vm = treeListParameter.GetDataRecordByNode(e.Node) as VM_Parameter;
            if (vm == null)
            {
                return;
            }
            if (e.Column.FieldName == "DisplayValue" && vm.IsReadOnly)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                return;
            }
            if (e.Column.FieldName == "DisplayValue" && vm.IsEditedValue)
            {
                e.Appearance.ForeColor = AutoColorDefine.FromSkin.HAS_EDITED;
                return;
            }
        }

        /// <summary>
        /// Gives selected rows the skin's selection background in every column.
        /// </summary>
        private void TreeListParameter_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Selected)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        private void BarButtonItemExpandAll_ItemClick(Object sender, ItemClickEventArgs e)
        {
            this.treeListParameter.ExpandAll();
        }

        private void BarButtonItemCollapseAll_ItemClick(Object sender, ItemClickEventArgs e)
        {
            this.treeListParameter.CollapseAll();
        }

        /// <summary>
        /// Shows the Expand All / Collapse All popup at the screen cursor position for any right
        /// click on the tree.
        /// </summary>
        private void TreeListParameter_MouseClick(Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.popupMenu1.ShowPopup(Cursor.Position);
            }
        }
        /// <summary>
        /// Picks a value dialog from the focused row's parameter type, and only writes back when
        /// the dialog returns OK with a value different from vm.Value. The order of the checks
        /// decides which dialog wins: arrays first, then enums, then any type containing "STRING",
        /// then BIT-containing types other than exactly "BIT", then BOOL or BIT, then INT types
        /// split on a leading "U", then REAL, and finally the generic form.
        /// </summary>
        private void ButtonEditSettingValue_MouseDown(Object sender, MouseEventArgs e)
        {
            var vm = treeListParameter.GetDataRecordByNode(treeListParameter.FocusedNode) as VM_Parameter;

            if (vm == null)
            {
                return;
            }

            var result = false;
            var value = String.Empty;
            // Any parameter with array elements takes the array dialog, whatever its Type string
            // says.
            if (vm.ParameterInfo.Info.ArrayElementCount > 0)
            {
                // The dialog gets the element values as a list. Its result is compared against
                // vm.Value, which joins the raw elements with spaces.
                var editValueForm_Array = new EditValueForm_Array(vm.ParameterInfo.ArrayValue.Values.ToList(), vm.ParameterInfo, false);
                if (editValueForm_Array.ShowDialog() == DialogResult.OK)
                {
                    if (vm.Value != editValueForm_Array.Value)
                    {
                        result = true;
                        value = editValueForm_Array.Value;
                    }
                }
            }
            else if (vm.ParameterInfo.Info.InfoType == ESI.ObjectDataType.Enum)
            {
                var editValueForm_Enum = new EditValueForm_Enum(vm.Value, vm.ParameterInfo);
                if (editValueForm_Enum.ShowDialog() == DialogResult.OK)
                {
                    if (vm.Value != editValueForm_Enum.Value)
                    {
                        result = true;
                        value = editValueForm_Enum.Value;
                    }
                }
            }
            else if (vm.ParameterInfo.Type.Contains("STRING"))
            {
                var editValueForm_String = new EditValueForm_String(vm.Value, vm.ParameterInfo);
                if (editValueForm_String.ShowDialog() == DialogResult.OK)
                {
                    if (vm.Value != editValueForm_String.Value)
                    {
                        result = true;
                        value = editValueForm_String.Value;
                    }
                }
            }
            else if (vm.ParameterInfo.Type.Contains("BIT") && !vm.ParameterInfo.Type.Equals("BIT"))
            {
                var editValueForm_BitNumber = new EditValueForm_BitNumber(vm.Value, vm.ParameterInfo);
                if (editValueForm_BitNumber.ShowDialog() == DialogResult.OK)
                {
                    if (vm.Value != editValueForm_BitNumber.Value)
                    {
                        result = true;
                        value = editValueForm_BitNumber.Value;
                    }
                }
            }
            else if (vm.ParameterInfo.Type.Equals("BOOL") || vm.ParameterInfo.Type.Equals("BIT"))
            {
                var editValueForm_Bit = new EditValueForm_Bool_Bit(vm.Value, vm.ParameterInfo);
                if (editValueForm_Bit.ShowDialog() == DialogResult.OK)
                {
                    if (vm.Value != editValueForm_Bit.Value)
                    {
                        result = true;
                        value = editValueForm_Bit.Value;
                    }
                }
            }
            else if (vm.ParameterInfo.Type.Contains("INT") && !vm.ParameterInfo.Type.StartsWith("U"))
            {
                var editValueForm_Int = new EditValueForm_Int(vm.Value, vm.ParameterInfo);
                if (editValueForm_Int.ShowDialog() == DialogResult.OK)
                {
                    if (vm.Value != editValueForm_Int.Value)
                    {
                        result = true;
                        value = editValueForm_Int.Value;
                    }
                }
            }
            else if (vm.ParameterInfo.Type.Contains("INT") && vm.ParameterInfo.Type.StartsWith("U"))
            {
                var editValueForm_Uint = new EditValueForm_Uint(vm.Value, vm.ParameterInfo);
                if (editValueForm_Uint.ShowDialog() == DialogResult.OK)
                {
                    if (vm.Value != editValueForm_Uint.Value)
                    {
                        result = true;
                        value = editValueForm_Uint.Value;
                    }
                }
            }
            else if (vm.ParameterInfo.Type.Contains("REAL"))
            {
                var editValueForm_Real = new EditValueForm_Real(vm.Value, vm.ParameterInfo);
                if (editValueForm_Real.ShowDialog() == DialogResult.OK)
                {
                    if (vm.Value != editValueForm_Real.Value)
                    {
                        result = true;
                        value = editValueForm_Real.Value;
                    }
                }
            }
            else
            {
                var editValueForm = new EditValueForm(vm.Value, vm.ParameterInfo);
                if (editValueForm.ShowDialog() == DialogResult.OK)
                {
                    if (vm.Value != editValueForm.Value)
                    {
                        result = true;
                        value = editValueForm.Value;
                    }
                }
            }

            // Writes through the controller by row ID. The VM setter then updates ParameterInfo
            // and raises PropertyChanged so that the cell repaints.
            if (result)
            {
                _viewController.SetValue(value,vm.ID);
            }
        }

        /// <summary>
        /// Keeps the header tri-state in step after the user toggles a single row's check box.
        /// </summary>
        private void TreeListParameter_AfterCheckNode(Object sender, NodeEventArgs e)
        {
            UpdateCheckAllCheckState();
        }

        /// <summary>
        /// Stores true when every row is checked, false when none are or the list is empty, and
        /// null for a partial selection. The tree is refreshed straight away so the header and the
        /// highlighting repaint.
        /// </summary>
        private void UpdateCheckAllCheckState()
        {
            repositoryItemCheckEditCheckAll.Tag = _viewController.UpdateCheckAllCheckState();
            treeListParameter.Refresh(); // 要立即畫面更新不然反白消失問題
        }

        /// <summary>
        /// Treats a left-button release inside a small box in the Index column header as a click on
        /// the "check all" box. The box starts one tree level (21 pixels) in from the column's left
        /// edge and 3 logical pixels down, and is 22 by 18 logical pixels, scaled for DPI.
        /// </summary>
        private void TreeListParameter_MouseUp(Object sender, MouseEventArgs e)
        {
            var tl = sender as TreeList;
            Point pt = new Point(e.X, e.Y);
            TreeListHitInfo hitInfo = tl.CalcHitInfo(pt);
            if (hitInfo.Column != null && hitInfo.Column.FieldName == "Index" && e.Button == MouseButtons.Left)
            {
                var colInfo = tl.ViewInfo.ColumnsInfo[hitInfo.Column];
                // Only the top edge and the box size go through DPI scaling. The left offset uses
                // the raw column bounds plus TreeLevelWidth.
                System.Drawing.Rectangle checkBoxRect = new System.Drawing.Rectangle(colInfo.Bounds.Left + treeListParameter.TreeLevelWidth, DPI.LogicalToDeviceUnits(colInfo.Bounds.Top + 3), DPI.LogicalToDeviceUnits(22), DPI.LogicalToDeviceUnits(18));
                if (checkBoxRect.Contains(pt))
                {
                    SetCheckAll();
                };
            }
        }

        /// <summary>
        /// Acts as a toggle on the stored tri-state. True clears every row, while false or null
        /// checks every row. For example, 3 of 5 rows checked gives null, so one click checks all
        /// 5.
        /// </summary>
        private void SetCheckAll()
        {
            // A null Tag (partial selection) compares unequal to true, so it is treated like
            // unchecked.
            var isChecked = (Boolean?)repositoryItemCheckEditCheckAll.Tag == true;
            if (isChecked) // 畫面設定的值
            {
                _viewController.SetCheckAll(false);
            }
            else
            {
                _viewController.SetCheckAll(true);
            }
            // 要畫面update 不然會顯示不對
            UpdateCheckAllCheckState();
        }


        /// <summary>
        /// A false Tag means that no row is checked, or that the list is empty. A partial selection
        /// (null) passes the first check.
        /// </summary>
        private void BarButtonDownload_ItemClick(Object sender, ItemClickEventArgs e)
        {
            if ((Boolean?)repositoryItemCheckEditCheckAll.Tag == false)
            {
                MyRestrictMessageBox.ShowDialog(Message.PleaseCheckAnyActionItem, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

                return;
            }

            // Needs at least one checked row that is writable, is not an array or string type, and
            // has a non-empty raw value.
            if (_viewController.CheckEnabledParametersToDownload() == false)
            {
                MyRestrictMessageBox.ShowDialog(Message.CheckedDownloadItemsError, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

                return;
            }

            _viewController.ParameterDownload();
        }

        /// <summary>
        /// Same gate as download, but it uses the upload eligibility rule, which excludes
        /// write-only and array rows.
        /// </summary>
        private void BarButtonUpload_ItemClick(Object sender, ItemClickEventArgs e)
        {
            if ((Boolean?)repositoryItemCheckEditCheckAll.Tag == false)
            {
                MyRestrictMessageBox.ShowDialog(Message.PleaseCheckAnyActionItem, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

                return;
            }

            if (_viewController.CheckEnabledParametersToUpload() == false)
            {
                MyRestrictMessageBox.ShowDialog(Message.CheckedUploadItemsError, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

                return;
            }

            _viewController.ParameterUpload();

            // Refreshes the tree so the values just read into ParameterInfo are shown.
            treeListParameter.Refresh();
        }

        /// <summary>
        /// The controller is disposed only on an explicit dispose while the designer container
        /// exists, which detaches its handler from the node's parameter list.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                _viewController?.Dispose();

                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private partial class ViewController : IDisposable
        {
            /// <summary>
            /// Flat list of rows. Each parameter row is followed straight away by its sub-entry
            /// rows, and each sub-entry carries the parent row's ID in ParentID.
            /// </summary>
            public BindingList<VM_Parameter> ViewModelList;

            private readonly NodeInfo_ECAT_DeviceBase _nodeInfo;
            private readonly Network _network;
            private readonly UiParameters _uiParameters;
            /// <summary>
            /// Fills the list at once. It subscribes to changes only in single-node mode, so the
            /// all-slaves view is not rebuilt when a slave's parameter list changes.
            /// </summary>
            public ViewController(Network network, NodeInfo_ECAT_DeviceBase nodeInfo, UiParameters uiParameters)
            {
                ViewModelList = new BindingList<VM_Parameter>();

                _network = network;
                _nodeInfo = nodeInfo;
                _uiParameters = uiParameters;
                InitializeViewModel();

                //
                // Event Handler
                //
                if (_nodeInfo != null)
                {
                    _nodeInfo.Parameter.ParameterList.CollectionChanged += ParameterList_CollectionChanged;
                }
            }

            /// <summary>
            /// 檢查是否存在Action有啟動的
            /// </summary>
            /// <returns></returns>
            public Boolean CheckEnabledParametersToUpload()
            {
                // True when at least one checked row is neither write-only nor has a type
                // containing "ARRAY".
                if (ViewModelList.Any(x => { return (x.IsEnabled && !x.IsWriteOnly && !x.Type.Contains("ARRAY")); }))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// 檢查是否存在Action有啟動的
            /// </summary>
            /// <returns></returns>
            public Boolean CheckEnabledParametersToDownload()
            {
                // Stricter than the upload rule: string types and rows with an empty raw Value are
                // excluded as well as read-only and array rows.
                if (ViewModelList.Any(x => { return (x.IsEnabled && !x.IsReadOnly && !x.Type.Contains("ARRAY") && !x.Type.Contains("STRING") && !String.IsNullOrEmpty(x.Value) ); }))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Looks the row up by the Guid issued when it was built. An ID from before a reload
            /// matches nothing and is ignored.
            /// </summary>
            public void SetValue(string value, Guid parameterID)
            {
                var vml = ViewModelList.FirstOrDefault(x => { return (x.ID == parameterID); });
                if (vml != null)
                {
                    vml.Value = value;
                    
                }
            }


            /// <summary>
            /// Clears the rows and unsubscribes from the node's parameter list. UpdateFocus calls
            /// this before building the replacement, so the old handler cannot reload a list that
            /// is no longer bound.
            /// </summary>
            public void Dispose()
            {
                ViewModelList.Clear();
                //
                // Event Handler
                //
                if (_nodeInfo != null)
                {
                    _nodeInfo.Parameter.ParameterList.CollectionChanged -= ParameterList_CollectionChanged;
                }
            }

            // Render
            public Boolean? UpdateCheckAllCheckState()
            {
                // Counts checked and unchecked rows over the whole flat list, sub-entry rows
                // included.
                int totalCount = ViewModelList.Count;
                if (totalCount == 0) // 沒有子項目 = 未選取
                {
                    return false;
                }
                else if (ViewModelList.Count(x => x.IsEnabled) == totalCount) // 子項目都已勾選 = 已選取
                {
                    return true;
                }
                else if (ViewModelList.Count(x => x.IsEnabled == false) == totalCount) // 全部都沒勾選 == 沒有選取
                {
                    return false;
                }
                return null; // 只是勾其中幾項 = indeterminate
            }

            /// <summary>
            /// Each assignment writes through to ParameterInfo.IsEnabled and raises change
            /// notifications, so the bound tree updates row by row.
            /// </summary>
            public void SetCheckAll(bool isEnabled)
            {
                foreach (var vm in ViewModelList)
                {
                    vm.IsEnabled = isEnabled;
                }
            }

            private void InitializeViewModel()
            {
                ReloadParameter();
            }

            /// <summary>
            /// Any change to the node's parameter list triggers a full rebuild. All row IDs are
            /// regenerated, so IDs held from before the change become stale.
            /// </summary>
            private void ParameterList_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                ReloadParameter();
            }

            /// <summary>
            /// Clear runs while notifications are still on, so the grid sees the list empty. The
            /// adds then run silently, and ResetBindings sends one refresh at the end. Slaves are
            /// ordered by station address and parameters by Index. For example, a parameter 0x2001
            /// with two sub-entries yields three rows: the parent with ParentID Guid.Empty, and
            /// then two children carrying its ID.
            /// </summary>
            private void ReloadParameter()
            {
                ViewModelList.Clear();
                ViewModelList.RaiseListChangedEvents = false;

                if (_nodeInfo == null)
                {
                    // 顯示所有節點的參數(除了Master)
                    foreach (var slave in _network.Slaves.OrderBy(x => x.Information.StationAddress))
                    {
                        {
                            foreach (var parameter in slave.Parameter.ParameterList.OrderBy(x => x.Index))
                            {
                                // Top-level rows get Guid.Empty as ParentID. That is how they are
                                // told apart from sub-entry rows.
                                var modelParent = new VM_Parameter(slave, parameter, Guid.Empty);
                                ViewModelList.Add(modelParent);
                                foreach (var arrayInfo in parameter.ParameterSubInfo)
                                {
                                    var model = new VM_Parameter(slave, arrayInfo, modelParent.ID);
                                    ViewModelList.Add(model);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 顯示單一節點的參數
                    {
                        {
                            foreach (var parameter in _nodeInfo.Parameter.ParameterList.OrderBy(x => x.Index))
                            {
                                var modelParent = new VM_Parameter(_nodeInfo, parameter, Guid.Empty);
                                ViewModelList.Add(modelParent);
                                foreach (var arrayInfo in parameter.ParameterSubInfo)
                                {
                                    var model = new VM_Parameter(_nodeInfo, arrayInfo, modelParent.ID);
                                    ViewModelList.Add(model);
                                }
                            }
                        }
                    }
                }
                // Notifications must be turned back on before ResetBindings, or the single refresh
                // would not reach the tree.
                ViewModelList.RaiseListChangedEvents = true;
                ViewModelList.ResetBindings();
            }
        }

        /// <summary>
        /// Row model that reads and writes straight through to the wrapped ParameterInfo and holds
        /// no value of its own, apart from its node, ID and parent ID.
        /// </summary>
        internal class VM_Parameter : PropertyObservable
        {

            /// <summary>
            /// A fresh Guid per instance makes every row ID unique within one build of the list.
            /// </summary>
            public VM_Parameter(NodeInfo_ECAT_DeviceBase nodeInfo, ParameterInfo parameterInfo, Guid parentID)
            {
                this.NodeInfo = nodeInfo;
                this.ParameterInfo = parameterInfo;
                this.ID = Guid.NewGuid();
                this.ParentID = parentID;
            }

            public NodeInfo_ECAT_DeviceBase NodeInfo { get; }
            public ParameterInfo ParameterInfo { get; protected set; }
            public Guid ID { get; }
            public Guid ParentID { get; }

            /// <summary>
            /// Check-box state lives on ParameterInfo, so it survives a reload. Index is notified
            /// as well because it is the first column, where the tree draws the node check box.
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = "IsEnabled")]
            public Boolean IsEnabled
            {
                get { return this.ParameterInfo.IsEnabled; }
                set
                {
                    this.ParameterInfo.IsEnabled = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(this.Index));
                }
            }

            /// <summary>
            /// Hex index, plus a three-digit decimal sub-index for sub-entries and for parents that
            /// have sub-entries. For example, Index 0x2001 with SubIndex 0 and no sub-entries gives
            /// "0x2001", and SubIndex 2 gives "0x2001:002".
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = "Index")]
            public String Index
            {
                get
                {
                    if (this.ParameterInfo.SubIndex == 0 && this.ParameterInfo.ParameterSubInfo.Count == 0)
                    {
                        return "0x" + this.ParameterInfo.Index.ToString("X");
                    }
                    else
                    {
                        return "0x" + this.ParameterInfo.Index.ToString("X") + ":" + this.ParameterInfo.SubIndex.ToString("000");
                    }
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = "SlaveAddress")]
            public String SlaveAddress
            {
                get
                {
                    // Station address of the owning node, shown as a decimal string.
                    return this.NodeInfo.Information.StationAddress.ToString();
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = "Name")]
            public String Name
            {
                get { return this.ParameterInfo.Name; }

            }

            /// <summary>
            /// PDO mapping and access flags combined into one string. For example, RxPdo with RO
            /// gives "RX -- (RO)". Any access type other than RO or WO is shown as "(RW)".
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = "Flags")]
            public String Flags
            {
                get
                {
                    var mapping = String.Empty;
                    if (this.ParameterInfo.PdoMapping == ESI.PdoMappingType.TxOrRxPdo)
                    {
                        mapping = "RX TX";
                    }
                    else if (this.ParameterInfo.PdoMapping == ESI.PdoMappingType.RxPdo)
                    {
                        mapping = "RX --";
                    }
                    else if (this.ParameterInfo.PdoMapping == ESI.PdoMappingType.TxPdo)
                    {
                        mapping = "-- TX";
                    }
                    else
                    {
                        mapping = "-- --";
                    }

                    var accessType = String.Empty;
                    if (this.ParameterInfo.FlagAccess == ESI.AccessType.RO)
                    {
                        accessType = "(RO)";
                    }
                    else if (this.ParameterInfo.FlagAccess == ESI.AccessType.WO)
                    {
                        accessType = "(WO)";
                    }
                    else
                    {
                        accessType = "(RW)";
                    }

                    return $"{mapping} {accessType}";
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = "Type")]
            public String Type
            {
                get
                {
                    return this.ParameterInfo.Type;
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = "Value")]
            public String DisplayValue
            {
               
                get
                {
                    // Array elements are shown in key order as "0x" plus upper-case hex, and any
                    // empty or unconvertible element shows as "-". The trailing space is then
                    // trimmed, which assumes at least one array index entry.
                    if (this.ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        var displayString = String.Empty;
                        foreach (var kv in this.ParameterInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key))
                        {
                            var arrayIndex = kv.Key;

                            if (String.IsNullOrEmpty(this.ParameterInfo.ArrayValue[arrayIndex]))
                            {
                                displayString += "- ";
                            }
                            else
                            {
                                var result = this.ParameterInfo.GetArrayDisplayValue(arrayIndex, this.ParameterInfo.ArrayValue[arrayIndex], ESI.ValueType.Hex);
                                if (result.Result == false)
                                {
                                    displayString += "- ";
                                }
                                else
                                {
                                    displayString += "0x" + result.ReturnValue.ToUpperInvariant() + " ";
                                }
                            }
                        }
                        displayString = displayString.Substring(0, displayString.Length - 1);
                        return displayString;
                    }
                    else
                    {
                        // Empty scalars show as blank for string types and "-" otherwise. A failed
                        // decimal conversion follows the same rule.
                        var strValue = this.ParameterInfo.Value;
                        if (String.IsNullOrEmpty(strValue))
                        {
                            if(this.ParameterInfo.Type.Contains("STRING"))
                            {
                                return String.Empty;
                            }
                            return "-";
                        }
                        else
                        {
                            var intDecimal = this.ParameterInfo.GetDisplayValue(strValue, ESI.ValueType.Decimal);
                            if (intDecimal.Result == false)
                            {
                                if (this.ParameterInfo.Type.Contains("STRING"))
                                {
                                    return String.Empty;
                                }
                                return "-";
                            }
                            else
                            {
                                // String, enum, BOOL, BIT, signed integer and REAL values are
                                // shown in decimal only. Any other type that converts shows both
                                // forms. For example, "255" whose hex conversion returns "ff" is
                                // shown as "255 (0xFF)".
                                if (this.ParameterInfo.Type.Contains("STRING") ||
                                    this.ParameterInfo.Info.EnumList.Any() ||
                                    this.ParameterInfo.Type.Equals("BOOL") ||
                                    this.ParameterInfo.Type.Equals("BIT") ||
                                    (this.ParameterInfo.Type.Contains("INT") && !this.ParameterInfo.Type.StartsWith("U")) ||
                                    this.ParameterInfo.Type.Contains("REAL"))
                                {
                                    return intDecimal.ReturnValue;

                                }
                                else
                                {
                                    var intHex = this.ParameterInfo.GetDisplayValue(strValue, ESI.ValueType.Hex);
                                    if (intHex.Result == false)
                                    {
                                        return "-";
                                    }
                                    return intDecimal.ReturnValue + " (0x" + intHex.ReturnValue.ToUpperInvariant() + ")";
                                }
                            }
                        }
                    }
                }
            }

            [Display(AutoGenerateField = false)]
            public String Value
            {
                get
                {
                    // Joins raw array elements with single spaces. An empty element adds only a
                    // space, so its position survives. For example, "1", "" and "3" build "1  3 ",
                    // which is trimmed to "1  3".
                    if (this.ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        var displayString = String.Empty;
                        foreach (var kv in this.ParameterInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key))
                        {
                            var arrayIndex = kv.Key;

                            if (String.IsNullOrEmpty(this.ParameterInfo.ArrayValue[arrayIndex]))
                            {
                                displayString += " ";
                            }
                            else
                            {
                                displayString += this.ParameterInfo.ArrayValue[arrayIndex] + " ";

                            }
                        }
                        displayString = displayString.Substring(0, displayString.Length - 1);
                        return displayString;
                    }
                    else
                    {
                        return this.ParameterInfo.Value;
                    }
                }
                set
                {
                    if (this.ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        // Splitting on single spaces turns "1  3" back into "1", "" and "3". Parts
                        // are assigned to array keys by position in key order, so the string needs
                        // at least one part per key.
                        var valueList = value.Split(' ');
                        foreach (var (kv,myStep) in this.ParameterInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key).Select((val, idx) => (val, idx)))
                        {
                            var arrayIndex = kv.Key;

                            this.ParameterInfo.ArrayValue[arrayIndex] = valueList[myStep];
                        }
                    }
                    else
                    {
                        // Scalars are stored as given. Formatting happens only in the DisplayValue
                        // getter.
                        this.ParameterInfo.Value = value;
                    }
                    OnPropertyChanged();
                }
            }


            /// <summary>
            /// Same formatting rules as DisplayValue, but taken from the device description's
            /// default value. Array defaults are first fetched in decimal and then converted to hex
            /// per element.
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = "DefaultValue")]
            public String DefaultValue
            {
                get
                {
                    if (this.ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        var displayString = String.Empty;
                        foreach (var kv in this.ParameterInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key))
                        {
                            var arrayIndex = kv.Key;
                            var rawValue = this.ParameterInfo.GetArrayDefaultValue(arrayIndex, ESI.ValueType.Decimal);
                            if (String.IsNullOrEmpty(rawValue))
                            {
                                displayString += "- ";
                            }
                            else
                            {
                                var result = this.ParameterInfo.GetArrayDisplayValue(arrayIndex, rawValue, ESI.ValueType.Hex);
                                if (result.Result == false)
                                {
                                    displayString += "- ";
                                }
                                else
                                {
                                    displayString += "0x" + result.ReturnValue.ToUpperInvariant() + " ";
                                }
                            }
                        }
                        displayString = displayString.Substring(0, displayString.Length - 1);
                        return displayString;
                    }
                    else
                    {
                        var vm_v = this.ParameterInfo.Info.DefaultValue;
                        if (String.IsNullOrEmpty(vm_v))
                        {
                            if (this.ParameterInfo.Type.Contains("STRING"))
                            {
                                return String.Empty;
                            }
                            return "-";
                        }
                        else
                        {
                            var intDecimal = this.ParameterInfo.GetDisplayValue(vm_v, ESI.ValueType.Decimal);
                            if (intDecimal.Result == false)
                            {
                                if (this.ParameterInfo.Type.Contains("STRING"))
                                {
                                    return String.Empty;
                                }
                                return "-";
                            }
                            else
                            {
                                if (this.ParameterInfo.Type.Contains("STRING") ||
                                    this.ParameterInfo.Info.EnumList.Any() ||
                                    this.ParameterInfo.Type.Equals("BOOL") ||
                                    this.ParameterInfo.Type.Equals("BIT") ||
                                    (this.ParameterInfo.Type.Contains("INT") && !this.ParameterInfo.Type.StartsWith("U")) ||
                                    this.ParameterInfo.Type.Contains("REAL"))
                                {
                                    return intDecimal.ReturnValue;

                                }
                                else
                                {
                                    var intHex = this.ParameterInfo.GetDisplayValue(vm_v, ESI.ValueType.Hex);
                                    if (intHex.Result == false)
                                    {
                                        return "-";
                                    }
                                    return intDecimal.ReturnValue + " (0x" + intHex.ReturnValue.ToUpperInvariant() + ")";
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// True only for RO access. It drives editor cancellation, the read-only background and
            /// the download filter.
            /// </summary>
            public Boolean IsReadOnly
            {
                get
                {
                    return this.ParameterInfo.FlagAccess == ESI.AccessType.RO;
                }
            }

            /// <summary>
            /// True only for WO access, which keeps the row out of the upload eligibility check.
            /// </summary>
            public Boolean IsWriteOnly
            {
                get
                {
                    return this.ParameterInfo.FlagAccess == ESI.AccessType.WO;
                }
            }

            /// <summary>
            /// Compares the two formatted strings, not the raw values. It is recomputed on every
            /// access, which includes each time a value cell is drawn.
            /// </summary>
            public Boolean IsEditedValue
            {
                get { return this.DisplayValue != this.DefaultValue; }
            }

        }
    }
}
