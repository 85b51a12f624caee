namespace PelreLin.DranoVel.Configuration.CommonModel
{
     /// <summary>
     /// Values are written to the drive as the IP configuration method: 0 for static, 1 for DHCP.
     /// </summary>
     public enum IPConfiguredType_VFD : uint
    {
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKeyAttribute("NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_STATIC")]
        Static = 0,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKeyAttribute("NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_DHCP")]
        DHCP = 1,
    }

    /// <summary>
    /// Parameter addresses on the drive for its network card settings.
    /// </summary>
    public enum VFDCommCardRelatedParasAddress
    {
        /// <summary>
        /// 通讯卡设置
        /// </summary>
        COMM_CARD_SET = 2395,
        /// <summary>
        /// 通讯卡控制命令来源
        /// </summary>
        COMM_CARD_FREQ = 20,
        /// <summary>
        /// 通讯卡运转命令来源
        /// </summary>
        COMM_CARD_OPER = 21,
        /// <summary>
        /// 通讯卡编码功能
        /// </summary>
        COMM_CARD_DECODE_WAY = 2334,
        /// <summary>
        /// 通讯卡IP位置的配置方式
        /// </summary>
        COMM_CARD_IP_CONF = 2379,
        /// <summary>
        /// 通讯卡IP地址1
        /// </summary>
        COMM_CARD_IP_ADS1 = 2380,
        /// <summary>
        /// 通讯卡IP地址2
        /// </summary>
        COMM_CARD_IP_ADS2 = 2381,
        /// <summary>
        /// 通讯卡IP地址3
        /// </summary>
        COMM_CARD_IP_ADS3 = 2382,
        /// <summary>
        /// 通讯卡IP地址4
        /// </summary>
        COMM_CARD_IP_ADS4 = 2383,
        /// <summary>
        /// 通讯卡子网掩码1
        /// </summary>
        COMM_CARD_IP_MASK1 = 2384,
        /// <summary>
        /// 通讯卡子网掩码2
        /// </summary>
        COMM_CARD_IP_MASK2 = 2385,
        /// <summary>
        /// 通讯卡子网掩码3
        /// </summary>
        COMM_CARD_IP_MASK3 = 2386,
        /// <summary>
        /// 通讯卡子网掩码4
        /// </summary>
        COMM_CARD_IP_MASK4 = 2387,
        /// <summary>
        /// 通讯卡网关地址1
        /// </summary>
        COMM_CARD_IP_GWAY1 = 2388,
        /// <summary>
        /// 通讯卡网关地址2
        /// </summary>
        COMM_CARD_IP_GWAY2 = 2389,
        /// <summary>
        /// 通讯卡网关地址3
        /// </summary>
        COMM_CARD_IP_GWAY3 = 2390,
        /// <summary>
        /// 通讯卡网关地址4
        /// </summary>
        COMM_CARD_IP_GWAY4 = 2391,
    }
}
