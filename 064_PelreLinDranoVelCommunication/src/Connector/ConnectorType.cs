namespace PelreLin.DranoVel.Communication.Connector
{
    /// <summary>
    /// 連線管道類別名稱定義
    /// </summary>
    public static class ConnectorType
    {
        /// <summary>
        /// 傳輸通道類型 - UART
        /// </summary>
        public const string UART = "UART";

        /// <summary>
        /// 傳輸通道類型 - TCP Server
        /// </summary>
        public const string TCP_SERVER = "TCP-Server";

        /// <summary>
        /// 傳輸通道類型 - TCP Client
        /// </summary>
        public const string TCP_CLIENT = "TCP-Client";

        /// <summary>
        /// 傳輸通道類型 - UDP Client
        /// </summary>
        public const string UDP_CLIENT = "UDP-Client";

        /// <summary>
        /// 傳輸通道類型 - UDP Broadcast Client
        /// </summary>
        public const string UDP_BROADCAST_CLIENT = "UDPBroadcast-Client";

        /// <summary>
        /// 傳輸通道類型 - Session Socket Client
        /// </summary>
        public const string SESSION_SOCKET_CLIENT = "Session Socket-Client";

        /// <summary>
        /// 傳輸通道類型 - USB
        /// </summary>
        public const string USB = "USB";

        /// <summary>
        /// 傳輸通道類型 - COMMGR CLIENT
        /// </summary>
        public const string COMMGR_CLIENT = "COMMGR-Client";
    }
}
