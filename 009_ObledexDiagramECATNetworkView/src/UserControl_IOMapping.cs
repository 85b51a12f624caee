/*
 * Shows EtherCAT IO mapping rows in a tree list, where the user can edit symbols and comments,
 * auto-fill or clear symbols, and import or export the mapping as an .xlsx worksheet. UpdateFocus
 * chooses the data source. If the focused block is the master node, it builds a view controller
 * over the whole network; otherwise it builds one over the matching slave. Each time it disposes
 * the previous controller and rebinds the tree. Toolbar enable changes made while the control is
 * hidden are queued and re-applied when it becomes visible. Import checks every row in a first
 * pass, then writes symbols and comments in a second pass.
 */
using Obledex.Diagram.ECAT.NetworkView.EditAreaPage;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.EtherCAT.IoMapping;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using MoreLinq;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Define;

namespace Obledex.Diagram.ECAT.NetworkView
{
    internal sealed partial class UserControl_IOMapping : XtraUserControl, ISkinChangeable
    {
        /// <summary>
        /// Wraps IOMapping_TreeList. Its ViewController is swapped on every successful UpdateFocus,
        /// and the designer's Dispose disposes it with the control.
        /// </summary>
        private readonly CommonEditAreaTreeListAgent<UserControl_IOMapping_ViewModel> _treeListAgent;
        /// <summary>
        /// Set once in the constructor. UpdateFocus uses its master node id and Slaves list to
        /// resolve which node the focus belongs to.
        /// </summary>
        private Network _network;
        /// <summary>
        /// Only the slave branch of UpdateFocus assigns this, so it holds the last slave that was
        /// resolved.
        /// </summary>
        private NodeInfo_ECAT_DeviceBase _nodeInfo;
        /// <summary>
        /// Replaced and the old instance disposed on each UpdateFocus that reaches a data branch.
        /// The toolbar handlers reach it through _treeListAgent.
        /// </summary>
        internal UserControl_IOMapping_ViewController ViewController { get; set; }
        /// <summary>
        /// Stored even before the handle exists, so the Load handler can replay the last focus once
        /// the control is created.
        /// </summary>
        private BuildingBlock _currentFocus = null;
        /// <summary>
        /// Bar items whose Enabled value changed while the control was hidden. Because it is a set,
        /// an item is queued at most once however many times it changes.
        /// </summary>
        readonly HashSet<BarItem> _dirtyBarItems = new HashSet<BarItem>();

        public UserControl_IOMapping(Network network)
        {
            _network = network;
            // Must run before the agent is built, because the agent receives IOMapping_TreeList,
            // which is null until InitializeComponent creates it.
            InitializeComponent();
            _treeListAgent = new CommonEditAreaTreeListAgent<UserControl_IOMapping_ViewModel>(IOMapping_TreeList);
            SetSearchBehavior();
            IOMapping_TreeList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.True;
        }
        /// <summary>
        /// Switches only the tag and clear icons between the dark and light bitmaps for the current
        /// skin. Import and export use SVG images and are left as they are.
        /// </summary>
        public void ChangeSkin()
        {
            if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == SolsaVel.Define.Enum.EnvironmentSettingThemeStyle.Dark)
            {
                barButtonClear.ImageOptions.Image = Properties.Resources.clear_dark_16x16;
                barButtonTag.ImageOptions.Image = Properties.Resources.tag_dark_16x16;
            }
            else
            {
                barButtonClear.ImageOptions.Image = Properties.Resources.clear_light_16x16;
                barButtonTag.ImageOptions.Image = Properties.Resources.tag_light_16x16;
            }
        }

        /// <summary>
        /// Records the focus and, once the handle exists, rebinds the tree to it. Before handle
        /// creation it only stores the focus, and Load calls this method again. A null focus leaves
        /// the current binding in place.
        /// </summary>
        public void UpdateFocus(BuildingBlock currentFocus)
        {
            _currentFocus = currentFocus;
            if (!IsHandleCreated) { return; }
            if (_currentFocus == null) { return; }
            // Master focus: both symbol buttons are always enabled, and this is the only case that
            // shows import and export.
            if (_network.MasterNode.Id == currentFocus.NodeId)
            {
                SetBarItemEnabled(barButtonClear, true);
                SetBarItemEnabled(barButtonTag, true);
                barButtonItemImport.Visibility = BarItemVisibility.Always;
                barButtonItemExport.Visibility = BarItemVisibility.Always;
                try
                {
                    // BeginUpdate is paired with EndUpdate in the finally block, so the tree is
                    // not left locked if building the controller throws.
                    IOMapping_TreeList.BeginUpdate();
                    // Detaches the tree from the old list before that list's controller is
                    // disposed and replaced.
                    IOMapping_TreeList.DataSource = null;
                    ViewController?.Dispose();
                    ViewController = new UserControl_IOMapping_ViewController(_network);
                    _treeListAgent.ViewController = ViewController;
                    IOMapping_TreeList.DataSource = _treeListAgent.ViewController.ViewModelList;
                    // Callback the controller can raise after changing its rows. Invoke runs the
                    // expand on the tree's UI thread, and BeginInvoke queues the best-fit of
                    // columns 0 to 3 (Name, DataType, Offset, Size in designer order) until after
                    // the expand.
                    _treeListAgent.ViewController.RefreshDataSource = () =>
                     {
                         IOMapping_TreeList.Invoke(new Action(() =>
                         {
                             IOMapping_TreeList.ExpandAll();
                             IOMapping_TreeList.BeginInvoke(new Action(() =>
                            {
                                IOMapping_TreeList.ColumnBestFitAndFixedWidth(0);
                                IOMapping_TreeList.ColumnBestFitAndFixedWidth(1);
                                IOMapping_TreeList.ColumnBestFitAndFixedWidth(2);
                                IOMapping_TreeList.ColumnBestFitAndFixedWidth(3);
                            }));
                         }));
                     };
                }
                finally
                {
                    // Runs whether or not binding succeeded. It expands every node and queues the
                    // same four-column best-fit that the callback uses.
                    IOMapping_TreeList.EndUpdate();
                    IOMapping_TreeList.ExpandAll();
                    IOMapping_TreeList.BeginInvoke(new Action(() =>
                    {
                        IOMapping_TreeList.ColumnBestFitAndFixedWidth(0);
                        IOMapping_TreeList.ColumnBestFitAndFixedWidth(1);
                        IOMapping_TreeList.ColumnBestFitAndFixedWidth(2);
                        IOMapping_TreeList.ColumnBestFitAndFixedWidth(3);
                    }));
                }
            }
            else
            {
                // Slave focus: import and export are hidden, and the symbol buttons follow the
                // slave's IoMapping.IsEditable flag.
                barButtonItemImport.Visibility = BarItemVisibility.Never;
                barButtonItemExport.Visibility = BarItemVisibility.Never;
                // If the node id matches no slave, the method returns with the buttons already
                // hidden and the previous controller still bound.
                var currentSlave = _network.Slaves.FirstOrDefault(x => x.Id == currentFocus.NodeId);
                if (currentSlave == null)
                {
                    return;
                }
                _nodeInfo = currentSlave;
                SetBarItemEnabled(barButtonClear, _nodeInfo.IoMapping.IsEditable);
                SetBarItemEnabled(barButtonTag, _nodeInfo.IoMapping.IsEditable);
                try
                {

                    IOMapping_TreeList.BeginUpdate();
                    IOMapping_TreeList.DataSource = null;
                    ViewController?.Dispose();
                    ViewController = new UserControl_IOMapping_ViewController(_nodeInfo);
                    _treeListAgent.ViewController = ViewController;
                    IOMapping_TreeList.DataSource = _treeListAgent.ViewController.ViewModelList;
                    _treeListAgent.ViewController.RefreshDataSource = () =>
                    {
                        IOMapping_TreeList.Invoke(new Action(() =>
                        {
                            IOMapping_TreeList.ExpandAll();
                            IOMapping_TreeList.BeginInvoke(new Action(() =>
                           {
                               IOMapping_TreeList.ColumnBestFitAndFixedWidth(0);
                               IOMapping_TreeList.ColumnBestFitAndFixedWidth(1);
                               IOMapping_TreeList.ColumnBestFitAndFixedWidth(2);
                               IOMapping_TreeList.ColumnBestFitAndFixedWidth(3);
                           }));
                        }));
                    };
                }
                finally
                {
                    IOMapping_TreeList.EndUpdate();
                    IOMapping_TreeList.ExpandAll();
                    IOMapping_TreeList.BeginInvoke(new Action(() =>
                    {
                        IOMapping_TreeList.ColumnBestFitAndFixedWidth(0);
                        IOMapping_TreeList.ColumnBestFitAndFixedWidth(1);
                        IOMapping_TreeList.ColumnBestFitAndFixedWidth(2);
                        IOMapping_TreeList.ColumnBestFitAndFixedWidth(3);
                    }));
                }
            }
        }

        /// <summary>
        /// Does nothing when the value is unchanged. When the control is hidden, it also queues the
        /// item so VisibleChanged can refresh it later.
        /// </summary>
        private void SetBarItemEnabled(BarItem b, bool enabled)
        {
            if (b.Enabled == enabled) return;
            b.Enabled = enabled;
            if (!Visible)
            {
                _dirtyBarItems.Add(b);
            }
        }

        /// <summary>
        /// Flipping Enabled twice leaves each queued item with its intended value but runs the
        /// setter again now that the bar is shown. The queue is cleared in finally even if a flip
        /// throws.
        /// </summary>
        private void UserControl_IOMapping_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible) return;
            try
            {
                SuspendLayout();
                foreach (var item in _dirtyBarItems)
                {
                    item.Enabled = !item.Enabled;
                    item.Enabled = !item.Enabled;
                }
            }
            finally
            {
                _dirtyBarItems.Clear();
                ResumeLayout();
            }

        }
        /// <summary>
        /// Localized tab text taken from the language resources.
        /// </summary>
        public string Caption
        {
            get { return UserInterface.IOMapping; }
        }
        /// <summary>
        /// The built-in find panel is turned off. Searching goes through the toolbar search
        /// control, whose Client is this tree (set in the designer).
        /// </summary>
        private void SetSearchBehavior()
        {
            IOMapping_TreeList.OptionsFind.AllowFindPanel = false;
        }

        /// <summary>
        /// Hands the choice of cell editor to the row's view model. Rows without a view model keep
        /// the default editor.
        /// </summary>
        private void TreeListParameterSetting_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            var vm = IOMapping_TreeList.GetDataRecordByNode(e.Node) as UserControl_IOMapping_ViewModel;

            if (vm == null) return;

            vm.CustomNodeCellEdit(sender, e);
        }

        /// <summary>
        /// Row visibility comes from the view model's Visible flag. Setting Handled overrides the
        /// tree's own filter result.
        /// </summary>
        private void TreeListParameterSetting_CustomRowFilter(object sender, CustomRowFilterEventArgs e)
        {
            var vm = (sender as TreeList).GetDataRecordByNode(e.Node) as UserControl_IOMapping_ViewModel;

            e.Visible = vm.Visible;
            e.Handled = true;
        }


        /// <summary>
        /// Validate commits any pending cell edit before auto-fill runs. The splash form is closed
        /// first so only one is ever shown.
        /// </summary>
        private void BarButtonAutoFillSymbol_ItemClick(object sender, ItemClickEventArgs e)
        {
            Validate();
            MySplashScreenManager.CloseForm();
            MySplashScreenManager.ShowForm(string.Empty, "");
            (_treeListAgent.ViewController as UserControl_IOMapping_ViewController).AutoFillSymbol();
            MySplashScreenManager.CloseForm();
        }

        /// <summary>
        /// Same sequence as auto-fill, but the controller clears symbols instead.
        /// </summary>
        private void BarButtonClearSymbol_ItemClick(object sender, ItemClickEventArgs e)
        {
            Validate();
            MySplashScreenManager.CloseForm();
            MySplashScreenManager.ShowForm(string.Empty, "");
            (_treeListAgent.ViewController as UserControl_IOMapping_ViewController).ClearSymbol();
            MySplashScreenManager.CloseForm();
        }

        /// <summary>
        /// Saves and restores the top visible row, so refreshing the data source does not scroll
        /// the view.
        /// </summary>
        private void ViewController_RefreshDataSource()
        {
            var topNodeIndex = IOMapping_TreeList.TopVisibleNodeIndex;
            IOMapping_TreeList.RefreshDataSource();
            IOMapping_TreeList.TopVisibleNodeIndex = topNodeIndex;
        }

        /// <summary>
        /// Re-fits the first four columns on every resize of the tree.
        /// </summary>
        private void IOMapping_TreeList_Resize(object sender, EventArgs e)
        {
            IOMapping_TreeList.ColumnBestFitAndFixedWidth(0);
            IOMapping_TreeList.ColumnBestFitAndFixedWidth(1);
            IOMapping_TreeList.ColumnBestFitAndFixedWidth(2);
            IOMapping_TreeList.ColumnBestFitAndFixedWidth(3);
        }

        /// <summary>
        /// Replays the focus that UpdateFocus stored before the handle existed.
        /// </summary>
        private void UserControl_IOMapping_Load(object sender, EventArgs e)
        {
            UpdateFocus(_currentFocus);
        }
        #region io mapping excel file

        /// <summary>
        /// Expects one header row with "Key" in A1, then rows of key, name, symbol and comment in
        /// columns 1 to 4. Nothing is written to the model until every row has passed the first
        /// check pass.
        /// </summary>
        private void BarButtonItemImport_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "EtherCAT IO Mapping|*.xlsx",
                Title = Message.IMPORT_IO_MAPPING_FILE,
                Multiselect = false
            };

            // 1-based column numbers, as used by the worksheet's Cells[row, column] indexer.
            const int firstIndex_Key = 1;
            const int firstIndex_Name = 2;
            const int firstIndex_Symbol = 3;
            const int firstIndex_Comment = 4;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                MySplashScreenManager.ShowForm("", "");
                try
                {
                    Dictionary<string, (string Name, string Symbol, string Comment)> ioMappingInfos = new Dictionary<string, (string Name, string Symbol, string Comment)>();

                    var workSheet = new ExcelPackage(new FileInfo(openFileDialog.FileName)).Workbook.Worksheets[1];

                    // Rejects a sheet that has no rows or whose A1 is not exactly "Key".
                    if (workSheet.Dimension.Rows == 0)
                    {
                        throw new Exception(Message.FILE_FORMAT_ERROR);
                    }
                    else
                    {
                        if (workSheet.Cells[1, 1].Text != "Key")
                        {
                            throw new Exception(Message.FILE_FORMAT_ERROR);
                        }
                    }

                    var start = workSheet.Dimension.Start;
                    var end = workSheet.Dimension.End;
                    // Data starts below the header. The column test uses the sheet-wide Dimension,
                    // so any sheet whose used range does not end at column 4 fails on its first
                    // data row. A header-only sheet produces no rows.
                    for (int rowindex = start.Row + 1; rowindex <= end.Row; rowindex++)
                    {
                        if (end.Column != firstIndex_Comment)
                        {
                            throw new Exception(Message.FILE_FORMAT_ERROR);
                        }
                        string key = workSheet.Cells[rowindex, firstIndex_Key].Text;
                        string name = workSheet.Cells[rowindex, firstIndex_Name].Text;
                        string symbol = workSheet.Cells[rowindex, firstIndex_Symbol].Text;
                        string comment = workSheet.Cells[rowindex, firstIndex_Comment].Text;
                        // Keys must be unique, and this also applies to repeated blank keys.
                        if (ioMappingInfos.ContainsKey(key) == true)
                        {
                            throw new Exception(Message.KEY_DUPLICATE);
                        }
                        ioMappingInfos[key] = (name, symbol, comment);
                    }

                    // Returns when there is nothing to import or nothing on display; the finally
                    // block still closes the splash.
                    if (ioMappingInfos.Any() == false) { return; }
                    if (_treeListAgent.ViewController.ViewModelList.Any() == false) { return; }

                    // First pass, validation only. A key such as "5.x.y.z" is split on '.' and
                    // matched against the same four fields, in the same ToString forms, that
                    // export writes, so an exported file matches its own rows. Keys with no
                    // matching row are skipped.
                    foreach (var ioMappingInfo in ioMappingInfos)
                    {
                        var keys = ioMappingInfo.Key.Trim().Split('.');
                        if (keys.Any())
                        {
                            var vm = _treeListAgent.ViewController.ViewModelList.FirstOrDefault(x => (x.Item as IoMappingInfo).StationAddress == keys[0] && ((x.Item as IoMappingInfo).PdoIndex).ToString() == keys[1] && ((x.Item as IoMappingInfo).PdoEntryIndex).ToString() == keys[2] && ((x.Item as IoMappingInfo).PdoEntrySubIndex).ToString() == keys[3]);
                            if (vm != null)
                            {
                                var importingInfo = vm.Item as IoMappingInfo;
                                if (importingInfo != null)
                                {
                                    // The name must equal DeviceName[StationAddress].PdoEntryName,
                                    // ignoring case. For example, a device "Drive" at station "5"
                                    // with entry "Statusword" gives "Drive[5].Statusword".
                                    if (string.Format(importingInfo.DeviceName + "[" + importingInfo.StationAddress + "]." + importingInfo.PdoEntryName).Equals(ioMappingInfo.Value.Name, StringComparison.OrdinalIgnoreCase) == false)
                                    {
                                        throw new Exception(string.Format(Message.KEY_NAME_MISMATCH, ioMappingInfo.Value.Name));
                                    }
                                    // Blank symbols skip both checks, so any number of rows may
                                    // leave the symbol empty.
                                    if (string.IsNullOrWhiteSpace(ioMappingInfo.Value.Symbol) == false)
                                    {
                                        if (importingInfo.CheckSymbolLegal(importingInfo.Id, ioMappingInfo.Value.Symbol).Result == false)
                                        {
                                            throw new Exception(Message.SYMBOL_FORMAT_ERROR + ":" + ioMappingInfo.Value.Symbol);
                                        }
                                        // Symbol clashes are checked only within the file,
                                        // ignoring case, against the symbol on every other key.
                                        if (ioMappingInfos.Any(x => x.Value.Symbol.Equals(ioMappingInfo.Value.Symbol, StringComparison.OrdinalIgnoreCase) == true && x.Key != ioMappingInfo.Key) == true)
                                        {
                                            throw new Exception(Message.SYMBOL_DUPLICATE + ":" + ioMappingInfo.Value.Symbol);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Second pass, applying values. The symbol goes through SetNewValue even when
                    // blank. On the first rejection the splash closes, a warning is shown and the
                    // import stops, and rows applied before that one keep their new values.
                    foreach (var ioMappingInfo in ioMappingInfos)
                    {
                        var keys = ioMappingInfo.Key.Trim().Split('.');

                        var vm = _treeListAgent.ViewController.ViewModelList.FirstOrDefault(x => (x.Item as IoMappingInfo).StationAddress == keys[0] && ((x.Item as IoMappingInfo).PdoIndex).ToString() == keys[1] && ((x.Item as IoMappingInfo).PdoEntryIndex).ToString() == keys[2] && ((x.Item as IoMappingInfo).PdoEntrySubIndex).ToString() == keys[3]);
                        if (vm != null)
                        {
                            var importingInfo = vm.Item as IoMappingInfo;
                            if (importingInfo != null)
                            {
                                if (string.Format(importingInfo.DeviceName + "[" + importingInfo.StationAddress + "]." + importingInfo.PdoEntryName).Equals(ioMappingInfo.Value.Name, StringComparison.OrdinalIgnoreCase) == false)
                                {
                                    throw new Exception(Message.KEY_NAME_MISMATCH + ":" + ioMappingInfo.Value.Name);
                                }

                                if (importingInfo.SetNewValue(ioMappingInfo.Value.Symbol).Result == false)
                                {
                                    MySplashScreenManager.CloseForm();
                                    MyRestrictMessageBox.ShowDialog(Message.ErrorSymbolForIOMapping, Common.Information, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                    return;
                                }
                                // The comment is written only after the row's symbol has been
                                // accepted.
                                importingInfo.Comment = ioMappingInfo.Value.Comment;
                            }
                        }
                    }
                }
                catch (IOException)
                {
                    MySplashScreenManager.CloseForm();
                    MyRestrictMessageBox.ShowDialog(Message.FILE_OPEN_EXCEPTION, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                catch (Exception ex)
                {

                    MySplashScreenManager.CloseForm();
                    MyRestrictMessageBox.ShowDialog(ex.Message, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                finally
                {
                    MySplashScreenManager.CloseForm();
                }
            }
        }

        /// <summary>
        /// Writes key, name, symbol and comment in the same four-column layout that import reads
        /// back.
        /// </summary>
        private void BarButtonItemExport_ItemClick(object sender, ItemClickEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "EtherCAT IO Mapping|*.xlsx",
                Title = Message.EXPORT_IO_MAPPING_FILE
            };
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                MySplashScreenManager.ShowForm("", "");
                FileInfo fileInfo = new FileInfo(saveFileDialog.FileName);
                try
                {
                    // Deletes any existing file first so ExcelPackage starts a new workbook
                    // instead of loading the old one.
                    if (File.Exists(saveFileDialog.FileName)) { File.Delete(saveFileDialog.FileName); }

                    using (ExcelPackage excelPackage = new ExcelPackage(fileInfo))
                    {
                        string sheetName = Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                        // Excel limits worksheet names to 31 characters, so longer file names are
                        // cut to fit.
                        if (sheetName.Length > 31) { sheetName = sheetName.Substring(0, 31); }
                        excelPackage.Workbook.Worksheets.Add(sheetName);
                        var workSheet = excelPackage.Workbook.Worksheets[sheetName];
                        workSheet.Cells["A1"].Value = "Key";
                        workSheet.Cells["B1"].Value = Message.NAME;
                        workSheet.Cells["C1"].Value = Message.SYMBOL;
                        workSheet.Cells["D1"].Value = Message.COMMENT;

                        int firstRow = 2;
                        // Only entries with a bit length above zero are exported. OrderBy is
                        // stable, so rows with the same station keep their view-model order.
                        var sortedList = _treeListAgent.ViewController.ViewModelList.Where(x => (x.Item as IoMappingInfo).BitLen > 0).OrderBy(y => (y.Item as IoMappingInfo).StationAddress);
                        foreach (var item in sortedList)
                        {
                            var ioMappingInfo = item.Item as IoMappingInfo;
                            string Name = string.Format(ioMappingInfo.DeviceName + "[" + ioMappingInfo.StationAddress + "]." + ioMappingInfo.PdoEntryName);
                            // Joins the four fields with '.', which is the form import splits and
                            // compares.
                            string Key = ioMappingInfo.StationAddress.ToString() + '.' + ioMappingInfo.PdoIndex.ToString() + '.' + ioMappingInfo.PdoEntryIndex.ToString() + '.' + ioMappingInfo.PdoEntrySubIndex.ToString();
                            workSheet.Cells[firstRow, 1].Value = Key;
                            workSheet.Cells[firstRow, 2].Value = Name;
                            workSheet.Cells[firstRow, 3].Value = ioMappingInfo.Symbol;
                            workSheet.Cells[firstRow, 4].Value = ioMappingInfo.Comment;
                            firstRow++;
                        }

                        excelPackage.Save();

                        // Opens Explorer with the saved file selected; this runs after Save and
                        // before the package is disposed.
                        string argument = "/select, \"" + saveFileDialog.FileName + "\"";
                        Process.Start("explorer.exe", argument);
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    MyRestrictMessageBox.ShowDialog(Message.FILE_OPEN_EXCEPTION, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                catch (Exception ex)
                {
                    MyRestrictMessageBox.ShowDialog(ex.Message, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                finally
                {
                    MySplashScreenManager.CloseForm();
                }
            }
        }
        #endregion

        /// <summary>
        /// Gives Symbol cells of rows that cannot be edited the skin's "cannot edit" background.
        /// Only the colour changes here; editing itself is blocked in ShowingEditor.
        /// </summary>
        private void TreeListParameter_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            var vm = IOMapping_TreeList.GetDataRecordByNode(e.Node) as UserControl_IOMapping_ViewModel;

            if (vm == null) return;
            if (e.Column.FieldName == nameof(vm.Symbol) && vm.IsSymbolEditable == false)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
            }
        }

        /// <summary>
        /// Only Symbol (when editable) and Comment may open an editor, and every other column is
        /// cancelled. nameof(vm.Symbol) yields "Symbol", which matches the column FieldName in the
        /// designer. If no view model is found, the editor is allowed.
        /// </summary>
        private void TreeListParameter_ShowingEditor(object sender, CancelEventArgs e)
        {
            var vm = IOMapping_TreeList.GetDataRecordByNode(IOMapping_TreeList.FocusedNode) as UserControl_IOMapping_ViewModel;
            if (vm == null) return;
            switch (IOMapping_TreeList.FocusedColumn.FieldName)
            {
                case nameof(vm.Symbol):
                    if (vm.IsSymbolEditable == false) { e.Cancel = true; }
                    break;
                case nameof(vm.Comment):
                    break;
                default:
                    e.Cancel = true;
                    break;
            }
        }
    }
}
