/*
 * Builds the right-click menu for a tree node that holds axes variable worksheets, and maps paste,
 * check, compile and new-folder commands to their handlers. The constructor gives the node this
 * object's paste check and paste action. It then fills ContextMenuCommands with an "Add Axes
 * Variable" entry that raises AddAxesVarWorkSheet, followed by shared framework commands in groups
 * split by separators. Adding and pasting are enabled only while deviceInfoObject.CanNotEdit is
 * false. A paste reads XML text stored under the clipboard format "AxesVarWorkSheet" and passes
 * each child of its root element to projectFileReader, which adds it to motionProject.
 */
using PelreLin.DranoVel.Motion.Project.BaseReader;
using PelreLin.DranoVel.Motion.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;

namespace PelreLin.DranoVel.Motion.Project.UI.Menu
{
    /// <summary>
    /// AxesVarMotherNode MenuItem
    /// </summary>
    public class AxesVarMotherNodeMenuViewModel : ContextMenuViewModel
    {
        private ITreeNodeItem node;
        private DeviceInfoObject deviceInfoObject;
        private MotionProject motionProject;

        private MotionProjectFileReader projectFileReader;

        public event Action AddAxesVarWorkSheet;

        public AxesVarMotherNodeMenuViewModel(ITreeNodeItem node, DeviceInfoObject deviceInfoObject, MotionProject motionProject, MotionProjectFileReader projectFileReader)
        {
            this.node = node;
            // Only nodes that implement IProgramTreeNode receive the paste hooks; any other node
            // still gets the full menu.
            if (node is IProgramTreeNode)
            {
                (node as IProgramTreeNode).CanPaste = CanPaste;
                (node as IProgramTreeNode).PasteAction = PasteOperation;
            }

            this.deviceInfoObject = deviceInfoObject;
            this.motionProject = motionProject;
            this.projectFileReader = projectFileReader;

            // The command is enabled only while CanEdit returns true; the worksheet itself is
            // created by whoever subscribes to AddAxesVarWorkSheet, and with no subscriber the
            // command does nothing.
            System.Windows.Input.ICommand commandAdd = DelegateCommandFactory.Create(() => AddAxesVarWorkSheet?.Invoke(), CanEdit);
            var davViewModel = new CommandViewModel("Add Axes Variable", commandAdd);
            davViewModel.Key = "MOT_AddAxis";
            davViewModel.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_AddAxis.ico"));
            davViewModel.IsEnabled = true;

            ContextMenuCommands.Add(davViewModel);
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        /// <summary>
        /// PasteCommand gets a new handler on each call, while Check and Compile reuse the device's
        /// shared operations; every other command, including those added to the menu here, gets
        /// null.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;

            if (command is PasteCommand)
            {
                handler = new DelegateCommandHandler(PasteOperation, CanPaste);
            }
            else if (command is CheckCommand)
            {
                handler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                handler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is NewFolderCommand)
            {
                // New virtual folders under this node accept only AxesVarWorkSheetTreeNode items,
                // as ValidDragOnFolder decides.
                handler = new Programming.UI.Utility.Command.NewVirtualFolderCommandHandler(node, ValidDragOnFolder);
            }

            return handler;
        }

        private bool CanEdit()
        {
            return !deviceInfoObject.CanNotEdit;
        }

        private bool CanPaste()
        {
            // Both conditions must hold, so an empty clipboard or a device that cannot be edited
            // disables paste.
            return CanEdit() && Clipboard.ContainsData("AxesVarWorkSheet");
        }

        private void PasteOperation()
        {
            // With no data in this format the method returns without changing anything.
            if (Clipboard.ContainsData("AxesVarWorkSheet"))
            {
                var input = Clipboard.GetData("AxesVarWorkSheet").ToString();
                // The clipboard text must be well-formed XML; Parse throws on bad text before any
                // worksheet is passed on.
                var doc = System.Xml.Linq.XDocument.Parse(input);
                // This local node is the XML root element, not the tree node held in the field.
                var node = doc.Root;

                // Each direct child of the root counts as one worksheet: a root with three
                // children gives three paste calls, in document order.
                foreach (var item in node.Elements())
                {
                    projectFileReader.AxesVarWorkSheetPasteOperation(motionProject, item);
                }
            }
        }

        private bool ValidDragOnFolder(ITreeNodeItem node)
        {
            return node is AxesVarWorkSheetTreeNode;
        }

    }
}
