namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the protocol type of external file.
    /// </summary>
    public enum ExtFileProtocolType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// EtherNet/IP
        /// </summary>
        EtherNetIP,
        /// <summary>
        /// CAN open
        /// </summary>
        CANopen,
        // used by the network topology designer (093)
        Modbus,
        // used by 119 (network configuration)
        EDS
    }
}
