namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>The controller's axes; the value is the index into AxisUnitItemManager.AxisDefineList (the device numbers them from 1).</summary>
    public enum Axis
    {
        Axis1,
        Axis2,
        Axis3,
        Axis4,
        Axis5,
        Axis6
    }

    /// <summary>
    /// The pulse output of an axis. AbsolutePosition (0) takes non-negative positions only; with
    /// CCW the pulse count is sent without its sign; NoneOutput is an axis that gives no output (an
    /// error in a step); Null is an axis that has no output set (it cannot be chosen for a step).
    /// </summary>
    public enum OutputMode
    {
        Null = -1,
        AbsolutePosition = 0,
        CCW = 1,
        NoneOutput = 2
    }

    /// <summary>How the pulses of an axis are configured (the axis page's input setting).</summary>
    public enum PulseConfigInputType
    {
        UserDefine
    }

    /// <summary>What an axis outputs (the axis page's output setting).</summary>
    public enum PulseConfigOutputType
    {
        Pulse
    }

    /// <summary>
    /// How a step gives its goal: a constant position (relative or absolute), or a device that holds
    /// it, optionally with the speed, or the speed and the acceleration/deceleration times, also in
    /// devices. The file stores the name without the _Speed/_Velocity_ACC_DEC_Time ending plus two flags.
    /// </summary>
    public enum AddressMode
    {
        Null,
        RelativePosition,
        AbsolutePosition,
        RelativePositionAddress,
        AbsolutePositionAddress,
        RelativePositionAddress_Speed,
        AbsolutePositionAddress_Speed,
        RelativePositionAddress_Velocity_ACC_DEC_Time,
        AbsolutePositionAddress_Velocity_ACC_DEC_Time,
        MoveRotaryExAbsolutePosition
    }

    /// <summary>What follows a step: stop, go on to the next step with or without a pause, or jump to a single-axis step.</summary>
    public enum ActionEnd
    {
        Stop,
        NonContinue,
        Continue,
        Jump_To_Single_Axis
    }

    /// <summary>The turning direction of an arc.</summary>
    public enum MovingDirection
    {
        CW,
        CCW
    }

    /// <summary>The four tables of a position plan.</summary>
    public enum AxisMode
    {
        SingleAxis,
        SingleAxisMutiProcess,
        DoubleAxis,
        DoubleAxisCircle
    }

    /// <summary>The index of each table in the table selector (and an error's GroupIndex).</summary>
    public enum AxisModel
    {
        SingleAxis_Index,
        SingleAxisMutiProcess_Index,
        DoubleAxis_Index,
        DoubleAxisCircle_Index
    }

    /// <summary>How many digits the user units show after the decimal point.</summary>
    public enum AfterDecimalPointNum
    {
        Zero,
        One,
        Two,
        Three
    }
}

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>The table column an error of the plan checker points at (ErrorMessage.Column).</summary>
    public enum errorColumn
    {
        COL_AXISNO = 1,
        COL_OBJPOS,
        COL_OBJVEL,
        COL_STOPVEL,
        COL_ACCTIME,
        COL_DECTIME,
        COL_ACCDECTIME,
        COL_INTERVALACCDECTIME,
        COL_TANSPEED,
        COL_CENTEROFFSET,
        COL_EXECONDI,
        COL_EXEFLAG,
        COL_NEXTNO
    }
}
