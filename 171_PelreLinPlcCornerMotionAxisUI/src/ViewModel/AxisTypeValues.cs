using PelreLin.Plc.Corner.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// The axis kinds under the names the pages test them by, as Corner axis types
    /// (CornerAxisType, the value of AxisSettingCorner.AxisType). The servo mode is the servo
    /// axis, the pulse mode the virtual axis (the page view gives both the servo-mode page), and
    /// the servo axis is the only one whose bound servo's resolution can fix the travel pulses B
    /// (Rotary); the others take B from the motor resolution dialog.
    /// </summary>
    internal static class AxisType
    {
        internal const int AXIS_TYPE_SERVO_MODE = (int)CornerAxisType.Servo_Axis;
        internal const int AXIS_TYPE_ENCODER = (int)CornerAxisType.Encoder_Axis;
        internal const int AXIS_TYPE_PULSE_MODE = (int)CornerAxisType.Virtual_Axis;

        internal const int Rotary = (int)CornerAxisType.Servo_Axis;
        internal const int Linear = (int)CornerAxisType.Encoder_Axis;
        internal const int Radius = (int)CornerAxisType.Virtual_Axis;
    }

    /// <summary>
    /// The axis kinds in the order of the new-axis dialog's type choice.
    /// </summary>
    internal enum AxisTypeEnum
    {
        Servo = CornerAxisType.Servo_Axis,
        Encoder = CornerAxisType.Encoder_Axis,
        Virtual = CornerAxisType.Virtual_Axis,
    }

    /// <summary>
    /// A physical axis drives a bound servo; a virtual one drives none.
    /// </summary>
    internal static class EnumPlanetaryAxisType
    {
        internal const int PhysicalAxis = (int)CornerAxisType.Servo_Axis;
        internal const int VirtualAxis = (int)CornerAxisType.Virtual_Axis;
    }

    /// <summary>
    /// The pages of the axis setting, in the order of their tabs.
    /// </summary>
    internal enum XtraUserControls
    {
        BasicSetting = 0,
        TransmissionMechanism = 1,
    }
}
