namespace PelreLin.Plc.WJ.Motion.Axis.Model.PeckLogic.Servo
{
    /// <summary>
    /// The values of the AxisType parameter, as the pages compare them with AxisType.Value.
    /// </summary>
    public static class NameAxisType
    {
        public const int Servo = (int)AxisPropertiesWJ.SingleAxisType.Servo_Axis;
        public const int Virtual = (int)AxisPropertiesWJ.SingleAxisType.Virtual_Axis;
        public const int Encoder = (int)AxisPropertiesWJ.SingleAxisType.Encoder_Axis;
    }
}
