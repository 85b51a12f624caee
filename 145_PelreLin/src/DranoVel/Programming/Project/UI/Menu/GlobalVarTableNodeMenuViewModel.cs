/*
 * Builds the context menu for one global variable table node and supplies the handlers for its
 * commands. The constructor gives the node its copy and paste hooks, then adds shared framework
 * commands and a local Export CSV command. GetCommandHandler maps each shared command either to a
 * handler in this class or to the device's check and compile operations. Copy writes the table as
 * XML under the "GlobalVarWorkSheet" clipboard format, and paste parses that XML and passes each
 * child element to the project file reader. Both defer to an open cell editor. Cut chains copy and
 * delete, and each local enabling check starts from the device's CanNotEdit flag.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.Csv;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Forms = System.Windows.Forms;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// GlobalVarTableModel表頭菜單
    /// </summary>
    public class GlobalVarTableNodeMenuViewModel : ContextMenuViewModel
    {
        #region Variable
        /// <summary>
        /// Context menu for a single global variable table node.
        /// </summary>
        private VarWorkSheetTreeNode node;

        /// <summary>
        /// Supplies the CanNotEdit flag behind every local enabling check, and the check and
        /// compile handlers.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// Used only by paste, to turn each clipboard element into a table in the project.
        /// </summary>
        private ProgrammingProjectFileReader projectFileReader;

        /// <summary>
        /// Only its cache clear is used, on delete; the call tolerates a null manager.
        /// </summary>
        private VarSubCmtManager varSubCmtManager;

        /// <summary>
        /// Paste adds tables into this project, and delete removes this node's table from its
        /// global variable list.
        /// </summary>
        private ProgrammingProject programmingProject;

        /// <summary>
        /// Only passed on to the CSV exporter.
        /// </summary>
        private AddressManager addressManager;
        #endregion

        #region Construct
        /// <summary>
        /// Menu entries appear in the order they are added: the clipboard and delete group, then
        /// import and export for ordinary table types, then Export CSV, check and compile, upload,
        /// download, online and offline, and last properties.
        /// </summary>
        public GlobalVarTableNodeMenuViewModel(VarWorkSheetTreeNode node, DeviceInfoObject deviceInfoObject, ProgrammingProject programmingProject,
            ProgrammingProjectFileReader projectFileReader, VarSubCmtManager varSubCmtManager, AddressManager addressManager)
        {
            // The node's hooks are set right away with no null check, so a null node fails here.
            this.node = node;
            // The same paste and copy logic is handed to the node so that tree-level shortcuts act
            // like the menu items.
            this.node.CanPaste = CanPaste;
            this.node.PasteAction = PasteOperation;
            this.node.CopyAction = CopyOperation;

            this.deviceInfoObject = deviceInfoObject;
            this.programmingProject = programmingProject;
            this.projectFileReader = projectFileReader;
            this.varSubCmtManager = varSubCmtManager;
            this.addressManager = addressManager;
            // Shared commands come from the framework by type; what they do on this node is
            // decided by GetCommandHandler.
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            // Import and export are left out for system-defined and IDE user group tables; Export
            // CSV is still offered for every type.
            if (node.VarWorkSheetData.Type != GlobalVarSheetType.SystemDefined &&
                node.VarWorkSheetData.Type != GlobalVarSheetType.SystemVarUseContent &&
                node.VarWorkSheetData.Type != GlobalVarSheetType.IDEUserGroupGlobalVariableTable &&
                node.VarWorkSheetData.Type != GlobalVarSheetType.IDEUserGroupVariableSubTable)
            {
                ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
                ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            }

            // Export CSV is a local command, so it carries its own action and enabling check and
            // does not pass through GetCommandHandler.
            ICommand commandImpl = DelegateCommandFactory.Create(ExportCsv, CanExportCsv);
            CommandViewModel command = new CommandViewModel("Export CSV", commandImpl)
            {
                Key = "PRG_ExportCsv",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Export.ico")),
                IsEnabled = true
            };
            ContextMenuCommands.Add(command);
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });



            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });

            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }
        #endregion

        #region Event
        /// <summary>
        /// Raised by the Property command with this node's table data.
        /// </summary>
        public event Action<GlobalVarWorkSheet> Properties;
        #endregion

        #region Method
        /// <summary>
        /// Asks for a target path, then writes the node's table to it through CsvTagExportManager.
        /// Any exception during export is reported in a message box and does not leave this method.
        /// </summary>
        private void ExportCsv()
        {
            string strSaveFileName;
            Forms.SaveFileDialog dia = new Forms.SaveFileDialog();
            // The filter matches both upper- and lower-case .csv names.
            dia.Filter = "Export files (*.csv)|*.CSV";
            // ShowDialog blocks until the user picks a file or cancels.
            Forms.DialogResult result = dia.ShowDialog();
            // On cancel, nothing is written.
            if (result == Forms.DialogResult.OK)
            {
                strSaveFileName = dia.FileName;
                try
                {
                    // Sub-comment output follows the node's own support flag.
                    CsvTagExportManager manager = new CsvTagExportManager(addressManager)
                    {
                        CanSupportVarSubCmt = node.CanSupportVarSubCmt
                    };
                    manager.ToCsvFile(node.VarWorkSheetData, strSaveFileName);
                }
                catch (Exception)
                {
                    // The exception detail is not shown; the user only gets a fixed message with
                    // an OK button.
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_Err_Msg_File_Cant_Imported"),
                        UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), String.Empty,
                        MessageBoxButton.OK, MessageBoxImage.Hand, ButtonType.None);
                }
            }
            else
            {
            }
        }
        #endregion

        /// <summary>
        /// Builds a fresh handler object on each call. Commands with no branch here, such as
        /// Export, Import, Upload, Download, Online and Offline, get null from this method.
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
                // Check and compile use the device's shared operations, so their enabled state
                // follows the device and not this table.
                handler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                handler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is PropertyCommand)
            {
                handler = new DelegateCommandHandler(() =>
                {
                    Properties?.Invoke(node.VarWorkSheetData);
                }, () =>
                {
                    // Properties open only when the device may be edited.
                    return !deviceInfoObject.CanNotEdit;
                });
            }


            return handler;
        }

        /// <summary>
        /// Needs edit rights and the node's own EnableCopy flag. For example, CanNotEdit false with
        /// EnableCopy true gives true, but either flag set the other way gives false.
        /// </summary>
        private bool CanCopy()
        {
            return !deviceInfoObject.CanNotEdit && node.EnableCopy;
        }

        private void CopyOperation()
        {
            // While a cell editor is open, copy acts on the editor's text instead of the whole
            // table.
            if (node?.ActiveEditor != null)
            {
                (node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Copy();
            }
            else
            {
                // The table is wrapped in a "GlobalVarWorkSheet" element; paste reads every child
                // of this root, so several tables could be carried at once.
                XElement data = new XElement("GlobalVarWorkSheet");
                // AppendXml writes the table's content as children under the wrapper element.
                node.VarWorkSheetData.AppendXml(data);
                // The XML is stored as a string, so paste has to parse it back with
                // XDocument.Parse.
                Clipboard.SetData("GlobalVarWorkSheet", data.ToString());
            }
        }

        /// <summary>
        /// When the device is locked the result is false. Otherwise it is true whenever table data
        /// is on the clipboard, and with no table data it depends on whether an editor is open.
        /// </summary>
        private bool CanPaste()
        {
            if (!deviceInfoObject.CanNotEdit)
            {
                if (Clipboard.ContainsData("GlobalVarWorkSheet"))
                {
                    return true;
                }
                else
                {
                    // Without table data on the clipboard, paste is still allowed while an editor
                    // is open, for text paste.
                    return node?.ActiveEditor != null;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Export only reads the table, but it is still gated on the device being editable.
        /// </summary>
        private bool CanExportCsv()
        {
            return !deviceInfoObject.CanNotEdit;
        }

        /// <summary>
        /// With no editor open and no table data on the clipboard, nothing happens. The pasted
        /// tables go into the project through the reader, and this node's position is not passed
        /// along.
        /// </summary>
        private void PasteOperation()
        {
            // Same rule as copy: an open editor takes a text paste and no table is added.
            if (node?.ActiveEditor != null)
            {
                (node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Paste();
            }
            else
            {
                if (Clipboard.ContainsData("GlobalVarWorkSheet"))
                {
                    // Text that is not well-formed XML makes XDocument.Parse throw, and nothing in
                    // this method catches it.
                    XElement root = XDocument.Parse(Clipboard.GetData("GlobalVarWorkSheet").ToString()).Root;
                    // This loop variable hides the node field within the loop.
                    foreach (XElement node in root.Elements())
                    {
                        // Each child element is handed over on its own, so a root with three
                        // tables causes three calls.
                        projectFileReader.GlobalVarWorkSheetPasteOperation(programmingProject, node);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the node's EnableCut flag, not EnableCopy or EnableDelete.
        /// </summary>
        private bool CanCut()
        {
            return !deviceInfoObject.CanNotEdit && node.EnableCut;
        }

        private void CutOperation()
        {
            // Copy must run before delete, since delete removes the table the copy reads. If the
            // user declines the delete, only the copy remains.
            if (node?.ActiveEditor != null)
            {
                (node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Cut();
                // Returning here keeps an editor cut from reaching the table copy and delete
                // below.
                return;
            }
            CopyOperation();
            DeleteOperation();
        }

        private bool CanDelete()
        {
            return !deviceInfoObject.CanNotEdit && node.EnableDelete;
        }

        /// <summary>
        /// Asks for confirmation first. On No, or when the box is closed, both the cache and the
        /// list stay unchanged.
        /// </summary>
        private void DeleteOperation()
        {
            // Removal happens only on an explicit Yes.
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION"),
                UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"),
                string.Empty,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question, ButtonType.OK) ==
                MessageBoxResult.Yes)
            {
                // The sub-comment cache is cleared before the table is removed from the project
                // list.
                varSubCmtManager?.CleanVarSubCmtCache();

                // Only the project's list is changed here; the tree node itself is not touched by
                // this method.
                programmingProject.GlobalVarManager.GlobalVarWorkSheetList.Remove(node.VarWorkSheetData);
            }
        }
    }
}
