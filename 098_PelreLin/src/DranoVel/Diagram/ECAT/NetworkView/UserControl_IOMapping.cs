/*
 * Shows the EtherCAT IO mapping of the focused network node in a tree list. Users can edit symbols
 * and comments, auto-fill or clear symbols, and move the mapping to and from an .xlsx sheet.
 * UpdateFocus is the entry point: it builds a view controller for either the master node or one
 * slave, binds that controller's ViewModelList to the tree list through a shared agent, and sets
 * which toolbar items are usable. Tree list events hand per-row editor choice, colouring and edit
 * permission to the row view models. Import reads a four-column sheet keyed by station address and
 * PDO indices, checks all matched rows before changing any, then writes symbols and comments;
 * export writes that same layout.
 */
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    using DevExpress.Utils;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Columns;
    using SolsaVel.Common.CustomUI.Appearance;
    using SolsaVel.Common.Utility;
    using SolsaVel.Define.Project;
    using SolsaVel.Language;
    using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage;
    using PelreLin.DranoVel.Network.EtherCAT;
    using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
    using OfficeOpenXml;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using static SolsaVel.Common.CustomUI.MyRestrictMessageBox;
    using CustomUI = SolsaVel.Common.CustomUI;
    using Language = SolsaVel.Language;
    using Message = SolsaVel.Language.Message;

    /// <summary>
    /// Hosts the tree list and toolbar for one network. Enabled bar items changed while the control
    /// is hidden are replayed when it is shown again (see SetBarItemEnabled and the VisibleChanged
    /// handler).
    /// </summary>
    internal sealed class UserControl_IOMapping : DevExpress.XtraEditors.XtraUserControl, ISkinChangeable
    {
        /// <summary>
        /// Links the tree list to the current view controller. Import, export and the symbol
        /// buttons reach the bound rows through its ViewController, which UpdateFocus swaps on each
        /// focus change.
        /// </summary>
        private readonly CommonEditAreaTreeListAgent<UserControl_IOMapping_ViewModel> _treeListAgent;
        /// <summary>
        /// Bar items whose Enabled value changed while the control was not visible. The
        /// VisibleChanged handler re-applies them and then empties the set.
        /// </summary>
        private readonly HashSet<DevExpress.XtraBars.BarItem> _dirtyBarItems = new HashSet<DevExpress.XtraBars.BarItem>();

        private Network _network;
        /// <summary>
        /// The slave last focused. It is only set when the focused node id is found among the
        /// network's slaves.
        /// </summary>
        private NodeInfo_ECAT_DeviceBase _nodeInfo;
        /// <summary>
        /// Last focus handed to UpdateFocus, kept so the Load handler can replay it once the handle
        /// exists.
        /// </summary>
        private SolsaVel.ProjectFile.V0008.BuildingBlock _currentFocus;

        private System.ComponentModel.IContainer components;
        private CustomUI.MyRestrictTreeList IOMapping_TreeList;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarButtonItem barButtonTag;
        private DevExpress.XtraBars.BarButtonItem barButtonClear;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarEditItem barEditItemSearch;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchControl repositoryItemSearchControl1;
        private TreeListColumn treeListColumn_Name;
        private TreeListColumn treeListColumn_DataType;
        private TreeListColumn treeListColumn_Offset;
        private TreeListColumn treeListColumn_Size;
        private TreeListColumn treeListColumn_Symbol;
        private TreeListColumn treeListColumn_Comment;
        private DevExpress.XtraBars.BarButtonItem barButtonItemImport;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExport;
        private TreeListColumn treeListColumn1;
        private TreeListColumn treeListColumn2;

        public UserControl_IOMapping(Network network)
        {
            this._network = network;
            // InitializeComponent must run first, because the agent below is given
            // IOMapping_TreeList, which is created there.
            this.InitializeComponent();


            _treeListAgent = new CommonEditAreaTreeListAgent<UserControl_IOMapping_ViewModel>(IOMapping_TreeList, null);


            this.SetSearchBehavior();
            this.IOMapping_TreeList.UseDirectXPaint = DefaultBoolean.False;
        }

        /// <summary>
        /// Replaced on every UpdateFocus that reaches a binding branch. The previous instance is
        /// disposed only after the tree list's DataSource has been cleared.
        /// </summary>
        internal UserControl_IOMapping_ViewController ViewController { get; set; }

        internal UiState UiState { get; set; }

        /// <summary>
        /// Any skin other than Dark gets the light icons, which match the images set in
        /// InitializeComponent.
        /// </summary>
        public void ChangeSkin()
        {
            if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == SolsaVel.Define.Enum.EnvironmentSettingThemeStyle.Dark)
            {
                this.barButtonClear.ImageOptions.Image = Properties.Resources.clear_dark_16x16;
                this.barButtonTag.ImageOptions.Image = Properties.Resources.tag_dark_16x16;
            }
            else
            {
                this.barButtonClear.ImageOptions.Image = Properties.Resources.clear_light_16x16;
                this.barButtonTag.ImageOptions.Image = Properties.Resources.tag_light_16x16;
            }
        }

        /// <summary>
        /// Rebuilds the binding for the node in currentFocus. If it is the master node, the view
        /// controller is built from the whole network and import and export are shown. Otherwise
        /// the node is looked up in Slaves, import and export are hidden, and the clear and tag
        /// buttons follow that slave's IoMapping.IsEditable.
        /// </summary>
        public void UpdateFocus(SolsaVel.ProjectFile.V0008.BuildingBlock currentFocus, UiState uiState)
        {
            this._currentFocus = currentFocus;

            // Before the handle exists only the focus and UI state are stored. The Load handler
            // calls UpdateFocus again with them.
            if (!this.IsHandleCreated)
            {
                this.UiState = uiState;
                return;
            }

            // With the handle created but no focus, nothing is bound and UiState keeps its
            // previous value.
            if (this._currentFocus == null)
            {
                return;
            }

            this.UiState = uiState;
            // The whole control is disabled only in the Offline state; every other state leaves it
            // usable.
            this.Enabled = !(uiState == UiState.Offline);
            if (this._network.MasterNode.Id == currentFocus.NodeId)
            {
                this.SetBarItemEnabled(this.barButtonClear, true);
                this.SetBarItemEnabled(this.barButtonTag, true);
                this.barButtonItemImport.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                this.barButtonItemExport.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                try
                {
                    this.IOMapping_TreeList.BeginUpdate();
                    // DataSource is cleared before the old controller is disposed, so the tree
                    // list no longer holds that controller's list when it goes away.
                    this.IOMapping_TreeList.DataSource = null;
                    this.ViewController?.Dispose();
                    this.ViewController = new UserControl_IOMapping_ViewController(this._network);
                    _treeListAgent.ViewController = ViewController;

                    this.IOMapping_TreeList.DataSource = _treeListAgent.ViewController.ViewModelList;
                    // The controller may call this callback later. Invoke runs ExpandAll on the
                    // control's UI thread, and the nested BeginInvoke queues the column fitting to
                    // run after that call has returned. Indices 0 to 3 are passed; the columns
                    // added in InitializeComponent are, in order, Name, DataType, Offset, Size,
                    // Symbol and Comment.
                    _treeListAgent.ViewController.RefreshDataSource = () => { IOMapping_TreeList.Invoke((Action)(() => { this.IOMapping_TreeList.ExpandAll(); IOMapping_TreeList.BeginInvoke((Action)(() => { this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(0); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(1); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(2); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(3); })); })); };
                }
                finally
                {
                    // EndUpdate sits in finally so the tree list leaves update mode even if
                    // building the controller throws. ExpandAll and the queued column fitting then
                    // run on the new data.
                    this.IOMapping_TreeList.EndUpdate();
                    this.IOMapping_TreeList.ExpandAll();
                    IOMapping_TreeList.BeginInvoke((Action)(() => { this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(0); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(1); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(2); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(3); }));
                }
            }
            else
            {
                this.barButtonItemImport.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barButtonItemExport.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                // If the focused id is not a slave, the method returns with import and export
                // already hidden and the previous controller still bound.
                NodeInfo_ECAT_DeviceBase focusNodeInfo = this._network.Slaves.FirstOrDefault(x => x.Id == currentFocus.NodeId);
                if (focusNodeInfo == null)
                {
                    return;
                }

                this._nodeInfo = focusNodeInfo;
                this.SetBarItemEnabled(this.barButtonClear, this._nodeInfo.IoMapping.IsEditable);
                this.SetBarItemEnabled(this.barButtonTag, this._nodeInfo.IoMapping.IsEditable);
                try
                {
                    this.IOMapping_TreeList.BeginUpdate();
                    this.IOMapping_TreeList.DataSource = null;
                    this.ViewController?.Dispose();
                    this.ViewController = new UserControl_IOMapping_ViewController(this._network, this._nodeInfo);
                    _treeListAgent.ViewController = ViewController;

                    this.IOMapping_TreeList.DataSource = _treeListAgent.ViewController.ViewModelList;
                    // Same refresh callback as in the master branch, bound to the controller for
                    // this slave.
                    _treeListAgent.ViewController.RefreshDataSource = () => { IOMapping_TreeList.Invoke((Action)(() => { this.IOMapping_TreeList.ExpandAll(); IOMapping_TreeList.BeginInvoke((Action)(() => { this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(0); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(1); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(2); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(3); })); })); };
                }
                finally
                {
                    this.IOMapping_TreeList.EndUpdate();
                    this.IOMapping_TreeList.ExpandAll();

                    IOMapping_TreeList.BeginInvoke((Action)(() => { this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(0); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(1); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(2); this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(3); }));
                }
            }
        }

        /// <summary>
        /// Does nothing when the value is unchanged, so only real changes are recorded. A change
        /// made while the control is hidden is also noted in _dirtyBarItems.
        /// </summary>
        private void SetBarItemEnabled(DevExpress.XtraBars.BarItem b, bool enabled)
        {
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

        private void UserControl_IOMapping_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
            {
                return;
            }

            try
            {
                SuspendLayout();
                // Each item is toggled twice, which ends at the value it already had, so its
                // Enabled state is set again now that the control is visible.
                foreach (DevExpress.XtraBars.BarItem item in _dirtyBarItems)
                {
                    item.Enabled = !item.Enabled;
                    item.Enabled = !item.Enabled;
                }
            }
            finally
            {
                // Clearing in finally empties the set even if an item throws, so stale items are
                // not replayed on the next show.
                _dirtyBarItems.Clear();
                ResumeLayout();
            }
        }

        private void SetSearchBehavior()
        {
            // Searching goes through the toolbar search control, whose Client is this tree list,
            // so the tree list's own find panel is switched off.
            this.IOMapping_TreeList.OptionsFind.AllowFindPanel = false;
        }

        /// <summary>
        /// Lets each row's view model choose its cell editor. Nodes whose record is not a view
        /// model keep the default editor.
        /// </summary>
        private void TreeListParameterSetting_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (!(this.IOMapping_TreeList.GetDataRecordByNode(e.Node) is UserControl_IOMapping_ViewModel treeListRecord))
            {
                return;
            }

            treeListRecord.CustomNodeCellEdit(sender, e);
        }

        /// <summary>
        /// Row visibility comes from the view model's Visible flag. Setting Handled stops the tree
        /// list from applying its own filter result to the row.
        /// </summary>
        private void TreeListParameterSetting_CustomRowFilter(object sender, CustomRowFilterEventArgs e)
        {
            UserControl_IOMapping_ViewModel treeListRecord = (sender as TreeList).GetDataRecordByNode(e.Node) as UserControl_IOMapping_ViewModel;
            e.Visible = treeListRecord.Visible;
            e.Handled = true;
        }

        private void BarButtonAutoFillSymbol_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Validate commits any open cell edit before the controller fills symbols. The splash
            // is closed and then reopened, so only one is shown while AutoFillSymbol runs.
            this.Validate();
            CustomUI.MySplashScreenManager.CloseForm();
            CustomUI.MySplashScreenManager.ShowForm(string.Empty, string.Empty);
            (this._treeListAgent.ViewController as UserControl_IOMapping_ViewController).AutoFillSymbol();
            CustomUI.MySplashScreenManager.CloseForm();
        }

        private void BarButtonClearSymbol_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Same sequence as auto-fill: commit the pending edit, show one splash, clear the
            // symbols, close the splash.
            this.Validate();
            CustomUI.MySplashScreenManager.CloseForm();
            CustomUI.MySplashScreenManager.ShowForm(string.Empty, string.Empty);
            (this._treeListAgent.ViewController as UserControl_IOMapping_ViewController).ClearSymbol();
            CustomUI.MySplashScreenManager.CloseForm();
        }

        /// <summary>
        /// Keeps the scroll position across a data refresh by restoring the top visible node index
        /// afterwards.
        /// </summary>
        private void ViewController_RefreshDataSource()
        {
            int topIndex = this.IOMapping_TreeList.TopVisibleNodeIndex;
            this.IOMapping_TreeList.RefreshDataSource();
            this.IOMapping_TreeList.TopVisibleNodeIndex = topIndex;
        }

        /// <summary>
        /// Refits the same four column indices as UpdateFocus whenever the tree list changes size.
        /// </summary>
        private void IOMapping_TreeList_Resize(object sender, EventArgs e)
        {
            this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(0);
            this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(1);
            this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(2);
            this.IOMapping_TreeList.ColumnBestFitAndFixedWidth(3);
        }

        private void UserControl_IOMapping_Load(object sender, EventArgs e)
        {
            // The Load event fires once the handle exists. If no focus was stored, UpdateFocus
            // returns without binding anything.
            this.UpdateFocus(this._currentFocus, this.UiState);
        }

        /// <summary>
        /// Import expects a sheet whose cell A1 reads "Key", with exactly four used columns: key,
        /// name, symbol and comment. Row 1 is a header and data starts at row 2. Any format or
        /// content error thrown below is shown as an error box, and the finally block closes the
        /// splash on every exit, including the early returns.
        /// </summary>
        private void BarButtonItemImport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = "EtherCAT IO Mapping|*.xlsx",
                Title = Message.IMPORT_IO_MAPPING_FILE,
                Multiselect = false
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                CustomUI.MySplashScreenManager.ShowForm(string.Empty, string.Empty);
                try
                {
                    // Maps each key to its whole row. Keys must be unique within the file, so a
                    // repeated key stops the import before any item is changed.
                    Dictionary<string, (string, string, string, string)> excelData = new Dictionary<string, (string, string, string, string)>();
                    ExcelWorksheet worksheet = new ExcelPackage(new FileInfo(openFileDialog.FileName))
                        .Workbook.Worksheets[1];

                    if (worksheet.Dimension.Rows == 0)
                        throw new Exception(Message.FILE_FORMAT_ERROR);

                    if (worksheet.Cells[1, 1].Text != "Key")
                        throw new Exception(Message.FILE_FORMAT_ERROR);

                    var start = worksheet.Dimension.Start;
                    var end = worksheet.Dimension.End;

                    for (int row = start.Row + 1; row <= end.Row; row++)
                    {
                        // The column count is checked inside the loop, so a sheet with only the
                        // header row is not checked here.
                        if (end.Column != 4)
                            throw new Exception(Message.FILE_FORMAT_ERROR);

                        string key = worksheet.Cells[row, 1].Text;
                        string name = worksheet.Cells[row, 2].Text;
                        string symbol = worksheet.Cells[row, 3].Text;
                        string comment = worksheet.Cells[row, 4].Text;
                        if (excelData.ContainsKey(key))
                            throw new Exception(Message.KEY_DUPLICATE);

                        var mappingInfo = (key, name, symbol, comment);
                        excelData[key] = mappingInfo;
                    }

                    // A sheet with no data rows, or a view with no bound rows, ends the import
                    // quietly with nothing changed.
                    if (!excelData.Any())
                        return;

                    if (!_treeListAgent.ViewController.ViewModelList.Any())
                        return;

                    // First pass, validation only. Keys use the export format
                    // station.PdoIndex.PdoEntryIndex.PdoEntrySubIndex; for example "1001.5.6.1"
                    // matches the row whose StationAddress is "1001" and whose indices print as 5,
                    // 6 and 1. Keys that match no row are skipped.
                    foreach (var ioMappingInfo in excelData)
                    {
                        string[] masterAddr = ioMappingInfo.Key.Trim().Split('.');
                        if (masterAddr.Any())
                        {
                            var viewModel = _treeListAgent.ViewController.ViewModelList.FirstOrDefault(x => ((IoMappingInfo)x.Item).StationAddress == masterAddr[0] && ((IoMappingInfo)x.Item).PdoIndex.ToString() == masterAddr[1] && ((IoMappingInfo)x.Item).PdoEntryIndex.ToString() == masterAddr[2] && ((IoMappingInfo)x.Item).PdoEntrySubIndex.ToString() == masterAddr[3]);
                            if (viewModel != null)
                            {
                                if (viewModel.Item is IoMappingInfo matchItem)
                                {
                                    // The name column must equal
                                    // DeviceName[StationAddress].PdoEntryName, ignoring case. For
                                    // example, device "Drive" at "1001" with entry "Status" must
                                    // read "Drive[1001].Status".
                                    if (!$@"{matchItem.DeviceName}[{matchItem.StationAddress}].{matchItem.PdoEntryName}".Equals(ioMappingInfo.Value.Item2, StringComparison.OrdinalIgnoreCase))
                                    {
                                        throw new Exception(string.Format(Message.KEY_NAME_MISMATCH, ioMappingInfo.Value.Item2));
                                    }
                                    else if (!string.IsNullOrWhiteSpace(ioMappingInfo.Value.Item3))
                                    {
                                        // Only non-blank symbols are checked. Each must pass the
                                        // item's legality check, which is waited on synchronously,
                                        // and must not appear in another key's row, compared
                                        // without regard to case.
                                        if (!matchItem.CheckSymbolLegal(matchItem.Id, ioMappingInfo.Value.Item3).Result)
                                            throw new Exception($"{Message.SYMBOL_FORMAT_ERROR}:{ioMappingInfo.Value.Item3}");
                                        else if (excelData.Any(x => x.Value.Item3.Equals(ioMappingInfo.Value.Item3, StringComparison.OrdinalIgnoreCase) && x.Key != ioMappingInfo.Key))
                                            throw new Exception($"{Message.SYMBOL_DUPLICATE}:{ioMappingInfo.Value.Item3}");
                                    }
                                }
                            }
                        }
                    }

                    // Second pass, which applies the values. It runs only after every matched row
                    // passed the first pass, so a validation failure leaves all items unchanged.
                    foreach (var ioMappingInfo in excelData)
                    {
                        string[] masterAddr = ioMappingInfo.Key.Trim().Split('.');

                        var viewModel = _treeListAgent.ViewController.ViewModelList.FirstOrDefault(x => ((IoMappingInfo)x.Item).StationAddress == masterAddr[0] && ((IoMappingInfo)x.Item).PdoIndex.ToString() == masterAddr[1] && ((IoMappingInfo)x.Item).PdoEntryIndex.ToString() == masterAddr[2] && ((IoMappingInfo)x.Item).PdoEntrySubIndex.ToString() == masterAddr[3]);
                        if (viewModel != null)
                        {
                            if (viewModel.Item is IoMappingInfo matchItem)
                            {
                                if (!$@"{matchItem.DeviceName}[{matchItem.StationAddress}].{matchItem.PdoEntryName}".Equals(ioMappingInfo.Value.Item2, StringComparison.OrdinalIgnoreCase))
                                {
                                    throw new Exception(Message.KEY_NAME_MISMATCH + ":" + ioMappingInfo.Value.Item2);
                                }
                                else if (!matchItem.SetNewValue(ioMappingInfo.Value.Item3).Result)
                                {
                                    CustomUI.MySplashScreenManager.CloseForm();
                                    CustomUI.MyRestrictMessageBox.ShowDialog(Message.ErrorSymbolForIOMapping, Language.Common.Information, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                    return;
                                }

                                // The comment is always overwritten from column 4, even when that
                                // cell is empty.
                                matchItem.Comment = ioMappingInfo.Value.Item4;
                            }
                        }
                    }
                }
                catch (IOException)
                {
                    CustomUI.MySplashScreenManager.CloseForm();
                    CustomUI.MyRestrictMessageBox.ShowDialog(Message.FILE_OPEN_EXCEPTION, Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                catch (Exception ex)
                {
                    CustomUI.MySplashScreenManager.CloseForm();
                    CustomUI.MyRestrictMessageBox.ShowDialog(ex.Message, Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                finally
                {
                    CustomUI.MySplashScreenManager.CloseForm();
                }
            }
        }

        /// <summary>
        /// Only the Symbol cell is tinted with the skin's cannot-edit back colour, and only on rows
        /// whose symbol is not editable.
        /// </summary>
        private void TreeListParameter_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (!(this.IOMapping_TreeList.GetDataRecordByNode(e.Node) is UserControl_IOMapping_ViewModel treeListRecord))
            {
                return;
            }

            if (e.Column.FieldName == "Symbol" && !treeListRecord.IsSymbolEditable)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
            }
        }

        /// <summary>
        /// Only Symbol and Comment may open an editor. Comment is always allowed for view model
        /// rows; Symbol additionally needs IsSymbolEditable. If the focused node has no view model
        /// record, the editor is not cancelled.
        /// </summary>
        private void TreeListParameter_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (!(this.IOMapping_TreeList.GetDataRecordByNode(this.IOMapping_TreeList.FocusedNode) is UserControl_IOMapping_ViewModel focusedViewModel))
            {
                return;
            }

            switch (this.IOMapping_TreeList.FocusedColumn.FieldName)
            {
                case "Symbol":
                    break;
                case "Comment":
                    return;
                default:
                    e.Cancel = true;
                    return;
            }

            if (!focusedViewModel.IsSymbolEditable)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Writes the same four-column layout that import reads. Only the literal "Key" header is
        /// checked on import, so the localized headers in B1 to D1 may differ. Only rows with
        /// BitLen greater than zero are written, ordered by StationAddress, with data starting at
        /// row 2.
        /// </summary>
        private void BarButtonItemExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "EtherCAT IO Mapping|*.xlsx",
                Title = Message.EXPORT_IO_MAPPING_FILE,
            };

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                CustomUI.MySplashScreenManager.ShowForm(string.Empty, string.Empty);
                FileInfo newFile = new FileInfo(saveFileDialog.FileName);

                try
                {
                    // EPPlus opens an existing file given to ExcelPackage, so the old file is
                    // deleted first and a new workbook is created in its place.
                    if (File.Exists(saveFileDialog.FileName))
                        File.Delete(saveFileDialog.FileName);

                    using (ExcelPackage package = new ExcelPackage(newFile))
                    {
                        string sheetName = Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                        // Excel limits sheet names to 31 characters, so longer file names are cut
                        // to fit.
                        if (sheetName.Length > 31)
                            sheetName = sheetName.Substring(0, 31);
                        package.Workbook.Worksheets.Add(sheetName);
                        ExcelWorksheet worksheet = package.Workbook.Worksheets[sheetName];

                        worksheet.Cells["A1"].Value = "Key";
                        worksheet.Cells["B1"].Value = Message.NAME;
                        worksheet.Cells["C1"].Value = Message.SYMBOL;
                        worksheet.Cells["D1"].Value = Message.COMMENT;

                        var viewModels = this._treeListAgent.ViewController.ViewModelList.Where(x => ((IoMappingInfo)x.Item).BitLen > 0).OrderBy(y => ((IoMappingInfo)y.Item).StationAddress);
                        int row = 2;
                        foreach (UserControl_IOMapping_ViewModel viewModel in viewModels)
                        {
                            IoMappingInfo item = viewModel.Item as IoMappingInfo;
                            string name = $@"{item.DeviceName}[{item.StationAddress}].{item.PdoEntryName}";
                            // Key parts are joined with dots in the order the import splits them
                            // back: station address, PDO index, entry index, subindex.
                            string key = item.StationAddress.ToString() +
                                         "." + item.PdoIndex.ToString() +
                                         "." + item.PdoEntryIndex.ToString() +
                                         "." + item.PdoEntrySubIndex.ToString();
                            worksheet.Cells[row, 1].Value = key;
                            worksheet.Cells[row, 2].Value = name;
                            worksheet.Cells[row, 3].Value = item.Symbol;
                            worksheet.Cells[row, 4].Value = item.Comment;
                            row += 1;
                        }

                        package.Save();

                        // Opens Explorer with the saved file selected.
                        string argument = "/select, \"" + saveFileDialog.FileName + "\"";
                        Process.Start("explorer.exe", argument);
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    CustomUI.MyRestrictMessageBox.ShowDialog(Message.FILE_OPEN_EXCEPTION, Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                catch (Exception ex)
                {
                    CustomUI.MyRestrictMessageBox.ShowDialog(ex.Message, Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                finally
                {
                    CustomUI.MySplashScreenManager.CloseForm();
                }
            }
        }
        public string Caption
        {
            get { return UserInterface.IOMapping; }
        }

        protected override void Dispose(bool disposing)
        {
            // The agent is disposed together with the designer components, and only when those
            // components exist.
            if (disposing && this.components != null)
            {
                _treeListAgent?.Dispose(); 
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates six bound columns (Name, DataType, Offset, BitLenText, Symbol, Comment), the
        /// toolbar with tag, clear, search, import and export items, and the event wiring used
        /// above. The search control's Client is set to the tree list, and the Load and
        /// VisibleChanged handlers are attached at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_IOMapping));
            this.IOMapping_TreeList = new CustomUI.MyRestrictTreeList();
            this.treeListColumn_Name = new TreeListColumn();
            this.treeListColumn_DataType = new TreeListColumn();
            this.treeListColumn_Offset = new TreeListColumn();
            this.treeListColumn_Size = new TreeListColumn();
            this.treeListColumn_Symbol = new TreeListColumn();
            this.treeListColumn_Comment = new TreeListColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barButtonTag = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonClear = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItemSearch = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemSearchControl1 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchControl();
            this.barButtonItemImport = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemExport = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.treeListColumn1 = new TreeListColumn();
            this.treeListColumn2 = new TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.IOMapping_TreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // IOMapping_TreeList
            // 
            this.IOMapping_TreeList.AlwaysExpanded = false;
            this.IOMapping_TreeList.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.IOMapping_TreeList.Appearance.HeaderPanel.TextOptions.HAlignment = HorzAlignment.Center;
            this.IOMapping_TreeList.Columns.AddRange(new TreeListColumn[] {
            this.treeListColumn_Name,
            this.treeListColumn_DataType,
            this.treeListColumn_Offset,
            this.treeListColumn_Size,
            this.treeListColumn_Symbol,
            this.treeListColumn_Comment});
            this.IOMapping_TreeList.Cursor = System.Windows.Forms.Cursors.Default;
            this.IOMapping_TreeList.CustomizationFormBounds = new System.Drawing.Rectangle(392, 81, 252, 276);
            resources.ApplyResources(this.IOMapping_TreeList, "IOMapping_TreeList");
            this.IOMapping_TreeList.MinWidth = 16;
            this.IOMapping_TreeList.Name = "IOMapping_TreeList";
            this.IOMapping_TreeList.OptionsBehavior.SmartMouseHover = false;
            this.IOMapping_TreeList.OptionsCustomization.AllowColumnMoving = false;
            this.IOMapping_TreeList.OptionsCustomization.AllowFilter = false;
            this.IOMapping_TreeList.OptionsCustomization.AllowSort = false;
            this.IOMapping_TreeList.OptionsMenu.EnableColumnMenu = false;
            this.IOMapping_TreeList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.IOMapping_TreeList.OptionsMenu.ShowExpandCollapseItems = false;
            this.IOMapping_TreeList.OptionsNavigation.UseTabKey = false;
            this.IOMapping_TreeList.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.IOMapping_TreeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.IOMapping_TreeList.TreeLevelWidth = 21;
            this.IOMapping_TreeList.UseDirectXPaint = DefaultBoolean.False;
            this.IOMapping_TreeList.CustomNodeCellEdit += new GetCustomNodeCellEditEventHandler(this.TreeListParameterSetting_CustomNodeCellEdit);
            this.IOMapping_TreeList.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(this.TreeListParameter_CustomDrawNodeCell);
            this.IOMapping_TreeList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListParameter_ShowingEditor);
            this.IOMapping_TreeList.Resize += new System.EventHandler(this.IOMapping_TreeList_Resize);
            // 
            // treeListColumn_Name
            // 
            this.treeListColumn_Name.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Name.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Name, "treeListColumn_Name");
            this.treeListColumn_Name.FieldName = "Name";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            // 
            // treeListColumn_DataType
            // 
            this.treeListColumn_DataType.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_DataType.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_DataType, "treeListColumn_DataType");
            this.treeListColumn_DataType.FieldName = "DataType";
            this.treeListColumn_DataType.Name = "treeListColumn_DataType";
            // 
            // treeListColumn_Offset
            // 
            this.treeListColumn_Offset.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Offset.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Offset, "treeListColumn_Offset");
            this.treeListColumn_Offset.FieldName = "Offset";
            this.treeListColumn_Offset.Name = "treeListColumn_Offset";
            // 
            // treeListColumn_Size
            // 
            this.treeListColumn_Size.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Size.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Size, "treeListColumn_Size");
            this.treeListColumn_Size.FieldName = "BitLenText";
            this.treeListColumn_Size.Name = "treeListColumn_Size";
            // 
            // treeListColumn_Symbol
            // 
            this.treeListColumn_Symbol.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Symbol.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Symbol, "treeListColumn_Symbol");
            this.treeListColumn_Symbol.FieldName = "Symbol";
            this.treeListColumn_Symbol.Name = "treeListColumn_Symbol";
            // 
            // treeListColumn_Comment
            // 
            this.treeListColumn_Comment.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Comment.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Comment, "treeListColumn_Comment");
            this.treeListColumn_Comment.FieldName = "Comment";
            this.treeListColumn_Comment.Name = "treeListColumn_Comment";
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonTag,
            this.barButtonClear,
            this.barEditItemSearch,
            this.barButtonItemImport,
            this.barButtonItemExport});
            this.barManager1.MainMenu = this.bar2;
            this.barManager1.MaxItemId = 5;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSearchControl1});
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonTag, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonClear, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemSearch),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemImport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemExport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DisableCustomization = true;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.DrawSizeGrip = true;
            this.bar2.OptionsBar.MinHeight = 24;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar2, "bar2");
            // 
            // barButtonTag
            // 
            resources.ApplyResources(this.barButtonTag, "barButtonTag");
            this.barButtonTag.Id = 0;
            this.barButtonTag.ImageOptions.Image = Properties.Resources.tag_light_16x16;
            this.barButtonTag.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonTag.ImageOptions.LargeImage")));
            this.barButtonTag.Name = "barButtonTag";
            this.barButtonTag.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonAutoFillSymbol_ItemClick);
            // 
            // barButtonClear
            // 
            resources.ApplyResources(this.barButtonClear, "barButtonClear");
            this.barButtonClear.Id = 1;
            this.barButtonClear.ImageOptions.Image = Properties.Resources.clear_light_16x16;
            this.barButtonClear.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonClear.ImageOptions.LargeImage")));
            this.barButtonClear.Name = "barButtonClear";
            this.barButtonClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonClearSymbol_ItemClick);
            // 
            // barEditItemSearch
            // 
            this.barEditItemSearch.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditItemSearch.Edit = this.repositoryItemSearchControl1;
            this.barEditItemSearch.Id = 2;
            this.barEditItemSearch.Name = "barEditItemSearch";
            resources.ApplyResources(this.barEditItemSearch, "barEditItemSearch");
            // 
            // repositoryItemSearchControl1
            // 
            resources.ApplyResources(this.repositoryItemSearchControl1, "repositoryItemSearchControl1");
            this.repositoryItemSearchControl1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.repositoryItemSearchControl1.Client = this.IOMapping_TreeList;
            this.repositoryItemSearchControl1.Name = "repositoryItemSearchControl1";
            // 
            // barButtonItemImport
            // 
            resources.ApplyResources(this.barButtonItemImport, "barButtonItemImport");
            this.barButtonItemImport.Id = 3;
            this.barButtonItemImport.ImageOptions.SvgImage = Properties.Resources.import;
            this.barButtonItemImport.Name = "barButtonItemImport";
            this.barButtonItemImport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemImport_ItemClick);
            // 
            // barButtonItemExport
            // 
            resources.ApplyResources(this.barButtonItemExport, "barButtonItemExport");
            this.barButtonItemExport.Id = 4;
            this.barButtonItemExport.ImageOptions.SvgImage = Properties.Resources.exportfile;
            this.barButtonItemExport.Name = "barButtonItemExport";
            this.barButtonItemExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExport_ItemClick);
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
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar3, "bar3");
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn1.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "Symbol";
            this.treeListColumn1.Name = "treeListColumn1";
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn2.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.FieldName = "Symbol";
            this.treeListColumn2.Name = "treeListColumn2";
            // 
            // UserControl_IOMapping
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.IOMapping_TreeList);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_IOMapping";
            this.Load += new System.EventHandler(this.UserControl_IOMapping_Load);
            this.VisibleChanged += new System.EventHandler(this.UserControl_IOMapping_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.IOMapping_TreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
