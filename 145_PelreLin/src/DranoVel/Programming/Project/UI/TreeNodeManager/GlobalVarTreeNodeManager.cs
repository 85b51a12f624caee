/*
 * Builds and maintains the "GlobalVar" branch of the programming project tree and keeps it in step
 * with the project's global variable worksheet list. When worksheets are added to or removed from
 * that list, tree nodes are created, re-bound or removed, and new nodes are placed either under
 * the selected folder in this branch or directly under the mother node. The mother node and folder
 * nodes carry context menus for adding worksheets and virtual folders, showing folder properties
 * and deleting folders, and folder changes are reported through ProjectModified. Drag and drop of
 * library global variable items onto the mother node imports copies of their worksheets, and
 * renaming is switched off while the device is online.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Collections.Specialized;
using System.Linq;

using Caliburn.Micro;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.Module.Library;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Address;
using System.Windows.Controls;
using System.ComponentModel;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.BaseProject.Type;
using System.IO;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager {
    /// <summary>
    /// Owns the global variable branch, which is created in the constructor and attached to an
    /// outer tree with AppendProgrammingGlobalVarMotherNodes. Dispose unhooks the folder nodes
    /// created under it.
    /// </summary>
    public class GlobalVarTreeNodeManager : IDisposable
    {
        
        /// <summary>
        /// Root node of the branch. Worksheet nodes and virtual folder nodes hang below it, and
        /// every lookup by name or by GlobalId starts here.
        /// </summary>
        protected ITreeNodeItem globalVarMotherNode;

        /// <summary>
        /// Holds the worksheet collection that this manager follows through CollectionChanged.
        /// </summary>
        protected GlobalVarManager globalVarManager;
        public GlobalVarViewManager viewManager;

        protected DeviceInfoObject deviceInfoObject;
        protected ProgrammingProject programmingProject;
        protected KeyWordManager keyWordManager;

        /// <summary>
        /// Import handler for dropped library worksheets. It is set from outside through the
        /// GlobalVarAndDutImport property, and while it is null a drop imports nothing.
        /// </summary>
        protected IGlobalVarAndDutImport globalVarAndDutImport;

        protected ProgrammingProjectFileReader projectFileReader;
        protected VarSubCmtManager varSubCmtManager;
        protected AddressManager addressManager;
        protected ProgrammingProjectFunction programmingProjectFunction;

        /// <summary>
        /// Raised when a folder is added or deleted, and re-raised for every folder node's own
        /// ProjectModified, with the affected names in the event's call stack.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// The fields are filled first because both the worksheet subscription and
        /// CreateMothoerNode read them. The mother node is built last, so the collection handler
        /// and the layer-name callback only work on the branch after construction has finished.
        /// </summary>
        public GlobalVarTreeNodeManager(ProgrammingProjectFunction programmingProjectFunction, AddressManager addressManager)
        {
            this.programmingProjectFunction = programmingProjectFunction;
            this.programmingProject = programmingProjectFunction.ProgrammingProject;
            this.globalVarManager = this.programmingProject.GlobalVarManager;
            this.viewManager = programmingProjectFunction.GlobalVarViewManager;
            this.deviceInfoObject = programmingProjectFunction.DeviceInfoObject;
            this.keyWordManager = programmingProjectFunction.KeyWordManager;
            this.projectFileReader = programmingProjectFunction.ProgrammingProjectFileReader;
            this.varSubCmtManager = this.programmingProject.VarSubCmtManager;
            this.addressManager = addressManager;

            this.RegisterGlobalVarWorkSheetChanged();

            // Lets the view manager turn a node Guid into its display path through
            // GetVarNodeLayerName.
            this.viewManager.GetNodeLayerName = this.GetVarNodeLayerName;

            // Watches the device's IsOnline property so renaming can be switched off while the
            // device is online.
            this.deviceInfoObject.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(this.DeviceInfoObjectPropertyChanged).Handler;

            this.CreateMothoerNode();
        }

        /// <summary>
        /// Forwards a folder node's ProjectModified unchanged, keeping the original sender, to this
        /// manager's subscribers.
        /// </summary>
        private void ProjectModifiedEventHandler(Object sender, ProjectModifiedEventArgs e)
        {
            ProjectModified?.Invoke(sender, e);
        }

        /// <summary>
        /// Walks a folder subtree depth first, disposing each folder node and detaching the
        /// forwarder that AddVirtualFolder attached. A null folder stops the walk at once.
        /// </summary>
        private void UnRegisterFolderEvent(FolderTreeNode folderNode)
        {         

            folderNode?.Dispose();
            if (folderNode != null)
            {
                // Removing a fresh delegate for the same target method detaches the handler,
                // because delegates compare equal by target and method.
                folderNode.ProjectModified -= new EventHandler<ProjectModifiedEventArgs>(ProjectModifiedEventHandler);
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


        public ITreeNodeItem GlobalVarMotherNode { get => globalVarMotherNode; set => globalVarMotherNode = value; }
        public IGlobalVarAndDutImport GlobalVarAndDutImport { get => globalVarAndDutImport; set => globalVarAndDutImport = value; }

        /// <summary>
        /// Reacts only to IsOnline. Going online disables renaming and going offline enables it
        /// again.
        /// </summary>
        private void DeviceInfoObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOnline")
            {
                if (this.deviceInfoObject.IsOnline == true)
                {
                    SetNodeEnableRename(false);
                }
                else
                {
                    SetNodeEnableRename(true);
                }
            }
        }

        /// <summary>
        /// Visits only the direct children of the mother node, so nodes inside folders are not
        /// changed here. Worksheets flagged IsSystemDefault keep their current rename setting in
        /// both directions.
        /// </summary>
        private void SetNodeEnableRename(Boolean enable)
        {
            foreach (ITreeNodeItem node in globalVarMotherNode.Nodes)
            {
                if(node is VarWorkSheetTreeNode)
                {
                    VarWorkSheetTreeNode varWorkSheetNode = node as VarWorkSheetTreeNode;
                    if (varWorkSheetNode.VarWorkSheetData?.IsSystemDefault == true)
                    {
                        continue;
                    }
                }
                node.IsEnableRename = enable;
            }
                
        }

        /// <summary>
        /// Virtual so derived managers can subscribe to a different source. Called once from the
        /// constructor.
        /// </summary>
        protected virtual void RegisterGlobalVarWorkSheetChanged()
        {
            globalVarManager.GlobalVarWorkSheetList.CollectionChanged +=
                new NotifyCollectionChangedEventHandler(GlobalVarWorkSheetCollectionChanged);
        }

        /// <summary>
        /// Depth-first search for the first worksheet node whose name equals the given string,
        /// using case-sensitive comparison. Folders with no children are skipped, and a match
        /// inside a folder ends the whole search. Example: with Folder A holding "Vars1" and a
        /// top-level "Vars2", searching "Vars1" returns true and outputs the node from inside A.
        /// </summary>
        protected bool SearchVarTreeNode(ObservableCollection<ITreeNodeItem> Nodes, string folderName, out VarWorkSheetTreeNode findItem)
        {
            bool isFind = false;
            VarWorkSheetTreeNode foldreItem = null;

            foreach (ITreeNodeItem sourceNode in Nodes)
            {
                if (sourceNode is FolderTreeNode)
                {
                    if (sourceNode.Nodes.Count > 0)
                    {
                        // The recursive call writes its result straight into foldreItem, which is
                        // returned once a match has broken the loop.
                        if (SearchVarTreeNode(sourceNode.Nodes, folderName, out foldreItem))
                        {
                            isFind = true;
                            break;
                        }
                    }
                }
                else
                {
                    if (sourceNode is VarWorkSheetTreeNode)
                    {
                        VarWorkSheetTreeNode varWorkSheetNode = sourceNode as VarWorkSheetTreeNode;
                        // A node that has no worksheet bound yet is matched by InitialName. A
                        // bound node is matched by EditName, which follows later renames.
                        if (varWorkSheetNode.VarWorkSheetData == null)
                        {
                            if (varWorkSheetNode.InitialName.Equals(folderName))
                            {
                                isFind = true;
                                foldreItem = sourceNode as VarWorkSheetTreeNode;
                                break;
                            }
                        }
                        else
                        {
                            if (varWorkSheetNode.EditName.Equals(folderName))
                            {
                                isFind = true;
                                foldreItem = sourceNode as VarWorkSheetTreeNode;
                                break;
                            }
                        }
                    }
                }
            }

            findItem = foldreItem;

            return isFind;
        }

        /// <summary>
        /// Add either re-binds an existing node that has the same name, such as one created earlier
        /// without data, or creates a new node. In both cases it then sets the icon, menu and
        /// editor hook. Remove finds nodes by worksheet name and detaches them from their parent.
        /// Other collection actions are not handled.
        /// </summary>
        protected virtual void GlobalVarWorkSheetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool isInFolder = false;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (GlobalVarWorkSheet addWorksheet in e.NewItems)
                {
                    VarWorkSheetTreeNode findItem = null;

                    // A name match means the node already sits in the tree, so it is given the
                    // worksheet data in place and not added a second time.
                    if (SearchVarTreeNode(globalVarMotherNode.Nodes, addWorksheet.Name, out findItem))
                    {
                        findItem.VarDataSetting(addWorksheet);
                        // The parent folder is told about the worksheet as well, so the folder's
                        // own data includes it.
                        if (findItem.ParentNode is FolderTreeNode)
                        {
                            (findItem.ParentNode as FolderTreeNode).AddChild(addWorksheet);
                        }

                        isInFolder = true;                        
                    }
                    else
                    {
                        // A new node uses CanNotEdit for editability and the keyword and
                        // duplicate-name checks for rename validation.
                        findItem = new VarWorkSheetTreeNode(
                            programmingProjectFunction, addWorksheet, CanNotEdit,
                            keyWordManager.IsValidObjectName,
                            programmingProject.CheckIsObjectNameDuplicated, false, false);
                    }
                                        
                    // These seven communication and hardware worksheet kinds get the system table
                    // icon. Every other worksheet gets the custom table icon.
                    if (addWorksheet is EipGlobalVarWorkSheet ||
                        addWorksheet is CanOpenGlobalVarWorkSheet ||
                        addWorksheet is EtherCATGlobalVarWorkSheet ||
                        addWorksheet is HwConfigGlobalVarWorkSheet ||
                        addWorksheet is EcamGlobalVarWorksheet ||
                        addWorksheet is CGlobalVarWorkSheet ||
                        addWorksheet is OpcuaGlobalVarWorkSheet)
                    {
                        findItem.Glyph = new BitmapImage(new Uri(@"/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_VarTableSystem.ico", UriKind.RelativeOrAbsolute));

                    }
                    else
                    {
                        findItem.Glyph = new BitmapImage(new Uri(@"/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_VarTableCustom.ico", UriKind.RelativeOrAbsolute));
                    }

                    AddonMenu(findItem);

                    // Double-click or open requests on the node are routed to the view manager's
                    // global variable editor.
                    findItem.OpenEditor += viewManager.OnGlobalVarEditor;

                    // Only new nodes are placed here. The target is the selected tree node if it
                    // is a folder inside this branch, otherwise the mother node. A folder selected
                    // in another branch, such as the POU tree, therefore does not receive the
                    // worksheet.
                    if (!isInFolder)
                    {
                        ITreeNodeItem SelectNode = IoC.Get<ITreeViewManager>().SelectedItem;
                        if (SelectNode != null)
                        {                            
                          
                            if ((SelectNode is FolderTreeNode) && GlobalVarNodeChecker(SelectNode))
                            {
                                
                                SelectNode.Nodes.Add(findItem);
                            }
                            else
                            {
                                globalVarMotherNode.Nodes.Add(findItem);

                            }

                        }
                        else
                        {
                            
                            globalVarMotherNode.Nodes.Add(findItem);

                        }
                    }

                    findItem.IsExpanded = true;
                    
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Nodes are matched by worksheet name, so a node is removed only while its name
                // still matches the name used by SearchVarTreeNode.
                ITreeNodeItem SelectNode = IoC.Get<ITreeViewManager>().SelectedItem;
                foreach (GlobalVarWorkSheet removeWorksheet in e.OldItems)
                {

                    VarWorkSheetTreeNode findItem = null;

                    if (SearchVarTreeNode(globalVarMotherNode.Nodes, removeWorksheet.Name, out findItem))
                    {
                        // The node is removed from whatever parent holds it, either a folder or
                        // the mother node.
                        findItem.ParentNode.Nodes.Remove(findItem);
                    }

                }
            }
        }

        /// <summary>
        /// Climbs the ParentNode chain and returns true once the mother node is reached, or false
        /// when the chain runs out. Example: subfolder, then folder, then mother node gives true. A
        /// folder under the POU root gives false when its root's parent is null.
        /// </summary>
        private bool GlobalVarNodeChecker(ITreeNodeItem SelectNode)
        {
            bool result = false;
            if (SelectNode == globalVarMotherNode)
            {
                return true;
            }

            if (SelectNode == null)
            {
                return false;
            }

            result = GlobalVarNodeChecker(SelectNode.ParentNode);
            return result;


        }
        
        /// <summary>
        /// Virtual so derived managers can attach another menu. The menu's Properties request opens
        /// the view manager's table properties popup.
        /// </summary>
        public virtual void AddonMenu(VarWorkSheetTreeNode node)
        {

            node.ContextMenuViewModel = new GlobalVarTableNodeMenuViewModel(node, this.deviceInfoObject, this.programmingProject, this.projectFileReader, this.varSubCmtManager, this.addressManager);
            (node.ContextMenuViewModel as GlobalVarTableNodeMenuViewModel).Properties += this.viewManager.OnPopupGlobalVarTablePropertiesView;
        }

        /// <summary>
        /// Creates the branch root with its drag and drop callbacks, the fixed key "PRG_GlobalVar"
        /// and a menu for adding worksheets and folders. The constructor calls it, and calling it
        /// again replaces the root, leaving the old one without these handlers.
        /// </summary>
        public virtual void CreateMothoerNode()
        {
            globalVarMotherNode = GeneralMotherNode.Create("GlobalVar", @"/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_GlobalVar.ico",
                null,null,ValidDragOnMotherNode,ValidDropOnGlobalMotherNode,DropOnGlobalMotherNodeAction);
            globalVarMotherNode.Key = "PRG_GlobalVar";

            globalVarMotherNode.ContextMenuViewModel = new GlobalVarMotherNodeMenuViewModel(globalVarMotherNode, this.deviceInfoObject, this.programmingProject, this.projectFileReader);

            GlobalVarMotherNodeMenuViewModel globalVarMotherNodeMenuVM = globalVarMotherNode.ContextMenuViewModel as GlobalVarMotherNodeMenuViewModel;
            globalVarMotherNodeMenuVM.AddGlobalVarWorkSheet += viewManager.OnAddGlobalVarWorkSheet;
            globalVarMotherNodeMenuVM.OnAddFolder += AddFolderEvent;
        }

        /// <summary>
        /// Attaches the mother node to the caller's tree. It has to run after construction so the
        /// node exists.
        /// </summary>
        public virtual void AppendProgrammingGlobalVarMotherNodes(ITreeNodeItem baseNode)
        {
            baseNode.Nodes.Add(this.globalVarMotherNode);
        }
        
        /// <summary>
        /// Handler for the "add folder" menu entries. It returns the new folder node, or null if
        /// the dialog was cancelled.
        /// </summary>
        public virtual FolderTreeNode AddFolderEvent(ITreeNodeItem node)
        {
            return AddVirtualFolderView(node);
        }
        
        

        /// <summary>
        /// Shows a modal naming dialog. Because ShowDialog blocks, newFolder is set by the confirm
        /// callback before the method returns. If the user cancels or closes the window, null is
        /// returned.
        /// </summary>
        private FolderTreeNode AddVirtualFolderView(ITreeNodeItem node)
        {
            FolderTreeNode newFolder = null;
            AddItemView addItemView = new AddItemView();

            PopupWindowView popupWindowsView = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_Add_Folder"),
                Content = addItemView,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                Owner = System.Windows.Application.Current.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ShowIcon = false
            };
            // Return and Escape on the inner view confirm or cancel through the view model's
            // commands.
            addItemView.KeyDown += new System.Windows.Input.KeyEventHandler(KeyDownHandler);

            var addVirtualFolderViewModel = new AddVirtualFolderViewModel(node);

            addItemView.DataContext = addVirtualFolderViewModel;

            // On confirm the folder is created under the node, the key hook is removed,
            // ProjectModified is raised with the new folder's name and the dialog is closed.
            addVirtualFolderViewModel.AddVirtualFolder +=
                (v) =>
                {
                    newFolder = this.AddVirtualFolder(node, v);
                    addItemView.KeyDown -= new System.Windows.Input.KeyEventHandler(KeyDownHandler);
                    ProjectModifiedEventArgs eventArg = new ProjectModifiedEventArgs(false);
                    eventArg.AddIntoCallStack(newFolder.EditName);

                    ProjectModified?.Invoke(this, eventArg);

                    popupWindowsView.Close();
                };
            addVirtualFolderViewModel.Cancel +=
                (s, e) =>
                {
                    addItemView.KeyDown -= new System.Windows.Input.KeyEventHandler(KeyDownHandler);
                    popupWindowsView.Close();
                };

            // Keys reaching the window level go to the view model. For Return and Escape,
            // KeyDownHandler marks the event handled on the inner view, so this handler does not
            // run for those two keys.
            popupWindowsView.KeyDown += (s, args) =>
            {
                addVirtualFolderViewModel.OnKeyDown(args);
            };

            popupWindowsView.ShowDialog();

            return newFolder;
        }
        
        /// <summary>
        /// Runs when a folder is deleted from its menu. It reports the deletion, detaches the
        /// folder node from its parent, and removes from the project the POUs and data types held
        /// in the folder and its subfolders. Nested calls pass false so the subfolders stay inside
        /// the detached subtree, and each nested call also raises ProjectModified with its folder's
        /// name.
        /// </summary>
        private void DeleteFolderEvent(ITreeNodeItem rootNode, VirtualFolder folder, bool IsDeleteParentNode = true)
        {
            #region AddHistory            

            // Deleted items are removed from these project-level lists, not just from the tree.
            PouManager pouCollection = this.programmingProjectFunction.ProgrammingProject.PouManager;
            DutManager dutManager = this.programmingProjectFunction.ProgrammingProject.DutManager;

            ProjectModifiedEventArgs eventArg = new ProjectModifiedEventArgs(false);
            eventArg.AddIntoCallStack(folder.Name);
            ProjectModified?.Invoke(this, eventArg);

            #endregion

            if (IsDeleteParentNode)
            {
                rootNode.ParentNode.Nodes.Remove(rootNode);
            }

            foreach (ITreeNodeItem node in rootNode.Nodes)
            {
                if (node is PouTreeNode)
                {
                    POU pou = ((PouTreeNode)node).PouData;
                    // A POU is removed from the list that matches its type. POU types other than
                    // program, function block and function are left in place.
                    if (pou.PouType == PouType.PROGRAM)
                    {
                        pouCollection.GetProgramPouList().Remove(pou);
                    }
                    else if (pou.PouType == PouType.FUNCTION_BLOCK)
                    {
                        pouCollection.GetFbPouList().Remove(pou);
                    }
                    else if (pou.PouType == PouType.FUNCTION)
                    {
                        pouCollection.GetFunctionPouList().Remove(pou);
                    }
                }
                else if (node is DutTreeNode)
                {
                    DataType dataType = ((DutTreeNode)node).DutData;
                    dutManager.DataTypeList.Remove(dataType);

                }
                else if(node is FolderTreeNode)
                {
                    DeleteFolderEvent(node, ((FolderTreeNode)node).Folder, false);
                }
            }
        }

        /// <summary>
        /// Return runs ConfirmCommand and Escape runs CancelCommand on the
        /// AddVirtualFolderViewModel in the sender's DataContext, each only if the command can
        /// execute. Both keys are marked handled even when the command is not run.
        /// </summary>
        private void KeyDownHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                if (sender is AddItemView)
                {
                    if (((sender as AddItemView).DataContext as AddVirtualFolderViewModel).ConfirmCommand.CanExecute(null))
                    {
                        (((sender as AddItemView).DataContext as AddVirtualFolderViewModel)).ConfirmCommand.Execute(null);
                    }
                }
                e.Handled = true;
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                if (sender is AddItemView)
                {
                    if (((sender as AddItemView).DataContext as AddVirtualFolderViewModel).CancelCommand.CanExecute(null))
                    {
                        (((sender as AddItemView).DataContext as AddVirtualFolderViewModel)).CancelCommand.Execute(null);
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Finds where a new folder goes. The result is 0 if the parent is empty or its first child
        /// is not a folder. Otherwise it is the index of the first POU node, or the child count if
        /// there is none, less one when skipNode is already a child. Example: [Folder, Folder, Pou]
        /// with skipNode null gives 2.
        /// </summary>
        private int GetNewFolderNodeIdx(ITreeNodeItem skipNode, ITreeNodeItem parentNode)
        {
            int NodeIndex = 0;
            // IndexOf(null) returns -1, so AddVirtualFolder, which passes null, never takes the
            // adjustment below.
            int skipNodeIndex = parentNode.Nodes.IndexOf(skipNode);

            if (parentNode.Nodes.Count == 0)
            {
                return 0;
            }           
            if (parentNode.Nodes[0] is FolderTreeNode)
            {
                var pouNodes = parentNode.Nodes.Where(node => node is PouTreeNode);
                ITreeNodeItem node = pouNodes.Count() > 0 ? pouNodes.First() : null;
                if (node == null)
                {
                    NodeIndex = parentNode.Nodes.Count;
                }
                else
                {
                    NodeIndex = parentNode.Nodes.IndexOf(node);
                }

            }
            else
            {
                return 0;
            }

            if (skipNodeIndex >= 0)
            {
                // When the skipped node is itself among the children, the target index moves back
                // one to make up for its slot, clamped at 0.
                return Math.Max(0, (NodeIndex - 1));
            }
            

            return NodeIndex;
        }

        /// <summary>
        /// Builds the folder data with a new Guid, wraps it in a node that forwards
        /// ProjectModified, inserts it under the node and gives it a full folder menu. The node is
        /// inserted before the menu is attached.
        /// </summary>
        private FolderTreeNode AddVirtualFolder(ITreeNodeItem node, string folderName)
        {
            VirtualFolder addFolder = new VirtualFolder();
            addFolder.Name = folderName;
            addFolder.globalId = Guid.NewGuid();

            FolderTreeNode addFolderNode = new FolderTreeNode(programmingProjectFunction, deviceInfoObject, addFolder,
                                                                this.CanNotEdit,this.programmingProjectFunction.KeyWordManager.IsValidObjectName,
                                                                this.programmingProjectFunction.ProgrammingProject.CheckIsObjectNameDuplicated, false);
            addFolderNode.ProjectModified += new EventHandler<ProjectModifiedEventArgs>(ProjectModifiedEventHandler);

            // SetParentNode both links the parent and inserts the node at the computed position
            // among the parent's children.
            addFolderNode.SetParentNode(node, GetNewFolderNodeIdx(null, node));
            FolderMotherNodeMenuViewModel folderMotherNodeMenuViewModel = new FolderMotherNodeMenuViewModel(addFolderNode,
                    programmingProjectFunction.DeviceInfoObject,
                    programmingProjectFunction.ProgrammingProject,
                    programmingProjectFunction.ProgrammingProjectFileReader,
                    programmingProjectFunction.PouTreeNodeManager,
                    programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager,
                    programmingProjectFunction.PouOptionManager, PouType.Unknown);
            folderMotherNodeMenuViewModel.OnAddFolder += AddFolderEvent;
            folderMotherNodeMenuViewModel.AddPou += programmingProjectFunction.PouViewManager.OnPopupNewProgView;
            folderMotherNodeMenuViewModel.AddFb += programmingProjectFunction.PouViewManager.OnPopupNewFbView;
            folderMotherNodeMenuViewModel.Properties += OnPopupFolderPropertiesView;

            // Adding functions is offered only when at least one language supports functions.
            if (programmingProjectFunction.PouOptionManager.FunctionLanguageSupportList.Count() > 0)
            {
                folderMotherNodeMenuViewModel.AddFunc += programmingProjectFunction.PouViewManager.OnPopupNewFuncView;
            }
            // Folder deletion from this menu runs DeleteFolderEvent with the default of also
            // detaching the folder node.
            folderMotherNodeMenuViewModel.OnDeletePou += DeleteFolderEvent;
            addFolderNode.ContextMenuViewModel = folderMotherNodeMenuViewModel;
            addFolderNode.IsExpanded = true;
            return addFolderNode;
        }

        /// <summary>
        /// Editing is blocked when there is no device info object or the device reports CanNotEdit.
        /// Node constructors and the drop checks use this.
        /// </summary>
        protected bool CanNotEdit()
        {
            return this.deviceInfoObject == null || this.deviceInfoObject.CanNotEdit == true;
        }

        /// <summary>
        /// Modal properties dialog for a virtual folder. Confirm and Cancel only close the window,
        /// and Apply does nothing here, so any changes are made by the view model.
        /// </summary>
        public virtual void OnPopupFolderPropertiesView(ITreeNodeItem parentNode, VirtualFolder folder, ProgrammingLibrary libPrjLibrary)
        {
            FolderPropertiesView view = new FolderPropertiesView();

            var folderPropertiesView = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES"),
                CustomContent = view,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                Owner = System.Windows.Application.Current.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ShowIcon = false
            };

            FolderPropertiesViewModel viewModel = new FolderPropertiesViewModel(parentNode, folder,
                this.programmingProjectFunction.ProgrammingProject,
                this.programmingProjectFunction.KeyWordManager, libPrjLibrary);

            view.DataContext = viewModel;

            viewModel.Confirmed +=
                (s, e) =>
                {
                    folderPropertiesView.Close();
                };
            viewModel.Cancel +=
                (s, e) =>
                {
                    folderPropertiesView.Close();
                };
            viewModel.Apply +=
                (s, e) => {

                };

            // Window-level keys go to the view model, which decides what each key does.
            folderPropertiesView.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };

            folderPropertiesView.ShowDialog();
        }

        /// <summary>
        /// Only worksheet nodes may be dragged within the mother node. Folders and other nodes are
        /// refused.
        /// </summary>
        protected virtual bool ValidDragOnMotherNode(ITreeNodeItem node)
        {
            if(node is VarWorkSheetTreeNode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A drop is accepted only when editing is allowed and the source is a library node of one
        /// of the two library global variable item types. If it is a library node item, its series
        /// must also pass the device compatibility check.
        /// </summary>
        protected virtual bool ValidDropOnGlobalMotherNode(ITreeNodeItem node)
        {
            if (this.CanNotEdit() == true)
                return false;

            if (node is TreeNodeItem)
            {
                IDIATreeNodeItem srcNode = (node as TreeNodeItem).libNode;
                if (srcNode != null) 
                {
                    if (srcNode is ILibraryNodeItem && (DeviceOption.libraryCompatiableCheck(deviceInfoObject.ProductType, deviceInfoObject.ProductSeries, (srcNode as ILibraryNodeItem).Series) == false))
                    {
                        return false;
                    }
                    
                    if (srcNode is ProgrammingSyvoNiaGlobalVarItem || srcNode is ProgrammingUserDefinedLibraryGlobalVarItem)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks at the dragged items in order, skipping any that carry no library node. The first
        /// item that has one decides the result. A matching worksheet is deep-copied so the
        /// project's worksheet does not share the library object, then the apply-to-following flags
        /// are reset. For user-defined items, true is returned even when no import handler is set.
        /// </summary>
        protected virtual bool DropOnGlobalMotherNodeAction(GeneralMotherNode targetNode, DragInfo dropInfo)
        {
            if (this.CanNotEdit() == true)
                return false;

            foreach (DragItem itemInfo in dropInfo.DragItems)
            {
                if(itemInfo.Node is TreeNodeItem && (itemInfo.Node as TreeNodeItem).libNode!=null)
                {
                    IDIATreeNodeItem srcNode = (itemInfo.Node as TreeNodeItem).libNode;
                    if (srcNode is ProgrammingSyvoNiaGlobalVarItem)
                    {
                        ProgrammingSyvoNiaGlobalVarItem varItem = (ProgrammingSyvoNiaGlobalVarItem)srcNode;
                        if (this.GlobalVarAndDutImport != null)
                        {
                            this.GlobalVarAndDutImport.AddVarWorkSheetToProjectTree(varItem.VarWorkSheet.DeepCopy());
                            this.GlobalVarAndDutImport.SetApplyToFollowing(false);
                            this.GlobalVarAndDutImport.SetApplyToFollowingVariableName(false);
                            return true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else if (srcNode is ProgrammingUserDefinedLibraryGlobalVarItem)
                    {
                        ProgrammingUserDefinedLibraryGlobalVarItem varItem = (ProgrammingUserDefinedLibraryGlobalVarItem)srcNode;
                        if (this.GlobalVarAndDutImport != null)
                        {

                            this.GlobalVarAndDutImport.AddVarWorkSheetToProjectTree(varItem.VarWorkSheet.DeepCopy());
                            this.GlobalVarAndDutImport.SetApplyToFollowing(false);
                            this.GlobalVarAndDutImport.SetApplyToFollowingVariableName(false);
                            return true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    return false;
                }
               
            }
            return false;
        }

        #region Common Function For Interface
        /// <summary>
        /// Callback set on the view manager in the constructor. It searches the whole branch for
        /// the Guid and returns the node's layered display name, or null when no node has it.
        /// </summary>
        public virtual object GetVarNodeLayerName(Guid id)
        {
            ITreeNodeItem result = globalVarMotherNode.GetFirstOrDefaultNode(id);

            if (result != null)
            {
                return result.GetTreeNodeLayerDisplayName();
            }
            return null;
        }

        #endregion


        #region Compare and Restore Function Interface
        /// <summary>
        /// Looks up the first worksheet with that exact name. An unknown name changes nothing.
        /// </summary>
        public virtual void SetAvailability(string worksheetName, bool isAvailable)
        {
            var worksheet = globalVarManager.GlobalVarWorkSheetList.Where(s => s.Name == worksheetName).FirstOrDefault();
            if(worksheet != null)
            {
                if (isAvailable)
                {
                    EnableNode(worksheet);
                }
                else
                {
                    DisableNode(worksheet);
                }
            }
        }

        protected virtual void EnableNode(GlobalVarWorkSheet worksheet)
        {
            // Enabling and disabling both look the node up by GlobalId anywhere in the branch,
            // so a worksheet inside a folder is found either way.
            var node = globalVarMotherNode.GetFirstOrDefaultNode(worksheet.GlobalId);
            if (node != null)
            {
                node.IsEnabled = true;
                node.DoubleClick = () => viewManager.OnGlobalVarEditor(worksheet);
            }
        }

        /// <summary>
        /// Greys out the node and removes its double-click action, then closes any open editor for
        /// the worksheet even when no tree node was found.
        /// </summary>
        protected virtual void DisableNode(GlobalVarWorkSheet worksheet)
        {
            var treeNodeItem = globalVarMotherNode.GetFirstOrDefaultNode(worksheet.GlobalId);
            if (treeNodeItem != null)
            {
                treeNodeItem.IsEnabled = false;
                treeNodeItem.DoubleClick = null;
            }

            viewManager.CloseGlobalVarView(worksheet.GlobalId);
        }

        #endregion

        #region IDisposable Support
        /// <summary>
        /// Guards against unhooking the folders twice.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Only folders that are direct children of the mother node start the walk.
        /// UnRegisterFolderEvent recurses into nested folders. The disposing flag does not change
        /// what is done.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (this.globalVarMotherNode != null)
                {
                    foreach (ITreeNodeItem item in this.globalVarMotherNode?.Nodes)
                    {
                        if (item is FolderTreeNode)
                        {
                            UnRegisterFolderEvent(item as FolderTreeNode);
                        }
                    }
                }
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point. It always passes true to the virtual overload.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
    }
}
