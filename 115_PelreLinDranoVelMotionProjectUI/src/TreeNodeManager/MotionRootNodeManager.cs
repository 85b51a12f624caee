/*
 * Creates the top-level "Motion" tree node, with its icon, the key "MOT_Motion" and a context menu
 * tied to the device operation holder. It then attaches that node under a given base node.
 */
namespace PelreLin.DranoVel.Motion.Project.UI.TreeNodeManager
{
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;
    using PelreLin.DranoVel.Motion.Project.UI.Menu;
    using PelreLin.DranoVel.Programming.UI.Utility.Menu;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;

    /// <summary>
    /// Handle how to render <c>MotionRootNode</c> in ProjectView.
    /// </summary>
    public class MotionRootNodeManager
    {
        /// <summary>
        /// Root node of Motion
        /// </summary>
        protected TreeNodeItem motionRootNode;

        private DeviceOperationHolder deviceOperationHolder;

        public MotionRootNodeManager(DeviceOperationHolder deviceOperationHolder)
        {
            this.deviceOperationHolder = deviceOperationHolder;
        }
        public TreeNodeItem MotionRootNode { get => motionRootNode; set => motionRootNode = value; }

        /// <summary>
        /// Each call builds a new node and replaces motionRootNode. Calling it twice therefore adds
        /// two Motion nodes to the base node.
        /// </summary>
        public virtual void AppendMotionRootNode(ITreeNodeItem baseNode)
        {
            motionRootNode = TreeNodeItem.Create("Motion", "/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Motion.ico");
            motionRootNode.Key = "MOT_Motion";
            motionRootNode.ContextMenuViewModel = new MotionNodeMenuViewModel(motionRootNode, deviceOperationHolder);
            baseNode.Nodes.Add(motionRootNode);
        }
    }
}
