/*
 * Builds the project tree's Program, Function Block, Function and Interface branches and keeps
 * them in step with the POU lists. RegisterPouChanged subscribes to each list, and Add/Remove
 * notifications create, update or drop PouTreeNode entries under the matching mother node held in
 * pouNodes. Virtual folders come from context menus, from a modal name dialog, or from a
 * folder-layout XML that AppendXml writes and InitialProgrammingTreeFolder or
 * RePositionPouToFolderByXml read back. Drag checks and drop handlers move folders and POUs within
 * one device's tree and import library POUs. Dispose detaches the unassigned-POU and folder
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.BaseProject.Type;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.Module.Library;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    /// <summary>
    /// Subclasses can override the virtual node-building, drag/drop and layout methods. The
    /// constructor calls CreateMothoerNode and RegisterPouChanged, so overrides of those run before
    /// any derived constructor body.
    /// </summary>
    public class PouTreeNodeManager : IDisposable
    {
        /// <summary>
        /// Maps each POU type to its mother node. CreateMothoerNode fills it with PROGRAM,
        /// FUNCTION_BLOCK, FUNCTION and INTERFACE. Indexer lookups elsewhere throw
        /// KeyNotFoundException for any other type, so CreateFolder relies on a POU's type being
        /// one of these four.
        /// </summary>
        protected Dictionary<PouType, ITreeNodeItem> pouNodes = new Dictionary<PouType, ITreeNodeItem>();

        /// <summary>
        /// Source of the observable program, FB, function and interface lists that
        /// RegisterPouChanged watches and that the context-menu delete handlers edit.
        /// </summary>
        protected PouManager pouManager;

        /// <summary>
        /// Supplies the new-POU dialogs, the property popups and the editor opener wired onto
        /// nodes. The constructor also gives it GetPouNodeLayerName.
        /// </summary>
        protected PouViewManager pouViewManager;

        /// <summary>
        /// Device state read for the online status (which locks renaming), for CanNotEdit and for
        /// library compatibility when something is dropped.
        /// </summary>
        protected DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// May be null. The constructor only hands it the layer-name callback when it is present.
        /// The SFC Actions and Transitions mother nodes use it for their popups.
        /// </summary>
        protected SfcElementViewManager sfcElementViewManager;

        protected ProgrammingProject programmingProject;

        /// <summary>
        /// Its IsValidObjectName is passed to every new folder, POU and DUT node as the name
        /// validator.
        /// </summary>
        protected KeyWordManager keyWordManager;
        /// <summary>
        /// Used by DropOnFBNodeFromLib to import library POUs. It is only set through the
        /// GlobalVarAndDutImport property, so it has to be assigned before a library POU is
        /// dropped.
        /// </summary>
        protected IGlobalVarAndDutImport globalVarAndDutImport;
        /// <summary>
        /// Reads POU and data-type XML and performs the paste operations used when a folder layout
        /// is parsed.
        /// </summary>
        protected ProgrammingProjectFileReader projectFileReader;
        /// <summary>
        /// Passed unchanged to every PouTreeNode and to the SFC child mother nodes.
        /// </summary>
        protected PlcSecurityData securityData;
        /// <summary>
        /// Central service object. Most collaborators above are copied from it in the constructor.
        /// It also supplies the root node manager, the option manager and the other tree managers.
        /// </summary>
        protected ProgrammingProjectFunction programmingProjectFunction;
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call does nothing.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// Order matters here. The collaborator fields are copied first because RegisterPouChanged,
        /// the layer-name callbacks and CreateMothoerNode read them. The mother nodes are created
        /// last, so pouNodes stays empty while the earlier steps run.
        /// </summary>
        public PouTreeNodeManager(ProgrammingProjectFunction programmingProjectFunction, PlcSecurityData securityData)
        {
            this.programmingProjectFunction = programmingProjectFunction;
            programmingProject = programmingProjectFunction.ProgrammingProject;
            projectFileReader = programmingProjectFunction.ProgrammingProjectFileReader;
            pouManager = programmingProjectFunction.ProgrammingProject.PouManager;
            pouViewManager = programmingProjectFunction.PouViewManager;
            this.sfcElementViewManager = programmingProjectFunction.SfcElementViewManager;
            deviceInfoObject = programmingProjectFunction.DeviceInfoObject;
            keyWordManager = programmingProjectFunction.KeyWordManager;
            // Subscribes to the four POU lists. The handlers index pouNodes, which
            // CreateMothoerNode fills at the end of this constructor.
            RegisterPouChanged();
            // Lets the view manager ask for a node's layer display name by GUID; see
            // GetPouNodeLayerName.
            pouViewManager.GetNodeLayerName = GetPouNodeLayerName;
            if (this.sfcElementViewManager != null)
            {
                this.sfcElementViewManager.GetNodeLayerName = GetPouNodeLayerName;
            }
            this.securityData = securityData;
            // Online/offline changes toggle renaming across the tree. The handler is attached
            // through a WeakEventHandler wrapper rather than directly.
            deviceInfoObject.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(this.DeviceInfoObjectPropertyChanged).Handler;
            // Keeps UnassignedPOUPropertyChanged attached to every entry of the unassigned list.
            // Existing entries are subscribed in the loop below, and later ones through
            // TaskManager_UnassignedPOUListChanged.
            programmingProjectFunction.ProgrammingProject.TaskManager.UnassignedPOUListChanged += TaskManager_UnassignedPOUListChanged;
            foreach (var unPOU in programmingProjectFunction.ProgrammingProject.TaskManager.UnassignedPOUList)
            {
                unPOU.PropertyChanged += UnassignedPOUPropertyChanged;
            }
            // Builds the four mother nodes and their menus. Until this runs, ProgMotherNode and
            // the other getters return null.
            CreateMothoerNode();
        }

        /// <summary>
        /// Keeps the per-item PropertyChanged subscription in step with the list. Only Add and
        /// Remove are handled; for Replace, Move or Reset the subscriptions are left as they are.
        /// </summary>
        private void TaskManager_UnassignedPOUListChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (UnassignedPOU newItem in e.NewItems)
                {
                    newItem.PropertyChanged += UnassignedPOUPropertyChanged;
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (UnassignedPOU removeItem in e.OldItems)
                {
                    removeItem.PropertyChanged -= UnassignedPOUPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Refreshes a program node's glyph and name colour whenever any property of an
        /// unassigned-POU entry changes. The POU is looked up by name anywhere under the Program
        /// mother node, folders included. A POU that has no node in that branch, such as a function
        /// block, is ignored.
        /// </summary>
        private void UnassignedPOUPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            POU pou = ((UnassignedPOU)sender).POUBase;
            PouTreeNode node = null;
            // ProgMotherNode already exists here, because the constructor builds the mother nodes
            // before it returns.
            if (SearchPouTreeNode(ProgMotherNode.Nodes, pou.Name, out node))
            {
                node.UpdateGlyph();
                node.UpdateNameColor();
            }
        }

        /// <summary>
        /// Reports whether the unassigned-POU list holds an entry named editName whose IsAssigned
        /// flag is set. If several entries share the name, any one of them can make it true, and an
        /// unknown name gives false. Passed as a callback into every PouTreeNode.
        /// </summary>
        protected bool IsAssignedPOU(string editName)
        {
            return programmingProjectFunction.ProgrammingProject.TaskManager.UnassignedPOUList.Where(x => x.POUBase.Name == editName).Where(x => x.IsAssigned).Any();
        }

        /// <summary>
        /// Raised after tree-level edits: adding, deleting or moving folders and dropping nodes. It
        /// is also relayed from folder nodes. The event args carry the name of the node involved in
        /// their call stack.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Forwards a folder node's ProjectModified event, keeping the folder as sender rather than
        /// this manager.
        /// </summary>
        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            ProjectModified?.Invoke(sender, e);
        }

        /// <summary>
        /// Tears down a folder subtree. It disposes each folder, removes the ProjectModified relay
        /// added when the folder was created, and recurses only into child folders. A null folder
        /// ends the call.
        /// </summary>
        private void UnRegisterFolderEvent(FolderTreeNode folderNode)
        {
            if (folderNode != null)
            {
                folderNode.Dispose();
                folderNode.ProjectModified -= ProjectModifiedEventHandler;
            }
            else
            {
                return;
            }

            foreach (ITreeNodeItem item in folderNode.Nodes)
            {
                if (item is FolderTreeNode)
                {
                    UnRegisterFolderEvent(item as FolderTreeNode);
                }
            }
        }

        /// <summary>
        /// Must be assigned before a library POU is dropped on the Program or Function Block node,
        /// because DropOnFBNodeFromLib uses the stored value directly.
        /// </summary>
        public IGlobalVarAndDutImport GlobalVarAndDutImport
        {
            get { return globalVarAndDutImport; }
            set { globalVarAndDutImport = value; }
        }

        /// <summary>
        /// Returns null before CreateMothoerNode has run; afterwards it returns the node stored
        /// under PROGRAM. FbMotherNode and FuncMotherNode follow the same pattern.
        /// </summary>
        public ITreeNodeItem ProgMotherNode
        {
            get
            {
                if (pouNodes.ContainsKey(PouType.PROGRAM))
                {
                    return pouNodes[PouType.PROGRAM];
                }

                return null;
            }
        }
        /// <summary>
        /// When set, new POU, DUT and name-only nodes are tied to this library. When it is null,
        /// AddFbTreeNode looks up the FB's library from its namespace instead.
        /// </summary>
        public ProgrammingLibrary libProjectLibrary { get; set; }
        public ITreeNodeItem FbMotherNode
        {
            get
            {
                if (pouNodes.ContainsKey(PouType.FUNCTION_BLOCK))
                {
                    return pouNodes[PouType.FUNCTION_BLOCK];
                }

                return null;
            }
        }

        public ITreeNodeItem FuncMotherNode
        {
            get
            {
                if (pouNodes.ContainsKey(PouType.FUNCTION))
                {
                    return pouNodes[PouType.FUNCTION];
                }

                return null;
            }
        }

        /// <summary>
        /// Only the IsOnline property matters. Going online disables renaming and going offline
        /// enables it again; every other property change is ignored.
        /// </summary>
        void DeviceInfoObjectPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOnline")
            {
                if (deviceInfoObject.IsOnline == true)
                {
                    SetNodeEnableRename(false);
                }
                else
                {
                    SetNodeEnableRename(true);
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Applies the rename flag to the direct children of the Program and Function Block mother
        /// nodes, folders included. POUs marked IsSystemDefault are skipped, so they keep their own
        /// setting. Only direct children are visited.
        /// </summary>
        void SetNodeEnableRename(bool enable)
        {

            // PouData may be null. The ?. comparison then yields false, so such a node is updated
            // like any other.
            foreach (ITreeNodeItem node in ProgMotherNode.Nodes)
            {
                if (node is PouTreeNode)
                {
                    if ((node as PouTreeNode).PouData?.IsSystemDefault == true)
                    {
                        continue;
                    }
                }
                node.IsEnableRename = enable;
            }

            foreach (ITreeNodeItem node in FbMotherNode.Nodes)
            {
                if (node is PouTreeNode)
                {
                    if ((node as PouTreeNode).PouData?.IsSystemDefault == true)
                    {
                        continue;
                    }
                }
                node.IsEnableRename = enable;
            }
        }

        /// <summary>
        /// Creates the mother nodes once. Dictionary.Add throws ArgumentException if a key is
        /// already present, so a second call on the same instance fails. Each node gets a fixed Key
        /// (PRG_Program, PRG_FunctionBlock, PRG_Function, PRG_Interface) that GetRootType and the
        /// layout readers match on. Each also gets a menu view model whose AddPou opens the
        /// matching new-POU dialog.
        /// </summary>
        protected virtual void CreateMothoerNode()
        {
            // The last three arguments are the drag check, the drop check and the drop action for
            // this node.
            var progMotherNode = GeneralMotherNode.Create(
                "Program",
                "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_POU.ico",
                null,
                null,
                ValidDragOnProgramPouMotherNode,
                ValidDropOnProgramPouMotherNode,
                this.DropOnProgramAction);

            progMotherNode.Key = "PRG_Program";
            pouNodes.Add(PouType.PROGRAM, progMotherNode);
            progMotherNode.ContextMenuViewModel = new PouMotherNodeMenuViewModel(
                progMotherNode,
                deviceInfoObject,
                programmingProject,
                projectFileReader,
                this,
                programmingProjectFunction.PouOptionManager,
                PouType.PROGRAM);

            PouMotherNodeMenuViewModel progMotherNodeMenuViewModel = progMotherNode.ContextMenuViewModel as PouMotherNodeMenuViewModel;
            // Program menu: Add POU opens the new-program dialog, and Add Folder is routed to
            // AddFolderEvent.
            progMotherNodeMenuViewModel.AddPou += pouViewManager.OnPopupNewProgView;
            progMotherNodeMenuViewModel.OnAddFolder += this.AddFolderEvent;
            this.pouNodes[PouType.PROGRAM] = progMotherNode;

            var fbMotherNode = GeneralMotherNode.Create(
                "Function Block",
                "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FunctionBlock.ico",
                null,
                null,
                ValidDragOnFbPouMotherNode,
                ValidDropOnFbPouMotherNode,
                this.DropOnFbAction);

            fbMotherNode.Key = "PRG_FunctionBlock";
            pouNodes.Add(PouType.FUNCTION_BLOCK, fbMotherNode);
            fbMotherNode.ContextMenuViewModel = new PouMotherNodeMenuViewModel(
                fbMotherNode,
                deviceInfoObject,
                programmingProject,
                projectFileReader,
                this,
                programmingProjectFunction.PouOptionManager,
                PouType.FUNCTION_BLOCK);

            PouMotherNodeMenuViewModel fbMotherNodeMenuViewModel = fbMotherNode.ContextMenuViewModel as PouMotherNodeMenuViewModel;

            fbMotherNodeMenuViewModel.AddPou += pouViewManager.OnPopupNewFbView;
            fbMotherNodeMenuViewModel.OnAddFolder += this.AddFolderEvent;
            this.pouNodes[PouType.FUNCTION_BLOCK] = fbMotherNode;

            var funcMotherNode = GeneralMotherNode.Create(
                "Function",
                "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_POU.ico",
                null,
                null,
                ValidDragOnFunctionPouMotherNode,
                ValidDropOnFunctionPouMotherNode,
                this.DropOnFuncAction);

            funcMotherNode.Key = "PRG_Function";
            pouNodes.Add(PouType.FUNCTION, funcMotherNode);
            funcMotherNode.ContextMenuViewModel = new PouMotherNodeMenuViewModel(
                funcMotherNode,
                deviceInfoObject,
                programmingProject,
                projectFileReader,
                this,
                programmingProjectFunction.PouOptionManager,
                PouType.FUNCTION);

            PouMotherNodeMenuViewModel funcMotherNodeMenuViewModel = funcMotherNode.ContextMenuViewModel as PouMotherNodeMenuViewModel;
            funcMotherNodeMenuViewModel.AddPou += pouViewManager.OnPopupNewFuncView;
            funcMotherNodeMenuViewModel.OnAddFolder += this.AddFolderEvent;
            this.pouNodes[PouType.FUNCTION] = funcMotherNode;

            // The Interface node gets a drag check for interface POUs only. No drop check or drop
            // action is passed, and further down its menu gets no Add Folder handler.
            var interfaceMotherNode = GeneralMotherNode.Create(
                "Interface",
                "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Interface.ico",
                null,
                null,
                ValidDragOnInterfacePouMotherNode,
                null,
                null);

            interfaceMotherNode.Key = "PRG_Interface";
            pouNodes.Add(PouType.INTERFACE, interfaceMotherNode);
            interfaceMotherNode.ContextMenuViewModel = new PouMotherNodeMenuViewModel(
                interfaceMotherNode,
                deviceInfoObject,
                programmingProject,
                projectFileReader,
                this,
                programmingProjectFunction.PouOptionManager,
                PouType.INTERFACE);
            // Interface menu: Add POU opens the new-interface dialog.
            PouMotherNodeMenuViewModel interfaceMotherNodeMenuViewModel = interfaceMotherNode.ContextMenuViewModel as PouMotherNodeMenuViewModel;
            interfaceMotherNodeMenuViewModel.AddPou += pouViewManager.OnPopupNewInterfaceView;
            this.pouNodes[PouType.INTERFACE] = interfaceMotherNode;
        }

        /// <summary>
        /// Enter and Escape on the add-folder view run its view model's confirm or cancel command
        /// when the command allows it. Both keys are marked handled even when the command cannot
        /// run, so WPF stops routing them to ordinary handlers.
        /// </summary>
        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (sender is AddItemView && (((FrameworkElement)(sender as AddItemView)).DataContext as AddVirtualFolderViewModel).ConfirmCommand.CanExecute(null))
                    (((FrameworkElement)(sender as AddItemView)).DataContext as AddVirtualFolderViewModel).ConfirmCommand.Execute(null);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                if (sender is AddItemView && (((FrameworkElement)(sender as AddItemView)).DataContext as AddVirtualFolderViewModel).CancelCommand.CanExecute(null))
                    (((FrameworkElement)(sender as AddItemView)).DataContext as AddVirtualFolderViewModel).CancelCommand.Execute(null);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Treats a missing device object as not editable; otherwise it uses the device's
        /// CanNotEdit flag. Passed as a callback to every folder and POU node, and checked first by
        /// the drag/drop handlers.
        /// </summary>
        private bool CanNotEdit()
        {
            return (deviceInfoObject == null ? true : deviceInfoObject.CanNotEdit);
        }
        /// <summary>
        /// Searches everything below parentNode, not parentNode itself, for a node whose ContentId
        /// equals objId. Direct children are compared before any subtree is descended, so a match
        /// near the top returns early.
        /// </summary>
        bool IsChildNodeGuidExist(ITreeNodeItem parentNode, object objId)   
        {
            foreach (ITreeNodeItem item in parentNode.Nodes)
            {
                if (item.ContentId.Equals(objId))
                {
                    return true;
                }
            }

            foreach (ITreeNodeItem item in parentNode.Nodes)
            {
                if (IsChildNodeGuidExist(item, objId) == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Climbs ParentNode links to the topmost ancestor. This lets GUID uniqueness be checked
        /// across the whole tree, not just one branch.
        /// </summary>
        private ITreeNodeItem GetRootNode(ITreeNodeItem item)
        {
            while (item.ParentNode != null)
            {
                item = item.ParentNode;
            }

            return item;
        }
        /// <summary>
        /// Creates or reuses a folder under parentNode with a caller-chosen GUID; this is the path
        /// used when a layout is replayed. A direct child that is already a folder with the same
        /// GUID and the same name (case-insensitive) is returned as is, so applying the same layout
        /// twice does not duplicate folders. Otherwise the name is made unique among siblings, and
        /// a GUID already used anywhere in the tree is replaced.
        /// </summary>
        public virtual FolderTreeNode AddFolderEvent(ITreeNodeItem parentNode, string folderName, Guid guid)
        {
            foreach (ITreeNodeItem item in parentNode.Nodes)
            {
                if (item.ContentId.Equals(guid) && item.EditName.EqualsIgnoreCase(folderName) && item is FolderTreeNode)
                {
                    return item as FolderTreeNode;
                }
            }

            // parentNode is cast to ProgramBaseTreeNode for the duplicate check. A clash is
            // resolved by FolderTreeNode choosing a replacement name.
            if (FolderTreeNode.CheckIsFolderNameDuplicated(parentNode as ProgramBaseTreeNode, folderName))
            {
                // For example, if a layout asks for a folder name that a sibling already has, the
                // folder is created under the replacement name.
                folderName = FolderTreeNode.GetValidFolderNameWithoutDuplicated(parentNode as ProgramBaseTreeNode, folderName);
            }

            VirtualFolder folder = new VirtualFolder();
            folder.Name = folderName;

            // Checked from the root so that two folders in different branches do not share a GUID.
            // In that case the caller's guid is replaced, so the returned node's GUID may differ
            // from the argument.
            if (IsChildNodeGuidExist(GetRootNode(parentNode), guid) == true)
            {
                guid = Guid.NewGuid();
            }

            folder.globalId = guid;

            // The folder node receives the edit-lock callback, the keyword-based name validator
            // and the project-wide duplicate-name check.
            FolderTreeNode node = new FolderTreeNode(programmingProjectFunction, programmingProjectFunction.DeviceInfoObject, folder, CanNotEdit, programmingProjectFunction.KeyWordManager.IsValidObjectName, programmingProjectFunction.ProgrammingProject.CheckIsObjectNameDuplicated);
            node.ProjectModified += ProjectModifiedEventHandler;
            // Inserted at the slot computed by GetNewFolderNodeIdx, that is, after any leading
            // folders and before the first POU. skipNode is null because the folder is new.
            node.SetParentNode(parentNode, this.GetNewFolderNodeIdx(null, parentNode));
            // The root node manager is passed through an as-cast, so the menu receives null when
            // it is not a LibProjProgrammingRootNodeManager.
            FolderMotherNodeMenuViewModel FolderMotherNodeMenuViewModel = new FolderMotherNodeMenuViewModel(node, programmingProjectFunction.DeviceInfoObject, programmingProjectFunction.ProgrammingProject, programmingProjectFunction.ProgrammingProjectFileReader, programmingProjectFunction.PouTreeNodeManager, programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager, programmingProjectFunction.PouOptionManager, PouType.Unknown);
            
            FolderMotherNodeMenuViewModel.OnAddFolder += this.AddFolderEvent;
            FolderMotherNodeMenuViewModel.AddPou += programmingProjectFunction.PouViewManager.OnPopupNewProgView;
            FolderMotherNodeMenuViewModel.AddFb += programmingProjectFunction.PouViewManager.OnPopupNewFbView;
            FolderMotherNodeMenuViewModel.Properties += this.OnPopupFolderPropertiesView;

            // Add Function is offered only when at least one language is supported for functions.
            if (programmingProjectFunction.PouOptionManager.FunctionLanguageSupportList.Count() > 0)
            {
                FolderMotherNodeMenuViewModel.AddFunc += programmingProjectFunction.PouViewManager.OnPopupNewFuncView;
            }

            // Delete on the folder goes to DeleteFolderEvent, which also removes the POUs and DUTs
            // inside it from the project.
            FolderMotherNodeMenuViewModel.OnDeletePou += this.DeleteFolderEvent;

            node.ContextMenuViewModel = FolderMotherNodeMenuViewModel;
            // New folders start expanded.
            node.IsExpanded = true;

            return node;
        }
        /// <summary>
        /// Single-argument overload used by the context menus and by IsFolderExist. It asks for the
        /// name in a modal dialog and returns null if the dialog is cancelled.
        /// </summary>
        public virtual FolderTreeNode AddFolderEvent(ITreeNodeItem node)
        {
            return AddVirtualFolderView(node);
        }
        /// <summary>
        /// Shows AddItemView in a modal popup over the main window. newFolder is assigned only
        /// inside the AddVirtualFolder callback, which runs before ShowDialog returns. The method
        /// therefore returns the created folder on confirm, and null on cancel or close.
        /// </summary>
        private FolderTreeNode AddVirtualFolderView(ITreeNodeItem node)
        {
            FolderTreeNode newFolder = null;
            var addItemView = new AddItemView();
            var popup = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_Add_Folder"),
                Content = addItemView,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon = false
            };
            // KeyDownHandler maps Enter and Escape on the view to confirm and cancel. Both
            // callbacks detach it again before closing the popup.
            addItemView.KeyDown += KeyDownHandler;
            AddVirtualFolderViewModel viewModel = new AddVirtualFolderViewModel(node);
            addItemView.DataContext = viewModel;

            // On confirm: create the folder, raise ProjectModified with the new folder's name,
            // then close the popup, which lets ShowDialog return.
            viewModel.AddVirtualFolder += (v) => {
                newFolder = AddVirtualFolder(node, v);
                addItemView.KeyDown -= KeyDownHandler;
                var projectModified = new ProjectModifiedEventArgs(false);
                projectModified.AddIntoCallStack(newFolder.EditName);
                this.ProjectModified?.Invoke(this, projectModified);
                 popup.Close();
            };

            viewModel.Cancel += (s, e) => { addItemView.KeyDown -= KeyDownHandler; popup.Close(); };
            // Key presses on the popup window itself are forwarded to the view model as well.
            popup.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            popup.ShowDialog();
            return newFolder;
        }

        /// <summary>
        /// Each Append method adds the stored mother node instance, not a copy, to the children of
        /// baseNode.
        /// </summary>
        public virtual void AppendProgramPouMotherNode(ITreeNodeItem baseNode)
        {
            baseNode.Nodes.Add(this.pouNodes[PouType.PROGRAM]);
        }

        public virtual void AppendFbPouMotherNode(ITreeNodeItem baseNode)
        {
            baseNode.Nodes.Add(this.pouNodes[PouType.FUNCTION_BLOCK]);
        }

        public virtual void AppendFunctionPouMotherNode(ITreeNodeItem baseNode)
        {
            baseNode.Nodes.Add(this.pouNodes[PouType.FUNCTION]);
        }

        public virtual void AppendInterfacePouMotherNode(ITreeNodeItem baseNode)
        {
            baseNode.Nodes.Add(this.pouNodes[PouType.INTERFACE]);
        }

        /// <summary>
        /// Computes where a folder goes among parentNode's children so that folders stay ahead of
        /// POUs. An empty list, or one that does not start with a folder, gives 0. Otherwise the
        /// result is the index of the first PouTreeNode, or Count when there is none. When skipNode
        /// is already a child, one is subtracted because it occupies a slot before the POUs.
        /// Example: for [F1, F2, P1] a new folder gets 2, and moving F1 gets 1, which places it
        /// after F2.
        /// </summary>
        private int GetNewFolderNodeIdx(ITreeNodeItem skipNode, ITreeNodeItem parentNode)
        {
            int result = 0;
            // IndexOf returns -1 when skipNode is null or not a child, so only a real sibling
            // triggers the adjustment.
            int skipIdx = parentNode.Nodes.IndexOf(skipNode);
            if (parentNode.Nodes.Count == 0)
            {
                return 0;
            }

            if (parentNode.Nodes[0] is FolderTreeNode)
            {
                // Once the first child is a folder, the new folder goes just before the first POU,
                // whatever other nodes lie between.
                var vaildNodes = parentNode.Nodes.Where(node => node is PouTreeNode);

                ITreeNodeItem findNode = vaildNodes.Count() > 0 ? vaildNodes.First() : null;
                  
                if (findNode == null)
                {
                    //如果 pouList 裡面沒有 node, 就 insert 在最後面的 index
                    result = parentNode.Nodes.Count;
                }
                else
                {
                    result = parentNode.Nodes.IndexOf(findNode);
                }
            }
            else
            {
                return 0;
            }

            if (skipIdx >= 0)
            {
                // Math.Max keeps the index at least 0. For example, with [F1] and F1 being moved,
                // the result is Count 1 minus 1, which is 0.
                return Math.Max(0, result - 1);
            }

            return result;
        }

        /// <summary>
        /// Builds a folder node for a name confirmed in the add-folder dialog. It always gets a
        /// fresh GUID, is placed at GetNewFolderNodeIdx under node, and receives the same menu
        /// wiring as the three-argument AddFolderEvent. Unlike that overload, it does not look for
        /// an existing folder or rename a duplicate here.
        /// </summary>
        FolderTreeNode AddVirtualFolder(ITreeNodeItem node, String folderName)
        {
            VirtualFolder vsFolder = new VirtualFolder();
            vsFolder.Name = folderName;
            // A freshly generated GUID is not checked against the tree, unlike the caller-supplied
            // one in AddFolderEvent.
            vsFolder.globalId = Guid.NewGuid();
            FolderTreeNode newFoleder = new FolderTreeNode(programmingProjectFunction, programmingProjectFunction.DeviceInfoObject, vsFolder, CanNotEdit, programmingProjectFunction.KeyWordManager.IsValidObjectName, programmingProjectFunction.ProgrammingProject.CheckIsObjectNameDuplicated);
            newFoleder.ProjectModified += ProjectModifiedEventHandler;
            newFoleder.SetParentNode(node, this.GetNewFolderNodeIdx(null, node));
            FolderMotherNodeMenuViewModel FolderMotherNodeMenuViewModel = new FolderMotherNodeMenuViewModel(newFoleder, programmingProjectFunction.DeviceInfoObject, programmingProjectFunction.ProgrammingProject, programmingProjectFunction.ProgrammingProjectFileReader, programmingProjectFunction.PouTreeNodeManager, programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager, programmingProjectFunction.PouOptionManager, PouType.Unknown);
            FolderMotherNodeMenuViewModel.OnAddFolder += this.AddFolderEvent;
            FolderMotherNodeMenuViewModel.AddPou += programmingProjectFunction.PouViewManager.OnPopupNewProgView;
            FolderMotherNodeMenuViewModel.AddFb += programmingProjectFunction.PouViewManager.OnPopupNewFbView;
            FolderMotherNodeMenuViewModel.Properties += this.OnPopupFolderPropertiesView;
            if (programmingProjectFunction.PouOptionManager.FunctionLanguageSupportList.Count() > 0)
            {
                FolderMotherNodeMenuViewModel.AddFunc += programmingProjectFunction.PouViewManager.OnPopupNewFuncView;
            }
            FolderMotherNodeMenuViewModel.OnDeletePou += this.DeleteFolderEvent;
            newFoleder.ContextMenuViewModel = FolderMotherNodeMenuViewModel;
            newFoleder.IsExpanded = true;
            return newFoleder;
        }

        /// <summary>
        /// Deletes a folder and its contents. ProjectModified is raised first with the folder's
        /// name. Each contained program, FB or function POU is removed from the PouManager list of
        /// its type, each DUT from the DutManager's list, and subfolders are handled recursively.
        /// Interface POUs and other node kinds inside the folder are not touched.
        /// </summary>
        private void DeleteFolderEvent(ITreeNodeItem rootNode, VirtualFolder folder, bool IsDeleteParentNode = true)
        {
            PouManager pouManager = programmingProjectFunction.ProgrammingProject.PouManager;
            DutManager dutManager = programmingProjectFunction.ProgrammingProject.DutManager;

            ProjectModifiedEventArgs projectModified = new ProjectModifiedEventArgs(false);
            projectModified.AddIntoCallStack(folder.Name);
            this.ProjectModified?.Invoke(this, projectModified);

            // Only the top-level call detaches rootNode from its parent, which must exist in that
            // case.
            if (IsDeleteParentNode)
            {
                (rootNode.ParentNode as ITreeNodeItem).Nodes.Remove(rootNode);
            }

            // Iterates rootNode's own children even after rootNode was detached, so its contents
            // are still reachable.
            foreach (ITreeNodeItem item in rootNode.Nodes)
            {
                if (item is PouTreeNode)
                {
                    POU pou = (item as PouTreeNode).PouData;
                    if (pou.PouType == PouType.PROGRAM)
                    {
                        // Removing from the observable POU list raises the collection handlers
                        // registered in RegisterPouChanged for that POU.
                        pouManager.GetProgramPouList().Remove(pou);
                    }
                    else if (pou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        pouManager.GetFbPouList().Remove(pou);
                    }
                    else if (pou.PouType == PouType.FUNCTION)
                    {
                        pouManager.GetFunctionPouList().Remove(pou);
                    }
                }
                else if (item is DutTreeNode)
                {
                    // DUT nodes inside the folder take their data type out of the project's data
                    // type list.
                    DataType dut = ((DutTreeNode)item).DutData;
                    dutManager.DataTypeList.Remove(dut);
                }
                else if (item is FolderTreeNode)
                {
                    // A nested folder leaves the tree together with its ancestor, so the recursion
                    // passes false and only clears its contents.
                    this.DeleteFolderEvent(item, (item as FolderTreeNode).Folder, false);
                }
            }
        }

        /// <summary>
        /// Maps a POU language to its icon: LD, SFC, CFC and ST each have a packed resource image.
        /// Any other language returns null.
        /// </summary>
        protected virtual BitmapImage GetPouIcon(ProgrammingLanguage language)
        {
            if (language == ProgrammingLanguage.LD)
            {
                return new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_LD.ico", UriKind.RelativeOrAbsolute));
            }
            else if (language == ProgrammingLanguage.SFC)
            {
                return new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_SFC.ico", UriKind.RelativeOrAbsolute));
            }
            else if (language == ProgrammingLanguage.CFC)
            {
                return new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_CFC.ico", UriKind.RelativeOrAbsolute));
            }
            else if (language == ProgrammingLanguage.ST)
            {
                return new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ST.ico", UriKind.RelativeOrAbsolute));
            }

            return null;
        }

        /// <summary>
        /// Places a new or moved POU right after the tree's current selection when that selection
        /// is a direct child of parentNode, otherwise at the end. Example with three children: a
        /// selection at index 0 gives 1, at index 2 gives min(2, 3) = 2, and no selected child
        /// gives 3.
        /// </summary>
        private int GetNewPouNodeIdx(ITreeNodeItem parentNode)
        {
            ITreeNodeItem SelectedNode = IoC.Get<ITreeViewManager>().SelectedItem;

            // The selected item is compared by reference.
            var vaildNodes = parentNode.Nodes.Where(node => node == SelectedNode);
            ITreeNodeItem findNode = vaildNodes.Count() > 0 ? vaildNodes.First() : null;

            if (findNode != null)
            {
                return Math.Min(parentNode.Nodes.Count - 1, parentNode.Nodes.IndexOf(vaildNodes.First()) + 1);
            }
            else
            {
                return parentNode.Nodes.Count();
            }
        }

        /// <summary>
        /// Walks up from target's parent, so target itself is not inspected. Returns the POU type
        /// of the first ancestor whose Key is the Program, Function Block or Function mother-node
        /// key. A null target, or no such ancestor, gives null.
        /// </summary>
        public PouType? GetRootType(ITreeNodeItem target)
        {
            if (target == null)
            {
                return null;
            }

            ITreeNodeItem rootNode = target.ParentNode;
            while (rootNode != null)
            {
                if (rootNode.Key == "PRG_Program")
                {
                    return PouType.PROGRAM;
                }
                else if (rootNode.Key == "PRG_FunctionBlock")
                {
                    return PouType.FUNCTION_BLOCK;
                }
                else if (rootNode.Key == "PRG_Function")
                {
                    return PouType.FUNCTION;
                }
                rootNode = rootNode.ParentNode;
            }

            return null;
        }

        /// <summary>
        /// Called for each program added to the list. If a node with the same name already exists
        /// anywhere under the Program node, it is treated as an update: the node takes the new POU
        /// data, and its folder is told about the new POU. Otherwise a new node is built. In both
        /// cases the node gets a fresh context menu and editor hook, and SFC programs get their
        /// Actions and Transitions branches.
        /// </summary>
        protected virtual ITreeNodeItem AddProgramTreeNode(ITreeNodeItem programMotherNode, POU program)
        {
            bool isUpdate = false;
            PouTreeNode node = null;
            
            if (SearchPouTreeNode(programMotherNode.Nodes, program.Name, out node))
            {
                // Only the first bookmark recorded for the node's ContentId is moved to the
                // program's new GlobalId, and only when the bookmark service is a BookMarkManager.
                var bookMarkManager = IoC.Get<IBookMarkManager>();
                if (bookMarkManager != null)
                {
                    if (bookMarkManager is BookMarkManager)
                    {
                        if (bookMarkManager.GetItemsByID(node.ContentId) != null)
                        {
                            if (bookMarkManager.GetItemsByID(node.ContentId).Any())
                            {
                                var bookmark = bookMarkManager.GetItemsByID(node.ContentId)?.First();
                                if (bookmark != null) bookmark.ContentId = program.GlobalId;
                            }
                        }
                    }
                }
                // PouDataSetting swaps in the new POU object. The update path does not move the
                // node.
                node.PouDataSetting(program);

                // A folder parent is told about the new POU object through AddChild.
                if (node.ParentNode is FolderTreeNode)
                {
                    (node.ParentNode as FolderTreeNode).AddChild(program);
                }

                isUpdate = true;
            }
            else
            {
                // New node: the POU, security data, project library, edit-lock callback, name
                // checks and IsAssignedPOU are all passed to PouTreeNode.
                node = new PouTreeNode(programmingProjectFunction, deviceInfoObject, program, securityData, libProjectLibrary, CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, IsAssignedPOU);
            }

            PouNodeMenuViewModel menuViewModel = new PouNodeMenuViewModel(node, deviceInfoObject, programmingProject, projectFileReader, programmingProject.VarSubCmtManager, programmingProjectFunction.PouOptionManager, PouType.PROGRAM);
            // Delete from the menu only removes the POU from the program list. The resulting
            // Remove notification then takes the node off the tree through DelChildTreeNode.
            menuViewModel.DeletePou += pou => pouManager.GetProgramPouList().Remove(pou);
            menuViewModel.Properties += pouViewManager.OnPopupPouPropertiesView;
            node.ContextMenuViewModel = menuViewModel;
            node.OpenEditor += pouViewManager.OnProgrammingEditor;

            // New nodes are placed relative to the tree selection, which is read from the
            // tree-view service via IoC.
            if (!isUpdate)
            {
                var treeNode = IoC.Get<ITreeViewManager>().SelectedItem;

                PouType? rootType = this.GetRootType(treeNode);
                // The selection is used only if it lies under a Program mother node and
                // isTheSameDevice matches it with programMotherNode; otherwise the POU goes
                // directly under programMotherNode. A node that is not a TreeNodeItem arrives as
                // null, which makes isTheSameDevice return false.
                if (!(rootType == PouType.PROGRAM && isTheSameDevice(programMotherNode as TreeNodeItem, treeNode as TreeNodeItem)))
                {
                    treeNode = (ITreeNodeItem)programMotherNode;
                }

                ITreeNodeItem targetNode = treeNode as ITreeNodeItem;

                // A selected POU cannot hold other POUs, so GetVaildParentNode climbs to the
                // nearest non-POU ancestor. GetNewPouNodeIdx then places the new node right after
                // the selected POU when that POU is a direct child.
                if (targetNode is PouTreeNode)
                {
                    targetNode = this.GetVaildParentNode(treeNode);
                }
                //是否根節點是Folder建立在Folder的下面
                if (targetNode != null)
                {
                    // Inside a folder the POU is also registered through FolderTreeNode.AddChild;
                    // this is not done when the target is a mother node.
                    if (targetNode is FolderTreeNode)
                    {
                        if (node != null) node.SetParentNode(targetNode, this.GetNewPouNodeIdx(targetNode));
                        (targetNode as FolderTreeNode).AddChild(program);
                        // The rename flag is taken from the POU itself, not from the current
                        // online state.
                        node.IsEnableRename = program.IsEnableRename;
                        node.IsExpanded = true;

                    }
                    else
                    {
                        if (node != null) node.SetParentNode(targetNode, this.GetNewPouNodeIdx(targetNode));
                        node.IsEnableRename = program.IsEnableRename;
                        node.IsExpanded = true;
                    }
                }
                else
                {
                    // A null target arises when GetVaildParentNode finds no non-POU ancestor. The
                    // POU is then placed by its VirtualFolder path through CreateFolder.
                    CreateFolder(node);
                }
            }
            // SFC programs get Actions and Transitions mother nodes as children; see
            // HandleSfcPouTreeNode.
            if (program.CodeLanguage == ProgrammingLanguage.SFC)
            {
                HandleSfcPouTreeNode(node);
            }
            return node;
        }

        /// <summary>
        /// Empties the Program, Function and Function Block mother nodes; the Interface node keeps
        /// its children. Children are copied into removeList first, because removing from an
        /// ObservableCollection while enumerating it throws InvalidOperationException.
        /// </summary>
        public void RemoveAllChildNode()
        {
            List<ITreeNodeItem> removeList = new List<ITreeNodeItem>();

            if (pouNodes[PouType.PROGRAM] != null)
            {
                foreach (ITreeNodeItem item in pouNodes[PouType.PROGRAM].Nodes)
                {
                    removeList.Add(item);
                }

                foreach (ITreeNodeItem item in removeList)
                {
                    item.ParentNode.Nodes.Remove(item);
                }
            }

            removeList.Clear();
            if (pouNodes[PouType.FUNCTION] != null)
            {
                foreach (ITreeNodeItem item in pouNodes[PouType.FUNCTION].Nodes)
                {
                    removeList.Add(item);
                }

                foreach (ITreeNodeItem item in removeList)
                {
                    item.ParentNode.Nodes.Remove(item);
                }
            }
            removeList.Clear();
            if (pouNodes[PouType.FUNCTION_BLOCK] != null)
            {
                foreach (ITreeNodeItem item in pouNodes[PouType.FUNCTION_BLOCK].Nodes)
                {
                    removeList.Add(item);
                }

                foreach (ITreeNodeItem item in removeList)
                {
                    item.ParentNode.Nodes.Remove(item);
                }
            }
        }

        /// <summary>
        /// Removes the node named like program, searching through folders under RootNode. The node
        /// is removed from its own parent, which may be a folder rather than RootNode. Nothing
        /// happens when no node matches.
        /// </summary>
        protected virtual void DelChildTreeNode(ITreeNodeItem RootNode, POU program)
        {
            PouTreeNode node = null;
            if (SearchPouTreeNode(RootNode.Nodes, program.Name, out node))
            {
                node.ParentNode.Nodes.Remove(node);
            }
        }

        /// <summary>
        /// Mirrors the program list: each added POU goes through AddProgramTreeNode and each
        /// removed one through DelChildTreeNode. Replace, Move and Reset notifications are not
        /// handled.
        /// </summary>
        protected virtual void ProgramPouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ITreeNodeItem programMotherNode = pouNodes[PouType.PROGRAM];

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU item in e.NewItems)
                {
                    AddProgramTreeNode(programMotherNode, item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU item in e.OldItems)
                {
                    DelChildTreeNode(programMotherNode, item);
                }
            }
        }

        /// <summary>
        /// Same mirroring for function blocks, using FbMotherNode for both adds and removals.
        /// </summary>
        protected virtual void FbPouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU item in e.NewItems)
                {
                    AddFbTreeNode(FbMotherNode, item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU item in e.OldItems)
                {
                    DelChildTreeNode(FbMotherNode, item);
                }
            }
        }

        /// <summary>
        /// Finds a FolderTreeNode by exact DisplayName below Nodes. It descends only through
        /// folders and GeneralMotherNodes, and it checks a folder's children before the folder
        /// itself. A nested folder with the same name is therefore returned before its ancestor.
        /// Returns false and null when nothing matches.
        /// </summary>
        public bool SearchTreeNode(ObservableCollection<ITreeNodeItem> Nodes, string folderName, out ITreeNodeItem findItem)
        {
            bool isFound = false;
            ITreeNodeItem found = null;
            foreach (ITreeNodeItem node in Nodes)
            {
                if (node is FolderTreeNode || node is GeneralMotherNode)
                {
                    if (node.Nodes.Count() > 0)
                    {
                        if (SearchTreeNode(node.Nodes, folderName, out found))
                        {
                            isFound = true;
                            break;
                        }
                    }

                    if (node is FolderTreeNode && (node as FolderTreeNode).DisplayName.Equals(folderName))
                    {
                        isFound = true;
                        found = node;
                        break;
                    }
                }
            }

            findItem = found;

            return isFound;
        }

        /// <summary>
        /// Finds the first PouTreeNode with the given name below Nodes. It descends through folders
        /// and GeneralMotherNodes but not into PouTreeNodes. A node without PouData is matched by
        /// InitialName and others by EditName, using exact, case-sensitive comparison. Returns
        /// false and null when nothing matches.
        /// </summary>
        public bool SearchPouTreeNode(ObservableCollection<ITreeNodeItem> Nodes, string folderName, out PouTreeNode findItem)
        {
            bool isFound = false;
            PouTreeNode found = null;
            foreach (ITreeNodeItem node in Nodes)
            {
                if (node is FolderTreeNode || node is GeneralMotherNode)
                {
                    if (node.Nodes.Count() > 0)
                    {
                        if (SearchPouTreeNode(node.Nodes, folderName, out found))
                        {
                            isFound = true;
                            break;
                        }
                    }
                }
                else if (node is PouTreeNode)
                {
                    if ((node as PouTreeNode).PouData == null)
                    {
                        if ((node as PouTreeNode).InitialName.Equals(folderName))
                        {
                            isFound = true;
                            found = (node as PouTreeNode);
                            break;
                        }
                    }
                    else
                    {
                        if ((node as PouTreeNode).EditName.Equals(folderName))
                        {
                            isFound = true;
                            found = (node as PouTreeNode);
                            break;
                        }
                    }
                }
            }
            findItem = found;
            return isFound;
        }

        /// <summary>
        /// Fallback placement for a new POU node. With no VirtualFolder path, the node is appended
        /// to its type's mother node. Otherwise IsFolderExist finds or creates the folder chain and
        /// the node's ParentNode is set to the last folder. When IsFolderExist reports false, this
        /// method attaches the node nowhere.
        /// </summary>
        private void CreateFolder(PouTreeNode treeNode)
        {
            if (string.IsNullOrEmpty(treeNode.PouData.VirtualFolder))
            {
                // pouNodes is indexed by the POU's type, which must be one of the four mother-node
                // types.
                this.pouNodes[treeNode.GetPou.PouType].Nodes.Add(treeNode);
            }
            else
            {
                ITreeNodeItem findFolder = null;
                if (IsFolderExist(this.pouNodes[treeNode.GetPou.PouType], treeNode.PouData.VirtualFolder, out findFolder))
                {
                    treeNode.ParentNode = findFolder;
                }
            }

        }

        /// <summary>
        /// Resolves a '/'-separated path such as "A/B" one segment at a time below treeNode. "A" is
        /// looked up with SearchFolder at any depth, then "B" is looked up below the node found. A
        /// missing segment is created by the single-argument AddFolderEvent, which opens the
        /// folder-name dialog, and the search continues below the new folder. Reaching the final
        /// segment returns true with that folder.
        /// </summary>
        private bool IsFolderExist(ITreeNodeItem treeNode, string folderName, out ITreeNodeItem parentNode)
        {
            bool isFound = false;
            ITreeNodeItem folderNode = (ITreeNodeItem)treeNode;
            ITreeNodeItem result = null;
            PouTreeNodeManager pouTreeNodeManager = programmingProjectFunction.PouTreeNodeManager;


            string[] virtualFolderGroup = folderName.Split('/');
            foreach (string eachFolder in virtualFolderGroup)
            {
                if (this.SearchFolder(folderNode.Nodes, eachFolder, out result))
                {
                    if (eachFolder == (virtualFolderGroup).Last())
                    {
                        isFound = true;
                    }
                    else
                    {
                        folderNode = result;
                    }
                }
                else
                {
                    folderNode = pouTreeNodeManager.AddFolderEvent(folderNode);

                    if (eachFolder == (virtualFolderGroup).Last())
                    {
                        result = folderNode;
                        isFound = true;
                    }

                }
            }

            parentNode = result;

            return isFound;
        }
        /// <summary>
        /// Depth-first search for any node, not only folders, whose EditName equals folderName.
        /// Each node is compared before its children are searched. If a subtree has no match, the
        /// loop moves on to the next sibling. Returns the first match in that order, or false and
        /// null.
        /// </summary>
        private bool SearchFolder(ObservableCollection<ITreeNodeItem> Nodes, string folderName, out ITreeNodeItem parentNode)
        {
            bool isFound = false;
            ITreeNodeItem result = null;

            foreach (ITreeNodeItem node in Nodes)
            {
                if (node.EditName == folderName)
                {
                    isFound = true;
                    result = node;
                    break;
                }
                if (node.Nodes.Count > 0)
                {
                    if (SearchFolder(node.Nodes, folderName, out result))
                    {
                        isFound = true;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                if (node.EditName.Equals(folderName))
                {
                    isFound = true;
                    result = node;
                    break;
                }
            }

            parentNode = result;
            return isFound;
        }

        /// <summary>
        /// Climbs past POU nodes to the first ancestor that is not a PouTreeNode. Returns the
        /// argument itself when it is not a POU, and null if the chain ends at a POU without a
        /// parent.
        /// </summary>
        private ITreeNodeItem GetVaildParentNode(ITreeNodeItem parentNode)
        {
            if (parentNode is PouTreeNode)
            {
                return this.GetVaildParentNode(parentNode.ParentNode);
            }

            return parentNode;
        }

        /// <summary>
        /// Counterpart of AddProgramTreeNode for functions, with these differences in the new-node
        /// path: the selection is used whenever it lies under a Function node, with no same-device
        /// check; a null target leaves the node unplaced instead of calling CreateFolder; and
        /// IsEnableRename is not copied from the POU. Its Properties entry opens the FB properties
        /// popup.
        /// </summary>
        protected virtual ITreeNodeItem AddFunctionTreeNode(ITreeNodeItem funcMotherNode, POU function)
        {
            bool isUpdate = false;
            PouTreeNode node = null;

            if (SearchPouTreeNode(funcMotherNode.Nodes, function.Name, out node))
            {
                var bookMarkManager = IoC.Get<IBookMarkManager>();
                if (bookMarkManager != null)
                {
                    if (bookMarkManager is BookMarkManager)
                    {
                        if (bookMarkManager.GetItemsByID(node.ContentId) != null)
                        {
                            if (bookMarkManager.GetItemsByID(node.ContentId).Any())
                            {
                                var bookmark = bookMarkManager.GetItemsByID(node.ContentId)?.First();
                                if (bookmark != null) bookmark.ContentId = function.GlobalId;
                            }
                        }
                    }
                }
                node.PouDataSetting(function);

                if (node.ParentNode is FolderTreeNode)
                {
                    (node.ParentNode as FolderTreeNode).AddChild(function);
                }

                isUpdate = true;
            }
            else
            {
                node = new PouTreeNode(programmingProjectFunction, deviceInfoObject, function, securityData, libProjectLibrary, CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, IsAssignedPOU);
            }

            PouNodeMenuViewModel menuViewModel = new PouNodeMenuViewModel(node, deviceInfoObject, programmingProject, projectFileReader, programmingProject.VarSubCmtManager, programmingProjectFunction.PouOptionManager,PouType.FUNCTION);
            menuViewModel.DeletePou += pou => pouManager.GetFunctionPouList().Remove(pou);
            menuViewModel.Properties += pouViewManager.OnPopupFbPropertiesView;

            node.ContextMenuViewModel = menuViewModel;
            node.OpenEditor += pouViewManager.OnProgrammingEditor;

            if (!isUpdate)
            {
                var treeNode = IoC.Get<ITreeViewManager>().SelectedItem;

                PouType? rootType = this.GetRootType(treeNode);
                if (rootType != PouType.FUNCTION)
                {
                    treeNode = (ITreeNodeItem)funcMotherNode;
                }

                ITreeNodeItem targetNode = treeNode as ITreeNodeItem;
                if (targetNode is PouTreeNode)
                {
                    targetNode = this.GetVaildParentNode(treeNode);
                }
                //是否根節點是Folder建立在Folder的下面
                if (targetNode != null)
                {
                    if (targetNode is FolderTreeNode)
                    {
                        if (node != null) node.SetParentNode(targetNode, this.GetNewPouNodeIdx(targetNode));
                        (targetNode as FolderTreeNode).AddChild(function);
                        node.IsExpanded = true;
                    }
                    else
                    {
                        if (node != null) node.SetParentNode(targetNode, this.GetNewPouNodeIdx(targetNode));
                        node.IsExpanded = true;
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Function-block version of AddProgramTreeNode. It also resolves the library the node
        /// belongs to: the project library when libProjectLibrary is set, otherwise the library
        /// registered for the FB's namespace. The as-cast yields null when that library is not a
        /// ProgrammingLibrary.
        /// </summary>
        protected virtual ITreeNodeItem AddFbTreeNode(ITreeNodeItem fbMotherNode, POU fb)
        {
            ProgrammingLibrary lib = null;
            if (libProjectLibrary == null)
            {
                lib = programmingProject.LibraryManager.GetLibraryFromNameSpace(fb.NameSpace) as ProgrammingLibrary;
            }
            else
            {
                lib = libProjectLibrary;
            }
            bool isUpdate = false;
            PouTreeNode node = null;

            if (SearchPouTreeNode(fbMotherNode.Nodes, fb.Name, out node))
            {
                var bookMarkManager = IoC.Get<IBookMarkManager>();
                if (bookMarkManager != null)
                {
                    if (bookMarkManager is BookMarkManager)
                    {
                        if (bookMarkManager.GetItemsByID(node.ContentId) != null)
                        {
                            if (bookMarkManager.GetItemsByID(node.ContentId).Any())
                            {
                                var bookmark = bookMarkManager.GetItemsByID(node.ContentId)?.First();
                                if (bookmark != null) bookmark.ContentId = fb.GlobalId;
                            }
                        }
                    }
                }
                node.PouDataSetting(fb);

                if (node.ParentNode is FolderTreeNode)
                {
                    (node.ParentNode as FolderTreeNode).AddChild(fb);
                }

                isUpdate = true;
            }
            else
            {
                node = new PouTreeNode(programmingProjectFunction, deviceInfoObject, fb, securityData, lib, CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, IsAssignedPOU);
            }

            PouNodeMenuViewModel menuViewModel = new PouNodeMenuViewModel(node, deviceInfoObject, programmingProject, projectFileReader, programmingProject.VarSubCmtManager, programmingProjectFunction.PouOptionManager, PouType.FUNCTION_BLOCK);
            menuViewModel.DeletePou += pou => pouManager.GetFbPouList().Remove(pou);
            menuViewModel.Properties += pouViewManager.OnPopupFbPropertiesView;

            node.ContextMenuViewModel = menuViewModel;
            node.OpenEditor += pouViewManager.OnProgrammingEditor;

            if (!isUpdate)
            {
                var treeNode = IoC.Get<ITreeViewManager>().SelectedItem;

                PouType? rootType = this.GetRootType(treeNode);
                if (!(rootType == PouType.FUNCTION_BLOCK && isTheSameDevice(fbMotherNode as TreeNodeItem, treeNode as TreeNodeItem)))
                {
                    treeNode = (ITreeNodeItem)fbMotherNode;
                }

                ITreeNodeItem targetNode = treeNode as ITreeNodeItem;

                if (targetNode is PouTreeNode)
                {
                    targetNode = this.GetVaildParentNode(treeNode);
                }
                //是否根節點是Folder建立在Folder的下面
                if (targetNode != null)
                {
                    if (targetNode is FolderTreeNode)
                    {
                        if (node != null)
                            node.SetParentNode(targetNode, this.GetNewPouNodeIdx(targetNode));
                        (targetNode as FolderTreeNode).AddChild(fb);
                        node.IsEnableRename = fb.IsEnableRename;
                        node.IsExpanded = true;
                    }
                    else
                    {
                        if (node != null) node.SetParentNode(targetNode, this.GetNewPouNodeIdx(targetNode));
                        node.IsEnableRename = fb.IsEnableRename;
                        node.IsExpanded = true;
                    }
                }
                else
                {
                    CreateFolder(node);
                }
            }

            return node;
        }

        /// <summary>
        /// Moves every direct POU child of root behind the folders, keeping the POUs' relative
        /// order; nothing changes when root has no folder. The POUs are collected first, then each
        /// is re-attached at index Count - 1, the last slot. For example, [P1, F1, P2] becomes [F1,
        /// P2, P1] after P1, then [F1, P1, P2] after P2. Other node kinds are not moved.
        /// </summary>
        private void movePouNodeAfterFolder(ITreeNodeItem root)
        {
            var folders = root.Nodes.Where(node => node is FolderTreeNode);
            if (folders.Count() > 0)
            {
                int SearchIdxFolder = root.Nodes.IndexOf(folders.First());

                ObservableCollection<TreeNodeItem> tmpList = new ObservableCollection<TreeNodeItem>();

                for (int i = 0; i < root.Nodes.Count; i++)
                {
                    if (root.Nodes[i] as PouTreeNode != null)
                    {
                        tmpList.Add(root.Nodes[i] as TreeNodeItem);
                    }
                }

                for (int i = 0; i < tmpList.Count; i++)
                {
                    tmpList[i].SetParentNode(root, root.Nodes.Count() - 1);
                }
            }
        }

        /// <summary>
        /// Re-applies a saved folder layout to a tree whose POUs already exist. Each branch found
        /// under the programming root node by Key gets its matching child element of folderLayout
        /// (ProgramNode, FBNode, FuncNode, DutNode or VarNode). RePositionFolderLayoutXml replays
        /// that element, and the branch's POUs are then moved behind its folders. A null layout is
        /// ignored, and a missing element makes the callee return at once.
        /// </summary>
        public void RePositionPouToFolderByXml(XElement folderLayout)
        {
            if (folderLayout == null)
            {
                return;
            }

            TreeNodeItem rootNode = this.programmingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode;
            // Branches are looked up among the root's direct children only; an absent branch is
            // skipped.
            if (rootNode.Nodes.Where(node => node.Key == "PRG_Program").Count() > 0)
            {
                ITreeNodeItem parentNode = rootNode.Nodes.Where(node => node.Key == "PRG_Program").First();
                this.RePositionFolderLayoutXml(parentNode, folderLayout.Element("ProgramNode"));
                this.movePouNodeAfterFolder(parentNode);
            }

            if (rootNode.Nodes.Where(node => node.Key == "PRG_FunctionBlock").Count() > 0)
            {
                ITreeNodeItem parentNode = rootNode.Nodes.Where(node => node.Key == "PRG_FunctionBlock").First();
                this.RePositionFolderLayoutXml(parentNode, folderLayout.Element("FBNode"));
                this.movePouNodeAfterFolder(parentNode);
            }

            if (rootNode.Nodes.Where(node => node.Key == "PRG_Function").Count() > 0)
            {
                ITreeNodeItem parentNode = rootNode.Nodes.Where(node => node.Key == "PRG_Function").First();
                this.RePositionFolderLayoutXml(parentNode, folderLayout.Element("FuncNode"));
                this.movePouNodeAfterFolder(parentNode);
            }

            if (rootNode.Nodes.Where(node => node.Key == "PRG_DataType").Count() > 0)
            {
                ITreeNodeItem parentNode = rootNode.Nodes.Where(node => node.Key == "PRG_DataType").First();
                this.RePositionFolderLayoutXml(parentNode, folderLayout.Element("DutNode"));
                this.movePouNodeAfterFolder(parentNode);
            }
            if (rootNode.Nodes.Where(node => node.Key == "PRG_GlobalVar").Count() > 0)
            {
                ITreeNodeItem parentNode = rootNode.Nodes.Where(node => node.Key == "PRG_GlobalVar").First();
                this.RePositionFolderLayoutXml(parentNode, folderLayout.Element("VarNode"));
                this.movePouNodeAfterFolder(parentNode);
            }

        }

        /// <summary>
        /// Creates a folder with a new random GUID through the manager held by
        /// programmingProjectFunction, then stores Comment on it. Because a new GUID never matches
        /// an existing folder, a name already used by a sibling is replaced by a unique one rather
        /// than reused.
        /// </summary>
        public ITreeNodeItem CreateFoldertoParentNode(string fodlerName, string Comment, ITreeNodeItem parentNode)
        {
            FolderTreeNode tmpFolder = null;
            Guid _folderId = Guid.NewGuid();
            tmpFolder = programmingProjectFunction.PouTreeNodeManager.AddFolderEvent(parentNode, fodlerName, _folderId);
            if (tmpFolder != null)
            {
                tmpFolder.Folder.Comment = Comment;
            }
            return tmpFolder;
        }
        /// <summary>
        /// Builds folders and their content from a layout. Each branch present under the root node
        /// hands its element to PaserFolderLayoutXml, which creates POUs and DUTs rather than
        /// moving existing ones. A missing root node returns early. folderLayout itself must not be
        /// null, because Element is called on it directly.
        /// </summary>
        public virtual void InitialProgrammingTreeFolder(XElement folderLayout)
        {
            TreeNodeItem rootNode = this.programmingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode;
            if (rootNode == null)
            {
                return;
            }

            if (rootNode.Nodes.Where(node => node.Key == "PRG_Program").Count() > 0)
            {
                ITreeNodeItem parentNode = rootNode.Nodes.Where(node => node.Key == "PRG_Program").First();
                this.PaserFolderLayoutXml(parentNode, folderLayout.Element("ProgramNode"));
            }

            if (rootNode.Nodes.Where(node => node.Key == "PRG_FunctionBlock").Count() > 0)
            {
                ITreeNodeItem parentNode = rootNode.Nodes.Where(node => node.Key == "PRG_FunctionBlock").First();
                this.PaserFolderLayoutXml(parentNode, folderLayout.Element("FBNode"));
            }

            if (rootNode.Nodes.Where(node => node.Key == "PRG_Function").Count() > 0)
            {
                ITreeNodeItem parentNode = rootNode.Nodes.Where(node => node.Key == "PRG_Function").First();
                this.PaserFolderLayoutXml(parentNode, folderLayout.Element("FuncNode"));
            }
            if (rootNode.Nodes.Where(node => node.Key == "PRG_DataType").Count() > 0)
            {
                ITreeNodeItem parentNode = rootNode.Nodes.Where(node => node.Key == "PRG_DataType").First();
                this.PaserFolderLayoutXml(parentNode, folderLayout.Element("DutNode"));
            }

            if (rootNode.Nodes.Where(node => node.Key == "PRG_GlobalVar").Count() > 0)
            {
                ITreeNodeItem parentNode = rootNode.Nodes.Where(node => node.Key == "PRG_GlobalVar").First();
                this.PaserFolderLayoutXml(parentNode, folderLayout.Element("VarNode"));
            }
        }
        /// <summary>
        /// Creates a POU tree node from a name rather than from a POU object and attaches it to
        /// parentNode. A name already used in the project is first replaced by
        /// GetVaildNameWithoutDuplicate. PaserFolderLayoutXml uses it for VirtualPou entries before
        /// pasting the POU itself.
        /// </summary>
        public PouTreeNode CreatePouTreeNode(string name, ITreeNodeItem parentNode)
        {
            if (programmingProjectFunction.ProgrammingProject.CheckIsObjectNameDuplicated(name))
            {
                name = programmingProjectFunction.ProgrammingProject.GetVaildNameWithoutDuplicate(name);
            }
            PouTreeNode pouTreeNode = new PouTreeNode(programmingProjectFunction, deviceInfoObject, name,
                programmingProjectFunction.PouTreeNodeManager.libProjectLibrary , securityData ,CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, IsAssignedPOU);
            pouTreeNode.ParentNode = parentNode;
            return pouTreeNode;
        }
        /// <summary>
        /// Replays one layout element under parentNode. VirtualFolder children become folders
        /// through AddFolderEvent with the saved GUID, which returns a matching existing folder,
        /// and their own children are replayed recursively. VirtualPou children find the existing
        /// POU node by name and re-parent it here. Other elements are ignored. retNode is set only
        /// from the recursive calls, which start from null, so the result is null.
        /// </summary>
        public ITreeNodeItem RePositionFolderLayoutXml(ITreeNodeItem parentNode, XElement data)
        {
            if (data == null)
            {
                return null;
            }
            
            ITreeNodeItem retNode = null;

            foreach (XElement node in data?.Elements())
            {
                if (node.Name.LocalName == "VirtualFolder")
                {
                    // The name attribute is required: Attribute returns null when it is absent,
                    // and reading Value then throws.
                    string strFolderName = node.Attribute(PLCopenXMLTag.Name).Value;
                    Guid guid;

                    // A missing attribute or an ID that TryParse rejects falls back to a new GUID,
                    // so the folder is still created.
                    if (node.Attribute(PLCopenXMLTag.GlobalID) == null
                        || !Guid.TryParse(node.Attribute(PLCopenXMLTag.GlobalID).Value, out guid))
                    {
                        guid = Guid.NewGuid();
                    }

                    // Called through programmingProjectFunction.PouTreeNodeManager, so that
                    // manager's AddFolderEvent, including any override, is the one used.
                    FolderTreeNode newFolder = programmingProjectFunction.PouTreeNodeManager.AddFolderEvent(parentNode, strFolderName, guid);

                    if(newFolder != null)
                    {
                        newFolder.Folder.Comment = node.Attribute(PLCopenXMLTag.Comment)?.Value;
                        if (node.HasElements)
                        {
                            retNode = this.RePositionFolderLayoutXml(newFolder, node);
                        }
                    }
                }
                else if (node.Name.LocalName == "VirtualPou")
                {
                    string strName = node.Attribute(PLCopenXMLTag.Name).Value;
                    ITreeNodeItem prgMotherNode = programmingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode;
                    PouTreeNode pouTreeNode;
                    // The search starts at the programming root node, so the POU is found in
                    // whichever branch holds it and then moved under parentNode.
                    if (SearchPouTreeNode(prgMotherNode.Nodes, strName, out pouTreeNode))
                    {
                        pouTreeNode.ParentNode = parentNode;
                    }
                }
            }

            // After the children are placed, the POUs under this parent are moved behind its
            // folders.
            this.movePouNodeAfterFolder(parentNode);

            return retNode;
        }
        /// <summary>
        /// Creates content from one layout element under parentNode. With isPaste, every folder
        /// gets a new GUID so pasted folders do not reuse the source's IDs; otherwise a valid saved
        /// GUID is kept. POU and DUT names are made unique before they are created.
        /// VirtualGlobalVar entries are recognised but produce nothing. The return value is null
        /// for the same reason as in RePositionFolderLayoutXml.
        /// </summary>
        public ITreeNodeItem PaserFolderLayoutXml(ITreeNodeItem parentNode, XElement data, bool isPaste = false)
        {
            if (data == null)
            {
                return null;
            }

            ITreeNodeItem retNode = null;

            foreach (XElement node in data?.Elements())
            {
                if (node.Name.LocalName == "VirtualFolder")
                {
                    string strFolderName = node.Attribute(PLCopenXMLTag.Name).Value;
                    Guid guid;

                    if (isPaste 
                        || node.Attribute(PLCopenXMLTag.GlobalID) == null
                        || !Guid.TryParse(node.Attribute(PLCopenXMLTag.GlobalID).Value, out guid))
                    {
                        guid = Guid.NewGuid();
                    }

                    FolderTreeNode newFolder = programmingProjectFunction.PouTreeNodeManager.AddFolderEvent(parentNode, strFolderName, guid);

                    if(newFolder != null)
                    {
                        newFolder.Folder.Comment = node.Attribute(PLCopenXMLTag.Comment)?.Value;
                        if (node.HasElements)
                        {
                            retNode = this.PaserFolderLayoutXml(newFolder, node, isPaste);
                        }
                    }
                }
                else if (node.Name.LocalName == "VirtualPou")
                {
                    string strName = node.Attribute(PLCopenXMLTag.Name).Value;
                    // The POU node is created here from the name, and the embedded POU XML, if
                    // any, is then pasted through PouPasteOperation.
                    PouTreeNode newTreeNode = this.CreatePouTreeNode(strName, parentNode);

                    if (node.FirstNode != null)
                    {
                        // The first child is reparsed from its string form into a standalone
                        // element before pasting.
                        projectFileReader.PouPasteOperation(programmingProject, XElement.Parse(node.FirstNode.ToString()), true, "",true);
                    }
                }
                else if (node.Name.LocalName == "VirtualGlobalVar")
                {
                }
                else if (node.Name.LocalName == "VirtualDut")
                {
                    // DUT entries: the name is made unique and a DutTreeNode is attached under
                    // parentNode. The embedded data type is then read under that name, passed
                    // through DutNameRewriter and added to the DUT list.
                    string dutName = node.Attribute(PLCopenXMLTag.Name).Value;
                    if (programmingProjectFunction.ProgrammingProject.CheckIsObjectNameDuplicated(dutName))
                    {
                        dutName = programmingProjectFunction.ProgrammingProject.GetVaildNameWithoutDuplicate(dutName);
                    }
                    TreeNodeItem newDutTreeNode = new DutTreeNode(programmingProjectFunction, dutName,
                        programmingProjectFunction.PouTreeNodeManager.libProjectLibrary, CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated);
                    newDutTreeNode.ParentNode = parentNode;
                    if (node.FirstNode != null)
                    {
                        // The parsed copy is renamed instead of the source element, so the layout
                        // XML keeps its original name.
                        XElement changeNameNode = XElement.Parse(node.FirstNode.ToString());
                        changeNameNode.SetAttributeValue(PLCopenXMLTag.Name, dutName);
                        DataType dut = projectFileReader.DataTypeReader.ReadDataType(changeNameNode);
                        (new DutNameRewriter()).ReplaceDutNameInCode(dut);
                        programmingProject.DutManager.DataTypeList.Add(dut);
                    }
                }
                else
                {
                    // Any other element is pasted as POU XML. If the clipboard holds a "DataType"
                    // entry, its data types are first added with unique names, and this repeats
                    // for every such element.
                    if (Clipboard.ContainsData("DataType"))
                    {
                        // The clipboard text is parsed as an XML document whose root's child
                        // elements are data types.
                        foreach (XElement dataTypeNode in XDocument.Parse(Clipboard.GetData("DataType").ToString()).Root.Elements())
                        {
                            string dataTypeName = dataTypeNode.Attribute(PLCopenXMLTag.Name).Value;
                            // A name that clashes with an existing project object is replaced, and
                            // the new name is written into the element before it is read.
                            if (programmingProject.CheckIsObjectNameDuplicated(dataTypeName))
                            {
                                dataTypeName = programmingProject.GetVaildNameWithoutDuplicate(dataTypeName);
                            }
                            dataTypeNode.SetAttributeValue(PLCopenXMLTag.Name, dataTypeName);
                            DataType pastedDut = projectFileReader.DataTypeReader.ReadDataType(dataTypeNode);
                            (new DutNameRewriter()).ReplaceDutNameInCode(pastedDut);
                            programmingProject.DutManager.DataTypeList.Add(pastedDut);
                        }
                    }
                    projectFileReader.PouPasteOperation(programmingProject, node, true, "", true);
                }
            }

            return retNode;
        }

        /// <summary>
        /// Shows the folder properties dialog modally. Confirm and Cancel close it, Apply has an
        /// empty handler, and the view model receives the popup's key presses.
        /// </summary>
        public virtual void OnPopupFolderPropertiesView(ITreeNodeItem parentNode, VirtualFolder folder, ProgrammingLibrary libPrjLibrary)
        {

            var folderPropertiesView = new FolderPropertiesView();
            var popup = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES"),
                CustomContent = folderPropertiesView,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon = false
            };

            FolderPropertiesViewModel viewModel = new FolderPropertiesViewModel(parentNode, folder, programmingProjectFunction.ProgrammingProject, programmingProjectFunction.KeyWordManager, libPrjLibrary);
            folderPropertiesView.DataContext = viewModel;
            viewModel.Confirmed += (s, e) => { popup.Close(); };
            viewModel.Cancel += (s, e) => { popup.Close(); };
            viewModel.Apply += (s, e) => { };
            popup.KeyDown += (s,args) => { viewModel.OnKeyDown(args); };
            popup.ShowDialog();
        }

        /// <summary>
        /// Looks up fbMotherNode's node for the FB's GlobalId with GetFirstOrDefaultNode, removes
        /// it from fbMotherNode's direct children and returns it.
        /// </summary>
        protected virtual ITreeNodeItem RemoveFbTreeNode(ITreeNodeItem fbMotherNode, POU fb)
        {

            ITreeNodeItem target = fbMotherNode.GetFirstOrDefaultNode(fb.GlobalId);
            fbMotherNode.Nodes.Remove(target);
            return target;
        }
        /// <summary>
        /// Mirrors the function list. Unlike the program and FB handlers, removals are matched by
        /// GlobalId through GetFirstOrDefaultNode and taken from funcMotherNode's direct children.
        /// </summary>
        protected virtual void FunctionPouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ITreeNodeItem funcMotherNode = pouNodes[PouType.FUNCTION];
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU item in e.NewItems)
                {
                    AddFunctionTreeNode(FuncMotherNode, item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU item in e.OldItems)
                {
                    ITreeNodeItem node = funcMotherNode.GetFirstOrDefaultNode(item.GlobalId);
                    funcMotherNode.Nodes.Remove(node);
                }
            }
        }
        /// <summary>
        /// Mirrors the interface list. Each added interface gets a new node with a context menu, an
        /// editor hook and a method branch, appended at the end of the Interface node. There is no
        /// name lookup or selection-based placement as for programs. Removals are matched by
        /// GlobalId.
        /// </summary>
        protected virtual void InterfacePouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ITreeNodeItem interfaceMotherNode = pouNodes[PouType.INTERFACE];
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU item in e.NewItems)
                {

                    PouTreeNode node = new PouTreeNode(programmingProjectFunction, deviceInfoObject, item, securityData, libProjectLibrary, CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, IsAssignedPOU);
                    PouNodeMenuViewModel menuViewModel = new PouNodeMenuViewModel(node, deviceInfoObject, programmingProject, projectFileReader, programmingProject.VarSubCmtManager, programmingProjectFunction.PouOptionManager, PouType.INTERFACE);
                    menuViewModel.DeletePou += pou => pouManager.GetInterfacePouList().Remove(pou);
                    menuViewModel.Properties += pouViewManager.OnPopupFbPropertiesView;
                    node.ContextMenuViewModel = menuViewModel;
                    node.OpenEditor += pouViewManager.OnProgrammingEditor;
                    // The method branch is built before the node is attached to the Interface
                    // node.
                    AppendMethodMotherNode(node);
                    interfaceMotherNode.Nodes.Add(node);
                    node.IsExpanded = true;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU item in e.OldItems)
                {
                    ITreeNodeItem node = interfaceMotherNode.GetFirstOrDefaultNode(item.GlobalId);
                    interfaceMotherNode.Nodes.Remove(node);
                }
            }
        }

        /// <summary>
        /// Adds a method branch under a POU node and fills it from the POU's
        /// MethodManager.MethodList. AttachMethodEvent wires the branch's Add Method entry to the
        /// method view manager.
        /// </summary>
        protected virtual void AppendMethodMotherNode(PouTreeNode fbTreeNode)
        {
            POU fb = fbTreeNode.PouData;
            var mgr = programmingProjectFunction.MethodViewManager;
            MethodMotherNode methodMotherNode = new MethodMotherNode(fb, libProjectLibrary, keyWordManager, mgr, deviceInfoObject, projectFileReader, securityData, false);
            MethodMotherNodeMenuViewModel menuViewModel = new MethodMotherNodeMenuViewModel(methodMotherNode, fb, deviceInfoObject, programmingProjectFunction.ProgrammingProjectFileReader);
            methodMotherNode.ContextMenuViewModel = menuViewModel;
            AttachMethodEvent(methodMotherNode, mgr);
            fbTreeNode.Nodes.Add(methodMotherNode);
            methodMotherNode.IsExpanded = true;

            methodMotherNode.AddMethodTreeNodes(methodMotherNode.FbPou.MethodManager.MethodList);
        }

        /// <summary>
        /// Subscribes Add Method to the method view manager's new-method popup. Nothing happens
        /// when the node's menu is not a MethodMotherNodeMenuViewModel. DetachMethodEvent undoes
        /// this subscription.
        /// </summary>
        private void AttachMethodEvent(MethodMotherNode node, MethodViewManager methodViewManager)
        {
            var menu = node.ContextMenuViewModel as MethodMotherNodeMenuViewModel;
            if (menu != null)
            {
                menu.AddMethod += methodViewManager.OnPopupNewMethodView;
            }
        }

        private void DetachMethodEvent(MethodMotherNode node, MethodViewManager methodViewManager)
        {
            var menu = node.ContextMenuViewModel as MethodMotherNodeMenuViewModel;
            if (menu != null)
            {
                menu.AddMethod -= methodViewManager.OnPopupNewMethodView;
            }
        }

        /// <summary>
        /// Only interface POU nodes may be dragged in the Interface branch. The edit lock is not
        /// consulted here.
        /// </summary>
        protected virtual bool ValidDragOnInterfacePouMotherNode(ITreeNodeItem node)
        {
            if ( node is PouTreeNode && (node as PouTreeNode).PouData.PouType == PouType.INTERFACE)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// While editing is locked, nothing can be dragged. Otherwise POU nodes that are not
        /// programs are refused, and any other node, folders included, is allowed.
        /// </summary>
        protected virtual bool ValidDragOnProgramPouMotherNode(ITreeNodeItem node)
        {
            if (CanNotEdit())
            {
                return false;
            }
            if (node is PouTreeNode)
            {
                if ((node as PouTreeNode).PouData.PouType != PouType.PROGRAM)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decides whether a dragged node may be dropped on the Program node. Editing must be
        /// allowed, a POU must be a program, a folder must come from a Program branch, and any
        /// other node is refused. The node must also share the Program node's device. No direct
        /// folder child of the Program node may have its name (case-insensitive), so a folder
        /// already sitting directly under the Program node is refused too.
        /// </summary>
        protected virtual bool ValidDropOnProgramPouMotherNode(ITreeNodeItem node)
        {
            if (CanNotEdit())
            {
                return false;
            }
            if (node is PouTreeNode)
            {
                if ((node as PouTreeNode).PouData.PouType != PouType.PROGRAM)
                {
                    return false;
                }
            }
            else if (node is FolderTreeNode)
            {
                PouType? rootType = this.GetRootType(node);
                if (rootType != PouType.PROGRAM)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            ITreeNodeItem targetNode = pouNodes[PouType.PROGRAM];

            if (targetNode.Nodes != null)
            {
                // The device comparison uses NodePath, so nodes from another device's tree are
                // refused.
                if(!isTheSameDevice(targetNode as TreeNodeItem, node as TreeNodeItem))
                {
                    return false;
                }

                if (targetNode.Nodes.Where(x=>x.EditName.EqualsIgnoreCase(node.EditName) && x is FolderTreeNode).Any())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the first two dot-separated segments of both NodePaths are equal. For
        /// example, "A.B.C" and "A.B.X.Y" match, while "A.B" and "A.C" do not. Null nodes, or a
        /// path with fewer than two segments, give false.
        /// </summary>
        private bool isTheSameDevice(TreeNodeItem nodeA,TreeNodeItem nodeB)
        {
            if(nodeA == null || nodeB ==null)
            {
                return false;
            }

            var array_a = nodeA.NodePath.Split(new char[] { '.' });
            var array_b = nodeB.NodePath.Split(new char[] { '.' });

            if(array_a.Length<2 || array_b.Length<2)
            {
                return false;
            }

            if (array_a[0]== array_b[0]&& array_a[1]==array_b[1])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Imports a POU dragged from a library panel. For ProgrammingSyvoNiaPouItem, the POU XML
        /// is read, and the import is refused with a warning if an FB of that name already exists
        /// and carries the library flag checked below. Otherwise, and always for
        /// ProgrammingUserDefinedLibraryPouItem, the POU goes to
        /// globalVarAndDutImport.AddPouToProjectTree and SetApplyToFollowing(false) is called. Any
        /// other node type does nothing but still returns true.
        /// </summary>
        protected virtual bool DropOnFBNodeFromLib(GeneralMotherNode targetNode, IDIATreeNodeItem libNode)
        {
            POU pouParse = null;
            if (libNode is ProgrammingSyvoNiaPouItem)
            {
                pouParse = programmingProjectFunction.ProgrammingProjectFileReader.PouReader.ReadPouElement((libNode as ProgrammingSyvoNiaPouItem).Pou.GetXmlElement());

                POU tmpProjLibFb;
                // TryGetFbPouByName fills tmpProjLibFb when the project already has an FB with the
                // parsed POU's name.
                bool isfbExisted = programmingProjectFunction.ProgrammingProject.TryGetFbPouByName(pouParse.Name, out tmpProjLibFb);
                if (isfbExisted && tmpProjLibFb.IsDeltaLib)
                {
                    // The warning text concatenates two localized strings around the FB name.
                    string msg = UIFrameworkManager.LanguageManager.GetString("PRG_TITLE_LIBRARY") + ": " + tmpProjLibFb.Name + " " + UIFrameworkManager.LanguageManager.GetString("PRG_PlcLibraryApiExisted");
                    PopupWarningMsgBox(msg);
                    return false;
                }

                globalVarAndDutImport.AddPouToProjectTree(null, pouParse,true);
                globalVarAndDutImport.SetApplyToFollowing(false);
            }
            else if (libNode is ProgrammingUserDefinedLibraryPouItem)
            {
                pouParse = programmingProjectFunction.ProgrammingProjectFileReader.PouReader.ReadPouElement((libNode as ProgrammingUserDefinedLibraryPouItem).Pou.GetXmlElement());

                globalVarAndDutImport.AddPouToProjectTree(null, pouParse,true);
                globalVarAndDutImport.SetApplyToFollowing(false);
            }

            return true;
        }

        /// <summary>
        /// Shows msg in a modal warning box with an OK button. msg is passed through GetString
        /// before display, and the title is the localized warning caption.
        /// </summary>
        public void PopupWarningMsgBox(string msg)
        {
            ILanguageManager LanguageManager = UIFrameworkManager.LanguageManager;
            PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(LanguageManager.GetString(msg),
                LanguageManager.GetString("BOP_Warning"),

                null, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Handles a drop on a mother node; the Function Block and Function drop actions use it
        /// too. If any dragged item carries a library node, the first such item decides the whole
        /// drop through DropOnFBNodeFromLib. Otherwise each item must share the target's device:
        /// folders are moved into the folder zone and POUs to the end. The target is then expanded
        /// and ProjectModified is raised with its name.
        /// </summary>
        protected virtual bool DropOnProgramAction(GeneralMotherNode targetNode, DragInfo dropInfo)
        {
            if (CanNotEdit())
            {
                return false;
            }

            foreach (DragItem dragItem in dropInfo.DragItems)
            {
                // Library items are recognised as TreeNodeItems with a non-null libNode.
                if (dragItem.Node is TreeNodeItem && (dragItem.Node as TreeNodeItem).libNode != null)
                {
                    return this.DropOnFBNodeFromLib(targetNode, (dragItem.Node as TreeNodeItem).libNode);
                }
            }

            FolderTreeNode sourceFolder = null;
            PouTreeNode sourcePou = null;
            foreach (DragItem dragItem in dropInfo.DragItems)
            {
                if (!isTheSameDevice(dragItem.Node as TreeNodeItem, targetNode as TreeNodeItem))
                {
                    return false;
                }

                if (dragItem.Node is FolderTreeNode)
                {
                    sourceFolder = dragItem.Node as FolderTreeNode;
                    // Passing the folder as skipNode lets GetNewFolderNodeIdx allow for the
                    // folder's own slot when it moves within the same parent; see the example
                    // there.
                    sourceFolder.SetParentNode(targetNode, this.GetNewFolderNodeIdx(sourceFolder, targetNode));
                }
                else if (dragItem.Node is PouTreeNode)
                {
                    sourcePou = dragItem.Node as PouTreeNode;
                    // The POU is first placed after the current selection, then moved to the end.
                    // The index is Count when the POU is not among the target's direct children,
                    // and Count - 1 when it is, because it then fills one of the counted slots.
                    sourcePou.SetParentNode(targetNode, this.GetNewPouNodeIdx(targetNode));
                    if (targetNode.Nodes.IndexOf(sourcePou) == -1)
                    {//跨Folder
                        sourcePou.SetParentNode(targetNode, targetNode.Nodes.Count());
                    }
                    else
                    {
                        sourcePou.SetParentNode(targetNode, targetNode.Nodes.Count() - 1);
                    }
                }
            }

            targetNode.IsExpanded = true;
            var projectModifiedEventArgs = new ProjectModifiedEventArgs(false);
            projectModifiedEventArgs.AddIntoCallStack(targetNode.EditName);
            this.ProjectModified?.Invoke(this, projectModifiedEventArgs);

            return true;
        }
        /// <summary>
        /// Same rule as the Program drag check, applied to function blocks.
        /// </summary>
        protected virtual bool ValidDragOnFbPouMotherNode(ITreeNodeItem node)
        {
            if (CanNotEdit())
            {
                return false;
            }
            if (node is PouTreeNode)
            {
                if ((node as PouTreeNode).PouData.PouType != PouType.FUNCTION_BLOCK)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Works like the Program drop check, with one extra case. A TreeNodeItem carrying a
        /// library node is refused if its Series is not compatible with the device's product type
        /// and series. It is accepted at once when it is a library POU item, skipping the device
        /// and folder-name checks. A TreeNodeItem with another or no library node falls through to
        /// those checks.
        /// </summary>
        protected virtual bool ValidDropOnFbPouMotherNode(ITreeNodeItem node)
        {
            if (CanNotEdit())
            {
                return false;
            }
            if (node is PouTreeNode)
            {
                if ((node as PouTreeNode).PouData.PouType != PouType.FUNCTION_BLOCK)
                {
                    return false;
                }
            }
            else if (node is FolderTreeNode)
            {
                PouType? rootType = this.GetRootType(node);
                if (rootType != PouType.FUNCTION_BLOCK)
                {
                    return false;
                }
            }
            else if (node is TreeNodeItem)
            {
                var libNode = (node as TreeNodeItem).libNode;
                if (libNode is ILibraryNodeItem)
                {

                    if (!DeviceOption.libraryCompatiableCheck(deviceInfoObject.ProductType, deviceInfoObject.ProductSeries, (libNode as ILibraryNodeItem).Series))
                    {
                        return false;
                    }
                }

                if (libNode is ProgrammingSyvoNiaPouItem || libNode is ProgrammingUserDefinedLibraryPouItem)
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
            ITreeNodeItem targetNode = pouNodes[PouType.FUNCTION_BLOCK];
            if (!isTheSameDevice(targetNode as TreeNodeItem, node as TreeNodeItem))
            {
                return false;
            }
            if (targetNode.Nodes != null)
            {
                if (targetNode.Nodes.Where(x => x.EditName.EqualsIgnoreCase(node.EditName) && x is FolderTreeNode).Any())
                {
                    return false;
                }
            }


            return true;
        }
        /// <summary>
        /// Same checks as the Program drop check, applied to the Function branch.
        /// </summary>
        protected virtual bool ValidDropOnFunctionPouMotherNode(ITreeNodeItem node)
        {
            if (CanNotEdit())
            {
                return false;
            }
            if (node is PouTreeNode)
            {
                if ((node as PouTreeNode).PouData.PouType != PouType.FUNCTION)
                {
                    return false;
                }
            }
            else if (node is FolderTreeNode)
            {
                PouType? rootType = this.GetRootType(node);
                if (rootType != PouType.FUNCTION)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            ITreeNodeItem targetNode = pouNodes[PouType.FUNCTION];
            if (!isTheSameDevice(targetNode as TreeNodeItem, node as TreeNodeItem))
            {
                return false;
            }
            if (targetNode.Nodes != null)
            {
                if (targetNode.Nodes.Where(x => x.EditName.EqualsIgnoreCase(node.EditName) && x is FolderTreeNode).Any())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Function-block drops share DropOnProgramAction; the edit lock is checked here and again
        /// there.
        /// </summary>
        protected virtual bool DropOnFbAction(GeneralMotherNode targetNode, DragInfo dropInfo)
        {
            if (CanNotEdit())
            {
                return false;
            }
            return this.DropOnProgramAction(targetNode, dropInfo);
        }

        /// <summary>
        /// Function drops use the same handler as programs and function blocks.
        /// </summary>
        protected virtual bool DropOnFuncAction(GeneralMotherNode targetNode, DragInfo dropInfo)
        {
            if (CanNotEdit())
            {
                return false;
            }
            return this.DropOnProgramAction(targetNode, dropInfo);
        }

        /// <summary>
        /// Unlike the Program and FB drag checks, only function POU nodes may be dragged here;
        /// folders are refused.
        /// </summary>
        protected virtual bool ValidDragOnFunctionPouMotherNode(ITreeNodeItem node)
        {
            if (CanNotEdit())
            {
                return false;
            }

            return node is PouTreeNode && (node as PouTreeNode).PouData.PouType == PouType.FUNCTION;
        }

        /// <summary>
        /// Callback for the view managers. Finds the node with the given ID under any mother node
        /// and returns its layer display name, or null when no mother node contains it.
        /// </summary>
        protected virtual object GetPouNodeLayerName(Guid id)
        {
            foreach (var key in this.pouNodes.Keys)
            {
                var treeNodeItem = this.pouNodes[key];
                // Each mother node is asked through GetFirstOrDefaultNode in turn, and the first
                // hit wins.
                var node = treeNodeItem.GetFirstOrDefaultNode(id);
                if (null != node)
                {
                    return node.GetTreeNodeLayerDisplayName();
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the Actions branch before the Transitions branch, so they appear in that order
        /// under the SFC node.
        /// </summary>
        protected virtual void HandleSfcPouTreeNode(PouTreeNode sfcTreeNode)
        {
            this.HandleActionsTreeNode(sfcTreeNode);
            this.HandleTransitionsTreeNode(sfcTreeNode);
        }

        /// <summary>
        /// Subscribes to all four POU lists. The constructor calls it, so an override runs before a
        /// derived class's constructor body and cannot rely on fields that body sets.
        /// </summary>
        protected virtual void RegisterPouChanged()
        {
            pouManager.GetProgramPouList().CollectionChanged += ProgramPouCollectionChanged;
            pouManager.GetFbPouList().CollectionChanged += FbPouCollectionChanged;
            pouManager.GetFunctionPouList().CollectionChanged += FunctionPouCollectionChanged;
            pouManager.GetInterfacePouList().CollectionChanged += InterfacePouCollectionChanged;
        }

        /// <summary>
        /// Builds the Actions branch for an SFC POU and fills it from ActionManager.ActionList. Add
        /// Action opens the new-action popup with this branch's layer-name callback.
        /// </summary>
        private void HandleActionsTreeNode(PouTreeNode sfcTreeNode)
        {
            ActionsMotherNode actionsNode = new ActionsMotherNode(sfcTreeNode.PouData, keyWordManager , sfcElementViewManager, deviceInfoObject, projectFileReader, securityData);
            ActionsMotherNodeMenuViewModel menuViewModel = new ActionsMotherNodeMenuViewModel(actionsNode, sfcTreeNode.PouData, deviceInfoObject, projectFileReader);
            // The lambda captures actionsNode, so the popup reads layer names from this branch.
            menuViewModel.AddAction += (a) => this.sfcElementViewManager.OnPopupNewActionView(a, actionsNode.GetActionNodeLayerName);

            actionsNode.ContextMenuViewModel = menuViewModel;
            sfcTreeNode.Nodes.Add(actionsNode);
            actionsNode.IsExpanded = true;
            actionsNode.AddActionTreeNodes(sfcTreeNode.PouData.ActionManager.ActionList);
        }

        /// <summary>
        /// Builds the Transitions branch the same way, filled from
        /// TransitionManager.TransitionList, with Add Transition opening the new-transition popup.
        /// </summary>
        private void HandleTransitionsTreeNode(PouTreeNode sfcTreeNode)
        {
            TransitionsMotherNode transitionsNode = new TransitionsMotherNode(sfcTreeNode.PouData, keyWordManager, sfcElementViewManager, deviceInfoObject, projectFileReader, securityData);
            TransitionsMotherNodeMenuViewModel menuViewModel = new TransitionsMotherNodeMenuViewModel(transitionsNode, sfcTreeNode.PouData, deviceInfoObject, projectFileReader);
            menuViewModel.AddTransition += (t) => this.sfcElementViewManager.OnPopupNewTransitionView(t, transitionsNode.GetTransitionNodeLayerName);

            transitionsNode.ContextMenuViewModel = menuViewModel;
            sfcTreeNode.Nodes.Add(transitionsNode);
            transitionsNode.IsExpanded = true;
            transitionsNode.AddTransitionTreeNodes(sfcTreeNode.PouData.TransitionManager.TransitionList);
        }

        /// <summary>
        /// Returns the first tree-view item with the given Key whose NodePath contains ".deviceName
        /// (" or "(deviceName)". For a device named Dev1, a path containing ".Dev1 (" or "(Dev1)"
        /// matches. Returns null when nothing matches.
        /// </summary>
        public ITreeNodeItem GetNodeByKeyNameAndDeviceName(string keyName,string deviceName)
        {
            var mTreeView = IoC.Get<ITreeViewManager>();

            foreach (ITreeNodeItem item in mTreeView.TreeNodeItems.Where(acl => (acl as ITreeNodeItem).Key == keyName))
            {
                if((item as TreeNodeItem).NodePath.Contains("."+deviceName+" (")|| (item as TreeNodeItem).NodePath.Contains("(" + deviceName + ")"))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Serialises only the Function Block branch as FolderLayout/FBNode. Folders write
        /// themselves through AppendXml, DUT nodes become VirtualDut entries, and POU nodes become
        /// VirtualPou entries with name and global-ID attributes. Only direct children are listed
        /// here; nesting comes from the folders' own XML. With no FB node the result is an empty
        /// FolderLayout.
        /// </summary>
        public XElement GetFbNodeLayoutXml()
        {
            XElement retDoc = new XElement("FolderLayout");

            if (this.FbMotherNode != null)
            {
                XElement tmpProgramRoot = new XElement("FBNode");
                retDoc.Add(tmpProgramRoot);

                foreach (ITreeNodeItem node in this.FbMotherNode?.Nodes)
                {

                    if (node is FolderTreeNode)
                    {
                        (node as FolderTreeNode)?.AppendXml(tmpProgramRoot);
                    }
                    else if (node is DutTreeNode)
                    {
                        XElement tmpFolder = new XElement("VirtualDut");
                        tmpFolder.Add(new XAttribute(PLCopenXMLTag.Name, node.EditName));
                        tmpFolder.Add(new XAttribute(PLCopenXMLTag.GlobalID, node.ContentId));
                        tmpProgramRoot.Add(tmpFolder);
                    }
                    else if (node is PouTreeNode)
                    {
                        XElement tmpPouRoot = new XElement("VirtualPou");
                        tmpPouRoot.Add(new XAttribute(PLCopenXMLTag.Name, node.EditName));
                        tmpPouRoot.Add(new XAttribute(PLCopenXMLTag.GlobalID, node.ContentId));
                        tmpProgramRoot.Add(tmpPouRoot);
                    }
                }
            }
            return retDoc;
        }
        /// <summary>
        /// 清除非存在Pou的node
        /// </summary>
        public void RemoveNonExistedPou()
        {
            // Applies to the Program and Function Block branches, folders included; see
            // RemoeNoeExistedPouNode for the name match.
            if (this.ProgMotherNode != null)
            {
                this.RemoeNoeExistedPouNode(this.ProgMotherNode, this.programmingProject.PouManager.GetProgramPouList());
            }
            if (this.FbMotherNode != null)
            {
                this.RemoeNoeExistedPouNode(this.FbMotherNode, this.programmingProject.PouManager.GetFbPouList());
            }
        }

        /// <summary>
        /// 修正Fb名稱重複的問題
        /// </summary>
        public void ReNameFbNameIfDuplicateWidthDUT()
        {
            // For each FB node directly under the FB branch (folders and their contents are
            // skipped), a name that a DUT already uses is replaced by calling
            // GetVaildNameWithoutDuplicate until no DUT has the name. The new name is assigned to
            // EditName and reported in the main error list as "old  => new", and the list is then
            // shown.
            if (FbMotherNode != null)
            {
                foreach (ITreeNodeItem item in this.FbMotherNode?.Nodes)
                {
                    if (item is FolderTreeNode)
                        continue;
                    if (item is DutTreeNode)
                        continue;
                    if (!(item is PouTreeNode))
                        continue;
                    
                    PouTreeNode pou = item as PouTreeNode;
                    var originalFbName = pou.EditName;
                    var tmpName = originalFbName;
                    // Names with no DUT conflict skip the loop, and nothing is reported for them.
                    while (programmingProject.IsDutExist(tmpName))
                    {
                        tmpName = programmingProject.GetVaildNameWithoutDuplicate(tmpName);
                    }
                    if (tmpName != originalFbName)
                    {
                        pou.EditName = tmpName;
                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Main, ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("MG_Header") + UIFrameworkManager.LanguageManager.GetString("MG_FB_DUT_NAME_CONFLICT"), originalFbName + "  => " + tmpName, string.Empty, string.Empty);
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                    }
                }
            }
        }

        /// <summary>
        /// 若TreeNode中有POU清單中不存在的POU則移除該TreeNode
        /// </summary>
        /// <param name="parentNode">要檢查的父節點</param>
        /// <param name="pouList">POU清單</param>
        private void RemoeNoeExistedPouNode(ITreeNodeItem parentNode, ObservableCollection<POU> pouList)
        {
            // A POU node stays when some POU in pouList has a Name exactly equal to its EditName.
            // Folders are processed recursively. Each level collects its removals and applies them
            // after its loop, so the collection is not changed while it is being enumerated.
            var removeList = new List<ITreeNodeItem>();
            foreach (ITreeNodeItem node in parentNode?.Nodes)
            {
                if (node is FolderTreeNode)
                {
                    this.RemoeNoeExistedPouNode(node, pouList);
                }
                else if (node is PouTreeNode)
                {
                    PouTreeNode pou = node as PouTreeNode;
                    var result = false;
                    foreach (POU item in pouList)
                    {
                        if (item.Name == pou.EditName)
                        {
                            result = true;
                            break;
                        }
                    }
                    if (!result)
                    {
                        removeList.Add(node);
                    }
                }
            }

            foreach (ITreeNodeItem node in removeList)
            {
                node.ParentNode.Nodes.Remove(node);
            }
        }

        /// <summary>
        /// Writes one branch's layout. With a non-empty motherNodeName, the entries go into a new
        /// child element of that name; with "" they go directly into rootNode. Folders write
        /// themselves, DUTs become VirtualDut, POUs become VirtualPou, and global variable sheets
        /// become VirtualGlobalVar. Other node kinds are skipped. A null branch or root writes
        /// nothing.
        /// </summary>
        protected void AppendXmlByType(XElement rootNode, ITreeNodeItem motherNode, string motherNodeName)
        {
            if (motherNode == null || rootNode == null)
            {
                return;
            }

            XElement currentNode = rootNode;

            if (motherNodeName != "")
            {
                currentNode = new XElement(motherNodeName);
                rootNode.Add(currentNode);
            }

            foreach (ITreeNodeItem node in motherNode?.Nodes)
            {
                if (node is FolderTreeNode)
                {
                    (node as FolderTreeNode)?.AppendXml(currentNode);
                }
                else if (node is DutTreeNode)
                {
                    XElement tmpFolder = new XElement("VirtualDut");
                    tmpFolder.Add(new XAttribute(PLCopenXMLTag.Name, node.EditName));
                    tmpFolder.Add(new XAttribute(PLCopenXMLTag.GlobalID, node.ContentId));
                    currentNode.Add(tmpFolder);
                }
                else if (node is PouTreeNode)
                {
                    XElement tmpPouRoot = new XElement("VirtualPou");
                    tmpPouRoot.Add(new XAttribute(PLCopenXMLTag.Name, node.EditName));
                    tmpPouRoot.Add(new XAttribute(PLCopenXMLTag.GlobalID, node.ContentId));
                    currentNode.Add(tmpPouRoot);
                }
                else if (node is VarWorkSheetTreeNode &&
                    !((VarWorkSheet)(node as VarWorkSheetTreeNode).VarWorkSheetData).IsSystemDefault)
                {
                    XElement tmpPouRoot = new XElement("VirtualGlobalVar");
                    tmpPouRoot.Add(new XAttribute(PLCopenXMLTag.Name, node.EditName));
                    tmpPouRoot.Add(new XAttribute(PLCopenXMLTag.GlobalID, node.ContentId));
                    currentNode.Add(tmpPouRoot);
                }
            }
        }
        /// <summary>
        /// Adds a FolderLayout element to source with ProgramNode, VarNode, DutNode, FBNode and
        /// FuncNode sections, the names that InitialProgrammingTreeFolder and
        /// RePositionPouToFolderByXml read back. If the device's PRG_Programming node is found, its
        /// direct children are written straight under FolderLayout. The Interface branch is not
        /// written.
        /// </summary>
        public virtual void AppendXml(XElement source, string deviceName)
        {
            var mTreeView = IoC.Get<ITreeViewManager>();

            XElement retDoc = new XElement("FolderLayout");

            AppendXmlByType(retDoc, ProgMotherNode, "ProgramNode");
            AppendXmlByType(retDoc, programmingProjectFunction.GlobalVarTreeNodeManager.GlobalVarMotherNode, "VarNode");
            AppendXmlByType(retDoc, programmingProjectFunction.DutTreeNodeManager.DutMotherNode, "DutNode");
            AppendXmlByType(retDoc, FbMotherNode, "FBNode");
            AppendXmlByType(retDoc, FuncMotherNode, "FuncNode");
            var systemNode = this.GetNodeByKeyNameAndDeviceName("PRG_Programming", deviceName);
            if(systemNode!=null)
            {
                AppendXmlByType(retDoc, systemNode, "");
            }
            

            source.Add(retDoc);
        }
        /// <summary>
        /// Detaches UnassignedPOUPropertyChanged from the entries currently in the unassigned list.
        /// It also tears down the top-level folders of the Program and Function Block branches, and
        /// UnRegisterFolderEvent recurses into their subfolders. disposedValue turns later calls
        /// into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                foreach (var unPOU in programmingProjectFunction.ProgrammingProject.TaskManager.UnassignedPOUList)
                {
                    unPOU.PropertyChanged -= UnassignedPOUPropertyChanged;
                }

                if (this.ProgMotherNode != null)
                {
                    foreach (ITreeNodeItem node in this.ProgMotherNode?.Nodes)
                    {
                        if (node is FolderTreeNode)
                        {
                            this.UnRegisterFolderEvent(node as FolderTreeNode);
                        }
                    }
                }

                if (this.FbMotherNode != null)
                {
                    foreach (ITreeNodeItem node in this.FbMotherNode?.Nodes)
                    {
                        if (node is FolderTreeNode)
                        {
                            this.UnRegisterFolderEvent(node as FolderTreeNode);
                        }
                    }
                }

                disposedValue = true;
            }
        }
        /// <summary>
        /// Public entry point; the cleanup runs only once.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
    }
}
