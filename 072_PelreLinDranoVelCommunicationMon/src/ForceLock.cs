namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// Edge that fires a trigger: a rising or a falling transition.
    /// </summary>
    public enum TRIGGER_SETTING
    {
        /// <summary>
        /// 上升觸發
        /// </summary>
        RISING_TRIGGER,

        /// <summary>
        /// 下降觸發
        /// </summary>
        FALLING_TRIGGER,
        ENABLE_TRIGGER,
        FALLING,
        NEGATIVE,
        POSITIVE,
        RISING,
        SHOW_TRIGGER,
    }


    /// <summary>
    /// Forced-signal commands; the two release values differ in scope, the selected section versus
    /// every Force Lock.
    /// </summary>
    public enum FORCE_LOCK_SETTING
    {
        /// <summary>
        /// 開啟強制開啟已接電源的Force Lock
        /// </summary>
        FORCE_ON,

        /// <summary>
        /// 開啟強制關閉已接電源的Force Lock
        /// </summary>
        FORCE_OFF,

        /// <summary>
        /// 釋放所選區段的Force Lock
        /// </summary>
        RELEASE_FORCE_LOCK,

        /// <summary>
        /// 釋放所有的Force Lock
        /// </summary>
        RELEASE_ALL_FORCE_LOCK,
        FORCE_FALSE,
        FORCE_TRUE,
        FREE_ADDRESS,
        FREE_ALL,
        RELEASE_ALL_FORCE_SETTING_LOCK,
        RELEASE_FORCE_SETTING_LOCK,
    }
}
