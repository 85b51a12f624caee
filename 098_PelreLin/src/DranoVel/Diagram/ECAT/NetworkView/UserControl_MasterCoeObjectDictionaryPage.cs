/*
 * Shows the CoE object dictionary parameters of either one EtherCAT device or, when no device is
 * given, every slave of a network, in an editable, checkable tree list. A nested ViewController
 * fills a flat BindingList of VM_Parameter rows, each main entry followed by its sub-entries,
 * whose ID and ParentID are the key and parent field names the tree list uses by default.
 * UpdateFocus disposes the old controller and binds a new one whenever the focus changes. Value
 * edits open a type-specific dialog and are written back through the controller. The header check
 * state is kept as a bool? in repositoryItemCheckEditCheckAll.Tag, recomputed after every check
 * change, and gates upload and download.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.EditValue;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties;
using PelreLin.DranoVel.Network.EtherCAT;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    internal sealed partial class UserControl_MasterCoeObjectDictionaryPage : DevExpress.XtraEditors.XtraUserControl, ICaption, ISkinChangeable
    {
        /// <summary>
        /// Kept only so that each ViewController built in UpdateFocus gets the same UI parameters
        /// as the first one.
        /// </summary>
        private readonly UiParameters _uiParameters;
        /// <summary>
        /// Replaced on every UpdateFocus; the old instance is disposed first so it stops listening
        /// to its device's parameter list.
        /// </summary>
        private ViewController _viewController;

        /// <summary>
        /// Builds the first controller and binds its list right away, so the tree has data before
        /// any UpdateFocus call; a null nodeInfo selects the network-wide view.
        /// </summary>
        public UserControl_MasterCoeObjectDictionaryPage(PelreLin.DranoVel.Network.EtherCAT.Network network, NodeInfo_ECAT_DeviceBase nodeInfo, UiParameters uiParameters)
        {
            InitializeComponent();

            _uiParameters = uiParameters;
            _viewController = new ViewController(network, nodeInfo, _uiParameters);

            treeListParameter.DataSource = _viewController.ViewModelList;
            // The designer turns the column menu and its expand/collapse items off; they are
            // turned back on here at run time.
            treeListParameter.OptionsMenu.EnableColumnMenu = true;
            treeListParameter.OptionsMenu.ShowExpandCollapseItems = true;
        }

        #region ICaption

        public string Caption => SolsaVel.Language.UserInterface.Parameter;

        #endregion

        #region ISkinChangeable

        /// <summary>
        /// No state changes here; the draw and style handlers read AutoColorDefine.FromSkin on
        /// every paint.
        /// </summary>
        public void ChangeSkin()
        {
        }

        #endregion

        /// <summary>
        /// Rebinds the page to a new device, or to the whole network when nodeInfo is null, and is
        /// disabled while a node search is running.
        /// </summary>
        public void UpdateFocus(PelreLin.DranoVel.Network.EtherCAT.Network network, NodeInfo_ECAT_DeviceBase nodeInfo, UiState uiState)
        {
            Enabled = (uiState != UiState.NodeSearching);

            // Disposing clears the old list and detaches its CollectionChanged handler before a
            // new controller subscribes.
            _viewController?.Dispose();
            // The search text is cleared and the search control detached while the data source is
            // swapped; it is attached again only after EndUpdate.
            barEditSearch.EditValue = null;
            repositoryItemSearchControl1.Client = null;

            _viewController = new ViewController(network, nodeInfo, _uiParameters);

            // Paired with EndUpdate below, so the rebinding and width changes repaint once.
            treeListParameter.BeginUpdate();
            treeListParameter.DataSource = _viewController.ViewModelList;
            // The slave address column is only meaningful in the network-wide view, where rows
            // from several slaves are mixed.
            treeListColumnSlaveAddress.Visible = (nodeInfo == null);
            treeListParameter.ExpandAll();

            // Widths are shares of the tree width and add up to the whole width, using designer
            // column order Index, SlaveAddress, Name, Flags, Type, Value, Default. For an 800 px
            // tree: 80, 80, 240, 80, 80, 120, 120.
            if (treeListColumnSlaveAddress.Visible) {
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
                // Column 1 is hidden, so its share goes to Value and Default; for 800 px: Index
                // 80, Name 240, Flags 80, Type 80, Value 160, Default 160.
                treeListParameter.Columns[0].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
                treeListParameter.Columns[2].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.3));
                treeListParameter.Columns[3].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
                treeListParameter.Columns[4].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.1));
                treeListParameter.Columns[5].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.2));
                treeListParameter.Columns[6].Width = Convert.ToInt32(Math.Round(treeListParameter.Width * 0.2));
            }

            // Only an empty tree raises the Index column's minimum width, and within this branch
            // the count is zero, so the value set is 130.
            if (treeListParameter.Nodes.Count == 0)
            {
                treeListParameter.Columns[0].MinWidth = (treeListParameter.Nodes.Count == 0) ? 130 : 110;
            }

            // The tree is left collapsed after the rebinding.
            treeListParameter.CollapseAll();
            treeListParameter.EndUpdate();

            repositoryItemSearchControl1.Client = treeListParameter;

            // Recomputed for the new list, because the header check box must reflect rows the user
            // has not touched yet.
            UpdateCheckAllCheckState();
        }

        /// <summary>
        /// Returns a new button editor on each call. Read-only rows get no MouseDown handler, so
        /// only editable rows can open an edit dialog.
        /// </summary>
        public DevExpress.XtraEditors.Repository.RepositoryItem GetRepositoryItem(VM_Parameter parameter)
        {
            var result = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit
            {
                ReadOnly = parameter.IsReadOnly
            };

            if (!result.ReadOnly)
            {
                result.MouseDown += ButtonEditSettingValue_MouseDown;
            }

            return result;
        }

        /// <summary>
        /// Cancels the in-place editor for every column except Value, for rows that are not
        /// VM_Parameter, and for read-only values, so only editable Value cells ever show the
        /// button.
        /// </summary>
        private void TreeListParameter_ShowingEditor(object sender, CancelEventArgs e)
        {
            // Only except Value cell
            if (treeListParameter.FocusedColumn.FieldName != "DisplayValue")
            {
                e.Cancel = true;
                return;
            }

            // Hide button and cancel editor if data is invalid
            if (!(treeListParameter.GetDataRecordByNode(treeListParameter.FocusedNode) is VM_Parameter vm))
            {
                e.Cancel = true;
                return;
            }

            // If value is read only, don't show button
            if (treeListParameter.FocusedColumn.FieldName == "DisplayValue" && vm.IsReadOnly)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Fires per cell; only the Value column of a VM_Parameter row gets the button editor, and
        /// all other cells keep the column's default editor.
        /// </summary>
        private void TreeListParameter_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(e.Node) is VM_Parameter vm))
            {
                return;
            }

            if (e.Column.FieldName == "DisplayValue")
            {
                e.RepositoryItem = GetRepositoryItem(vm);
            }
        }

        /// <summary>
        /// Read-only colouring wins over edited colouring, so a read-only value that differs from
        /// its default still shows only the grey background.
        /// </summary>
        private void TreeListParameter_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(e.Node) is VM_Parameter vm))
            {
                return;
            }

            if (e.Column.FieldName == "DisplayValue" && vm.IsReadOnly)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
            }
            else if (e.Column.FieldName == "DisplayValue" && vm.IsEditedValue)
            {
                e.Appearance.ForeColor = AutoColorDefine.FromSkin.HAS_EDITED;
            }
        }

        /// <summary>
        /// Selected rows get the skin's selection background on top of the draw-time colours above.
        /// </summary>
        private void TreeListParameter_NodeCellStyle(object sender, DevExpress.XtraTreeList.GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Selected)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
            }
        }

        private void BarButtonItemExpandAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            treeListParameter.ExpandAll();
        }

        private void BarButtonItemCollapseAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            treeListParameter.CollapseAll();
        }

        /// <summary>
        /// Right-click shows the Expand All / Collapse All popup at the screen cursor position;
        /// nodes are already selected on right-click by the designer options.
        /// </summary>
        private void TreeListParameter_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                popupMenu1.ShowPopup(Cursor.Position);
            }
        }

        /// <summary>
        /// Picks the edit dialog by type, and the branch order matters. Arrays come first, then
        /// enums, then any type containing STRING. A type containing BIT other than plain BIT, such
        /// as BIT4, gets the bit-number dialog, while BOOL and BIT get the boolean one. A type
        /// containing INT goes to the signed dialog unless it starts with U, so DINT is signed and
        /// UDINT unsigned. REAL types come next, and anything else falls back to the generic
        /// dialog.
        /// </summary>
        private void ButtonEditSettingValue_MouseDown(object sender, MouseEventArgs e)
        {
            if (!(treeListParameter.GetDataRecordByNode(treeListParameter.FocusedNode) is VM_Parameter vm))
            {
                return;
            }

            // Stays false if the dialog is cancelled or returns the same raw string as vm.Value,
            // so unchanged values are never written.
            bool isValueChanged = false;
            string value = string.Empty;

            if (vm.ParameterInfo.Info.ArrayElementCount > 0)
            {
                // Arrays are edited as a list of raw element strings; vm.Value for an array is
                // those elements joined by spaces.
                var dialog = new EditValueForm_Array(vm.ParameterInfo.ArrayValue.Values.ToList(), vm.ParameterInfo, false);
                if (dialog.ShowDialog() == DialogResult.OK && vm.Value != dialog.Value)
                {
                    isValueChanged = true;
                    value = dialog.Value;
                }
            }
            else if (vm.ParameterInfo.Info.InfoType == SolsaVel.Common.Interface.DescriptionFile.ESI.ObjectDataType.Enum)
            {
                var dialog = new EditValueForm_Enum(vm.Value, vm.ParameterInfo);
                if (dialog.ShowDialog() == DialogResult.OK && vm.Value != dialog.Value)
                {
                    isValueChanged = true;
                    value = dialog.Value;
                }
            }
            else if (vm.ParameterInfo.Type.Contains("STRING"))
            {
                var dialog = new EditValueForm_String(vm.Value, vm.ParameterInfo);
                if (dialog.ShowDialog() == DialogResult.OK && vm.Value != dialog.Value)
                {
                    isValueChanged = true;
                    value = dialog.Value;
                }
            }
            else if (vm.ParameterInfo.Type.Contains("BIT") && !vm.ParameterInfo.Type.Equals("BIT"))
            {
                var dialog = new EditValueForm_BitNumber(vm.Value, vm.ParameterInfo);
                if (dialog.ShowDialog() == DialogResult.OK && vm.Value != dialog.Value)
                {
                    isValueChanged = true;
                    value = dialog.Value;
                }
            }
            else if (vm.ParameterInfo.Type.Equals("BOOL") || vm.ParameterInfo.Type.Equals("BIT"))
            {
                var dialog = new EditValueForm_Bool_Bit(vm.Value, vm.ParameterInfo);
                if (dialog.ShowDialog() == DialogResult.OK && vm.Value != dialog.Value)
                {
                    isValueChanged = true;
                    value = dialog.Value;
                }
            }
            else if (vm.ParameterInfo.Type.Contains("INT") && !vm.ParameterInfo.Type.StartsWith("U"))
            {
                var dialog = new EditValueForm_Int(vm.Value, vm.ParameterInfo);
                if (dialog.ShowDialog() == DialogResult.OK && vm.Value != dialog.Value)
                {
                    isValueChanged = true;
                    value = dialog.Value;
                }
            }
            else if (vm.ParameterInfo.Type.Contains("INT") && vm.ParameterInfo.Type.StartsWith("U"))
            {
                var dialog = new EditValueForm_Uint(vm.Value, vm.ParameterInfo);
                if (dialog.ShowDialog() == DialogResult.OK && vm.Value != dialog.Value)
                {
                    isValueChanged = true;
                    value = dialog.Value;
                }
            }
            else if (vm.ParameterInfo.Type.Contains("REAL"))
            {
                var dialog = new EditValueForm_Real(vm.Value, vm.ParameterInfo);
                if (dialog.ShowDialog() == DialogResult.OK && vm.Value != dialog.Value)
                {
                    isValueChanged = true;
                    value = dialog.Value;
                }
            }
            else
            {
                var dialog = new EditValueForm(vm.Value, vm.ParameterInfo);
                if (dialog.ShowDialog() == DialogResult.OK && vm.Value != dialog.Value)
                {
                    isValueChanged = true;
                    value = dialog.Value;
                }
            }

            if (isValueChanged)
            {
                // Looked up by ID in the current list; if the list was rebuilt while the dialog
                // was open, the old ID is no longer present and nothing is written.
                _viewController.SetValue(value, vm.ID);
            }
        }

        /// <summary>
        /// Each node check writes IsEnabled on the row, so the header state is recomputed after
        /// every single check.
        /// </summary>
        private void TreeListParameter_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            UpdateCheckAllCheckState();
        }

        /// <summary>
        /// The data source is detached before the controller clears its list, so the tree list is
        /// not bound to a list being emptied.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                treeListParameter.DataSource = null;

                _viewController?.Dispose();
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Tag becomes true when every row is checked, false when none is or the list is empty, and
        /// null when mixed; Refresh repaints the tree with the new state.
        /// </summary>
        private void UpdateCheckAllCheckState()
        {
            repositoryItemCheckEditCheckAll.Tag = _viewController.UpdateCheckAllCheckState();
            treeListParameter.Refresh();
        }

        /// <summary>
        /// Detects a left click on the check box drawn in the Index column header. The box starts
        /// TreeLevelWidth pixels right of the column's left edge and 3 logical pixels below its
        /// top, and is 22 by 18 logical pixels. With TreeLevelWidth 21 and 100% scaling, it spans x
        /// 21 to 43 from the column edge.
        /// </summary>
        private void TreeListParameter_MouseUp(object sender, MouseEventArgs e)
        {
            DevExpress.XtraTreeList.TreeList treeList = sender as DevExpress.XtraTreeList.TreeList;
            Point pt = new Point(e.X, e.Y);
            DevExpress.XtraTreeList.TreeListHitInfo info = treeList.CalcHitInfo(pt);
            if (info.Column != null && info.Column.FieldName == "Index" && e.Button == MouseButtons.Left)
            {
                DevExpress.XtraTreeList.ViewInfo.ColumnInfo ci = treeList.ViewInfo.ColumnsInfo[info.Column];
                Rectangle rectangle = new Rectangle(ci.Bounds.Left + treeListParameter.TreeLevelWidth, DPI.LogicalToDeviceUnits(ci.Bounds.Top + 3), DPI.LogicalToDeviceUnits(22), DPI.LogicalToDeviceUnits(18));
                if (rectangle.Contains(pt))
                {
                    SetCheckAll();
                }
            }
        }

        /// <summary>
        /// Only a fully checked header unchecks everything; a mixed (null) or unchecked state
        /// checks every row. For example, 2 of 5 checked gives null, so one click checks all 5.
        /// </summary>
        private void SetCheckAll()
        {
            if ((bool?)repositoryItemCheckEditCheckAll.Tag == true)
            {
                _viewController.SetCheckAll(false);
            }
            else
            {
                _viewController.SetCheckAll(true);
            }

            UpdateCheckAllCheckState();
        }

        /// <summary>
        /// False covers both "no row checked" and an empty list. Download then needs at least one
        /// checked row that is writable, not an array or string, and has a value.
        /// </summary>
        private void BarButtonDownload_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if ((bool?)repositoryItemCheckEditCheckAll.Tag == false)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.PleaseCheckAnyActionItem, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!_viewController.CheckEnabledParametersToDownload())
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.CheckedDownloadItemsError, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            _viewController.ParameterDownload();
        }

        /// <summary>
        /// Upload needs at least one checked row that is readable and not an array; the tree is
        /// refreshed afterwards so uploaded values are shown.
        /// </summary>
        private void BarButtonUpload_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if ((bool?)repositoryItemCheckEditCheckAll.Tag == false)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.PleaseCheckAnyActionItem, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!_viewController.CheckEnabledParametersToUpload())
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.CheckedUploadItemsError, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            _viewController.ParameterUpload();
            treeListParameter.Refresh();
        }

        #region ViewController

        private partial class ViewController : IDisposable
        {
            /// <summary>
            /// Null means the network-wide view, in which rows are built from every slave of
            /// _network.
            /// </summary>
            private readonly NodeInfo_ECAT_DeviceBase _nodeInfo;
            private readonly PelreLin.DranoVel.Network.EtherCAT.Network _network;
            private readonly UiParameters _uiParameters;

            /// <summary>
            /// The list must exist before InitializeViewModel fills it. Only a single-device view
            /// subscribes to parameter list changes; the network-wide view is built once.
            /// </summary>
            public ViewController(PelreLin.DranoVel.Network.EtherCAT.Network network, NodeInfo_ECAT_DeviceBase nodeInfo, UiParameters uiParameters)
            {
                ViewModelList = new BindingList<VM_Parameter>();

                _network = network;
                _nodeInfo = nodeInfo;
                _uiParameters = uiParameters;

                InitializeViewModel();

                if (_nodeInfo != null)
                {
                    _nodeInfo.Parameter.ParameterList.CollectionChanged += ParameterList_CollectionChanged;
                }
            }

            public BindingList<VM_Parameter> ViewModelList;

            /// <summary>
            /// True once any checked row can be read from the device: not write-only and not an
            /// array type.
            /// </summary>
            public bool CheckEnabledParametersToUpload()
            {
                if (ViewModelList.Any(x => x.IsEnabled && !x.IsWriteOnly && !x.Type.Contains("ARRAY")))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// True once any checked row can be written: not read-only, not an array or string
            /// type, and with a non-empty raw value.
            /// </summary>
            public bool CheckEnabledParametersToDownload()
            {
                if (ViewModelList.Any(x => x.IsEnabled && !x.IsReadOnly && !x.Type.Contains("ARRAY") && !x.Type.Contains("STRING") && !string.IsNullOrEmpty(x.Value)))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Writes through VM_Parameter.Value, which stores the raw string in the underlying
            /// ParameterInfo, or splits it into array elements.
            /// </summary>
            public void SetValue(string value, Guid parameterID)
            {
                VM_Parameter vm = ViewModelList.FirstOrDefault(x => x.ID == parameterID);
                if (vm != null)
                {
                    vm.Value = value;
                }
            }

            /// <summary>
            /// Clears the rows and detaches from the device's parameter list; the instance is not
            /// meant to be reused afterwards.
            /// </summary>
            public void Dispose()
            {
                ViewModelList.Clear();

                if (_nodeInfo != null)
                {
                    _nodeInfo.Parameter.ParameterList.CollectionChanged -= ParameterList_CollectionChanged;
                }
            }

            /// <summary>
            /// With 3 rows and 2 checked, neither count equals 3, so the result is null; an empty
            /// list gives false, not true.
            /// </summary>
            public bool? UpdateCheckAllCheckState()
            {
                int count = ViewModelList.Count;

                if (count == 0)
                    return false;

                if (ViewModelList.Count(x => x.IsEnabled) == count)
                    return true;

                if (ViewModelList.Count(x => !x.IsEnabled) == count)
                    return false;

                return null;
            }

            /// <summary>
            /// Each assignment goes through VM_Parameter.IsEnabled, which stores the flag on the
            /// ParameterInfo and raises change notifications for the row.
            /// </summary>
            public void SetCheckAll(bool isEnabled)
            {
                foreach (var parameter in ViewModelList)
                {
                    parameter.IsEnabled = isEnabled;
                }
            }

            private void InitializeViewModel()
            {
                ReloadParameter();
            }

            /// <summary>
            /// Any change to the device's parameter list rebuilds every row, and each rebuild
            /// creates new row IDs.
            /// </summary>
            private void ParameterList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                ReloadParameter();
            }

            /// <summary>
            /// Clear runs while events are still raised, so the bound tree empties immediately.
            /// Events are then off during the many Adds, and a single ResetBindings refreshes the
            /// tree at the end. Rows are added as each main entry followed by its sub-entries,
            /// ordered by index, and by station address first in the network-wide view.
            /// </summary>
            private void ReloadParameter()
            {
                ViewModelList.Clear();
                ViewModelList.RaiseListChangedEvents = false;

                if (_nodeInfo == null)
                {
                    foreach (var nodeInfo in _network.Slaves.OrderBy(x => x.Information.StationAddress))
                    {
                        foreach (var parameterInfo in nodeInfo.Parameter.ParameterList.OrderBy(x => x.Index))
                        {
                            // Main entries carry Guid.Empty as parent and each sub-entry carries
                            // its main entry's new ID, which nests the sub-entries under it.
                            var vmMain = new VM_Parameter(nodeInfo, parameterInfo, Guid.Empty);
                            ViewModelList.Add(vmMain);

                            foreach (var subInfo in parameterInfo.ParameterSubInfo)
                            {
                                var vmSub = new VM_Parameter(nodeInfo, subInfo, vmMain.ID);
                                ViewModelList.Add(vmSub);
                            }
                        }
                    }
                }
                else
                {
                    foreach (var parameterInfo in _nodeInfo.Parameter.ParameterList.OrderBy(x => x.Index))
                    {
                        var vmMain = new VM_Parameter(_nodeInfo, parameterInfo, Guid.Empty);
                        ViewModelList.Add(vmMain);

                        foreach (var subInfo in parameterInfo.ParameterSubInfo)
                        {
                            var vmSub = new VM_Parameter(_nodeInfo, subInfo, vmMain.ID);
                            ViewModelList.Add(vmSub);
                        }
                    }
                }

                ViewModelList.RaiseListChangedEvents = true;
                ViewModelList.ResetBindings();
            }
        }

        /// <summary>
        /// Row model over one ParameterInfo; every displayed value is computed on read from that
        /// object, so rows hold no copy of parameter state.
        /// </summary>
        internal class VM_Parameter : PropertyObservable
        {
            public VM_Parameter(NodeInfo_ECAT_DeviceBase nodeInfo, ParameterInfo parameterInfo, Guid parentID)
            {
                NodeInfo = nodeInfo;
                ParameterInfo = parameterInfo;
                // A fresh ID on every construction, so IDs are only valid until the next
                // ReloadParameter.
                ID = Guid.NewGuid();
                ParentID = parentID;
            }

            public NodeInfo_ECAT_DeviceBase NodeInfo { get; }

            public ParameterInfo ParameterInfo { get; protected set; }

            public Guid ID { get; }
            public Guid ParentID { get; }

            [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "IsEnabled")]
            public bool IsEnabled
            {
                // The check state lives on ParameterInfo, so it survives list rebuilds; the
                // designer binds the node check boxes to this property through CheckBoxFieldName.
                get => ParameterInfo.IsEnabled;
                set
                {
                    ParameterInfo.IsEnabled = value;
                    OnPropertyChanged(nameof(IsEnabled));
                    OnPropertyChanged(nameof(Index));
                }
            }

            [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "Index")]
            public string Index
            {
                get
                {
                    // A main entry without sub-entries shows only the index: index 0x1A00 gives
                    // "0x1A00". Otherwise the sub-index is appended in three decimal digits:
                    // sub-index 2 gives "0x1A00:002", and a main entry that has sub-entries gives
                    // "0x1A00:000".
                    if (ParameterInfo.SubIndex == 0 && ParameterInfo.ParameterSubInfo.Count == 0)
                    {
                        return "0x" + ParameterInfo.Index.ToString("X");
                    }

                    return "0x" + ParameterInfo.Index.ToString("X") + ":" + ParameterInfo.SubIndex.ToString("000");
                }
            }

            [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "SlaveAddress")]
            public string SlaveAddress
            {
                get
                {
                    // Shown in decimal, matching the station-address order used when the
                    // network-wide list is built.
                    return NodeInfo.Information.StationAddress.ToString();
                }
            }

            [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "Name")]
            public string Name
            {
                get => ParameterInfo.Name;
            }

            [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "Flags")]
            public string Flags
            {
                get
                {
                    string pdoStr = string.Empty;
                    // The PDO part and the access part are joined with a space. An RxPdo, RO entry
                    // gives "RX -- (RO)"; any access other than RO or WO is shown as "(RW)".
                    if (ParameterInfo.PdoMapping == SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.TxOrRxPdo)
                    {
                        pdoStr = "RX TX";
                    }
                    else if (ParameterInfo.PdoMapping == SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.RxPdo)
                    {
                        pdoStr = "RX --";
                    }
                    else if (ParameterInfo.PdoMapping == SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.TxPdo)
                    {
                        pdoStr = "-- TX";
                    }
                    else
                    {
                        pdoStr = "-- --";
                    }

                    string accessStr = string.Empty;
                    if (ParameterInfo.FlagAccess == SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.RO)
                    {
                        accessStr = "(RO)";
                    }
                    else if (ParameterInfo.FlagAccess == SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.WO)
                    {
                        accessStr = "(WO)";
                    }
                    else
                    {
                        accessStr = "(RW)";
                    }

                    return pdoStr + " " + accessStr;
                }
            }

            [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "Type")]
            public string Type
            {
                get => ParameterInfo.Type;
            }

            [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "Value")]
            public string DisplayValue
            {
                get
                {
                    // Arrays show each element in sub-index order as upper-case hex with 0x, or
                    // "-" when the element is empty or cannot be formatted; the trailing space is
                    // then trimmed. For example, a failing first element and a second element
                    // formatted as "ff" give "- 0xFF".
                    if (ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        string arrayCoeValue = string.Empty;
                        foreach (var arrayIndexInfo in ParameterInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key))
                        {
                            uint subIdx = arrayIndexInfo.Key;
                            if (string.IsNullOrEmpty(ParameterInfo.ArrayValue[subIdx]))
                            {
                                arrayCoeValue += "- ";
                            }
                            else
                            {
                                MyResult<string> result = ParameterInfo.GetArrayDisplayValue(subIdx, ParameterInfo.ArrayValue[subIdx], SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);
                                if (!result.Result)
                                {
                                    arrayCoeValue += "- ";
                                    continue;
                                }

                                arrayCoeValue += "0x" + result.ReturnValue.ToUpperInvariant() + " ";
                            }
                        }

                        arrayCoeValue = arrayCoeValue.Substring(0, arrayCoeValue.Length - 1);

                        return arrayCoeValue;
                    }
                    else
                    {
                        // An empty or unformattable value shows as "" for string types and "-" for
                        // others.
                        string coeValue = ParameterInfo.Value;

                        if (string.IsNullOrEmpty(coeValue))
                        {
                            return ParameterInfo.Type.Contains("STRING") ? string.Empty : "-";
                        }

                        MyResult<string> resultDec = ParameterInfo.GetDisplayValue(coeValue, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                        if (!resultDec.Result)
                        {
                            return ParameterInfo.Type.Contains("STRING") ? string.Empty : "-";
                        }

                        // Strings, enums, BOOL, BIT, signed INT and REAL types show only the
                        // decimal form. Other types, such as unsigned INT, show both forms:
                        // decimal "255" with hex "ff" gives "255 (0xFF)".
                        if (ParameterInfo.Type.Contains("STRING") || ParameterInfo.Info.EnumList.Any() ||
                            ParameterInfo.Type.Equals("BOOL") || ParameterInfo.Type.Equals("BIT") ||
                            ((ParameterInfo.Type.Contains("INT") && !ParameterInfo.Type.StartsWith("U")) || (ParameterInfo.Type.Contains("REAL"))))
                        {
                            return resultDec.ReturnValue;
                        }
                        else
                        {
                            MyResult<string> resultHex = ParameterInfo.GetDisplayValue(coeValue, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);
                            if (!resultHex.Result)
                            {
                                return "-";
                            }

                            return resultDec.ReturnValue + " (0x" + resultHex.ReturnValue.ToUpperInvariant() + ")";
                        }
                    }
                }
            }

            [Display(AutoGenerateField = false)]
            public string Value
            {
                get
                {
                    // Array elements are joined raw with single spaces, keeping an empty slot for
                    // empty elements: "1", "" and "3" give "1  3". The setter's split on ' ' gives
                    // the same three parts back.
                    if (ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        string arrayCoeValue = string.Empty;
                        foreach (var arrayIndexInfo in ParameterInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key))
                        {
                            uint subIdx = arrayIndexInfo.Key;
                            if (string.IsNullOrEmpty(ParameterInfo.ArrayValue[subIdx]))
                            {
                                arrayCoeValue += " ";
                            }
                            else
                            {
                                arrayCoeValue += ParameterInfo.ArrayValue[subIdx] + " ";
                            }
                        }

                        arrayCoeValue = arrayCoeValue.Substring(0, arrayCoeValue.Length - 1);

                        return arrayCoeValue;
                    }
                    else
                    {
                        return ParameterInfo.Value;
                    }
                }
                // Split parts are assigned by position to the sub-indices in sorted order, so part
                // 0 goes to the lowest sub-index.
                set
                {
                    if (ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        string[] arrayCoeValue = value.Split(' ');
                        foreach (var (Item1, Item2) in ParameterInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key).Select((val, idx) => (val, idx)))
                        {
                            uint subIdx = Item1.Key;
                            int listIndex = Item2;
                            ParameterInfo.ArrayValue[subIdx] = arrayCoeValue[listIndex];
                        }
                    }
                    else
                    {
                        ParameterInfo.Value = value;
                    }

                    OnPropertyChanged(nameof(Value));
                }
            }

            [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "DefaultValue")]
            public string DefaultValue
            {
                // Same formatting rules as DisplayValue, but read from the description file's
                // default value instead of the current value.
                get
                {
                    if (ParameterInfo.Info.ArrayElementCount > 0)
                    {
                        string arrayCoeValue = string.Empty;
                        foreach (var arrayIndexInfo in ParameterInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key))
                        {
                            uint subIdx = arrayIndexInfo.Key;
                            string rawValue = ParameterInfo.GetArrayDefaultValue(subIdx, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                            if (string.IsNullOrEmpty(rawValue))
                            {
                                arrayCoeValue += "- ";
                            }
                            else
                            {
                                MyResult<string> result = ParameterInfo.GetArrayDisplayValue(subIdx, rawValue, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);
                                if (!result.Result)
                                {
                                    arrayCoeValue += "- ";
                                    continue;
                                }

                                arrayCoeValue += "0x" + result.ReturnValue.ToUpperInvariant() + " ";
                            }
                        }

                        arrayCoeValue = arrayCoeValue.Substring(0, arrayCoeValue.Length - 1);

                        return arrayCoeValue;
                    }
                    else
                    {
                        string coeValue = ParameterInfo.Info.DefaultValue;

                        if (string.IsNullOrEmpty(coeValue))
                        {
                            return ParameterInfo.Type.Contains("STRING") ? string.Empty : "-";
                        }

                        MyResult<string> resultDec = ParameterInfo.GetDisplayValue(coeValue, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                        if (!resultDec.Result)
                        {
                            return ParameterInfo.Type.Contains("STRING") ? string.Empty : "-";
                        }

                        if (ParameterInfo.Type.Contains("STRING") || ParameterInfo.Info.EnumList.Any() ||
                            ParameterInfo.Type.Equals("BOOL") || ParameterInfo.Type.Equals("BIT") ||
                            ((ParameterInfo.Type.Contains("INT") && !ParameterInfo.Type.StartsWith("U")) || (ParameterInfo.Type.Contains("REAL"))))
                        {
                            return resultDec.ReturnValue;
                        }
                        else
                        {
                            MyResult<string> resultHex = ParameterInfo.GetDisplayValue(coeValue, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);
                            if (!resultHex.Result)
                            {
                                return "-";
                            }

                            return resultDec.ReturnValue + " (0x" + resultHex.ReturnValue.ToUpperInvariant() + ")";
                        }
                    }
                }
            }

            /// <summary>
            /// These two flags drive the in-place editor, the read-only cell colour, and which
            /// checked rows count for upload and download.
            /// </summary>
            public bool IsReadOnly => ParameterInfo.FlagAccess == SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.RO;
            public bool IsWriteOnly => ParameterInfo.FlagAccess == SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.WO;
            /// <summary>
            /// Compares the formatted strings, not the raw values, so an empty value and an empty
            /// default both show "-" and count as not edited.
            /// </summary>
            public bool IsEditedValue
            {
                get
                {
                    if (DisplayValue == DefaultValue)
                    {
                        return false;
                    }

                    return true;
                }
            }
        }

        #endregion ViewController
    }
}
