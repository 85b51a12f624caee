/*
 * Builds the right-click menu for a global variable table node in the project tree and supplies
 * the handlers behind its entries. The constructor points the node's own copy and paste hooks at
 * this class. It looks up the table named C_Tag_Table once and fills the menu with shared commands
 * plus two local ones: CSV export and the data exchange area dialog. GetCommandHandler then maps
 * shared command types to local delegates or to the device's check and compile operations.
 * Clipboard commands act on the active in-place editor's text when one exists. Otherwise they move
 * the whole worksheet as XML under the clipboard format "GlobalVarWorkSheet". Every edit path is
 * gated on deviceInfoObject.CanNotEdit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
using PelreLin.DIAStudio.Programming.Compilation.View;
using PelreLin.DIAStudio.Programming.Compilation.ViewModel;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Function.Csv;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.IspProgramming.Project.UI
{
    public class CGlobalVarTableNodeMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// Tree node whose worksheet the commands act on; its ActiveEditor decides whether
        /// clipboard commands go to a text editor or to the whole worksheet.
        /// </summary>
        private VarWorkSheetTreeNode node;
        private DeviceInfoObject deviceInfoObject;
        private ProgrammingProjectFileReader projectFileReader;
        private Programming.Project.ProgrammingProject programmingProject;
        private AddressManager addressManager;
        private AllocationResourceManager allocationResourceManager;

        /// <summary>
        /// Raised by the Property command with the node's worksheet data; nothing happens when no
        /// handler is attached.
        /// </summary>
        public event Action<Programming.Project.VariableWorkSheet.GlobalVarWorkSheet> Properties;

        private readonly string cGlobalTableName = "C_Tag_Table";
        /// <summary>
        /// Stays null when the named table is missing or is not a CGlobalVarWorkSheet, and the data
        /// exchange dialog then receives null.
        /// </summary>
        private CGlobalVarWorkSheet cGlobalVarWorkSheet;

        public CGlobalVarTableNodeMenuViewModel(
            VarWorkSheetTreeNode node,
            DeviceInfoObject deviceInfoObject,
            Programming.Project.ProgrammingProject programmingProject,
            ProgrammingProjectFileReader projectFileReader,
            AddressManager addressManager,
            AllocationResourceManager allocationResourceManager)
        {
            this.node = node;
            // Routes the node's own paste and copy entry points to the same methods the menu uses,
            // so both paths behave alike.
            this.node.CanPaste = CanPaste;
            this.node.PasteAction = PasteOperation;
            this.node.CopyAction = CopyOperation;
            this.deviceInfoObject = deviceInfoObject;
            this.programmingProject = programmingProject;
            this.projectFileReader = projectFileReader;
            this.addressManager = addressManager;
            this.allocationResourceManager = allocationResourceManager;
            // The lookup runs only here, so a table added or renamed after construction is not
            // seen by this instance.
            GetCGlobalVarWorkSheet();
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            // Entries appear in the order they are added; separators split them into editing,
            // import/export, build, device and settings groups.
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator=true});
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            // Both local commands use CanEdit, so they are disabled for a read-only device and for
            // CanOpenGlobalVarWorkSheet tables.
            ICommand cmdExportCsv = DelegateCommandFactory.Create(ExportCsv, CanEdit);
            CommandViewModel exportCsv = new CommandViewModel("Export CSV", cmdExportCsv)
            {
                Key = "PRG_ExportCsv",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Export.ico")),
                IsEnabled = true
            };
            ContextMenuCommands.Add(exportCsv);
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator=true});
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator=true});
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator=true});
            ICommand cmd = DelegateCommandFactory.Create(SetDAddressRange, CanEdit);
            CommandViewModel set = new CommandViewModel("Set Data Exchange Area", cmd)
            {
                Key = "PRG_CDataExchange_Title",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Export.ico")),
                IsEnabled = true,
            };
            ContextMenuCommands.Add(set);
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        private void GetCGlobalVarWorkSheet()
        {
            Programming.Project.VariableWorkSheet.GlobalVarWorkSheet workSheet = null;
            // With a null project or manager, the ?. chain yields null and the == true test is
            // false instead of throwing.
            if (programmingProject?.GlobalVarManager?.TryGetVarWorkSheetByName(cGlobalTableName, out workSheet) == true)
            {
                cGlobalVarWorkSheet = workSheet as CGlobalVarWorkSheet;
            }
        }

        /// <summary>
        /// Only cut, paste, copy, delete, check, compile and property get a handler here; every
        /// other command, such as export, import, upload or online, gets null.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;
            if (command is CutCommand)
            {
                handler = new DelegateCommandHandler(CutOperation, CanCut);
            }
            else if (command is PasteCommand)
            {
                handler = new DelegateCommandHandler(PasteOperation, CanPaste);
            }
            else if (command is CopyCommand)
            {
                handler = new DelegateCommandHandler(CopyOperation, CanCopy);
            }
            else if (command is DeleteCommand)
            {
                handler = new DelegateCommandHandler(DeleteOperation, CanDelete);
            }
            else if (command is CheckCommand)
            {
                handler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                handler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is PropertyCommand)
            {
                // The property command checks only the device edit lock, not the table type that
                // CanEdit also checks.
                handler = new DelegateCommandHandler(() =>
                {
                    Properties?.Invoke(node.VarWorkSheetData);
                }, () => !deviceInfoObject.CanNotEdit);
            }

            return handler;
        }

        private void SetDAddressRange()
        {
            OnCGlobalVarDataExahangeSettings();
        }

        private void OnCGlobalVarDataExahangeSettings()
        {
            CGlobalVarDataExchangeViewModel viewmodel = new CGlobalVarDataExchangeViewModel(addressManager, allocationResourceManager, cGlobalVarWorkSheet);
            CGlobalVarDataExchangeView control = new CGlobalVarDataExchangeView(viewmodel);
            PopupWindowView view = new PopupWindowView();
            view.Title = UIFrameworkManager.LanguageManager.GetString("PRG_CDataExchange_Title");
            view.CustomContent = control;
            view.ResizeMode = System.Windows.ResizeMode.NoResize;
            view.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            view.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Owning the dialog by the main window keeps it in front of that window while it is
            // open.
            view.Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow);

            // Addresses are updated before the window closes; the allocationUnit argument is not
            // used, and the first unit is read from the allocation manager instead.
            viewmodel.Confirmed += allocationUnit =>
            {
                UpdateCDataExchangeAddressInfo();
                view.Close();
            };

            viewmodel.Cancel += (s, e) =>
            {
                view.Close();
            };

            view.KeyDown += (s, args) =>
            {
                viewmodel.OnKeyDown(args);
            };

            view.ShowIcon = false;

            // Blocks until the confirm or cancel handler closes the window.
            view.ShowDialog();
        }

        /// <summary>
        /// 更新全局变量实际信息
        /// </summary>
        private void UpdateCDataExchangeAddressInfo()
        {
            // Only the first allocation unit counts, and its LowerBound becomes the start address;
            // a null manager, null list or empty list leaves the worksheet unchanged.
            Programming.Project.Function.Allocation.AllocationUnit allocationUnit = allocationResourceManager?.AllocationUnitList?.FirstOrDefault();
            if (allocationUnit != null)
            {
                cGlobalVarWorkSheet.UpdateCDataExchangeAddressInfo(allocationUnit.LowerBound);
            }
        }

        private void ExportCsv()
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "Export files (*.csv)|*.CSV";
            // Cancelling the dialog skips the export entirely.
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            string path;
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                path = dlg.FileName;
                try
                {
                    CsvTagExportManager manager = new CsvTagExportManager(addressManager);
                    // The node's sub-comment support is copied onto the exporter before writing,
                    // so the CSV columns follow the node's setting.
                    manager.CanSupportVarSubCmt = node.CanSupportVarSubCmt;
                    manager.ToCsvFile(node.VarWorkSheetData, path);
                }
                catch (Exception)
                {
                    // Any exception from the export is caught here and shown as an error box
                    // instead of propagating to the menu.
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_Err_Msg_File_Cant_Imported"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
            }
        }

        private bool CanCopy()
        {
            // Copy needs an editable device and the node's own EnableCopy flag.
            return !deviceInfoObject.CanNotEdit && node.EnableCopy;
        }

        private void CopyOperation()
        {
            // When a cell editor is active, copy acts on its text rather than on the worksheet.
            if (node.ActiveEditor != null)
            {
                (node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Copy();
            }
            else
            {
                // The worksheet writes itself into a wrapper element, and the wrapper's XML text
                // is stored under the same custom format name that CanPaste and PasteOperation
                // look for.
                System.Xml.Linq.XElement element = new System.Xml.Linq.XElement("GlobalVarWorkSheet");
                node.VarWorkSheetData.AppendXml(element);
                System.Windows.Clipboard.SetData("GlobalVarWorkSheet", element.ToString());
            }
        }

        private bool CanPaste()
        {
            // Paste is enabled whenever an editor is active, even if the clipboard holds no
            // worksheet.
            return !deviceInfoObject.CanNotEdit && (System.Windows.Clipboard.ContainsData("GlobalVarWorkSheet") || node.ActiveEditor != null);
        }

        private bool CanEdit()
        {
            // CanOpenGlobalVarWorkSheet tables are excluded from CSV export and the data exchange
            // dialog.
            return !deviceInfoObject.CanNotEdit && !(node.VarWorkSheetData is PelreLin.DranoVel.Programming.Project.VariableWorkSheet.CanOpenGlobalVarWorkSheet);
        }

        private void PasteOperation()
        {
            if (node.ActiveEditor != null)
            {
                (node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Paste();
            }
            else
            {
                if (System.Windows.Clipboard.ContainsData("GlobalVarWorkSheet"))
                {
                    // Root is the wrapper written by CopyOperation; each of its child elements is
                    // passed on its own, together with the project, to the file reader's paste
                    // operation.
                    System.Xml.Linq.XElement element = System.Xml.Linq.XDocument.Parse(System.Windows.Clipboard.GetData("GlobalVarWorkSheet").ToString()).Root;
                    foreach (System.Xml.Linq.XElement children in element.Elements())
                    {
                        projectFileReader.GlobalVarWorkSheetPasteOperation(programmingProject, children);
                    }
                }
            }
        }

        private bool CanCut()
        {
            return !deviceInfoObject.CanNotEdit && node.EnableCut;
        }

        private void CutOperation()
        {
            if (node.ActiveEditor != null)
            {
                (node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Cut();
                // Returning here keeps an editor cut from also deleting the worksheet.
                return;
            }
            // Copy has to run before delete so the clipboard holds the worksheet; if the user
            // answers No to the delete prompt, the cut acts as a copy.
            CopyOperation();
            DeleteOperation();
        }

        private bool CanDelete()
        {
            return !deviceInfoObject.CanNotEdit && node.EnableDelete;
        }

        private void DeleteOperation()
        {
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION"),
            UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), "",
            System.Windows.MessageBoxButton.YesNo,
            System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
            {
                // Deletion removes the node's worksheet from the project's global worksheet list
                // only after the user confirms with Yes.
                programmingProject.GlobalVarManager.GlobalVarWorkSheetList.Remove(node.VarWorkSheetData);
            }
        }
    }
}
