namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData
{
    /// <summary>
    /// 乙太網路2功能卡的 GUI_FW_ESNE1_Ethernet_Port - O3E03x
    /// </summary>
    public enum Ethernet2_OperatingMode
    {
        /// <summary>
        /// Single EIP port is 0 and double EIP port is 1, the values stored in the port parameter.
        /// </summary>
        SingleEipPort,

        DoubleEipPort,
        // used by the PLC parameter setting (123): no mode read
        None,
        // used by the PLC devices (123): no parameter setting to read the mode from
        Undefined,
        // used by the PLC parameter setting (123): the second port is switched off
        Disable
    }
}
