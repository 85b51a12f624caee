namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    /// <summary>
    /// -1 means not supported. The values after it count up from 0, starting at Bootstrap.
    /// </summary>
    public enum EcatRunLedLightState
    {
        /// <summary>
        ///     不支援時
        /// </summary>
        NotSupport = -1,

        Bootstrap,

        Init,

        PreOp,

        SafeOp,

        /// <summary>
        ///     運作狀態
        /// </summary>
        Operational,

        // The light colours the main application's network view (098) sets.
        Off,
        Green,
        Blink,
        RunLedOn
    }
}
