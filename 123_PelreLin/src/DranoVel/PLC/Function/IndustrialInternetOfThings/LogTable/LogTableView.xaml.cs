/*
 * Code-behind for a grid-based log table editor. Each toolbar handler wraps a change made through
 * LogTableViewModel in BeginDataUpdate, RefreshData and EndDataUpdate on LogTableGrid, then
 * restores scroll position and focus by list index. The view model is created by UpdateFocus and
 * read back from DataContext, so UpdateFocus must run before any handler that touches ViewModel.
 * Import, export and CSV preview report their results as entries in the shared error list under
 * the device name passed to the constructor, then bring that list into view. Cell backgrounds and
 * button enablement follow each row's CanEdit state.
 */
using DevExpress.Xpf.Bars;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable
{
    /// <summary>
    /// Interaction logic for LogTableView.xaml
    /// </summary>
    public partial class LogTableView : UserControl
    {
        /// <summary>
        /// Device name shown as the source of every error-list entry this view adds.
        /// </summary>
        private string _deviceName;

        public IErrorListManager ErrorListManager { get; set; }

        public LogTableView(string deviceName)
        {
            InitializeComponent();
            _deviceName = deviceName;
            // Error list taken from the framework manager at construction; import, export and CSV
            // preview add their entries to it.
            this.ErrorListManager = UIFramework.UIFrameworkManager.ErrorListManager;
        }

        /// <summary>
        /// Null until UpdateFocus assigns a LogTableViewModel to DataContext, or whenever
        /// DataContext holds some other type.
        /// </summary>
        public LogTableViewModel ViewModel
        {
            get
            {
                return DataContext as LogTableViewModel;
            }
        }

        /// <summary>
        /// Replaces the whole view model, so switching tables rebinds the grid to the new table's
        /// row collection.
        /// </summary>
        public void UpdateFocus(LogTable logTable)
        {
            DataContext = new LogTableViewModel(logTable);
        }

        private void BarButtonItemAddLog_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A value of -1 means no row position is known, and focus is then left unchanged.
            int rowIndex = -1;

            // Suspends grid updates while the table's collection changes, then refreshes once;
            // each BeginDataUpdate here is matched by an EndDataUpdate.
            LogTableGrid.BeginDataUpdate();
            rowIndex = ViewModel.AddLogRowData();
            LogTableGrid.RefreshData();
            LogTableGrid.EndDataUpdate();

            if (rowIndex != -1)
            {
                // The returned value is used as a 1-based position: a return of 5 scrolls to and
                // focuses list index 4.
                Gridview.TopRowIndex = rowIndex - 1;
                Gridview.FocusedRowHandle = LogTableGrid.GetRowHandleByListIndex(rowIndex - 1);
            }
        }

        private void BarButtonItemDeleteLog_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The focused row handle is treated as a list index: with 4 rows, handle 3 marks the
            // last row.
            int currentFocusedRowHandle = Gridview.FocusedRowHandle;
            bool isLast = false;
            if (currentFocusedRowHandle == (ViewModel.LogRowDataList.Count - 1))
            {
                isLast = true;
            }

            LogTableGrid.BeginDataUpdate();
            ViewModel.DeleteLogRowData(LogTableGrid.CurrentItem);
            LogTableGrid.RefreshData();
            LogTableGrid.EndDataUpdate();

            int focusRowNumber = -1;
            if (isLast)
            {
                // After deleting the last row, focus goes to the new last row's ID - 1, which
                // treats IDs as 1-based list positions. An empty list leaves nothing to focus.
                if (ViewModel.LogRowDataList.Count == 0)
                {
                    return;
                }
                focusRowNumber = ViewModel.LogRowDataList.Last().ID - 1;
            }
            else
            {
                // For a row other than the last, the same handle now shows the row that followed
                // the deleted one; for example, deleting index 2 of 5 focuses the former index 3.
                focusRowNumber = currentFocusedRowHandle;
            }
            
            Gridview.TopRowIndex = focusRowNumber;
            Gridview.FocusedRowHandle = LogTableGrid.GetRowHandleByListIndex(focusRowNumber);
        }

        private void BarButtonItemDeleteAllLog_ItemClick(object sender, ItemClickEventArgs e)
        {
            string message1 = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_PRG_AddressEditClear");
            string message2 = UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_INITIAL_VALUE_ASK_CONTINUE");
            string messageTitle = UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion");

            // All rows are cleared only after the user answers Yes; any other answer leaves the
            // table untouched.
            if (MessageBoxService.Show(message1 + "\r\n" + message2, messageTitle, null,
                        MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.None) == MessageBoxResult.Yes)
            {
                LogTableGrid.BeginDataUpdate();
                ViewModel.DeleteAllLogRowData();
                LogTableGrid.RefreshData();
                LogTableGrid.EndDataUpdate();
            }


        }

        /// <summary>
        /// Both move handlers end the data update on both paths so Begin and End stay balanced, and
        /// the grid is refreshed only when the view model reports a change.
        /// </summary>
        private void BarButtonItemMoveUpLog_ItemClick(object sender, ItemClickEventArgs e)
        {
            LogTableGrid.BeginDataUpdate();
            bool hasChanged = ViewModel.UpExecute(LogTableGrid.CurrentItem);
            if (!hasChanged)
            {
                LogTableGrid.EndDataUpdate();
                return;
            }
            LogTableGrid.RefreshData();
            LogTableGrid.EndDataUpdate();
        }

        private void BarButtonItemMoveDownLog_ItemClick(object sender, ItemClickEventArgs e)
        {
            LogTableGrid.BeginDataUpdate();
            bool hasChanged = ViewModel.DownExecute(LogTableGrid.CurrentItem);
            if (!hasChanged)
            {
                LogTableGrid.EndDataUpdate();
                return;
            }
            LogTableGrid.RefreshData();
            LogTableGrid.EndDataUpdate();
        }

        /// <summary>
        /// Recomputes the toolbar button states whenever the grid's current row changes; with no
        /// current item, the buttons keep their previous state.
        /// </summary>
        private void GridControl_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            if (LogTableGrid.CurrentItem != null)
            {
                //盡量只做button的相關控制。
                BarButtonItemDelete.IsEnabled = ViewModel.CanEdit(LogTableGrid.CurrentItem);
                BarButtonItemDeleteAll.IsEnabled = ViewModel.CanDelete();
                BarButtonItemMoveUp.IsEnabled = ViewModel.CanEdit(LogTableGrid.CurrentItem);
                BarButtonItemMoveDown.IsEnabled = ViewModel.CanEdit(LogTableGrid.CurrentItem);
            }
        }

        /// <summary>
        /// Commits and closes any open cell editor before a toolbar command runs, so the command
        /// works on the edited value rather than the pre-edit one.
        /// </summary>
        private void BarButtonItem_BeforeCommandExecute(object sender, ItemClickEventArgs e)
        {
            Gridview.PostEditor();
            Gridview.CloseEditor();
        }

        private void Gridview_ValidateCell(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
        }

        /// <summary>
        /// Redraws the focused row after a combo box choice so its cells, including the custom
        /// backgrounds set below, reflect the new selection.
        /// </summary>
        private void ComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            int focusedRowHandle = Gridview.FocusedRowHandle;
            LogTableGrid.RefreshRow(focusedRowHandle);
        }

        /// <summary>
        /// Runs only when the import dialog closes with OK and a non-blank path; the data update
        /// spans the whole import so the grid refreshes once afterwards.
        /// </summary>
        private void BarButtonItemImport_ItemClick(object sender, ItemClickEventArgs e)
        {
            ImportSettingView importView = new ImportSettingView();
            if (ShowImportSettingView(importView))                              //顯示匯入匯出檔案選擇介面
            {
                LogTableGrid.BeginDataUpdate();
                string errorMessage = string.Empty;
                // The checkbox selects append-and-replace mode; on failure, Import fills
                // errorMessage, which becomes the text of the error entry.
                if (ViewModel.Import(importView.FilePathTextEdit.Text, importView.appenAndReplaceCheck.IsChecked.Value, ref errorMessage))     //解析檔案，顯示匯入匯出錯誤訊息
                {
                    this.ErrorListManager.AddItem(ErrorListType.Compiler, ErrorListItemType.Message, UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL"),
                                                                        UIFramework.UIFrameworkManager.LanguageManager.GetString( "CMS_PARAMETER_SETTING"), _deviceName, string.Empty, null, null, null, null);
                }
                else
                {
                    this.ErrorListManager.AddItem(ErrorListType.Compiler, ErrorListItemType.Error, errorMessage, UIFramework.UIFrameworkManager.LanguageManager.GetString( "CMS_PARAMETER_SETTING"), _deviceName, string.Empty, null, null, null, null);
                }
                UIFramework.UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                LogTableGrid.RefreshData();
                LogTableGrid.EndDataUpdate();
            }
        }

        /// <summary>
        /// Cancelling the save dialog does nothing; otherwise the result is reported to the error
        /// list in the same way as an import.
        /// </summary>
        private void BarButtonItemExport_ItemClick(object sender, ItemClickEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveCsvFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveCsvFileDialog.Filter = "CSV Files (*.csv)|*.csv";
            if (saveCsvFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string errMsg = string.Empty;
                if (ViewModel.Export(saveCsvFileDialog.FileName, ref errMsg))
                {
                    this.ErrorListManager.AddItem(ErrorListType.Compiler, ErrorListItemType.Message, UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXPORTSUCCESSFUL"),
                                                                       UIFramework.UIFrameworkManager.LanguageManager.GetString( "CMS_PARAMETER_SETTING"), _deviceName, string.Empty, null, null, null, null);
                }
                else
                {
                    this.ErrorListManager.AddItem(ErrorListType.Compiler, ErrorListItemType.Error, errMsg, UIFramework.UIFrameworkManager.LanguageManager.GetString( "CMS_PARAMETER_SETTING"), _deviceName, string.Empty, null, null, null, null);
                }
                UIFramework.UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
            }
        }

        /// <summary>
        /// Shows the import settings in a modal popup centred on the main window, and returns true
        /// only when it closes with DialogResult true.
        /// </summary>
        private bool ShowImportSettingView(ImportSettingView view)
        {
            PopupWindowView window = new PopupWindowView()
            {
                Title = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Import"),
                CustomContent = view,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            window.ShowIcon = false;
            

            // Escape closes the dialog as cancelled.
            window.KeyDown += (s, e) => //window event
            {
                if (e.Key == Key.Escape)
                {
                    window.DialogResult = false;
                    e.Handled = true;
                }
            };

            window.Closing += (s, e) =>
            {
                // Blocks an OK close while the path box is blank, keeping the dialog open; a close
                // with any other DialogResult goes through.
                if (string.IsNullOrWhiteSpace(view.FilePathTextEdit.Text))
                {
                    if (window.DialogResult == true)
                    {
                        e.Cancel = true;
                    }
                }
            };

            var result = window.ShowDialog();
            
            // ShowDialog returns a bool?, and both null and false map to false.
            if (result == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the table's CSV text to logRowData.csv in the temp folder, overwriting any
        /// earlier copy, then opens it with the file's associated program.
        /// </summary>
        private void BarButtonItemCsvFile_ItemClick(object sender, ItemClickEventArgs e)
        {
            string docPath = Path.GetTempPath();
            if(!Directory.Exists(docPath))
            {
                Directory.CreateDirectory(docPath);
            }
            string filePath = Path.Combine(docPath, "logRowData.csv");
            try
            {
                // The using blocks close the file before Process.Start, so the opening program is
                // not blocked by the exclusive FileShare.None handle.
                using (FileStream chsFile = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    using (StreamWriter log = new StreamWriter(chsFile, Encoding.UTF8))
                    {
                        StringBuilder csvLines = ViewModel.CsvFilePreView();
                        log.Write(csvLines);
                    }
                }

                Process.Start(filePath);
            }
            catch (Exception)
            {
                // Any failure while writing or launching the file is reported as one generic
                // export-failed error.
                string error = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_EXPORT") + UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_FAILED");
                this.ErrorListManager.AddItem(ErrorListType.Compiler, ErrorListItemType.Error, error, UIFramework.UIFrameworkManager.LanguageManager.GetString( "CMS_PARAMETER_SETTING"),
                                                                       _deviceName, string.Empty, null, null, null, null);
                UIFramework.UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
            }
        }

        /// <summary>
        /// Sets only cell backgrounds. Rows that cannot be edited are grey in every column;
        /// otherwise DisplayColumn is grey, Name is clear, and the decimal places cell is grey
        /// unless it is enabled for that row. Other columns keep their default look.
        /// </summary>
        private void Gridview_CustomCellAppearance(object sender, DevExpress.Xpf.Grid.CustomCellAppearanceEventArgs e)
        {
            // GetRow can return null for handles that have no data row, and styling is then
            // skipped.
            var logRowData = ((DevExpress.Xpf.Grid.TableView)sender).Grid.GetRow(e.RowHandle);
            if (e.Column != null)
            {
                var brush = new SolidColorBrush();

                if (e.Property == TextBox.BackgroundProperty && logRowData != null)
                {
                    var logTable = logRowData as LogRowData;
                    // Returning here stops the per-column rules below from overriding the grey on
                    // read-only rows.
                    if (!logTable.CanEdit)
                    {
                        brush.Color = Colors.WhiteSmoke;
                        e.Result = brush;
                        e.Handled = true;
                        return;
                    }

                    if (e.Column.FieldName.Equals("DisplayColumn"))
                    {
                        brush.Color = Colors.WhiteSmoke;
                        e.Result = brush;
                        e.Handled = true;
                    }

                    if (e.Column.FieldName.Equals("Name"))
                    {
                        brush.Color = Colors.Transparent;
                        e.Result = brush;
                        e.Handled = true;
                    }

                    if (e.Column.FieldName.Equals("DecimalPlaces.Value"))
                    {
                        if (logTable.IsEnableDecimalPlaces)
                        {
                            brush.Color = Colors.Transparent;
                        }
                        else
                        {
                            brush.Color = Colors.WhiteSmoke;
                        }
                        e.Result = brush;
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
