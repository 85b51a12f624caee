namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// The motor kinds of the motor type choice, in the order of its entries.
    /// </summary>
    public enum eMotorSelector
    {
        RotateMotor = 0,
        LinearMotor = 1,
    }

    /// <summary>
    /// Where an external encoder's position comes from.
    /// </summary>
    public static class EncoderDataSourceAddress
    {
        /// <summary>
        /// The kinds of source, in the order of the encoder mode choice.
        /// </summary>
        public enum EndEncoderType
        {
            Laser = 0,
            NamedVariable = 1,
            EtherCat = 2,
        }
    }
}
