/*
 * Carries a read-only snapshot of four axis values behind IAxisVar; each property is set only by
 * the constructor and cannot change afterwards.
 */
using PelreLin.DranoVel.Motion.AxesTag.Definition;
using PelreLin.DranoVel.Motion.Definition;

namespace PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar
{
    /// <summary>
    /// Wrap part of AxesVarWorkSheetto IAxisVar (only a few properties)
    /// </summary>
    public class AxisVarInfo : IAxisVar
    {
        /// <summary>
        /// Leaves every value at its default: both IDs 0, the enum's zero value, and a null name.
        /// </summary>
        public AxisVarInfo()
        { }

        public AxisVarInfo(uint axesID, AxesType axesType, string axisVariableName, uint ServoNodeID)
        {
            AxesID = axesID;
            AxesType = axesType;
            AxisVariableName = axisVariableName;
            this.ServoNodeID = ServoNodeID;
        }

        public uint AxesID { get; }

        public AxesType AxesType { get; }

        public string AxisVariableName { get; }

        public uint ServoNodeID { get; }
    }
}
