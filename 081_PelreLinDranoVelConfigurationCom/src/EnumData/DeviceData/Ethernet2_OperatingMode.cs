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
        // used by the PLC parameter setting (123): the second port is switched off
        Disable,
        // used by the network topology designer (093)
        Adapt,
        // used by 119 (network configuration)
        Bypass, Dual, EC, Ethernet1_For_Both, Ethernet2_FallBack, Single_IP, Standard, TCP_RTU
    }
}
