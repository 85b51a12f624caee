/*
 * Builds the right-click menu for a variable table and runs its CSV import and export. The
 * constructor fills ContextMenuCommands in display order: shared commands fetched by type from
 * UIFrameworkManager.CommandManager, separator entries, and two CSV entries built here. Each CSV
 * entry's delegate command calls ImportCsv or ExportCsv and uses CanEdit as its can-execute check.
 * Both actions ask for a file path with a Windows Forms dialog, hand it to the table view model's
 * CSV managers, and show a localized error box if anything throws. The held view model decides
 * which entries appear, where imported rows go and whether the CSV entries can run.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using System.Windows.Forms;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.Csv;
using System;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// 右鍵選單管理類別
    /// </summary>
    public class VariableContextMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// 變數表
        /// </summary>
        private VariableTableViewModel vm;
        /// <summary>
        /// CSV匯入管理
        /// </summary>
        private ICsvImportManager csvImportManager;

        #region -- Ctor --

        /// <summary>
        /// 右鍵選單管理類別建構式，功能： 建立右鍵選單
        /// </summary>
        /// <param name="vm">變數表</param>
        public VariableContextMenuViewModel(VariableTableViewModel vm)
        {
            // The stored view model is read again later by ImportCsv, ExportCsv and CanEdit, not
            // only during construction.
            this.vm = vm;

            // Shared commands are looked up by type in the framework command manager, and the
            // order they are added is the order they appear in the menu.
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(AddVariableCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(MoveUpVariableCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(MoveDownVariableCommand)));

            // A CommandViewModel with IsSeparator set adds a divider between the add and move
            // entries above and the clipboard entries below.
            this.ContextMenuCommands.Add(new CommandViewModel()
            {
                IsSeparator = true
            });

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(SelectAllCommand)));

            this.ContextMenuCommands.Add(new CommandViewModel()
            {
                IsSeparator = true
            });            

            //插入Csv功能列
            var command = PelreLin.DranoVel.UIFramework.Mvvm.DelegateCommandFactory.Create(() => ImportCsv(), () => CanEdit());
            // Key identifies this entry, and Glyph loads its icon from a pack URI inside the
            // PelreLin.DranoVel.PI assembly. IsEnabled is set to true here, while whether the
            // command can run comes from CanEdit through the delegate command.
            var importCsvCommand = new CommandViewModel("Import CSV", command, null)
            {
                Key = "PRG_ImportCsv",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Import.ico")),
                IsEnabled = true
            };

            this.ContextMenuCommands.Add(importCsvCommand);

            // Export is built the same way as import and shares CanEdit, so the same read-only and
            // device conditions block both entries.
            var excelCommand = PelreLin.DranoVel.UIFramework.Mvvm.DelegateCommandFactory.Create(() => ExportCsv(), () => CanEdit());
            var exportCsvCommand = new CommandViewModel("Export CSV", excelCommand, null)
            {
                Key = "PRG_ExportCsv",
                Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Export.ico")),
                IsEnabled = true
            };
            this.ContextMenuCommands.Add(exportCsvCommand);

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(RemoveSelectedAddressCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(RemoveAllAddressCommand)));

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(RemoveSelectedInitValueCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(RemoveSelectedSubCmtCommand)));

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(MoveToGlobalVarTableCommand)));

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteUnusedVarsCommand)));

            // The monitor table, data tracer and data logger entries are added only when
            // IsLibraryProject and IsFB are both false. Otherwise these three are left out and the
            // auto allocate entry follows the delete-unused entry directly.
            if (!vm.IsLibraryProject && !vm.IsFB)
            {
                this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(AddVariableToMonitorTableCommand)));

                this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(AddVariableToDataTracerCommand)));
                this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(AddVariableToDataLoggerCommand)));
            }

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(AutoAllocateAddressCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportSearchTagCommand)));
        }
        #endregion
        #region -- Private --
        /// <summary>
        /// CSV引入
        /// </summary>
        private void ImportCsv()
        {
            // Nothing happens unless the dialog returns OK, so cancelling leaves the table
            // untouched.
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = "Import files (*.csv)|*.CSV";

            DialogResult dlgResult = openFileDialog.ShowDialog();

            if (dlgResult == DialogResult.OK)
            {
                var fileName = openFileDialog.FileName;

                try
                {
                    // When the view model provides no import manager, the method returns without
                    // reading the file or showing any message.
                    var importmanager = vm.CsvImportManager;

                    if (importmanager == null)
                    {
                        return;
                    }
                    // The variable sub-comment cache is cleared before the file is read.
                    vm?.VarSubCmtManager?.CleanVarSubCmtCache();
                    // A global worksheet is imported into the global table. Any other current
                    // worksheet, including a null one (for which the is-test is false), goes to
                    // the POU table returned by GetPOU.
                    if (vm.CurrentVarWorkSheet is PelreLin.DranoVel.Programming.Project.VariableWorkSheet.GlobalVarWorkSheet)
                    {
                        importmanager.ReadCsvFileToGlobalVariableTable(fileName, vm.CurrentVarWorkSheet as PelreLin.DranoVel.Programming.Project.VariableWorkSheet.GlobalVarWorkSheet);
                    }
                    else
                    {
                        importmanager.ReadCsvFileToPouVariableTable(fileName, vm.GetPOU);
                    }
                }
                catch
                {
                    // Any exception from reading the import manager, clearing the cache or reading
                    // the file ends here, and the user sees only a localized error box without the
                    // exception details.
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_Err_Msg_File_Cant_Imported"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, default(ButtonType));
                }
            }
        }

        /// <summary>
        /// CSV导出
        /// </summary>
        private void ExportCsv()
        {
            System.Windows.Forms.SaveFileDialog openFileDialog = new System.Windows.Forms.SaveFileDialog();

            openFileDialog.Filter = "Export files (*.csv)|*.CSV";

            DialogResult dlgResult = openFileDialog.ShowDialog();

            if (dlgResult == DialogResult.OK)
            {
                var fileName = openFileDialog.FileName;

                try
                {
                    // A new exporter is created for each export from the view model's
                    // AddressManager, with sub-comment support copied from the current option
                    // setting. It writes VarWorkSheet, not CurrentVarWorkSheet, to the chosen
                    // path.
                    var csvExportManager = new CsvTagExportManager(vm.AddressManager)
                    {
                        CanSupportVarSubCmt = vm.VariableOptionManager.CanSupportVarSubCmt
                    };

                    csvExportManager.ToCsvFile(vm.VarWorkSheet, fileName);
                }
                catch
                {
                    // A failure while building the exporter or writing the file shows the same
                    // localized error box that import uses.
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_Err_Msg_File_Cant_Imported"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, default(ButtonType));
                }
            }
        }

        /// <summary>
        /// 判斷是否可以Csv匯入匯出
        /// </summary>
        /// <returns></returns>
        private bool CanEdit()
        {
            try
            {
                // A null current worksheet counts as read-only through the ?? true, so both CSV
                // entries are disabled when no sheet is current.
                if (this.vm.CurrentVarWorkSheet?.IsReadOnly ?? true)
                {
                    return false;
                }
                // With a device info object the result is the inverse of CanNotEdit, so a
                // CanNotEdit of false gives true. Without a device info object, the method returns
                // false.
                if (this.vm.DeviceInfoObject != null)
                {
                    return !this.vm.DeviceInfoObject.CanNotEdit;
                }

                return false;
            }
            catch
            {
                // An exception while reading these properties disables the entries instead of
                // escaping from the can-execute check.
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 根據Command 回傳對應的CommandHandler
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public override PelreLin.DranoVel.UIFramework.Commands.ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // The override adds no handling of its own and returns whatever the base
            // ContextMenuViewModel resolves for the command.
            return base.GetCommandHandler(command);
        }
    }
}
