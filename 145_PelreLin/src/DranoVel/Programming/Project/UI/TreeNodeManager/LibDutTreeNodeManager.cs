/*
 * Library-project variant of the data type manager: it builds a "DataType" mother node and mirrors
 * the project's data type collection into the programming root tree. When a type is added, the
 * whole root tree is searched by name. A matching node is rebound to the new DataType, and a
 * folder parent adopts it. Otherwise a new DutTreeNode is created and placed according to the
 * current tree selection. Every added node, reused or new, gets a node context menu and handlers
 * that route editing and properties to the view manager. When a type is removed, the node found by
 * name is detached from whichever parent holds it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;

using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    public class LibDutTreeNodeManager : DutTreeNodeManager
    {
        private ProgrammingProjectFunction programmingProjectFunction;

        public LibDutTreeNodeManager(ProgrammingProjectFunction programmingProjectFunction) : base(programmingProjectFunction)
        {
            // The field is set only after the base constructor returns, so it is still null in any
            // override that the base constructor invokes.
            this.programmingProjectFunction = programmingProjectFunction;
        }


        protected override void CreateMothoerNode()
        {
            // The last argument is a search predicate, so only DutTreeNode children count as data
            // type nodes of this mother node.
            dutMotherNode = GeneralMotherNode.Create
                (
                    "DataType",
                    "/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_DataType.ico",
                    null,
                    null,
                    //DUT特別搜尋節點
                    (x) => x is Project.UI.TreeNode.DutTreeNode
                );

            dutMotherNode.Key = "PRG_DataType";

            // The menu's AddDUT event is wired to the view manager right after creation, so adding
            // a type from the mother node's menu opens the new-DUT view.
            dutMotherNode.ContextMenuViewModel = new Project.UI.Menu.DutMotherNodeMenuViewModel
                (
                    dutMotherNode,
                    deviceInfoObject,
                    programmingProject,
                    projectFileReader
                );

            ((dutMotherNode.ContextMenuViewModel) as Project.UI.Menu.DutMotherNodeMenuViewModel).AddDUT += viewManager.OnAddNewDutView;
        }


        public override void DutCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The flag is set once per event and never cleared inside the loop, so after one item
            // reuses an existing node, the later items of the same event skip the placement step
            // too.
            bool flag = false;
            // The library root manager's ProgrammingRootNode is both the search scope for existing
            // nodes and the fallback parent for new ones.
            var treeNodeManager = programmingProjectFunction.ProgrammingRootNodeManager as LibProjProgrammingRootNodeManager;            

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                //新增
                foreach (DataType item in e.NewItems)
                {
                    DutTreeNode dutTreeNode = null;

                    //先確認有沒有同名的節點，有的話把它存起來，以便後面綁定結構設定
                    if (SearchDutTreeNode(
                        treeNodeManager.ProgrammingRootNode.Nodes,
                        item.Name, out dutTreeNode))
                    {
                        // The reused node keeps its place in the tree and is bound to the new
                        // DataType instead of being recreated.
                        dutTreeNode.DutDataSetting(item);

                        //如果TreeNode被放在文件夾底下，就要多對對DataType的文件夾屬性設定
                        if (dutTreeNode.ParentNode is FolderTreeNode)
                        {
                            //把DagaType同步改成父節點的文件夾名稱
                            (dutTreeNode.ParentNode as FolderTreeNode).AddChild(item);
                        }

                        flag = true;
                    }
                    else//沒有同名的節點，就新增一個新的
                    {
                        dutTreeNode = new DutTreeNode(programmingProjectFunction, item, programmingProjectFunction.PouTreeNodeManager.libProjectLibrary,
                            CanNotEdit, keyWordManager.IsValidObjectName, programmingProject.CheckIsObjectNameDuplicated, true, true);
                    }

                    // A fresh node menu is assigned on both paths, replacing any menu a reused
                    // node already had.
                    dutTreeNode.ContextMenuViewModel = new Menu.DutNodeMenuViewModel
                        (
                            dutTreeNode,
                            deviceInfoObject,
                            programmingProject,
                            projectFileReader
                        );

                    dutTreeNode.OpenEditor += viewManager.OnOpenDutEditor;
                    (dutTreeNode.ContextMenuViewModel as Menu.DutNodeMenuViewModel).Properties += viewManager.OnPopupDutPropertiesView;

                    if (!flag)
                    {
                        //加入Project Tree                        
                        var selectedTreeNodeItem = Caliburn.Micro.IoC.Get<ITreeViewManager>().SelectedItem;

                        //有選取的節點
                        if (selectedTreeNodeItem != null)
                        {
                            // A selected folder takes the new node; otherwise it goes under the
                            // first ancestor that is not a data type or POU node.
                            if (selectedTreeNodeItem is FolderTreeNode)
                            {
                                //把點選到的文件夾加入新增選項
                                selectedTreeNodeItem.Nodes.Add(dutTreeNode);
                            }
                            else
                            {
                                // Example: if a DutTreeNode directly under a folder is selected,
                                // the new node goes into that folder; if the selected DutTreeNode
                                // sits directly under the root, it goes under the root.
                                GetVaildParentNode(selectedTreeNodeItem).Nodes.Add(dutTreeNode);
                            }
                        }
                        else
                        {
                            //直接加到節點下                          
                            treeNodeManager.ProgrammingRootNode.Nodes.Add(dutTreeNode);
                        }
                    }

                    // Expansion is set for every added node, whether it was reused or newly
                    // placed.
                    dutTreeNode.IsExpanded = true;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                //移除
                var selectedTreeNodeItem = Caliburn.Micro.IoC.Get<ITreeViewManager>().SelectedItem;

                foreach (DataType item in e.OldItems)
                {
                    DutTreeNode dutTreeNode = null;
                    // Items with no node of the same name anywhere under the root are skipped
                    // without error.
                    if (SearchDutTreeNode(treeNodeManager.ProgrammingRootNode.Nodes, item.Name, out dutTreeNode))
                    {
                        // Removal goes through the node's own parent, so nodes inside folders are
                        // removed as well as nodes at the root.
                        dutTreeNode.ParentNode.Nodes.Remove(dutTreeNode);
                    }
                }
            }
        }


        /// <summary>
        /// Walks up past DutTreeNode and PouTreeNode parents to the first ancestor that is not a
        /// leaf node; a null parent is returned as is.
        /// </summary>
        private ITreeNodeItem GetVaildParentNode(ITreeNodeItem parentNode)
        {
            if (parentNode is DutTreeNode || parentNode is PouTreeNode)
            {
                // Example: a PouTreeNode under a DutTreeNode under a folder resolves to the folder
                // after two recursive steps.
                return GetVaildParentNode(parentNode.ParentNode);
            }
            else
            {
                return parentNode;
            }
        }
    }
}
