/*
 * Builds the context menu for the global-variable parent node in the project tree and supplies the
 * handlers behind its entries. The constructor hands the paste checks to the tree node. It then
 * adds one local command that raises AddGlobalVarWorkSheet, and appends shared framework commands
 * split into groups. GetCommandHandler maps the paste, check, compile and new-folder commands to
 * handlers. Pasting parses XML text from the clipboard and passes each top-level child element,
 * with the project, to the file reader's paste routine.
 */
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// GlobalVarMotherNode表頭菜單
    /// </summary>
    public class GlobalVarMotherNodeMenuViewModel : ContextMenuViewModel
    {
        #region Variable
        /// <summary>
        /// Tree node the menu belongs to; also used as the parent for the new-folder handler.
        /// </summary>
        private ITreeNodeItem node;

        /// <summary>
        /// Supplies the edit lock (CanNotEdit) and the device-level check and compile handlers.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;

        private ProgrammingProject programmingProject;

        private ProgrammingProjectFileReader projectFileReader;
        #endregion

        #region Construct
        public GlobalVarMotherNodeMenuViewModel(ITreeNodeItem node, DeviceInfoObject deviceInfoObject,
            ProgrammingProject programmingProject, ProgrammingProjectFileReader projectFileReader)
        {
            this.node = node;

            // Only program tree nodes take paste delegates, so pasting from the node itself uses
            // the same check and action as the menu entry.
            if (node is IProgramTreeNode)
            {
                (node as IProgramTreeNode).CanPaste = CanPaste;
                (node as IProgramTreeNode).PasteAction = PasteOperation;
            }

            this.deviceInfoObject = deviceInfoObject;
            this.programmingProject = programmingProject;
            this.projectFileReader = projectFileReader;
            // The add-table entry only raises the event, and subscribers do the work; CanEdit
            // enables it only while the device is editable.
            ICommand commandImpl = DelegateCommandFactory.Create(() =>
            {
                this.AddGlobalVarWorkSheet?.Invoke();
            }, CanEdit);
            CommandViewModel command = new CommandViewModel("Add Global Variable Table", commandImpl)
            {
                Key = "PRG_AddGlobalVarTable",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };
            // The order of the Add calls is the order on screen. The separator entries split
            // paste, export/import, check/compile, device transfer and properties into groups.
            ContextMenuCommands.Add(command);
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportDiaTagCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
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
        public delegate FolderTreeNode AddFolder(ITreeNodeItem node);

        public event AddFolder OnAddFolder;

        public event Action AddGlobalVarWorkSheet;
        #endregion

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Commands not matched below, such as export or upload, get null from this method.
            ICommandHandler handler = null;

            if (command is PasteCommand)
            {
                handler = new DelegateCommandHandler(PasteOperation, CanPaste);
            }
            else if (command is CheckCommand)
            {
                // Check and compile return the device's shared operation objects instead of
                // building a new handler on each request.
                handler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                handler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is NewFolderCommand)
            {
                // ValidDragOnFolder decides which nodes may be dragged onto the new folder; only
                // variable worksheet nodes pass.
                handler = new NewVirtualFolderCommandHandler(node, ValidDragOnFolder);
            }
            return handler;
        }

        private bool CanEdit()
        {
            return !deviceInfoObject.CanNotEdit;
        }

        private bool CanPaste()
        {
            // Paste needs both an editable device and clipboard data in the "GlobalVarWorkSheet"
            // format; if either is missing, paste is disabled.
            return CanEdit() && Clipboard.ContainsData("GlobalVarWorkSheet");
        }

        private void PasteOperation()
        {
            // The format is checked here as well because this can also run through the node's
            // PasteAction. With no such data, nothing happens.
            if (Clipboard.ContainsData("GlobalVarWorkSheet"))
            {
                // The clipboard data is read as XML text. Each direct child of the root is passed
                // on separately, so a root with three child elements gives three reader calls.
                XElement root = XDocument.Parse(Clipboard.GetData("GlobalVarWorkSheet").ToString()).Root;
                foreach (XElement node in root.Elements())
                {
                    projectFileReader.GlobalVarWorkSheetPasteOperation(programmingProject, node);
                }
            }
        }

        private bool ValidDragOnFolder(ITreeNodeItem node)
        {
            return node is VarWorkSheetTreeNode;
        }
    }
}
