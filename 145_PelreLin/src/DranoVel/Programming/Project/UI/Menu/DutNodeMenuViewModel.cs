/*
 * Builds the context menu for a single data-type node and carries out its clipboard and delete
 * actions. The constructor points the node's CanPaste, PasteAction and CopyAction at this object,
 * so the node's own paste and copy use the same code as the menu. GetCommandHandler binds Cut,
 * Copy, Paste, Delete and Properties to local delegates, while Check and Compile come from the
 * device. Copy and paste go either to a text editor active on the node or move the whole data type
 * as XML under the "DataType" clipboard format. Cut is Copy followed by Delete, and each local
 * can-execute check also requires deviceInfoObject.CanNotEdit to be false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Windows;
using PelreLin.DranoVel.Tag;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Localization;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    public class DutNodeMenuViewModel : ContextMenuViewModel
    {
        DutTreeNode node = null;
        DeviceInfoObject deviceInfoObject = null;
        ProgrammingProjectFileReader projectFileReader;
        ProgrammingProject programmingProject;
        /// <summary>
        /// Raised by the Property command with the node's DutData and libProjectLibrary; the work
        /// is left to subscribers.
        /// </summary>
        public event Action<DataType, ProgrammingLibrary> Properties;

        #region Constructor
        public DutNodeMenuViewModel(DutTreeNode node, DeviceInfoObject deviceInfoObject,
            ProgrammingProject programmingProject, ProgrammingProjectFileReader projectFileReader)
        {
            this.node = node;
            // The hooks are set directly on the node, so a null node throws here.
            this.node.CanPaste = this.CanPaste;
            this.node.PasteAction = this.PasteOperation;
            this.node.CopyAction = this.CopyOperation;
            this.deviceInfoObject = deviceInfoObject;
            this.programmingProject = programmingProject;
            this.projectFileReader = projectFileReader;

            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));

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
        /// Each call creates new handlers bound to this instance; Export, Import, Upload, Download,
        /// Online and Offline get null here.
        /// </summary>
        public override UIFramework.Commands.ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;

            if (command is CutCommand)
            {
                commandHandler = new DelegateCommandHandler(this.CutOperation, this.CanCut);
            }
            else if (command is PasteCommand)
            {
                commandHandler = new DelegateCommandHandler(this.PasteOperation, this.CanPaste);
            }
            else if (command is CopyCommand)
            {
                commandHandler = new DelegateCommandHandler(this.CopyOperation, this.CanCopy);
            }
            else if (command is DeleteCommand)
            {
                commandHandler = new DelegateCommandHandler(this.DeleteOperation, this.CanDelete);
            }
            else if (command is CheckCommand)
            {
                commandHandler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                commandHandler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is PropertyCommand)
            {
                // The Property entry is enabled only while the device can be edited; with no
                // subscriber, running it does nothing.
                commandHandler = new DelegateCommandHandler(
                    () =>
                    {
                        Properties?.Invoke(node.DutData, node.libProjectLibrary);
                    },
                    () => { return !deviceInfoObject.CanNotEdit; });
            }

            return commandHandler;
        }
        #endregion

        #region Copy
        private bool CanCopy()
        {
            // Copy needs both an editable device and the node's own EnableCopy flag.
            return !deviceInfoObject.CanNotEdit && ((TreeNodeItem)this.node).EnableCopy;
        }
        private void CopyOperation()
        {
            // While the node has an active editor, Copy acts on that editor's text, not on the
            // data type.
            if (((TreeNodeItem)this.node)?.ActiveEditor != null)
            {
                (((TreeNodeItem)this.node).ActiveEditor as TextEditBase).Copy();
            }
            else
            {
                // The single data type is wrapped in a "DataType" root because both paste methods
                // read the root's child elements; a copy of one item then pastes the same way as
                // several.
                XElement clipboardElement = new XElement("DataType");
                node.DutData.AppendXml(clipboardElement);
                // The format name "DataType" is the key that both CanPaste methods and both
                // PasteOperation methods look for.
                Clipboard.SetData("DataType", clipboardElement.ToString());
            }
        }
        #endregion

        #region Paste
        private bool CanPaste()
        {
            // Paste is enabled by either clipboard data or an active editor, matching the two
            // branches of PasteOperation.
            return !deviceInfoObject.CanNotEdit &&
                (Clipboard.ContainsData("DataType") || (((TreeNodeItem)this.node)?.ActiveEditor != null));
        }
        /// <summary>
        /// A pasted data type goes into the project-wide DutManager list, as on the parent node;
        /// the selected node does not choose where it goes.
        /// </summary>
        private void PasteOperation()
        {
            if (((TreeNodeItem)this.node)?.ActiveEditor != null)
            {
                (((TreeNodeItem)this.node).ActiveEditor as TextEditBase).Paste();
            }
            else
            {
                if (Clipboard.ContainsData("DataType"))
                {                    
                    string s = Clipboard.GetData("DataType").ToString();

                    XDocument doc = XDocument.Parse(s);
                    XElement dutsDoc = doc.Root;

                    foreach (XElement dutElement in dutsDoc.Elements())
                    {
                        string name = dutElement.Attribute(PLCopenXMLTag.Name).Value;
                        // A clashing name is swapped for one from GetVaildNameWithoutDuplicate
                        // before the element is read, so the pasted copy and the original can
                        // coexist.
                        if (programmingProject.CheckIsObjectNameDuplicated(name))
                        {
                            name = programmingProject.GetVaildNameWithoutDuplicate(name);
                        }
                        dutElement.SetAttributeValue(PLCopenXMLTag.Name, name);
                        DataType dataType = projectFileReader.DataTypeReader.ReadDataType(dutElement);
                        DutNameRewriter dutReNameRewriter = new DutNameRewriter();
                        // The new type passes through ReplaceDutNameInCode before it is added to
                        // the list.
                        dutReNameRewriter.ReplaceDutNameInCode(dataType);
                        programmingProject.DutManager.DataTypeList.Add(dataType);
                    }
                }
            }
        }
        #endregion

        #region Cut
        private bool CanCut()
        {
            // Cut needs both an editable device and the node's EnableCut flag.
            return !deviceInfoObject.CanNotEdit && ((TreeNodeItem)this.node).EnableCut;
        }
        private void CutOperation()
        {
            // Copy runs first so the clipboard already holds the data type; if the user then
            // answers No to the delete prompt, the item stays and the clipboard still holds the
            // copy.
            this.CopyOperation();
            this.DeleteOperation();
        }
        #endregion

        #region Delete

        private bool CanDelete()
        {
            return !deviceInfoObject.CanNotEdit && ((TreeNodeItem)this.node).EnableDelete;
        }
        /// <summary>
        /// The prompt text and title come from the language manager; only a Yes answer removes the
        /// item.
        /// </summary>
        private void DeleteOperation()
        {
            var result = MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION"),
                                 UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Default);
            if (result == MessageBoxResult.Yes)
            {
                // Removal is by reference: the node's DutData object is taken out of the project's
                // DataTypeList.
                programmingProject.DutManager.DataTypeList.Remove(node.DutData);
            }
        }
        #endregion

    }
}
