namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Consecutive codes 4096, 4097 and 4098 (0x1000 to 0x1002) pick which retained areas are
    /// cleared.
    /// </summary>
    public enum TableInitialStatus
    {
        /// <summary>
        /// 清除保持區
        /// </summary>
        RetainArea = 4096,
        /// <summary>
        /// 清除非保持區
        /// </summary>
        NonRetainArea = 4097,
        /// <summary>
        /// 清除保持區和非保持區
        /// </summary>
        RetainAndNonRetainArea = 4098,
        /// <summary>
        /// The Corner controller's table initialisations: factory, default and all values.
        /// </summary>
        Factory = 4099,
        Default = 4100,
        All = 4101,
        // added for 123: the PLC's "initial values take effect" table command (next code after All).
        Ins_10009 = 4102,
    }
}
