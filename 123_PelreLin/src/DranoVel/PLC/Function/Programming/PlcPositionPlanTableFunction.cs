/*
 * Tree-node wrapper that holds a PLC resource's position plan table function and closes all of its
 * views before the node is removed.
 */
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.PositionPlanTable.Function;

namespace PelreLin.DranoVel.Plc.Function.Programming
{
    public class PlcPositionPlanTableFunction : PlcNodeBase
    {
        public PlcPositionPlanTableFunction(IPlcResource resource) : base(resource)
        {
        }
        public PositionPlanTableFunction PositionPlanTableFunction { get; set; }

        public override void CleanBeforeRemoveToolNode()
        {
            this.PositionPlanTableFunction.PositionPlanTableViewManager.CloseAllView();
        }
    }
}
