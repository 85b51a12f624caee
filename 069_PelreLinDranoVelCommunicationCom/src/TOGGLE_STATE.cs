namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    /// <summary>
    /// 開關狀態。
    /// </summary>
    public enum TOGGLE_STATE : int
    {
        /// <summary>
        /// 開啟。
        /// </summary>
        ON = 0,

        /// <summary>
        /// 關閉。
        /// </summary>
        OFF = 1,
    }
}
