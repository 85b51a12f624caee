using PelreLin.DranoVel.PositionPlanTable.Model;
using PelreLin.DranoVel.PositionPlanTable.TreeNode;
using PelreLin.DranoVel.PositionPlanTable.View;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.PositionPlanTable.Function
{
    /// <summary>
    /// Holds one controller's position plan table and the managers that show it (view and tree
    /// node), with the device they belong to; the controller's part fills it in.
    /// </summary>
    public class PositionPlanTableFunction
    {
        public DeviceInfoObject DeviceInfoObject { get; set; }

        public PositionPlanTableManager PositionPlanTableManager { get; set; }

        public PositionPlanTableViewManager PositionPlanTableViewManager { get; set; }

        public PositionPlanTableTreeNodeManager PositionPlanTableTreeNodeManager { get; set; }
    }
}
