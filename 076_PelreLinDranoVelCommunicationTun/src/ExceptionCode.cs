using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    /// <summary>
    /// 表示錯誤代碼的類別。
    /// </summary>
    public enum ExceptionCode : ushort
    {
        #region 公開列舉

        /// <summary>
        /// 取得指定的存取權限編號無效。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INVALID_ACCESS_RIGHT_CODE")]
        InvalidAccessRightCode = 0x7203,

        /// <summary>
        /// 取得指定的參數區編號不正確。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_WRONG_PARAMETER_AREA_CODE")]
        WrongParameterAreaCode = 0x8101,

        /// <summary>
        /// 取得指定的起始點編號超出範圍。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_BEGINNING_WORD_IS_OUT_OF_RANGE")]
        BeginningWordIsOutOfRange = 0x8102,

        /// <summary>
        /// 取得指定的點數數量超出範圍。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_NUMBER_OF_WORDS_IS_OUT_OF_RANGE")]
        NumberOfWordsIsOutOfRange = 0x8103,

        /// <summary>
        /// 取得 Factory 初始化失敗。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_FACTORY_INITIAL_FAIL")]
        FactoryInitialFail = 0x8104,

        /// <summary>
        /// 取得指定的起始資料編號超出範圍。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_BEGINNING_RECORD_NUMBER_IS_OUT_OF_RANGE")]
        BeginningRecordNumberIsOutOfRange = 0x8105,

        /// <summary>
        /// 取得指定的資料數量超出範圍。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_NUMBER_OF_RECORDS_IS_OUT_OF_RANGE")]
        NumberOfRecordsIsOutOfRange = 0x8106,

        /// <summary>
        /// 取得 DownloadCode 被 User 取走。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_DOWNLOAD_CODE_HAS_TAKEN_BY_A_USER")]
        DownloadCodeHasTakenByAUser = 0x8107,

        /// <summary>
        /// 取得指定的 DownloadCode 不一致。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_DOWNLOAD_CODE")]
        IncorrectDownloadCode = 0x8108,

        /// <summary>
        /// 取得指定的資料類型只有 0x0000 或 0x0001。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INVALID_DATA_TYPE")]
        InvalidDataType = 0x8109,

        /// <summary>
        /// 取得指定的操作狀態非 0x00~0x03。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_OPERATION_STATUS")]
        IncorrectOperationStatus = 0x810a,

        /// <summary>
        /// 取得 Ethernet setting error。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_ETHERNET_SETTING_ERROR")]
        EthernetSettingError = 0x810b,

        /// <summary>
        /// 取得 No any data downloaded。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_NOT_ANY_DATA_DOWNLOADED")]
        NotAnyDataDownloaded = 0x810c,

        /// <summary>
        /// 取得 Incorrect checksum of parameter。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_CHECKSUM_OF_PARAMETER")]
        IncorrectChecksumOfParameter = 0x810d,

        /// <summary>
        /// 取得 Protocol settings error。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_PROTOCOL_SETTINGS_ERROR")]
        ProtocolSettingsError = 0x810e,

        /// <summary>
        /// 取得 Incorrect Slave ID。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_SLAVE_ID")]
        IncorrectSlaveId = 0x810f,

        /// <summary>
        /// 取得 Incorrect port hardware。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_PORT_HARDWARE")]
        IncorrectPortHardware = 0x8110,

        /// <summary>
        /// 取得 Wrong response time。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_WRONG_RESPONSE_TIME")]
        WrongResponseTime = 0x8111,

        /// <summary>
        /// 取得 Wrong retry time。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_WRONG_RETRY_TIME")]
        WrongRetryTime = 0x8112,

        /// <summary>
        /// 取得 Incorrect Interrupt time 1。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME1")]
        IncorrectInterruptTime1 = 0x8115,

        /// <summary>
        /// 取得 Incorrect Interrupt time 2。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME2")]
        IncorrectInterruptTime2 = 0x8116,

        /// <summary>
        /// 取得 Incorrect Interrupt time 3。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME3")]
        IncorrectInterruptTime3 = 0x8117,

        /// <summary>
        /// 取得 Incorrect Interrupt time 4。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME4")]
        IncorrectInterruptTime4 = 0x8118,

        /// <summary>
        /// 取得 Incorrect WTD。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_WTD")]
        IncorrectWtd = 0x8119,

        /// <summary>
        /// 取得 Wrong Scan Time。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_WRONG_SCAN_TIME")]
        WrongScanTime = 0x811a,

        /// <summary>
        /// 取得 Incorrect Device Address of remote settings。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_DEVICE_ADDRESS_OF_REMOTE_SETTINGS")]
        IncorrectDeviceAddressOfRemoteSettings = 0x811b,

        /// <summary>
        /// 取得 Incorrect log type。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_LOG_TYPE")]
        IncorrectLogType = 0x811c,

        /// <summary>
        /// 取得 Incorrect Latched device。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECt_LATCHED_DEVICE")]
        IncorrectLatchedDevice = 0x811d,

        /// <summary>
        /// 取得 Incorrect Y state when CPU stop。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_Y_STATE_WHEN_CPU_STOP")]
        IncorrectYStateWhenCpuStop = 0x811e,

        /// <summary>
        /// 取得 Incorrect communication loading of scan time。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_COMMUNICATION_LOADING_OF_SCAN_TIME")]
        IncorrectCommunicationLoadingOfScanTime = 0x811f,

        /// <summary>
        /// 取得 Illegal IP address。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_IP_ADDRESS")]
        IllegalIpAddress = 0x8130,

        /// <summary>
        /// 取得 Illegal net mask address。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_NET_MASK_ADDRESS")]
        IllegalNetmaskAddress = 0x8131,

        /// <summary>
        /// 取得 Illegal gateway address。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_GATEWAY_ADDRESS")]
        IllegalGatewayAddress = 0x8132,

        /// <summary>
        /// 取得 IP address filter error。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_IP_ADDRESS_FILTER_ERROR")]
        IpAddressFilterError = 0x8133,

        /// <summary>
        /// 取得 Static ARP filter error。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_STATIC_ARP_FILTER_ERROR")]
        StaticArpFilterError = 0x8135,

        /// <summary>
        /// 取得 Illegal network number。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_NETWORK_NUMBER")]
        IllegalNetworkNumber = 0x8137,

        /// <summary>
        /// 取得 Illegal node number。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_NODE_NUMBER")]
        IllegalNodeNumber = 0x8138,

        /// <summary>
        /// 取得 E-mail setting error。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_EMAIL_SETTING_ERROR")]
        EmailSettingError = 0x8139,

        /// <summary>
        /// 取得 Trigger setting error。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_TRIGGER_SETTING_ERROR")]
        TriggerSettingError = 0x813A,

        /// <summary>
        /// 取得 TCP-Socket setting error。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_TCP_SOCKET_SETTING_ERROR")]
        TcpSocketSettingError = 0x813B,

        /// <summary>
        /// 取得 UDP-Socket setting error。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_UDP_SOCKET_SETTING_ERROR")]
        UdpSocketSettingError = 0x813C,

        /// <summary>
        /// 取得 Web setting error。
        /// </summary>
        [LanguageKey("AS_PROTOCOL_EXCEPTION_CODE_WEB_SETTING_ERROR")]
        WebSettingError = 0x813E,

        #endregion
    }
}
