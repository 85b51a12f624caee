namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData
{
    /// <summary>
    /// Axis type
    /// </summary>
    public enum HwAxesType
    {
        /// <summary>
        /// Virtual axes have the zero value, so an unset field reads as virtual.
        /// </summary>
        VIRTUAL = 0,
        REAL = 1,
        REAL_ENCODER = 2,
        // added for 117 (motion controller)
        None
    }
}
