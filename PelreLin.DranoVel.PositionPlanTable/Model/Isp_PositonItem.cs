namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// One step of a legacy position plan table, as its text form gives it (LoadPntFile); numbers
    /// are kept as read, devices and variables as text. AxisCtrlMod: 1 single axis, 2 single axis
    /// in sections, 3 two-axis line, 4 two-axis arc.
    /// </summary>
    public struct Isp_PositonItem
    {
        public int IsUsed;
        public int IDStr;
        public int AxisCtrlMod;
        public int AxisID;
        public int OutputMode;
        public int AddressMode;
        public double ObjPosition;
        public string ObjPositionString;
        public double ObjVelocity;
        public string ObjVelocityString;
        public double StopVelocity;
        public double AccTime;
        public string AccelerationTimeString;
        public double DecTime;
        public string DecelerationTimeString;
        public double AccDecTime;
        public string AccelerationDecelerationTimeString;
        public double IntervalAccDecTime;
        public int IntervalVelocity;
        public double CenterOffset;
        public double MovingDirection;
        public double FinishAct;
        public string Device;
        public string ConditionDevice;
        public string NextID;
    }
}
