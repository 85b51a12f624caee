/*
 * Builds and maintains the "AxesVar" branch of the project tree, with one child node for each
 * worksheet in the AxesVarManager's list. The constructor takes its shared services from
 * MotionProjectFunction and subscribes to list changes. It then gives the view manager a
 * layer-name lookup, listens for device IsOnline changes and finally creates the mother node. An
 * item added to the list gets a new child node with its icon, context menu, editor and properties
 * handlers wired up. An item removed from the list has the child node with the matching GlobalId
 * taken out. The mother node only appears in the tree after AppendMotionAxesVarMotherNodes
 * attaches it to a parent.
 */
namespace PelreLin.DranoVel.Motion.Project.UI.TreeNodeManager
{
    using PelreLin.DranoVel.Motion.Project.BaseProject;
    using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
    using PelreLin.DranoVel.Motion.Project.Instance;
    using PelreLin.DranoVel.Motion.Project.UI.Function;
    using PelreLin.DranoVel.Motion.Project.UI.Menu;
    using PelreLin.DranoVel.Motion.Project.UI.TreeNode;
    using PelreLin.DranoVel.Motion.Project.UI.ViewManager;
    using PelreLin.DranoVel.Motion.Option;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;
    using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
    using System;
    using System.Collections.Specialized;
    using PelreLin.DranoVel.Programming.Checker.KeyWord;
    using PelreLin.DranoVel.UIFramework.Modules;
    using System.Windows.Media.Imaging;
    using PelreLin.DranoVel.Handler;
    using System.ComponentModel;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;
    using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
    using PelreLin.DranoVel.Motion.Project.BaseReader;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

    public class AxesVarTreeNodeManager
    {
        /// <summary>
        /// TreeNode "AxesVar" in ProjectNode
        /// </summary>
        protected ITreeNodeItem axesVarMotherNode;
        /// <summary>
        /// AxesVarWorkSheet Manager
        /// </summary>
        protected AxesVarManager axesVarManager;
        /// <summary>
        /// ViewMmanager for actions
        /// </summary>
        protected AxesVarViewManager viewManager;
        /// <summary>
        /// Device information
        /// </summary>
        protected DeviceInfoObject deviceInfoObject;
        protected MotionProject motionProject;
        protected KeyWordManager keyWordManager;

        protected MotionProjectFileReader projectFileReader = null;

        protected IMotionOptionManager motionOptionManager;

        public AxesVarTreeNodeManager(MotionProjectFunction motionProjectFunction)
        {
            motionProject = motionProjectFunction.MotionProject;
            this.axesVarManager = motionProject.AxesVarManager;
            this.viewManager = motionProjectFunction.AxesVarViewManager;
            this.deviceInfoObject = motionProjectFunction.DeviceInfoObject;
            this.keyWordManager = motionProjectFunction.KeyWordManager;
            this.projectFileReader = motionProjectFunction.MotionProjectFileReader;
            this.motionOptionManager = motionProjectFunction.MotionOptionManager;

            RegisterAxesVarWorkSheetChanged();
            // This lets AxesVarViewManager ask for a worksheet node's layer display name by
            // GlobalId without holding the tree itself.
            viewManager.GetNodeLayerName = this.GetAxesNodeLayerName;
            deviceInfoObject.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(DeviceInfoObjectPropertyChanged).Handler;

            CreateMothoerNode();
        }

        /// <summary>
        /// XXXMotherTreeNode
        /// </summary>
        /// <remarks>
        /// Use for Right-Click menu.
        /// </remarks>
        public ITreeNodeItem AxesVarMotherNode { get => axesVarMotherNode; set => axesVarMotherNode = value; }


        /// <summary>
        /// When the device goes online, renaming is turned off on the child nodes. When it goes
        /// offline, renaming is turned back on. System-default worksheet nodes are excluded in both
        /// cases.
        /// </summary>
        private void DeviceInfoObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOnline") // 與MotionProject.IsOnline不同
                if (deviceInfoObject.IsOnline == true)
                {
                    SetNodeEnableRename(false);
                }
                else
                {
                    SetNodeEnableRename(true);
                }
        }

        /// <summary>
        /// System-default worksheet nodes are skipped so they keep the rename setting that
        /// EditableSetting gave them. A node whose worksheet data is null counts as not default and
        /// receives the new value, as does any child that is not a worksheet node.
        /// </summary>
        private void SetNodeEnableRename(bool enable)
        {
            foreach (ITreeNodeItem node in axesVarMotherNode.Nodes)
            {
                if (node is AxesVarWorkSheetTreeNode)
                {
                    if ((node as AxesVarWorkSheetTreeNode).VarWorkSheetData?.IsSystemDefault == true)
                    {
                        continue;
                    }
                }
                node.IsEnableRename = enable;
            }
        }

        /// <summary>
        /// 註冊事件 <c>motionProject.AxesVarManager.AxesVarWorkSheetList</c> change.
        /// </summary>
        protected virtual void RegisterAxesVarWorkSheetChanged()
        {
            axesVarManager.AxesVarWorkSheetList.CollectionChanged += AxesVarWorkSheetCollectionChanged;
        }

        /// <summary>
        /// Handle the <c>NotifyCollectionChangedEventHandler</c>.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void AxesVarWorkSheetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Replace, Move and Reset actions leave the tree
            // unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (AxesVarWorkSheet workSheet in e.NewItems)
                {
                    AxesVarWorkSheetTreeNode node = new AxesVarWorkSheetTreeNode(workSheet, keyWordManager.IsValidObjectName, motionProject.CheckIsObjectNameDuplicated);
                    node.Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Axes.ico", UriKind.RelativeOrAbsolute));
                    // The node's context menu gets the worksheet itself and the option manager's
                    // list of supported axis types.
                    node.ContextMenuViewModel = new AxesVarNodeMenuViewModel(node, deviceInfoObject, motionProject, projectFileReader, workSheet, motionOptionManager.AxesTypeSupportList);
                    // Double-clicking the node raises OpenEditor, which this subscription routes
                    // to the view manager's editor opener.
                    node.OpenEditor += viewManager.OnOpenAxesVarEditor;
                    (node.ContextMenuViewModel as AxesVarNodeMenuViewModel).Properties += viewManager.OnPopupAxisVarPropertiesView;
                    axesVarMotherNode.Nodes.Add(node);
                    node.IsExpanded = true;
                    // The lambda captures workSheet, so a later DisplayName change on this node
                    // updates the right worksheet.
                    PropertyChangedEventHandler handler = (s, evt) => Node_PropertyChanged(s, evt, workSheet);
                    node.PropertyChanged -= handler;
                    node.PropertyChanged += handler;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (AxesVarWorkSheet workSheet in e.OldItems)
                {
                    // The lookup uses the same GlobalId that the node's constructor stored as its
                    // ContentId.
                    ITreeNodeItem node = axesVarMotherNode.GetFirstOrDefaultNode(workSheet.GlobalId);
                    axesVarMotherNode.Nodes.Remove(node);
                }
            }
        }
        /// <summary>
        /// Keeps the worksheet's Name in step with the node when the node raises DisplayName. All
        /// other property names are ignored.
        /// </summary>
        private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e, AxesVarWorkSheet axesVarWorkSheet)
        {
            if (e.PropertyName == "DisplayName")
            {
                if (sender is ITreeNodeItem)
                {
                    axesVarWorkSheet.Name = (sender as ITreeNodeItem).DisplayName;
                }
            }
        }

        /// <summary>
        /// XXXMotherTreeNode
        /// </summary>
        /// <remarks>
        /// Use for RootNode <c>AppendMotionAxesVarMotherNodes</c>
        /// </remarks>
        public virtual void CreateMothoerNode()
        {
            // ValidDragOnMotherNode is passed as the drag check, so only worksheet nodes can be
            // dropped on this branch.
            axesVarMotherNode = GeneralMotherNode.Create("AxesVar", "/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Axes.ico", null, null, ValidDragOnMotherNode);
            axesVarMotherNode.Key = "MOT_Axes";
            // The mother node's menu offers adding a worksheet, and that action opens the view
            // manager's add dialog.
            axesVarMotherNode.ContextMenuViewModel = new AxesVarMotherNodeMenuViewModel(axesVarMotherNode, deviceInfoObject, motionProject, projectFileReader);
            (axesVarMotherNode.ContextMenuViewModel as AxesVarMotherNodeMenuViewModel).AddAxesVarWorkSheet += viewManager.OnAddAxesVarWorkSheet;
        }

        public virtual void AppendMotionAxesVarMotherNodes(ITreeNodeItem baseNode)
        {
            baseNode.Nodes.Add(axesVarMotherNode);
        }

        protected virtual bool ValidDragOnMotherNode(ITreeNodeItem node)
        {
            return node is AxesVarWorkSheetTreeNode;
        }

        /// <summary>
        /// Returns the layer display name of the child whose id matches, or null when no child
        /// matches. The constructor installs this method as the view manager's GetNodeLayerName.
        /// </summary>
        public virtual object GetAxesNodeLayerName(Guid id)
        {
            ITreeNodeItem node = axesVarMotherNode.GetFirstOrDefaultNode(id);
            if (node != null)
            {
                return node.GetTreeNodeLayerDisplayName();
            }
            return null;
        }
    }
}
