using System.Linq;
using PelreLin.DranoVel.Plc.Function.Programming;
using PelreLin.DranoVel.PositionPlanTable.Model;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The position plan table (125) of a controller, as AS and DVP create it in their tool functions
    /// (InitialPositionPlanTableFunction) and show it under the motion node: a row edited in the
    /// device's table marks the project modified, is written into the project file's
    /// PositionPlanningTable element as AS/DVP AppendPositionPlanTable write it, and read back by
    /// ParsePositionPlanTable.
    /// </summary>
    public class PositionPlanTableNodeTests
    {
        private class Controller : AsPlc.Controller
        {
            public int Modified;

            public Controller()
            {
                InitialPositionPlanTableFunction((sender, e) => Modified++);
            }

            public ITreeNodeItem MotionNode()
            {
                var root = CreateDeviceMainNodes();
                InitialMotionTreeNode(root);
                return root.Nodes.Single(n => n.Key == "BOP_Motion");
            }

            public void Parse(System.Xml.Linq.XElement table) => ParsePositionPlanTable(table);
        }

        private static PositionPlanTableManager Table(Controller plc) =>
            ((PlcPositionPlanTableFunction)plc.FunctionNode[nameof(PlcPositionPlanTableFunction)]).PositionPlanTableFunction.PositionPlanTableManager;

        [Fact]
        public void TableEditedFromTheDeviceNodeIsSavedAndLoadedBack()
        {
            AsPlc.NewController();
            var plc = new Controller();
            var motion = plc.MotionNode();
            Assert.Equal("MOT_Position_Table", motion.Nodes.Single().Key);

            var table = Table(plc);
            table.AxisUnitItem.Axis1Define.UserInputUnit = "mm";
            table.PositionItem.AxisList.Add(new SingleAxis
            {
                ItemNumber = 1, AxisNum = Axis.Axis1, AddressModeChoies = AddressMode.AbsolutePosition,
                GoalPosition = 250, GoalVelocity = 5000, AfterAction = ActionEnd.Continue, NextStep = 2
            });
            Assert.True(plc.Modified > 0);
            var saved = table.SaveOritationToXML().Descendants("PositionPlanningTable").First();

            var loaded = new Controller();
            loaded.Parse(saved);

            var row = Assert.Single(Table(loaded).PositionItem.AxisList);
            Assert.Equal(250, row.GoalPosition);
            Assert.Equal(ActionEnd.Continue, row.AfterAction);
            Assert.Equal("mm", Table(loaded).AxisUnitItem.Axis1Define.UserInputUnit);
        }
    }
}
