/*
 * Builds and maintains the DataType branch of the project tree, a mother node whose DutTreeNode
 * children follow the project's DutManager.DataTypeList. The constructor first subscribes to list
 * changes, hands the view manager a callback that looks up layer names by id, and hooks the
 * device's online state; only then does it create the mother node. The owner must call
 * AppendDutMotherNode to place the branch in the tree. Added types that are not system defaults
 * get a new or reused DutTreeNode, and removed types have their node detached. Items dropped from
 * the library are checked and then passed to GlobalVarAndDutImport.
 */
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using Caliburn.Micro;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    public class DutTreeNodeManager
    {
        #region Redesign Dialog

        /// <summary>
        /// Root of the DataType branch. Every lookup, insert and rename toggle starts here, and it
        /// is null until CreateMothoerNode runs at the end of the constructor.
        /// </summary>
        protected ITreeNodeItem dutMotherNode;
        protected DutManager dutManager;
        protected DutViewManager viewManager;
        protected DeviceInfoObject deviceInfoObject;
        protected ProgrammingProject programmingProject;
        protected PelreLin.DranoVel.Programming.Checker.KeyWord.KeyWordManager keyWordManager;
        /// <summary>
        /// Set from outside through GlobalVarAndDutImport. DropOnDutMotherNodeAction imports
        /// nothing while it is null.
        /// </summary>
        protected IGlobalVarAndDutImport globalVarAndDutImport;
        protected ProgrammingProjectFileReader projectFileReader;
         /// <summary>
         /// Passed to every DutTreeNode created in DutCollectionChanged.
         /// </summary>
         protected ProgrammingProjectFunction function;

        public DutTreeNodeManager(ProgrammingProjectFunction programmingProjectFunction)
        {
            function = programmingProjectFunction;
            programmingProject = programmingProjectFunction.ProgrammingProject;
            projectFileReader = programmingProjectFunction.ProgrammingProjectFileReader;
            dutManager = programmingProject.DutManager;
            viewManager = programmingProjectFunction.DutViewManager;
            deviceInfoObject = programmingProjectFunction.DeviceInfoObject;
            keyWordManager = programmingProjectFunction.KeyWordManager;

            RegisterDutListChanged();
            // The view manager calls back into GetDutNodeLayerName to turn a node id into a
            // display name.
            viewManager.GetNodeLayerName = GetDutNodeLayerName;
            // The wrapped lambda only forwards to DeviceInfoObjectPropertyChanged, so only the
            // IsOnline change has any effect.
            deviceInfoObject.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(new WeakEventHandler<PropertyChangedEventArgs>((sender, e) =>
            {
                DeviceInfoObjectPropertyChanged(sender, e);
            }).Handler);
            CreateMothoerNode();
        }

        public IGlobalVarAndDutImport GlobalVarAndDutImport
        {
            get { return globalVarAndDutImport;  }
            set { globalVarAndDutImport = value; }
        }

        /// <summary>
        /// Passed to each new DutTreeNode at the moment it is built, so it needs to be set before
        /// types are added.
        /// </summary>
        public ProgrammingLibrary libProjectLibrary { get; set; }

        private void DeviceInfoObjectPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Going online turns renaming off and going offline turns it back on. Other property
            // changes are ignored.
            if (e.PropertyName == nameof(DeviceInfoObject.IsOnline))
            {
                if (deviceInfoObject.IsOnline)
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
        /// Visits only the direct children of the mother node, so nodes inside folders keep their
        /// current rename flag.
        /// </summary>
        private void SetNodeEnableRename(bool enable)
        {
            foreach (ITreeNodeItem dutNode in dutMotherNode.Nodes)
            {
                if(dutNode is DutTreeNode)
                {
                    // A DutTreeNode with null DutData counts as not system default and is updated.
                    // System-default nodes keep whatever flag they already have.
                    if((dutNode as DutTreeNode).DutData?.IsSystemDefault ?? false)
                    {
                        continue;
                    }
                }
                dutNode.IsEnableRename = enable;
            }
        }

        /// <summary>
        /// Register
        /// </summary>
        protected virtual void RegisterDutListChanged()
        {
            dutManager.DataTypeList.CollectionChanged += DutCollectionChanged;
        }

        /// <summary>
        /// can't edit project
        /// </summary>
        /// <returns></returns>
        protected bool CanNotEdit()
        {
            // A missing deviceInfoObject is treated as "cannot edit", so drops are refused.
            return deviceInfoObject == null || deviceInfoObject.CanNotEdit;
        }

        #region DataType Editor

        /// <summary>
        /// Depth-first search by name that returns the first match. A folder is never a match
        /// itself; only non-empty folders are searched. A node without DutData is matched by
        /// InitialName, and any other node by EditName. For example, with [Folder A [Dut "T1"], Dut
        /// "T1"], the node inside A is returned.
        /// </summary>
        protected bool SearchDutTreeNode(System.Collections.ObjectModel.ObservableCollection<ITreeNodeItem> Nodes, string folderName, out DutTreeNode findItem)
        {
            bool hasFind = false;
            DutTreeNode tNode = null;

            foreach (var node in Nodes)
            {
                if(node is PelreLin.DranoVel.Programming.Project.UI.TreeNode.FolderTreeNode)
                {
                    // When the inner search fails, its out argument resets tNode to null and the
                    // loop goes on to the next sibling.
                    if (node.Nodes.Count > 0 && SearchDutTreeNode(node.Nodes, folderName, out tNode))
                    {
                        hasFind = true;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                if (node is DutTreeNode)
                {
                    if ((node as DutTreeNode).DutData == null)
                    {
                        if (!(node as DutTreeNode).InitialName.Equals(folderName))
                        {
                            continue;
                        }
                        else
                        {
                            hasFind = true;
                            tNode = node as DutTreeNode;
                            break;
                        }
                    }
                    else
                    {
                        if ((node as DutTreeNode).EditName.Equals(folderName))
                        {
                            hasFind = true;
                            tNode = node as DutTreeNode;
                            break;
                        }
                    }
                }
            }
            findItem = tNode;
            return hasFind;
        }

        public virtual void DutCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Marks a type whose node already sits in the tree, so the placement step below does
            // not add it a second time.
            bool existNewSelectedItemInSelectItems = false;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (DataType dut in e.NewItems)
                {
                    // System-default types never get a tree node.
                    if(!dut.IsSystemDefault)
                    {
                        DutTreeNode resultNode;
                        // A node already present under that name, matched by InitialName or
                        // EditName, is bound to this type instead of building a duplicate.
                        if (!SearchDutTreeNode(this.dutMotherNode.Nodes, dut.Name, out resultNode))
                        {
                            resultNode = new DutTreeNode(function, dut, libProjectLibrary, () => CanNotEdit(),
                                keyWordManager.IsValidObjectName,
                                programmingProject.CheckIsObjectNameDuplicated,
                                false,
                                false);
                        }
                        else
                        {
                            // Binds the found node to the new DataType, and a parent folder also
                            // records the type through AddChild.
                            resultNode.DutDataSetting(dut);
                            if (resultNode.ParentNode is FolderTreeNode)
                            {
                                (resultNode.ParentNode as FolderTreeNode).AddChild(dut);
                            }
                            existNewSelectedItemInSelectItems = true;
                        }

                        // Menu and editor handlers are attached to both new and reused nodes.
                        resultNode.ContextMenuViewModel = new DutNodeMenuViewModel(resultNode, deviceInfoObject, programmingProject, projectFileReader);
                        resultNode.OpenEditor += viewManager.OnOpenDutEditor;
                        (resultNode.ContextMenuViewModel as DutNodeMenuViewModel).Properties += viewManager.OnPopupDutPropertiesView;

                        if(!existNewSelectedItemInSelectItems)
                        {
                            // A new node goes into the selected node only when that node is a
                            // folder lying somewhere under this mother node. Otherwise, including
                            // when nothing is selected or a folder in another branch is selected,
                            // it goes directly under the mother node.
                            ITreeNodeItem selectedNode = IoC.Get<ITreeViewManager>().SelectedItem;
                            if (selectedNode != null)
                            {
                                if (selectedNode is FolderTreeNode && DutNodeChecker(selectedNode))
                                {
                                    selectedNode.Nodes.Add(resultNode);
                                }
                                else
                                {
                                    dutMotherNode.Nodes.Add(resultNode);
                                }
                            }
                            else
                            {
                                dutMotherNode.Nodes.Add(resultNode);
                            }
                        }
                        resultNode.IsExpanded = true;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                ITreeNodeItem currentSelectedNode = IoC.Get<ITreeViewManager>().SelectedItem;

                foreach (DataType dut in e.OldItems)
                {
                    DutTreeNode resultNode;
                    // Removal is by name. A type with no matching node is ignored, and a found
                    // node is taken out of its direct parent, whether that is a folder or the
                    // mother node.
                    if(SearchDutTreeNode(this.dutMotherNode.Nodes, dut.Name, out resultNode))
                    {
                        resultNode.ParentNode.Nodes.Remove(resultNode);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the ParentNode chain upward. It returns true on reaching dutMotherNode and false
        /// on reaching a null parent. A folder inside a folder under the mother node gives true
        /// after two steps.
        /// </summary>
        private bool DutNodeChecker(ITreeNodeItem SelectNode)
        {
            bool tof = false;

            if (SelectNode == dutMotherNode)
            {
                return true;
            }
            if (SelectNode == null)
            {
                return false;
            }
            tof = DutNodeChecker(SelectNode.ParentNode);

            return tof;
        }
        #endregion DataType Editor

        /// <summary>
        /// The mother node accepts only DutTreeNode children, and it uses ValidDropOnDutMotherNode
        /// and DropOnDutMotherNodeAction for drag and drop.
        /// </summary>
        protected virtual void CreateMothoerNode()
        {
            //Create DUT MotherNode
            dutMotherNode = GeneralMotherNode.Create("DataType", "/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_DataType.ico", null, null,
                x => x is DutTreeNode,
                ValidDropOnDutMotherNode,
                DropOnDutMotherNodeAction
                );
            dutMotherNode.Key = "PRG_DataType";

            // The mother node's "add" menu event opens the view manager's new-DUT view.
            dutMotherNode.ContextMenuViewModel = new DutMotherNodeMenuViewModel(dutMotherNode, deviceInfoObject, programmingProject,projectFileReader);
            (dutMotherNode.ContextMenuViewModel as DutMotherNodeMenuViewModel).AddDUT += viewManager.OnAddNewDutView;
        }

        /// <summary>
        /// Append Mother into BaseNode
        /// </summary>
        /// <param name="baseNode"></param>
        public virtual void AppendDutMotherNode(ITreeNodeItem baseNode)
        {
            // The branch does not appear in the tree until the owner calls this with its base
            // node.
            baseNode.Nodes.Add(dutMotherNode);
        }

        /// <summary>
        /// Valid Drop
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        protected virtual bool ValidDropOnDutMotherNode(ITreeNodeItem node)
        {
            // A drop is refused while editing is blocked. Only TreeNodeItem wrappers around the
            // two library DUT item kinds are accepted, and library items must also pass the
            // product type and series check against the item's Series.
            if (CanNotEdit())
            {
                return false;
            }

            if (node is TreeNodeItem)
            {
                var libNode = (node as TreeNodeItem).libNode;
                if (libNode is ILibraryNodeItem)
                {
                    if (!PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption.libraryCompatiableCheck(deviceInfoObject.ProductType, deviceInfoObject.ProductSeries, (libNode as ILibraryNodeItem).Series))
                    {
                        return false;
                    }
                }
                if (libNode is ProgrammingSyvoNiaDutItem || libNode is ProgrammingUserDefinedLibraryDutItem)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drop on Dut MotherNode function
        /// </summary>
        /// <param name="targetNode"></param>
        /// <param name="dropInfo"></param>
        /// <returns></returns>
        protected virtual bool DropOnDutMotherNodeAction(GeneralMotherNode targetNode, DragInfo dropInfo)
        {
            // Handles the first dragged TreeNodeItem that has a libNode and then returns, so a
            // drag of several items imports at most one. Dragged items without a library node are
            // skipped.
            if (CanNotEdit())
            {
                return false;
            }

            foreach (var dragItem in dropInfo.DragItems)
            {
                if (dragItem.Node is TreeNodeItem)
                {
                    if ((dragItem.Node as TreeNodeItem).libNode != null)
                    {
                        var libNode = (dragItem.Node as TreeNodeItem).libNode;
                        if (libNode is ProgrammingSyvoNiaDutItem)
                        {
                            var nodeItem = libNode as ProgrammingSyvoNiaDutItem;
                            // With no import handler, this dragged item is skipped and the loop
                            // moves to the next one.
                            if (GlobalVarAndDutImport == null)
                                continue;
                            //Add dut into dataTypeList
                            GlobalVarAndDutImport.AddDutToProjectTree(nodeItem.Dut.DeepCopy());
                            GlobalVarAndDutImport.SetApplyToFollowing(false);
                            return true;
                        }
                        else if (libNode is ProgrammingUserDefinedLibraryDutItem)
                        {
                            var nodeItem = libNode as ProgrammingUserDefinedLibraryDutItem;
                            if (GlobalVarAndDutImport != null)
                            {
                                //Add dut into dataTypeList
                                GlobalVarAndDutImport.AddDutToProjectTree(nodeItem.Dut.DeepCopy());
                                GlobalVarAndDutImport.SetApplyToFollowing(false);
                                return true;
                            }
                            else
                            {
                                return true;
                            }
                        }

                        // Any other kind of library node ends the drop with false.
                        return false;
                    }
                }
            }

            return false;
        }
        #endregion Redesign Dialog

        /// <summary>
        /// DUT MotherNode
        /// </summary>
        public ITreeNodeItem DutMotherNode
        {
            get { return dutMotherNode; }
        }

        /// <summary>
        /// Searches the whole branch for the id and returns null when no node matches. The result
        /// is typed object for the view manager's callback.
        /// </summary>
        protected virtual object GetDutNodeLayerName(Guid id)
        {
            var node = dutMotherNode.GetFirstOrDefaultNode(id);
            if (node != null)
            {
                return node.GetTreeNodeLayerDisplayName();
            }
            return null;
        }
    }
}
