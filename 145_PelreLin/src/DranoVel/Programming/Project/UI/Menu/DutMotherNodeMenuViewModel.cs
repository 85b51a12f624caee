/*
 * Builds the context menu for the tree node that holds the project's data types, and supplies its
 * paste behaviour. The constructor points the node's paste hooks at this object's CanPaste and
 * PasteOperation, so a paste on the node and the menu's Paste command run the same code. The Add
 * DUT entry only raises the AddDUT event and leaves the creation to subscribers. Paste reads XML
 * text stored on the clipboard under the "DataType" format, gives clashing names a new unique
 * name, parses each element into a DataType and appends it to the project's DutManager list.
 */
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    public class DutMotherNodeMenuViewModel : ContextMenuViewModel
    {
        private ITreeNodeItem node = null;
        private DeviceInfoObject deviceInfoObject = null;
        private ProgrammingProject programmingProject;
        private ProgrammingProjectFileReader projectFileReader;
        public event Action AddDUT;

        public DutMotherNodeMenuViewModel(ITreeNodeItem node, DeviceInfoObject deviceInfoObject, ProgrammingProject programmingProject, ProgrammingProjectFileReader projectFileReader)
        {
            this.node = node;
            // Only a node that implements IProgramTreeNode gets the paste hooks; for any other
            // node, Paste still works from the menu through GetCommandHandler.
            var n = node as IProgramTreeNode;
            if (n != null)
            {
                n.CanPaste = this.CanPaste;
                n.PasteAction = this.PasteOperation;
            }
            this.deviceInfoObject = deviceInfoObject;
            this.programmingProject = programmingProject;
            this.projectFileReader = projectFileReader;
            // CanEdit is the can-execute check, so Add DUT is disabled while the device cannot be
            // edited; with no AddDUT subscriber, running it does nothing.
            var command1 = UIFramework.Mvvm.DelegateCommandFactory.Create(() => { AddDUT?.Invoke(); }, CanEdit);
            CommandViewModel addDUTCommand = new CommandViewModel("Add DUT", command1, null) 
            { Key = "PRG_AddDUT", Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")), IsEnabled = true };
            this.ContextMenuCommands.Add(addDUTCommand);
            // The shared command instances come from the command manager by type; what they do on
            // this node is decided by GetCommandHandler.
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));

            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        /// <summary>
        /// Paste gets local delegates, Check and Compile reuse the device's operations, and
        /// NewFolder gets a virtual-folder handler with a predicate that matches DutTreeNode items;
        /// any other command, such as Export or Upload, gets null here.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;

            if (command is PasteCommand)
            {
                commandHandler = new DelegateCommandHandler(this.PasteOperation,this.CanPaste);
            }
            else if(command is CheckCommand)
            {
                commandHandler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                commandHandler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is NewFolderCommand)
            {
                commandHandler = new NewVirtualFolderCommandHandler(node, (n => n is DutTreeNode));

            }

            return commandHandler;
        }

        private bool CanEdit()
        {
            return !deviceInfoObject.CanNotEdit;
        }

        private bool CanPaste()
        {
            // Paste is offered only when editing is allowed and the clipboard holds data in the
            // "DataType" format.
            return CanEdit() && Clipboard.ContainsData("DataType");
        }
        private void PasteOperation()
        {
            if (Clipboard.ContainsData("DataType"))
            {
                // The text should match what DutNodeMenuViewModel.CopyOperation writes: a root
                // element whose child elements each describe one data type; XDocument.Parse throws
                // on text that is not well-formed XML.
                string s = Clipboard.GetData("DataType").ToString();

                XDocument doc = XDocument.Parse(s);
                var dutsDoc = doc.Root;

                foreach (var dutElement in dutsDoc.Elements())
                {
                    // The name is made unique before the element is read, so the DataType is built
                    // with the name it will keep; an element with no Name attribute throws here.
                    string name = dutElement.Attribute(PLCopenXMLTag.Name).Value;
                    if (programmingProject.CheckIsObjectNameDuplicated(name))
                    {
                        name = programmingProject.GetVaildNameWithoutDuplicate(name);
                    }
                    dutElement.SetAttributeValue(PLCopenXMLTag.Name, name);
                    DataType dataType = projectFileReader.DataTypeReader.ReadDataType(dutElement);
                    // ReplaceDutNameInCode runs on the new type before it is added, so the list
                    // only receives the rewritten type.
                    var dutReNameRewriter = new DutNameRewriter();
                    dutReNameRewriter.ReplaceDutNameInCode(dataType);
                    // Elements are added one at a time, so if a later element fails, those already
                    // added stay in the list.
                    programmingProject.DutManager.DataTypeList.Add(dataType);
                }
            }
        }

    }
}
