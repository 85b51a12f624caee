using System.Collections.Generic;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// The unit setting of one axis: UserInputVal user units are PLCActPulseNum pulses (used while
    /// IsEnable), the unit's name, and the axis's pulse output.
    /// </summary>
    public class AxisDefine
    {
        public int UserInputVal { get; set; } = 1;

        public int PLCActPulseNum { get; set; } = 1;

        public string UserInputUnit { get; set; } = string.Empty;

        public OutputMode AxisOutput { get; set; } = OutputMode.Null;

        public bool IsEnable { get; set; }

        /// <summary>True while a step of the table uses the axis (the axis is locked).</summary>
        public bool Selected { get; set; }
    }

    /// <summary>The unit settings of the six axes, also as a list indexed by Axis.</summary>
    public class AxisUnitItemManager
    {
        public AfterDecimalPointNum decimalNumber;

        public AxisUnitItemManager()
        {
            AxisDefineList = new List<AxisDefine> { Axis1Define, Axis2Define, Axis3Define, Axis4Define, Axis5Define, Axis6Define };
        }

        public AxisDefine Axis1Define { get; } = new AxisDefine();

        public AxisDefine Axis2Define { get; } = new AxisDefine();

        public AxisDefine Axis3Define { get; } = new AxisDefine();

        public AxisDefine Axis4Define { get; } = new AxisDefine();

        public AxisDefine Axis5Define { get; } = new AxisDefine();

        public AxisDefine Axis6Define { get; } = new AxisDefine();

        public List<AxisDefine> AxisDefineList { get; }
    }
}
