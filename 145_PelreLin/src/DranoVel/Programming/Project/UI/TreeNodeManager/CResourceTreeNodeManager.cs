/*
 * Builds and maintains the tree branch for C language resources: one root node created at
 * construction, and one child node for each POU added to the resource manager's CResourceList. It
 * listens to that list's CollectionChanged event. On Add it creates a child node wired with a
 * context menu and an editor-opening handler, and on Remove it deletes the matching child by
 * GlobalId. The constructor also hands GetNodeLayerName to the view manager so it can ask for a
 * resource's layer display name. Callers attach the finished root to a larger tree through
 * AppendMotherNodes.
 */
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Project.BaseProject.Type;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Specialized;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    /// <summary>
    /// Project資源樹根節點工廠
    /// </summary>
    public class CResourceTreeNodeManager
    {
        /// <summary>
        /// 資源集合根節點
        /// </summary>
        protected ITreeNodeItem resourceManageNode;
        /// <summary>
        /// C語言資源管理者
        /// </summary>
        private CLangResourceManager cLangResourceManager;
        /// <summary>
        /// Resource子節點工廠
        /// </summary>
        private CResourceViewManager cResourceViewManager;

        /// <summary>
        /// Passed into both the root's and each child's context menu view models.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;

        public CResourceTreeNodeManager(CLangResourceManager cLangResourceManager,
            CResourceViewManager cResourceViewManager,
            DeviceInfoObject deviceInfoObject)
        {
            this.cLangResourceManager = cLangResourceManager;
            this.cResourceViewManager = cResourceViewManager;
            this.deviceInfoObject = deviceInfoObject;
            cLangResourceManager.CResourceList.CollectionChanged += ResourceCollectionChanged;
            // The delegate reads resourceManageNode when called, so it depends on
            // CreateMothoerNode on the next line having built the root.
            this.cResourceViewManager.GetNodeLayerName = GetNodeLayerName;
            CreateMothoerNode();
        }
        /// <summary>
        /// 取得指定ID的節點圖層名稱
        /// </summary>
        /// <param name="id">指定資源ID</param>
        /// <returns>圖層名稱</returns>
        public virtual object GetNodeLayerName(Guid id)
        {
            // Returns null when the root finds no node with the given id.
            ITreeNodeItem node = resourceManageNode.GetFirstOrDefaultNode(id);
            if (node != null)
                return node.GetTreeNodeLayerDisplayName();
            return null;
        }

        /// <summary>
        /// 當資源集合發送Notify Collection Changed事件
        /// </summary>
        /// <param name="sender">通訊者</param>
        /// <param name="e">事件參數</param>
        public virtual void ResourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled, so Replace, Move and Reset leave the tree
            // unchanged; items are cast to POU, so the list must hold POU instances.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // 如果為新增事件狀態
                foreach (POU item in e.NewItems)
                {
                    // Rename checks for each child come from the resource manager's own validity
                    // and duplicate delegates.
                    CResouceTreeNode cResouceTreeNode = new CResouceTreeNode(item, cLangResourceManager.IsValideObjectName, cLangResourceManager.CheckIsNameDuplicated);
                    cResouceTreeNode.ContextMenuViewModel = new CResourceNodeMenuViewModel(cResouceTreeNode, deviceInfoObject, cLangResourceManager);
                    // Opening the editor from a child node is routed to the view manager.
                    cResouceTreeNode.OpenEditor += cResourceViewManager.OnCResourceEditor;
                    resourceManageNode.Nodes.Add(cResouceTreeNode);
                    cResouceTreeNode.IsExpanded = true;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU item in e.OldItems)
                {
                    // The child node is located by the removed POU's GlobalId.
                    ITreeNodeItem tmpNode = resourceManageNode.GetFirstOrDefaultNode(item.GlobalId);
                    resourceManageNode.Nodes.Remove(tmpNode);
                }
            }
        }
        /// <summary>
        /// 建立資源集合根節點
        /// </summary>
        public virtual void CreateMothoerNode()
        {
            // 建立資源集合根節點
            resourceManageNode = GeneralMotherNode.Create(
                "PRG_CResource",
                @"/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_CResource.ico",
                null,
                null,
                x => true
                );
            // Key is set to the same string passed as the first argument to Create.
            resourceManageNode.Key = "PRG_CResource";
            // 設定選單
            resourceManageNode.ContextMenuViewModel = new CResourceMotherNodeMenuViewModel(resourceManageNode, deviceInfoObject, cLangResourceManager);
        }
        /// <summary>
        /// 加入產生出來的根節點到傳入的根節點內
        /// </summary>
        /// <param name="baseNode">根節點</param>
        public void AppendMotherNodes(ITreeNodeItem baseNode)
        {
            // Adds the root built in the constructor, and calling this again with another base
            // node adds that same root instance there too.
            baseNode.Nodes.Add(resourceManageNode);
        }
    }
}
