namespace PelreLin.Plc.DVP.Motion.Axis.Model
{
    /// <summary>
    /// The AxisMode parameter of a DVP axis (GroupItem_ParaBindingDVP.Para_AxisMode); its value is
    /// the axis type (AxisSettingDVP.AxisType).
    /// </summary>
    public static class AxisMode
    {
        /// <summary>
        /// The option values of the parameter. Nothing in the tree fixes the numbers: these are
        /// this tree's own, in declared order.
        /// </summary>
        public enum ParaTypeOptionValue : ushort
        {
            Rotating = 0,
            Linear = 1,
            Multiple = 2,
        }
    }
}
