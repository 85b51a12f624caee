using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelreLin.DranoVel.Plc.Function.Programming;
using PelreLin.DranoVel.PositionPlanTable.Model;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The position plan table (125) of the AS controller that the project makes from its description file, as
    /// AS.InitialToolFunction creates it and AS.ConfigureTreeNodes shows it under the motion node: a row edited in the
    /// device's table marks the device changed, is saved with the device (AS.Save, its .dpnt file) and read back by a
    /// new controller's Load.
    /// </summary>
    public class PositionPlanTableNodeTests
    {
        private static PositionPlanTableManager Table(PelreLin.DranoVel.PLC.AS plc) =>
            ((PlcPositionPlanTableFunction)plc.FunctionNode[nameof(PlcPositionPlanTableFunction)]).PositionPlanTableFunction.PositionPlanTableManager;

        private static IEnumerable<ITreeNodeItem> Nodes(ITreeNodeItem node) => new[] { node }.Concat(node.Nodes.SelectMany(Nodes));

        [Fact]
        public void TableEditedFromTheDeviceNodeIsSavedAndLoadedBack()
        {
            var plc = AsPlc.NewController();
            plc.Name = "AS1"; // as the add-device dialog names it
            Assert.Single(Nodes(plc.DeviceTreeNode), n => n.Key == "MOT_Position_Table");
            int changed = 0;
            plc.DataChanged += (sender, e) => changed++;

            var table = Table(plc);
            table.AxisUnitItem.Axis1Define.UserInputUnit = "mm";
            table.PositionItem.AxisList.Add(new SingleAxis
            {
                ItemNumber = 1, AxisNum = Axis.Axis1, AddressModeChoies = AddressMode.AbsolutePosition,
                GoalPosition = 250, GoalVelocity = 5000, AfterAction = ActionEnd.Continue, NextStep = 2
            });
            Assert.True(changed > 0);
            string path = Path.Combine(Path.GetTempPath(), "PositionPlanTable" + Guid.NewGuid().ToString("N"), "AS");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            plc.Save(path);

            var loaded = AsPlc.NewController();
            loaded.Load(path);

            var row = Assert.Single(Table(loaded).PositionItem.AxisList);
            Assert.Equal(250, row.GoalPosition);
            Assert.Equal(ActionEnd.Continue, row.AfterAction);
            Assert.Equal("mm", Table(loaded).AxisUnitItem.Axis1Define.UserInputUnit);
        }
    }
}
