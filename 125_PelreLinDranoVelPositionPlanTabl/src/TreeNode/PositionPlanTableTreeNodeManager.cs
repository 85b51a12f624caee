/*
 * Builds and holds the tree-view node for the position plan table and links it with the view
 * manager. The constructor gives the view manager a delegate to GetPositionPlanTableNodeLayerName,
 * so view tooltips show this node's layered display name. AppendPositionPlanTableManagerNode then
 * creates the node under the given parent, using the view manager's GoalbalId, and sends double
 * clicks to the view manager, which opens the table editor.
 */
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.PositionPlanTable.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.PositionPlanTable.View;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.PositionPlanTable.TreeNode
{
    /// <summary>
    /// 位置规划表树节点管理类
    /// </summary>
    public class PositionPlanTableTreeNodeManager
    {
        /// <summary>
        /// 树节点
        /// </summary>
        protected ITreeNodeItem positionPlanTableManagerNode;

        /// <summary>
        /// 与数据交互的接口
        /// </summary>
        protected PositionPlanTableManager positionPlanTableManager;

        /// <summary>
        /// 从后台对view控制窗口
        /// </summary>
        protected PositionPlanTableViewManager viewManager;

        /// <summary>
        /// 设备操作
        /// </summary>
        protected DeviceOperationHolder deviceOperationHolder;

        public PositionPlanTableTreeNodeManager(PositionPlanTableManager positionPlanTableManager, PositionPlanTableViewManager viewManager, DeviceOperationHolder deviceOperationHolder)
        {
            this.positionPlanTableManager = positionPlanTableManager;
            this.viewManager = viewManager;
            this.deviceOperationHolder = deviceOperationHolder;

            //显示树的名称
            this.viewManager.GetNodeLayerName = GetPositionPlanTableNodeLayerName;
        }

        /// <summary>
        /// 属性，用于对应树工具的节点
        /// </summary>
        public ITreeNodeItem PositionPlanTableManagerNode
        {
            get { return positionPlanTableManagerNode; }
            set
            {
                positionPlanTableManagerNode = value;
            }
        }

        /// <summary>
        /// 生成树节点
        /// </summary>
        public virtual void AppendPositionPlanTableManagerNode(ITreeNodeItem baseNode)
        {
            //生成图片
            ImageSource image = ImageHelper.GetBitmapImage("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Position.ico");

            // The node id is the view manager's guid, the same value OpenEditorLocation compares
            // against. "MOT_Position_Table" is passed as the second argument and is also set as
            // the Key below.
            PositionPlanTableManagerNode = TreeNodeItem.Create(viewManager.GoalbalId, "MOT_Position_Table", null, null, null, null);
            PositionPlanTableManagerNode.Glyph = image;

            PositionPlanTableManagerNode.Key = "MOT_Position_Table";

            //树双击的操作
            PositionPlanTableManagerNode.DoubleClick = viewManager.OnPositionPlanTableManager;

            baseNode.Nodes.Add(PositionPlanTableManagerNode);
        }


        /// <summary>
        /// 树节点的标签名
        /// </summary>
        protected virtual object GetPositionPlanTableNodeLayerName()
        {
            // Reads the field set by AppendPositionPlanTableManagerNode or the property setter. It
            // is reached through the view's GetToolTip delegate, so a node must be assigned before
            // any view asks for its tooltip, otherwise the call dereferences null.
            return positionPlanTableManagerNode.GetTreeNodeLayerDisplayName();
        }
    }
}
