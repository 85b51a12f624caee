namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the protocol type of Modbus.
    /// </summary>
    public enum ModbusType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Unknown is -1 and None is 0. ASCII and RTU follow as 1 and 2.
        /// </summary>
        None = 0,
        ASCII,
        RTU
    }
}
