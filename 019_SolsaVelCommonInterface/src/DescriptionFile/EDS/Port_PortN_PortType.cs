namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public enum Port_PortN_PortType : int
    {
        /// <summary>
        /// ControlNet
        /// </summary>
        ControlNet = 0,

        /// <summary>
        /// ControlNet_Redundant
        /// </summary>
        ControlNet_Redundant = 1,

        /// <summary>
        /// TCP
        /// </summary>
        TCP = 2,

        /// <summary>
        /// DeviceNet
        /// </summary>
        DeviceNet = 3,

        /// <summary>
        /// CompoNet
        /// </summary>
        CompoNet = 4,

        /// <summary>
        /// ModbusTCP
        /// </summary>
        ModbusTCP = 5,

        /// <summary>
        /// ModbusSL
        /// </summary>
        ModbusSL = 6,

        /// <summary>
        /// SERCOS III
        /// </summary>
        SERCOS_III = 7,

        /// <summary>
        /// ＨＡＲＴ
        /// </summary>
        HART = 8,

        /// <summary>
        /// I / O-Link
        /// </summary>
        IO_Link = 9,

        /// <summary>
        /// Catches any port type that the named values do not cover.
        /// </summary>
        OTHERS = 10,
    }
}
