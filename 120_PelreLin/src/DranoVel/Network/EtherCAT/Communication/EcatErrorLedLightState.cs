namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    /// <summary>
    /// Values are signed so that -1 can mean not supported.
    /// </summary>
    public enum EcatErrorLedLightState
    {
        /// <summary>
        ///     不支援或連接狀態不正常
        /// </summary>
        NotSupport = -1,

        /// <summary>
        ///     無錯誤
        /// </summary>
        NoError = 0,

        /// <summary>
        ///     警告
        /// </summary>
        Warning = 1,

        /// <summary>
        ///     錯誤
        /// </summary>
        Error = 2,

        // The light colours the main application's network view (098) sets.
        Off,
        Red,
        ErrorLedOff
    }
}
