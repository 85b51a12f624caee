/*
 * Wraps a VirtualFolder as a node in the programming project tree and keeps the two in step. The
 * constructor takes the folder plus edit-lock, name-validity and duplicate delegates, and
 * subscribes to the folder's PropertyChanged and ProjectModified events. Renames go through
 * EditName, which checks the identifier rule, the length limit and sibling folder names before
 * writing to the folder. Drag and drop runs CanDrag/CanDrop, which call IsValidDrop, and then
 * Drop; Drop either imports a library POU or moves nodes before, after or inside this folder, then
 * raises ProjectModified. AppendXml writes the folder and its children to XML, recursing into
 * nested folders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.BaseProject.Type;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    /// <summary>
    /// Folder tree node display the folder data. Folder tree node can contain folder tree nodes and pou tree nodes.
    /// </summary>
    public class FolderTreeNode : ProgramBaseTreeNode, IXMLObject
    {
        /// <summary>
        /// Virtual Folder
        /// </summary>
        private VirtualFolder folder;

        /// <summary>
        /// To check folder can not edit or not.
        /// </summary>
        private Func<bool> CanNotEdit;

        /// <summary>
        /// Func to check is folder name duplicated or not
        /// </summary>
        private Func<string, bool> checkIsNameDuplicated;

        /// <summary>
        /// Func to check is folder name is valide or not
        /// </summary>
        private Func<string, bool> isValideObjectName;

        /// <summary>
        /// Dispossed flag
        /// </summary>
        private bool disposed;
        
        /// <summary>
        /// Folder tree node folder icon
        /// </summary>
        private readonly BitmapImage folderIcon;

        /// <summary>
        /// To record is normal folder or project protection folder
        /// </summary>
        private bool isFolderAny;
        /// <summary>
        /// Device whose ProductType and ProductSeries IsValidDrop uses to check that a dragged
        /// library item suits this device.
        /// </summary>
        protected DeviceInfoObject deviceInfoObject;
        /// <summary>
        /// To manager Programming Project Functions.
        /// </summary>
        protected ProgrammingProjectFunction programmingProjectFunction;
        /// <summary>
        /// To import lib's Variable or DUT element to project.
        /// </summary>
        protected IGlobalVarAndDutImport globalVarAndDutImport;
        /// <summary>
        /// Initializes a new instance of the <see cref="FolderTreeNode" /> class.
        /// </summary>
        /// <param name="folder">Folder</param>
        /// <param name="CanNotEdit">Determine if the folder could be editted</param>
        /// <param name="isValideObjectName">Determine if the folder name is valid</param>
        /// <param name="checkIsNameDuplicated">Determine if the folder name is duplicated</param>
        public FolderTreeNode(ProgrammingProjectFunction programmingProjectFunction, DeviceInfoObject deviceInfoObject, VirtualFolder folder, Func<bool> CanNotEdit, Func<string, bool> isValideObjectName, Func<string, bool> checkIsNameDuplicated, bool isFolderAny = false)
        {
            // The icon is loaded from a pack URI inside an assembly resource and shown as the
            // node's Glyph.
            folderIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Folder.ico"));
            this.programmingProjectFunction = programmingProjectFunction;
            // The import object comes from the project's PouTreeNodeManager, so
            // programmingProjectFunction must be non-null here; DropAfter and DropOnFBNodeFromLib
            // use this object for library imports.
            GlobalVarAndDutImport = programmingProjectFunction.PouTreeNodeManager.GlobalVarAndDutImport;
            this.deviceInfoObject = deviceInfoObject;
            this.folder = folder;
            this.CanNotEdit = CanNotEdit;
            this.isValideObjectName = isValideObjectName;
            this.checkIsNameDuplicated = checkIsNameDuplicated;

            // Lets a Name change made directly on the VirtualFolder refresh this node's
            // DisplayName through DataPropertyChanged.
            folder.PropertyChanged += this.DataPropertyChanged;

            // The node's ContentId is the folder's global id, so parent folders write this id when
            // they serialize.
            ContentId = folder.globalId;
            Glyph = folderIcon;
            // Every folder node starts out renameable, copyable, cuttable, deletable and enabled.
            IsEnableRename = true;
            EnableCopy = true;
            EnableCut = true;
            EnableDelete = true;
            IsEnabled = true;
            // Chooses which of the two rule sets in IsValidDrop applies to drops on this node.
            this.isFolderAny = isFolderAny;
            // Forwarded through ProjectModifiedEventHandler; Dispose removes this subscription.
            folder.ProjectModified += ProjectModifiedEventHandler;
        }

        /// <summary>
        /// Raised when the wrapped folder reports a change and again at the end of every Drop,
        /// where this node is the sender.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            // The original sender is passed on unchanged, so listeners see the VirtualFolder, not
            // this node, as the sender of forwarded events.
            ProjectModified?.Invoke(sender, e);
        }

        /// <summary>
        /// The setter replaces the import object that DropAfter and DropOnFBNodeFromLib use;
        /// DropAfter reads it through this property and also through the field directly, so both
        /// paths reach the same instance.
        /// </summary>
        public IGlobalVarAndDutImport GlobalVarAndDutImport
        {
            get => globalVarAndDutImport;
            set => globalVarAndDutImport = value;
        }

        /// <summary>
        /// Common Release
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes any later Dispose call do nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Detaches the forwarding handler so the folder no longer raises this node's
                    // ProjectModified.
                    folder.ProjectModified -= ProjectModifiedEventHandler;
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Releases all resources used by this class.
        /// </summary>
        public void Dispose()
        {
            // Passes true so the managed cleanup step, detaching the handler, runs.
            this.Dispose(true);
        }
        
        #region property

        /// <summary>
        /// Check folder name duplicate
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>check result</returns>
        private bool checkIsFolderNameDuplicated(string value)
        {
            // Compares against every child of ParentNode, this node included, so ParentNode must
            // be set; only folder siblings count, so a folder may share its name with a POU.
            var temp = ParentNode.Nodes.
                Where(x => x.EditName.EqualsIgnoreCase(value) == true && x is FolderTreeNode).ToList();

            if (temp.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check folder name duplicate
        /// </summary>
        /// <param name="parentNode">parent Node</param>
        /// <param name="folderName">folder name</param>
        /// <returns>check result</returns>
        public static bool CheckIsFolderNameDuplicated(ProgramBaseTreeNode parentNode, string folderName)
        {
            // With no parent there are no siblings, so any name counts as free.
            if (parentNode == null)
            {
                return false;
            }

            foreach (var node in parentNode.Nodes)
            {
                // The comparison ignores case, so "Main" and "main" collide.
                if (node is FolderTreeNode && node.EditName.EqualsIgnoreCase(folderName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get no duplicate folder name
        /// </summary>
        /// <param name="parentNode">parent Node</param>
        /// <param name="objectName">folder name</param>
        /// <returns>new folder name</returns>
        public static string GetValidFolderNameWithoutDuplicated(ProgramBaseTreeNode parentNode, string objectName)
        {
            // The numeric suffix starts at 1 and is always appended, even when objectName itself
            // is free; with siblings "Folder_1" and "Folder_2" the loop stops at 3 and returns
            // "Folder_3".
            int index = 1;
            while (CheckIsFolderNameDuplicated(parentNode, objectName + "_" + index))
            {
                index++;
            }

            string result = objectName + "_" + index;
            // When the suffixed name breaks the length limit, the last character of the base is
            // dropped and the whole search restarts from suffix 1, repeating until the result
            // fits.
            if (!result.IsLengthUnderLimit())
            {
                objectName = objectName.Remove(objectName.Length - 1);
                result = GetValidFolderNameWithoutDuplicated(parentNode, objectName);
            }

            return result;
        }

        /// <summary>
        /// get/set edit node name
        /// </summary>
        public override string EditName
        {
            get
            {
                // The displayed and edited name is always the folder's own Name, never a copy held
                // by the node.
                return this.folder.Name;
            }

            set
            {
                // A change of case only, such as "main" to "Main", is written without the
                // identifier, length or duplicate checks, because the name is otherwise the same;
                // an identical value returns without raising anything.
                if (folder.Name.EqualsIgnoreCase(value))
                {
                    if (folder.Name != value)
                    {
                        folder.Name = value;
                        this.RaisePropertyChanged("DisplayName");
                    }

                    return;
                }

                // Checks run in order: identifier rule, then length limit, then sibling
                // duplicates. Each failure shows a localized warning and returns, so the old name
                // stays and the setter never throws.
                if (value.IsValidMultiLangIdentifier() == false)
                {
                    string warnMsg1 = "CMS_IEC_Name_Rule";
                    string warnMsg2 = "BOP_Warning";
                 // Both the message and the title are resource keys resolved through the
                 // LanguageManager before display.
                 MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(warnMsg1), UIFrameworkManager.LanguageManager.GetString(warnMsg2));
                    return;
                }

                if (!value.IsLengthUnderLimit())
                {
                    string warnMsg1 = "CMS_Error_Object_Name_Invalid";
                    string warnMsg2 = "BOP_Warning";
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(warnMsg1), UIFrameworkManager.LanguageManager.GetString(warnMsg2));
                    return;
                }

                // The duplicate check scans the siblings under ParentNode with the instance
                // helper; the checkIsNameDuplicated delegate passed to the constructor is not used
                // here.
                if (this.checkIsFolderNameDuplicated(value))
                {
                    string warnMsg1 = "CMS_Error_Object_Name_Duplicated";
                    string warnMsg2 = "BOP_Warning";
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(warnMsg1), UIFrameworkManager.LanguageManager.GetString(warnMsg2));
                    return;
                }

                // Writing folder.Name here may also reach DataPropertyChanged if the folder raises
                // PropertyChanged for Name, in which case DisplayName is raised a second time.
                if (this.folder.Name != value)
                {
                    this.folder.Name = value;
                    this.RaisePropertyChanged("DisplayName");
                }

            }
        }

        /// <summary>
        /// Gets Data of virutual folder
        /// </summary>
        public VirtualFolder Folder
        {
            get
            {
                // Returns the wrapped VirtualFolder instance, so Name changes made through it
                // still reach this node through the PropertyChanged subscription.
                return this.folder;
            }
        }
        

        #endregion

        #region method
        
        /// <summary>
        /// Adds only to the folder's PouNode data list; this node's Nodes collection is not
        /// changed.
        /// </summary>
        public void AddChild(IXMLObject pou)
        {
            this.folder.PouNode.Add(pou);
        }
        /// <summary>
        /// Get all POU in Folder
        /// </summary>
        /// <returns>POU name list</returns>
        public List<string> GetAllPou()
        {
            // Depth-first walk: nested folders are flattened into the result and every other child
            // adds its ContentId as a string, so DUT and worksheet children are listed too. A
            // folder holding POU A and a subfolder holding B returns [A's id, B's id].
            List<string> pouNameList = new List<string>();
            foreach (ITreeNodeItem node in this.Nodes)
            {
                if (node is FolderTreeNode)
                {
                    pouNameList.AddRange((node as FolderTreeNode).GetAllPou());
                }
                else
                {
                    pouNameList.Add(node.ContentId.ToString());
                }
            }

            return pouNameList;
        }

        /// <summary>
        /// Handles Data Property Changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">PropertyChangedEventArgs </param>
        private void DataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Name change triggers an update; the Comment and Active branches are empty.
            if (e.PropertyName == nameof(folder.Comment))
            {
            }
            else if (e.PropertyName == nameof(folder.Name))
            {
                // Tells bound views to re-read DisplayName after the folder's name changes.
                this.RaisePropertyChanged("DisplayName");
            }
            else if (e.PropertyName == nameof(folder.Active))
            {
            }
        }
        /// <summary>
        /// Dragging this folder is refused whenever the edit-lock delegate reports true; nothing
        /// else is checked.
        /// </summary>
        public override bool CanDrag(DragInfo dragOverInfo)
        {
            if (this.CanNotEdit())
            {
                return false;

            }
            return true;
        }
        /// <summary>
        /// Only the first dragged item is checked, so the other items in a multi-selection are not
        /// validated separately.
        /// </summary>
        public override bool CanDrop(DragInfo dragOverInfo)
        {
            return IsValidDrop(this, dragOverInfo.DragItems.First().Node, dragOverInfo.DropPosition);
        }


        /// <summary>
        /// When root has a folder child, copies the PouTreeNode children into a separate list first
        /// so the re-parenting does not disturb the scan, then passes each one to SetParentNode
        /// with root and the last index of root's Nodes.
        /// </summary>
        private void movePouNodeAfterFolder(ITreeNodeItem root)
        {
            IEnumerable<ITreeNodeItem> folderNode = root.Nodes.Where((node) => node is FolderTreeNode);
            // Nothing is reordered when root has no folder children.
            if(folderNode.Count() > 0)
            {
                int folderNodeIndex = root.Nodes.IndexOf(folderNode.First());

                ObservableCollection<TreeNodeItem> POUTeeNodes = new ObservableCollection<TreeNodeItem>();

                for(int i = 0; i < root.Nodes.Count; i++)
                {
                    if(root.Nodes[i] is PouTreeNode)
                    {
                        POUTeeNodes.Add(root.Nodes[i] as TreeNodeItem);
                    }
                }

                for(int j = 0; j < POUTeeNodes.Count; j++)
                {
                    POUTeeNodes[j].SetParentNode(root,root.Nodes.Count() - 1);
                }
            }
        }

        /// <summary>
        /// Moves each dragged node under this folder and adds its data to the folder's PouNode
        /// list: PouData for a POU, DutData for a DUT, and the node itself for a folder. Other node
        /// types get the new parent but no data entry.
        /// </summary>
        private void DropInside(DragInfo dropInfo)
        {
            ITreeNodeItem programProjectNode = null;
            foreach (DragItem dragItem in dropInfo.DragItems)
            {
                // The parent is assigned for every dragged item before any type-specific data is
                // added.
                dragItem.Node.ParentNode = this;
                if (dragItem.Node is PouTreeNode)
                {
                    this.folder.PouNode.Add((dragItem.Node as PouTreeNode).PouData);
                }
                else if (dragItem.Node is DutTreeNode)
                {
                    this.folder.PouNode.Add((dragItem.Node as DutTreeNode).DutData);
                }
                else if (dragItem.Node is FolderTreeNode)
                {
                    this.folder.PouNode.Add(dragItem.Node as FolderTreeNode);
                }

                programProjectNode = dragItem.Node;
            }
            // Runs on this folder, because the dropped items are now its children.
            movePouNodeAfterFolder(this);
            this.IsExpanded = true;
            // The last item handled in the loop becomes the tree view's selection.
            if (programProjectNode != null) IoC.Get<ITreeViewManager>().SelectedItem = programProjectNode;
        }
        /// <summary>
        /// Places dragged nodes among this folder's siblings, so this.ParentNode must be non-null
        /// for a before-drop.
        /// </summary>
        private void DropBefore(DragInfo dropInfo)
        {
            ITreeNodeItem programProjectNode = null;

            foreach (DragItem dragItem in dropInfo.DragItems)
            {
                if (dragItem.Node is PouTreeNode)
                {
                    // A POU not yet under the parent gets index Count; one already among the
                    // siblings gets Count - 1. Neither index depends on this folder's position.
                    if (this.ParentNode.Nodes.IndexOf(dragItem.Node) == -1)
                    {
                        (dragItem.Node as PouTreeNode).SetParentNode(this.ParentNode, this.ParentNode.Nodes.Count());
                    }
                    else
                    {
                        (dragItem.Node as PouTreeNode).SetParentNode(this.ParentNode, this.ParentNode.Nodes.Count()-1);
                    }
                }
                else if (dragItem.Node is DutTreeNode)
                {
                    // A data type dropped before or after a folder moves to this folder's parent.
                    // Its data is added to the parent's data only when that parent is a folder.
                    if (this.ParentNode.Nodes.IndexOf(dragItem.Node) == -1)
                    {
                        // A DUT already among the siblings is left where it is.
                        if (this.ParentNode is FolderTreeNode)
                        {
                            (this.ParentNode as FolderTreeNode).folder.PouNode.Add((dragItem.Node as DutTreeNode).DutData);
                        }
                        dragItem.Node.ParentNode = this.ParentNode;
                    }
                }
                else if (dragItem.Node is FolderTreeNode)
                {
                    // Target slot is this folder's own position among its siblings.
                    int index = this.ParentNode.Nodes.IndexOf(this);

                    int dragNodeIndex = this.ParentNode.Nodes.IndexOf(dragItem.Node);
                    // A folder dragged in from another parent is added to the parent's data list
                    // only when that parent is itself a folder; at the top level only the tree
                    // node is moved.
                    if (dragNodeIndex == -1)
                    {
                        if (this.ParentNode is FolderTreeNode)
                        {
                            (this.ParentNode as FolderTreeNode).folder.PouNode.Add(dragItem.Node as FolderTreeNode);
                        }
                    }
                    else if (dragNodeIndex < index)
                    {
                        // When the dragged folder sits earlier among the same siblings, the index
                        // drops by one to allow for the slot it vacates. With the dragged folder
                        // at 1 and this at 3, the index becomes 2.
                        index--;
                    }

                    (dragItem.Node as FolderTreeNode).SetParentNode(ParentNode, index);
                }

                programProjectNode = dragItem.Node;
            }
            // The reordering pass runs on this folder's own children, not on the parent where the
            // items were placed.
            movePouNodeAfterFolder(this);
            if (programProjectNode != null) IoC.Get<ITreeViewManager>().SelectedItem = programProjectNode;
        }

        /// <summary>
        /// Same placement logic as DropBefore but targets the slot after this folder; it also
        /// handles library global-variable items.
        /// </summary>
        private void DropAfter(DragInfo dropInfo)
        {
            ITreeNodeItem programProjectNode = null;

            foreach (DragItem dragItem in dropInfo.DragItems)
            {
                if (dragItem.Node is PouTreeNode)
                {
                    // Uses the same Count or Count - 1 index rule as DropBefore.
                    if (this.ParentNode.Nodes.IndexOf(dragItem.Node) == -1)
                    {
                        (dragItem.Node as PouTreeNode).SetParentNode(this.ParentNode, this.ParentNode.Nodes.Count());
                    }
                    else
                    {
                        (dragItem.Node as PouTreeNode).SetParentNode(this.ParentNode, this.ParentNode.Nodes.Count()-1);
                    }
                }
                else if (dragItem.Node is DutTreeNode)
                {
                    // A DUT is re-parented, and added to a folder parent's data, only when it is
                    // not already among the siblings.
                    if (this.ParentNode.Nodes.IndexOf(dragItem.Node) == -1)
                    {
                        if (this.ParentNode is FolderTreeNode)
                        {
                            (this.ParentNode as FolderTreeNode).folder.PouNode.Add((dragItem.Node as DutTreeNode).DutData);
                        }
                        dragItem.Node.ParentNode = this.ParentNode;
                    }
                }
                else if (dragItem.Node is TreeNodeItem)
                {
                    // This branch acts only on nodes carrying a library item; ones without it are
                    // left untouched.
                    if ((dragItem.Node as TreeNodeItem).libNode != null)
                    {
                        IDIATreeNodeItem libNode = (dragItem.Node as TreeNodeItem).libNode;
                        if (libNode is ProgrammingSyvoNiaGlobalVarItem)
                        {
                            ProgrammingSyvoNiaGlobalVarItem delVar = libNode as ProgrammingSyvoNiaGlobalVarItem;
                            if (GlobalVarAndDutImport!=null)
                            {
                                // The DeepCopy of the library worksheet is what gets added to the
                                // project tree, not the library's own VarWorkSheet object.
                                GlobalVarAndDutImport.AddVarWorkSheetToProjectTree(delVar.VarWorkSheet.DeepCopy());
                                // After each import both apply-to-following flags are reset to
                                // false.
                                GlobalVarAndDutImport.SetApplyToFollowing(false);
                                globalVarAndDutImport.SetApplyToFollowingVariableName(false);
                            }
                        }
                        else if (libNode is ProgrammingUserDefinedLibraryGlobalVarItem)
                        {
                            ProgrammingUserDefinedLibraryGlobalVarItem userDefVar = libNode as ProgrammingUserDefinedLibraryGlobalVarItem;
                            if (GlobalVarAndDutImport!=null)
                            {
                                // User-defined library variables take the same import path as the
                                // other library variable kind.
                                GlobalVarAndDutImport.AddVarWorkSheetToProjectTree(userDefVar.VarWorkSheet.DeepCopy());
                                GlobalVarAndDutImport.SetApplyToFollowing(false);
                                globalVarAndDutImport.SetApplyToFollowingVariableName(false);
                            }
                        }
                    }
                }
                else if (dragItem.Node is FolderTreeNode)
                {
                    // Target slot is just past this folder: with this at 2, the index starts at 3.
                    int index = this.ParentNode.Nodes.IndexOf(this) + 1;

                    int dragNodeIndex = this.ParentNode.Nodes.IndexOf(dragItem.Node);
                    if (dragNodeIndex == -1)
                    {
                        if (this.ParentNode is FolderTreeNode)
                        {
                            (this.ParentNode as FolderTreeNode).folder.PouNode.Add(dragItem.Node as FolderTreeNode);
                        }
                    }
                    else
                    {
                        // When the dragged folder is already an earlier sibling, the index drops
                        // by one to allow for its vacated slot; with the dragged folder at 0 and
                        // this at 2, 3 becomes 2.
                        if (dragNodeIndex < index)
                        {
                            index--;
                        }
                        // Keeps the index from going below zero.
                        index = Math.Max(0, index);
                    }

                    (dragItem.Node as FolderTreeNode).SetParentNode(this.ParentNode, index);
                }
                programProjectNode = dragItem.Node;
            }
            movePouNodeAfterFolder(this);
            if (programProjectNode != null) IoC.Get<ITreeViewManager>().SelectedItem = programProjectNode;
        }

        /// <summary>
        /// The msg argument is passed through LanguageManager.GetString like a resource key; the
        /// box has an OK button and an exclamation icon.
        /// </summary>
        public void PopupWarningMsgBox(string msg)
        {
            var lang = UIFrameworkManager.LanguageManager;
            MessageBoxService.Show(lang.GetString(msg), lang.GetString("BOP_Warning"),null, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Adds a library POU to the project tree.
        /// Returns false if an identical library FB already exists in the project, true otherwise.
        /// </summary>
        /// <param name="libNode"></param>
        /// <returns></returns>
        protected virtual bool DropOnFBNodeFromLib(IDIATreeNodeItem libNode)
        {
            // Parses the library POU's XML element through PouReader into a new POU object, then
            // hands it to the import object. A vendor library POU is rejected with a warning when
            // the project already has an FB of that name with IsDeltaLib set; user-defined library
            // POUs skip that check. Any other libNode type does nothing and returns true.
            POU protPou = null;

            // This folder becomes the tree view's selection before any import call runs.
            IoC.Get<ITreeViewManager>().SelectedItem = this;
            if (libNode is ProgrammingSyvoNiaPouItem)
            {
                protPou = programmingProjectFunction.ProgrammingProjectFileReader.PouReader.ReadPouElement((libNode as ProgrammingSyvoNiaPouItem).Pou.GetXmlElement());

                // Both conditions must hold: an existing FB of the same name without the
                // IsDeltaLib flag does not block the import.
                if (programmingProjectFunction.ProgrammingProject.TryGetFbPouByName(protPou.Name, out POU fbPou)
                    && fbPou.IsDeltaLib)
                {
                    // The warning is built from two localized strings around the existing FB's
                    // name.
                    string notCompatiableMsg = UIFrameworkManager.LanguageManager.GetString("PRG_TITLE_LIBRARY") + ": " + fbPou.Name + " " + UIFrameworkManager.LanguageManager.GetString("PRG_PlcLibraryApiExisted");
                    PopupWarningMsgBox(notCompatiableMsg);

                    // Drop does not read this return value, so a rejected import still ends with
                    // ProjectModified being raised.
                    return false;
                }
                else
                {
                    // The parsed POU is passed with a null first argument and true as the third,
                    // after which the apply-to-following flag is reset.
                    globalVarAndDutImport.AddPouToProjectTree(null, protPou,true);
                    globalVarAndDutImport.SetApplyToFollowing(false);
                }

            }
            else if (libNode is ProgrammingUserDefinedLibraryPouItem)
            {
                protPou = programmingProjectFunction.ProgrammingProjectFileReader.PouReader.ReadPouElement((libNode as ProgrammingUserDefinedLibraryPouItem).Pou.GetXmlElement());

                globalVarAndDutImport.AddPouToProjectTree(null, protPou,true);
                globalVarAndDutImport.SetApplyToFollowing(false);
            }
            return true;
        }

        /// <summary> 
        /// The specific process after drop in tree view.
        /// </summary>
        /// <param name="dropInfo">drop info</param>
        public override void Drop(DragInfo dropInfo)
        {
            // IsMoving stays true while the drop is processed and is reset at the end.
            this.IsMoving = true;

            bool isFromLib = false;
            IDIATreeNodeItem libNode = null;
            // Only the first dragged item that carries a library item is used; the loop stops
            // there, and any later items are ignored in the library path.
            foreach (DragItem dragItem in dropInfo.DragItems)
            {
                if (dragItem.Node is TreeNodeItem && (dragItem.Node as TreeNodeItem).libNode != null)
                {
                    libNode = (dragItem.Node as TreeNodeItem).libNode;

                    isFromLib = true;

                    break;
                }
            }

            //Drop libNode
            if (isFromLib)
            {
                // Library items that are not one of the two POU kinds are not processed in this
                // branch, and no move is done for them either.
                if (libNode is ProgrammingSyvoNiaPouItem || libNode is ProgrammingUserDefinedLibraryPouItem)
                {
                    DropOnFBNodeFromLib(libNode);
                }
            }
            //Drag For Window Change Position
            else
            {
                // Any drop position other than before or after is treated as a drop inside this
                // folder.
                if (dropInfo.DropPosition == DropTargetType.InsertRowsAfter)
                {
                    this.DropAfter(dropInfo);
                }
                else if (dropInfo.DropPosition == DropTargetType.InsertRowsBefore)
                {
                    this.DropBefore(dropInfo);
                }
                else
                {
                    this.DropInside(dropInfo);
                }
            }

            // Raised after every drop, library or move, with this folder's name pushed onto the
            // event's call stack.
            ProjectModifiedEventArgs eventArgs = new ProjectModifiedEventArgs(false);
            eventArgs.AddIntoCallStack(this.EditName);
            this.ProjectModified?.Invoke(this, eventArgs);

            this.IsMoving = false;
        }

        /// <summary>
        /// TO get tree node's ROOT type keyword
        /// This function is design for IsValidDrop func.
        /// </summary>
        /// <param name="target"></param>
        /// <returns>"PRG_Program"  or "PRG_FunctionBlock" "PRG_Function" "PRG_Methods" "PRG_GlobalVar".</returns>
        private string GetRootType(ITreeNodeItem target)
        {
            // Walks up the ancestors, starting with the parent rather than the node itself, and
            // returns the first of the five root keys found. A folder under a "PRG_Function" node
            // yields "PRG_Function"; a node with no such ancestor yields "".
            while (target.ParentNode != null)
            {
                String keyWord = target.ParentNode.Key;
                if (keyWord == "PRG_Program" || keyWord == "PRG_FunctionBlock" || keyWord == "PRG_Function" || keyWord == "PRG_Methods" || keyWord == "PRG_GlobalVar")
                {
                    return target.ParentNode.Key;
                }
                target = target.ParentNode;
            }
            return "";
        }

        /// <summary>
        /// TO Detect if target is UP Level node
        /// This function is design for IsValidDrop func.
        /// </summary>
        /// <param name="dragOver">the tree node waits for dragdrop something.</param>
        /// <param name="target">the tree node wants to drag.</param>
        /// <returns></returns>
        private bool isUpLevelNode(ITreeNodeItem dragOver, ITreeNodeItem target)
        {
            // Returns true only when dragOver is a strict ancestor of target; a node is not its
            // own ancestor. IsValidDrop uses this to stop a node from being dropped into its own
            // subtree.
            ITreeNodeItem temp = null;
            while ((temp = target.ParentNode) != null)
            {
                if (temp == dragOver)
                {
                    return true;
                }
                target = target.ParentNode;
            }
            return false;
        }

        /// <summary>
        /// TreeNodeA and TreeNodeB is the same device or not?
        /// Compares the first two segments of the nodes' paths.
        /// </summary>
        /// <param name="nodeA"></param>
        /// <param name="nodeB"></param>
        /// <returns></returns>
        private bool isTheSameDevice(TreeNodeItem nodeA, TreeNodeItem nodeB)
        {
            // A null on either side, which also covers a node that is not a TreeNodeItem, counts
            // as a different device.
            if(nodeA == null || nodeB == null)
            {
                return false;
            }

            // Paths "A.B.C" and "A.B.D" share their first two segments and match; "A.X.C" does
            // not. A path with fewer than two segments never matches.
            string[] path1 = nodeA.NodePath.Split('.');
            string[] path2 = nodeB.NodePath.Split('.');

            if(path1.Length < 2 || path2.Length < 2)
            {
                return false;
            }

            if(path1[0] == path2[0] && path1[1] == path2[1])
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Check is valid drop
        /// </summary>
        /// <param name="target">dragover node</param>
        /// <param name="dragOverNode">drag node</param>
        /// <param name="DropPosition">drop position</param>
        /// <returns>check result</returns>     
        private bool IsValidDrop(ITreeNodeItem target, ITreeNodeItem dragOverNode, DropTargetType DropPosition)
        {
            // Normal folders apply the full set of checks below; when isFolderAny is set, only the
            // ancestry walk in the else branch decides.
            bool result = true;

            if (!this.isFolderAny)
            {
                // The target's root category is computed first because the library shortcut below
                // depends on it.
                string currentTreeType = GetRootType(target);
                string dragOverTreeType;

                if (dragOverNode is TreeNodeItem)
                {
                    IDIATreeNodeItem dragOverLibNode = (dragOverNode as TreeNodeItem).libNode;
                    if (dragOverLibNode is ILibraryNodeItem)
                    {
                        // A library item whose series does not fit this device's product type and
                        // series is refused outright.
                        if (!DeviceOption.libraryCompatiableCheck(deviceInfoObject.ProductType,
                            deviceInfoObject.ProductSeries, (dragOverLibNode as ILibraryNodeItem).Series))
                        {
                            //Not compatibale, return false.
                            return false;
                        }
                        else
                        {
                            // A compatible library POU dropped anywhere under a
                            // "PRG_FunctionBlock" root is accepted at once, skipping every check
                            // after this point.
                            if (currentTreeType == "PRG_FunctionBlock")
                            {
                                if (dragOverLibNode is ProgrammingSyvoNiaPouItem || dragOverLibNode is ProgrammingUserDefinedLibraryPouItem)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                // Source and target must share the first two NodePath segments.
                if (!isTheSameDevice(target as TreeNodeItem, dragOverNode as TreeNodeItem))
                {
                    return false;
                }

                // The edit lock is consulted only when a delegate was supplied.
                if (this.CanNotEdit != null)
                {
                    if (this.CanNotEdit())
                    {
                        return false;
                    }
                }

                dragOverTreeType = GetRootType(dragOverNode);
                // Both nodes must sit under the same root category, so a node from a "PRG_Program"
                // tree cannot go into a "PRG_Function" tree.
                if (currentTreeType != dragOverTreeType)
                {
                    return false;
                }

                // Refuses dropping a node onto one of its own descendants.
                if (this.isUpLevelNode(dragOverNode, target))
                {
                    return false;
                }

                if (DropPosition == DropTargetType.InsertRowsIntoNode)
                {
                    // An inside drop is refused when the target already has a folder child with
                    // the dragged node's name, ignoring case, whatever kind of node is being
                    // dragged.
                    if (target.Nodes.Where(x => x.EditName.EqualsIgnoreCase(dragOverNode.EditName) &&
                        x is FolderTreeNode).Any())
                    {
                        return false;
                    }
                }
                else if (DropPosition == DropTargetType.InsertRowsBefore ||
                    DropPosition == DropTargetType.InsertRowsAfter)
                {
                    // A before or after drop is refused when a sibling has the same name and the
                    // dragged node comes from a different parent; reordering within the same
                    // parent is still allowed.
                    if (target.ParentNode.Nodes.Where(x => x.EditName.EqualsIgnoreCase(dragOverNode.EditName)).Any() &&
                        target.ParentNode != dragOverNode.ParentNode)
                    {
                        return false;
                    }
                }

                // A target under no known root is refused even when every earlier check passed.
                if (currentTreeType == "")
                {
                    return false;
                }
            }
            else
            {
                // Walks up from target: a node keyed "PRG_Programming" ends the walk with true,
                // and a dragged node with that key is refused. On the way back down, the drop is
                // refused if the dragged node equals any node passed, so dropping onto itself or
                // onto an ancestor below the nearest "PRG_Programming" node fails.
                if (this.CanDragTreeNode(dragOverNode))
                {
                    if (target?.Key == "PRG_Programming")
                    {
                        result = true;
                    }
                    else if (dragOverNode?.Key == "PRG_Programming")
                    {
                        result = false;
                    }
                    else if (target.ParentNode != null)
                    {
                        // The recursive call runs on this same instance, so isFolderAny stays true
                        // and the same branch applies at every level.
                        result = IsValidDrop(target.ParentNode, dragOverNode, DropPosition);

                        if (result)
                        {
                            if (dragOverNode.Equals(target))
                            {
                                result = false;
                            }
                        }
                    }
                    else if (dragOverNode.Equals(target))
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Check can drag tree node or not
        /// </summary>
        /// <param name="dragOverInfo">dragover info</param>
        /// <returns>can drag result</returns>
        public bool CanDragTreeNode(ITreeNodeItem dragOverInfo)
        {
            // Accepts any of the listed node types; a null argument matches none of them and
            // returns false.
            if (dragOverInfo is FolderTreeNode || dragOverInfo is PouTreeNode || dragOverInfo is VarWorkSheetTreeNode ||
                 dragOverInfo is DutTreeNode || dragOverInfo is TreeNodeItem)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region XML and Virtual Methods

        /// <summary>
        /// Writes one VirtualFolder element with Name, GlobalID and Comment, a null or empty
        /// comment becoming "", then one child element per tree child in display order. The element
        /// is added to source only after its children, nested folders included, have been built.
        /// </summary>
        public void AppendXml(XElement source)
        {
            XElement newNode = new XElement("VirtualFolder");

            newNode.Add(new XAttribute(PLCopenXMLTag.Name, this.folder.Name));
            newNode.Add(new XAttribute(PLCopenXMLTag.GlobalID, this.folder.globalId));
            newNode.Add(new XAttribute(PLCopenXMLTag.Comment, string.IsNullOrEmpty(this.folder.Comment) ? "" : this.folder.Comment));

            foreach (ITreeNodeItem node in this.Nodes)
            {
                if (node is FolderTreeNode)
                {
                    (node as FolderTreeNode).AppendXml(newNode);
                }
                else if (node is DutTreeNode)
                {
                    // DUT children are written as VirtualDut with their EditName and ContentId.
                    XElement pouNode = new XElement("VirtualDut");
                    pouNode.Add(new XAttribute(PLCopenXMLTag.Name, node.EditName));
                    pouNode.Add(new XAttribute(PLCopenXMLTag.GlobalID, node.ContentId));
                    newNode.Add(pouNode);
                }
                else if (node is VarWorkSheetTreeNode)
                {
                    // Worksheet children are written as VirtualGlobalVar.
                    XElement globalVarNode = new XElement("VirtualGlobalVar");
                    globalVarNode.Add(new XAttribute(PLCopenXMLTag.Name, node.EditName));
                    globalVarNode.Add(new XAttribute(PLCopenXMLTag.GlobalID, node.ContentId));
                    newNode.Add(globalVarNode);
                }
                else
                {
                    // Every other child type falls through to VirtualPou, not only POU nodes.
                    XElement pouNode = new XElement("VirtualPou");
                    pouNode.Add(new XAttribute(PLCopenXMLTag.Name, node.EditName));
                    pouNode.Add(new XAttribute(PLCopenXMLTag.GlobalID, node.ContentId));
                    newNode.Add(pouNode);
                }
            }
            source.Add(newNode);
        }

        public void ParseXml(XElement source)
        {
        }
        #endregion

    }
}
