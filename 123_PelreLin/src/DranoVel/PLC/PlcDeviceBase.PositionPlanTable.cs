using System;
using System.IO;
using PelreLin.DranoVel.Plc.Function.Programming;
using PelreLin.DranoVel.PositionPlanTable.Function;
using PelreLin.DranoVel.PositionPlanTable.Model;
using PelreLin.DranoVel.PositionPlanTable.TreeNode;
using PelreLin.DranoVel.PositionPlanTable.View;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.PLC.Devices
{
    /// <summary>
    /// The position plan table of AS and DVP (125), created as the monitor function is: its tool node
    /// (PlcPositionPlanTableFunction), the table over the project's global variables and the device's
    /// addresses, and its view and tree node managers; the node stands under the device's motion node.
    /// </summary>
    public abstract partial class PLCDeviceBase
    {
        protected void InitialPositionPlanTableFunction(EventHandler<ProjectModifiedEventArgs> projectModified)
        {
            var node = new PlcPositionPlanTableFunction(PlcResource);
            AddToolNode(node.Name, node);
            var project = ProgrammingProjectFunction.ProgrammingProject;
            var table = new PositionPlanTableManager(project.GlobalVarManager, AddressFunction.AddressManager, project.VarAddressManager, Path.GetTempPath().TrimEnd('\\', '/'));
            positionPlanTableFunction = node.PositionPlanTableFunction = new PositionPlanTableFunction { DeviceInfoObject = DeviceInfoObject, PositionPlanTableManager = table };
            // No source names a device's axis count: the table's own axes (Axis1..Axis6).
            positionPlanTableFunction.PositionPlanTableViewManager = new PositionPlanTableViewManager(positionPlanTableFunction, table, project.GlobalVarManager,
                AddressFunction.AddressManager, Guid.NewGuid(), Enum.GetValues(typeof(Axis)).Length.ToString());
            positionPlanTableFunction.PositionPlanTableTreeNodeManager = new PositionPlanTableTreeNodeManager(table, positionPlanTableFunction.PositionPlanTableViewManager, DeviceOperationHolder);
            table.ProjectModified += projectModified;
        }

        /// <summary>The motion node (the axes and cams of a device that has them) with the position plan table.</summary>
        protected void InitialMotionTreeNode(ITreeNodeItem mainNode)
        {
            ITreeNodeItem motionNode = AppendMotionNode(mainNode);
            positionPlanTableFunction?.PositionPlanTableTreeNodeManager.AppendPositionPlanTableManagerNode(motionNode);
        }
    }
}
