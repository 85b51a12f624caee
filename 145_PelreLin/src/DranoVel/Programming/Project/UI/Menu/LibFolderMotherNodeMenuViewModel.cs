/*
 * Supplies the context menu and clipboard behaviour for a folder node in a library project's POU
 * tree. The constructor stores the project collaborators and hooks the node's copy action.
 * AddPouCammand builds the menu, and GetCommandHandler maps the shared commands to local handlers.
 * Copying turns the folder subtree into one XML element and puts it on the clipboard under a
 * format naming the folder's root category; pasting checks that format against this node's root
 * category before handing the XML to the tree node manager. Add, delete and property actions only
 * raise events, so subscribers do the actual tree and project changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.BaseProject.Type;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// Builds on the POU mother-node menu and adds folder-specific menu entries,
    /// copy/cut/paste/delete handling and root-category checks.
    /// </summary>
    public class LibFolderMotherNodeMenuViewModel : PouMotherNodeMenuViewModel
    {
        private readonly ProgrammingProjectFileReader projectFileReader = null;
        private ProgrammingProject programmingProject = null;
        /// <summary>
        /// Used on paste to rebuild the folder layout and to supply the library passed to
        /// Properties subscribers.
        /// </summary>
        private readonly LibProjPouTreeNodeManager pouTreeNodeManager = null;
        /// <summary>
        /// Passed to the folder layout parser on paste together with the target node.
        /// </summary>
        private readonly LibProjProgrammingRootNodeManager programmingRootNodeManager = null;

        /// <summary>
        /// Subscribers receive the node the menu belongs to and return the folder node they created
        /// for it.
        /// </summary>
        public delegate FolderTreeNode AddFolder(ITreeNodeItem node);

        /// <summary>
        /// Each add event is raised through a null-conditional call, so choosing the menu item with
        /// no subscriber does nothing.
        /// </summary>
        public event Action AddPou;
        public event Action AddFb;
        public event Action AddFunc;
        public event Action AddDUT;
        public event AddFolder OnAddFolder;
        public event DeletePou OnDeletePou;
        /// <summary>
        /// Receives this node's parent, the VirtualFolder of this node and the library project's
        /// library.
        /// </summary>
        public event Action<ITreeNodeItem, VirtualFolder, ProgrammingLibrary> Properties;

        public LibFolderMotherNodeMenuViewModel(ITreeNodeItem node, DeviceInfoObject deviceInfoObject,
            ProgrammingProject programmingProject, ProgrammingProjectFileReader projectFileReader,
            LibProjPouTreeNodeManager pouTreeNodeManager,
            LibProjProgrammingRootNodeManager programmingRootNodeManager, IPouOptionManager pouOptionManager,
            PouType pouType)
            : base(node, deviceInfoObject, programmingProject, projectFileReader, pouTreeNodeManager, pouOptionManager, pouType)
        {
            // Makes a copy started from the tree node itself use this class's folder
            // serialization, not a generic one.
            if (node is IProgramTreeNode)
            {
                (node as IProgramTreeNode).CopyAction = CopyOperation;
            }
            // The base constructor gets the same objects, and this class keeps its own references
            // for its private handlers.
            this.projectFileReader = projectFileReader;
            this.programmingProject = programmingProject;
            this.pouTreeNodeManager = pouTreeNodeManager;
            this.programmingRootNodeManager = programmingRootNodeManager;
        }

        /// <summary>
        /// Builds the menu in display order: add items, then clipboard commands, export/import,
        /// check/compile, device online commands and properties, with separators between the
        /// groups.
        /// </summary>
        public override void AddPouCammand()
        {
            // Every add item shares the CanEdit predicate, so all of them are disabled together
            // when editing is not allowed.
            ICommand addFolderCommand = DelegateCommandFactory.Create(() => OnAddFolder?.Invoke(node), CanEdit);
            CommandViewModel addFolderMenuItem = new CommandViewModel("Add Folder", addFolderCommand, null)
            {
                Key = "BOP_Add_Folder",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };
            ContextMenuCommands.Add(addFolderMenuItem);

            ICommand AddDUTCommand = DelegateCommandFactory.Create(() => AddDUT?.Invoke(), CanEdit);
            CommandViewModel AddDUTMenuItem = new CommandViewModel("Add DUT", AddDUTCommand, null)
            {
                Key = "PRG_AddDUT",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };
            ContextMenuCommands.Add(AddDUTMenuItem);

            ICommand addFBCommand = DelegateCommandFactory.Create(() => AddFb?.Invoke(), CanEdit);
            CommandViewModel addFBMenuItem = new CommandViewModel("Add Function Block", addFBCommand, null)
            {
                Key = "PRG_ADD_FUNCTION_BLOCK",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };
            ContextMenuCommands.Add(addFBMenuItem);

            // Add Function appears only if the option manager lists at least one language for
            // functions; otherwise the item is left out entirely.
            if (pouOptionManager.FunctionLanguageSupportList.Count() > 0)
            {
                ICommand addFUNCCommand = DelegateCommandFactory.Create(() => AddFunc?.Invoke(), CanEdit);
                CommandViewModel addFUNCMenuItem = new CommandViewModel("Add Function", addFUNCCommand, null)
                {
                    Key = "PRG_ADD_FUNCTION",
                    Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                    IsEnabled = true
                };
                ContextMenuCommands.Add(addFUNCMenuItem);
            }

            // Shared commands are fetched from the framework command manager by type, and
            // GetCommandHandler decides what they do for this node.
            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });


            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));

            // Both branches add ImportCommand, and a folder inside a function-block tree also gets
            // ImportFbuCommand after it.
            if (isFBTreeNodeChild(node))
            {
                ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
                ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportFbuCommand)));
            }
            else
            {
                ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
                
            }

            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });


            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });


            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        /// <summary>
        /// Recursive walk up the parent chain. It returns true as soon as the node or any ancestor
        /// is a GeneralMotherNode keyed "PRG_FunctionBlock"; for example, folder → folder → FB
        /// mother node gives true at the third step.
        /// </summary>
        private bool isFBTreeNodeChild(ITreeNodeItem treeNode)
        {
            bool isChild = false;
            if(treeNode is GeneralMotherNode && (treeNode as GeneralMotherNode).Key == "PRG_FunctionBlock")
            {
                isChild = true;
            }

            // Recursion stops at the tree root, where ParentNode is null, so a tree with no such
            // mother node ends with false.
            if(!isChild && treeNode.ParentNode != null)
            {
                isChild = isFBTreeNodeChild(treeNode.ParentNode);
            }

            return isChild;
        }

        /// <summary>
        /// Maps each command to a handler; a command matched by no branch gets null.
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
                // Check and compile use the device's shared operation handlers, not anything
                // specific to this folder.
                handler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                handler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is NewFolderCommand)
            {
                // The new-folder handler checks each target node with ValidDragOnFolder before
                // acting on it.
                handler = new NewVirtualFolderCommandHandler(node, (targetNode) => ValidDragOnFolder(targetNode));
            }
            else if (command is PropertyCommand)
            {
                // Properties is enabled only while the device is editable. Unlike the other folder
                // actions, it does not consult a per-node Enable flag.
                handler = new DelegateCommandHandler(()
                    => Properties?.Invoke(node.ParentNode, (node as FolderTreeNode).Folder, pouTreeNodeManager.libProjectLibrary),
                    ()
                    => !deviceInfoObject.CanNotEdit
                );
            }

            return handler;
        }

        /// <summary>
        /// Copy is allowed whenever the node allows it, even when the device can't be edited,
        /// because copying changes nothing.
        /// </summary>
        protected bool CanCopy()
        {
            return node.EnableCopy;
        }

        /// <summary>
        /// Builds the XML for the folder subtree and places its text on the clipboard.
        /// </summary>
        protected void CopyOperation()
        {
            // The root element is named after PouType.FOLDER. AppendXml on the folder is expected
            // to add the VirtualPou and VirtualDut placeholders that CopyTreeNodeXml then fills in
            // by name.
            XElement copy = new XElement(PouType.FOLDER.ToString());
            (node as FolderTreeNode).AppendXml(copy);
            // Fills the placeholders added by AppendXml with the data of each POU and DUT.
            CopyTreeNodeXml(node, copy);
            // The clipboard format encodes the root category, e.g. "FOLDER.PROGRAM" under a
            // program mother node, and CanPaste relies on this to reject pastes into another
            // category.
            Clipboard.SetData(GetFolderTypeString(), copy.ToString());
        }

        /// <summary>
        /// Walks the subtree depth-first. Nested folders recurse with the same root element, and
        /// every other child tries POU placeholders first and then DUT placeholders.
        /// </summary>
        private void CopyTreeNodeXml(ITreeNodeItem folder, XElement copy)
        {
            foreach (ITreeNodeItem child in folder.Nodes)
            {
                if (child is FolderTreeNode)
                {
                    CopyTreeNodeXml(child, copy);
                }
                else if (!CopyPouXml(child, copy))
                {
                    CopyDutXml(child, copy);
                }
            }
        }

        private bool CopyPouXml(ITreeNodeItem child, XElement copy)
        {
            // The search covers all descendants of the copy root, not just the current folder
            // level, so if two items share an EditName the first placeholder found gets both.
            XElement pouXml = copy.Descendants("VirtualPou").
                FirstOrDefault(el => el.Attribute(PLCopenXMLTag.Name) != null && el.Attribute(PLCopenXMLTag.Name).Value == child.EditName);
            if (pouXml != null)
            {
                (child as PouTreeNode).PouData.AppendXml(pouXml);
                // True tells the caller the child was handled as a POU, so no DUT lookup is tried.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors CopyPouXml for VirtualDut placeholders; the caller ignores the result, so a
        /// child matching neither kind is silently left out of the copy.
        /// </summary>
        private bool CopyDutXml(ITreeNodeItem child, XElement copy)
        {
            XElement dutXml = copy.Descendants("VirtualDut").
                FirstOrDefault(el => el.Attribute(PLCopenXMLTag.Name) != null && el.Attribute(PLCopenXMLTag.Name).Value == child.EditName);
            if (dutXml != null)
            {
                (child as DutTreeNode).DutData.AppendXml(dutXml);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cutting removes content, so unlike copy it also needs the device to be editable.
        /// </summary>
        private bool CanCut()
        {
            return !deviceInfoObject.CanNotEdit && node.EnableCut;
        }

        /// <summary>
        /// Copy runs first so the clipboard holds the data before removal. Delete asks for
        /// confirmation, so answering No leaves the folder copied but not removed.
        /// </summary>
        private void CutOperation()
        {
            CopyOperation();
            DeleteOperation();
        }

        /// <summary>
        /// Starts at the parent and returns the category of the nearest ancestor with a known key.
        /// "PRG_Programming" counts as FUNCTION_BLOCK, and null is returned if no ancestor matches.
        /// </summary>
        PouType? GetRootType()
        {
            for (ITreeNodeItem itemt = node.ParentNode; itemt != null; itemt = itemt.ParentNode)
            {
                if (itemt.Key == "PRG_Program")
                {
                    return PouType.PROGRAM;
                }
                else if (itemt.Key == "PRG_FunctionBlock" || itemt.Key == "PRG_Programming")
                {
                    return PouType.FUNCTION_BLOCK;
                }
                else if (itemt.Key == "PRG_Function")
                {
                    return PouType.FUNCTION;
                }
            }
            return null;
        }

        /// <summary>
        /// A null root type turns into an empty string, which gives the format "FOLDER.".
        /// </summary>
        protected string GetFolderTypeString()
        {
            return PouType.FOLDER.ToString() + "." + GetRootType().ToString();
        }

        /// <summary>
        /// First rejects any clipboard format whose category differs from this node's root;
        /// "DataType" has no such check. It then needs an editable device and at least one known
        /// format. Example: "FOLDER.FUNCTION" data under a program root returns false at the first
        /// check.
        /// </summary>
        protected override bool CanPaste()
        {
            PouType? rootType = GetRootType();

            if (Clipboard.ContainsData(FolderProgramTypeString()) && rootType != PouType.PROGRAM)
            {
                return false;
            }
            if (Clipboard.ContainsData(FolderFBTypeString()) && rootType != PouType.FUNCTION_BLOCK)
            {
                return false;
            }
            if (Clipboard.ContainsData(FolderFunctionTypeString()) && rootType != PouType.FUNCTION)
            {
                return false;
            }

            if (Clipboard.ContainsData(PouType.PROGRAM.ToString()) && rootType != PouType.PROGRAM)
            {
                return false;
            }
            if (Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()) && rootType != PouType.FUNCTION_BLOCK)
            {
                return false;
            }
            if (Clipboard.ContainsData(PouType.FUNCTION.ToString()) && rootType != PouType.FUNCTION)
            {
                return false;
            }

            if (!deviceInfoObject.CanNotEdit && (Clipboard.ContainsData(FolderProgramTypeString()) || Clipboard.ContainsData(FolderFBTypeString()) || Clipboard.ContainsData(FolderFunctionTypeString()) ||
                Clipboard.ContainsData(PouType.PROGRAM.ToString()) || Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()) || Clipboard.ContainsData(PouType.FUNCTION.ToString()) || Clipboard.ContainsData("DataType")))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The format name chosen by IsClipboardConentVaild is used to read the clipboard text,
        /// which is parsed as XML. Its root element goes to the layout parser with this node as the
        /// target.
        /// </summary>
        protected override void PasteOperation()
        {
            string type = string.Empty;
            if (IsClipboardConentVaild(out type))
            {
                XDocument xDoc = XDocument.Parse(Clipboard.GetData(type).ToString());

                pouTreeNodeManager.PaserFolderLayoutXml(programmingRootNodeManager, node, xDoc.Root, true);
            }
        }

        /// <summary>
        /// The first format present wins, in this order: FOLDER, PROGRAM, FUNCTION_BLOCK, FUNCTION,
        /// DataType, then the three folder-category formats. If none is present, the out value is
        /// empty and the result is false.
        /// </summary>
        private bool IsClipboardConentVaild(out string pouType)
        {
            bool isVaild = false;
            string clipboardDataType = string.Empty;

            if (Clipboard.ContainsData(PouType.FOLDER.ToString()))
            {
                clipboardDataType = PouType.FOLDER.ToString();
                isVaild = true;
            }
            else if (Clipboard.ContainsData(PouType.PROGRAM.ToString()))
            {
                clipboardDataType = PouType.PROGRAM.ToString();
                isVaild = true;
            }
            else if (Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()))
            {
                clipboardDataType = PouType.FUNCTION_BLOCK.ToString();
                isVaild = true;
            }
            else if (Clipboard.ContainsData(PouType.FUNCTION.ToString()))
            {
                clipboardDataType = PouType.FUNCTION.ToString();
                isVaild = true;
            }
            else if (Clipboard.ContainsData("DataType"))
            {
                clipboardDataType = "DataType";
                isVaild = true;
            }
            else if (Clipboard.ContainsData(FolderProgramTypeString()))
            {
                clipboardDataType = FolderProgramTypeString();
                isVaild = true;
            }
            else if (Clipboard.ContainsData(FolderFBTypeString()))
            {
                clipboardDataType = FolderFBTypeString();
                isVaild = true;
            }
            else if (Clipboard.ContainsData(FolderFunctionTypeString()))
            {
                clipboardDataType = FolderFunctionTypeString();
                isVaild = true;
            }

            pouType = clipboardDataType;
            return isVaild;
        }


        /// <summary>
        /// Asks for confirmation with localized text; only a Yes answer raises the delete event.
        /// </summary>
        private void DeleteOperation()
        {
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_FOLDER_QUESTION"), UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), "", MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.OK)
               == MessageBoxResult.Yes)
            {
                // The node passed on is the tree view's current selection from the IoC container,
                // not necessarily this menu's node, while the folder always comes from this node.
                ITreeNodeItem selectedNode = IoC.Get<ITreeViewManager>(null).SelectedItem;
                OnDeletePou?.Invoke(selectedNode, (node as FolderTreeNode).Folder, true);
            }
        }

        /// <summary>
        /// Subscribers get the node to delete, its VirtualFolder and a flag that this class always
        /// sets to true.
        /// </summary>
        public delegate void DeletePou(ITreeNodeItem node, VirtualFolder folderName, bool IsDeleteParentNode);
        /// <summary>
        /// Delete needs both an editable device and a node that allows deletion.
        /// </summary>
        private bool CanDelete()
        {
            return !deviceInfoObject.CanNotEdit && node.EnableDelete;
        }
    }
}
