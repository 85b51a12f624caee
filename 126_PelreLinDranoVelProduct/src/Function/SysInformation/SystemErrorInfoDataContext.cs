namespace PelreLin.DranoVel.Product.Function.SysInformation
{
    /// <summary>
    /// DataContext 來源類型
    /// </summary>
    public enum SystemErrorInfoDataContext
    {
        /// <summary>
        /// 系統資訊
        /// </summary>
        SystemInformation,
        /// <summary>
        /// 錯誤診斷資訊
        /// </summary>
        ErrorInformation,
        /// <summary>
        /// 錯誤檢查表
        /// </summary>
        ErrorCheckList,
        /// <summary>
        /// 程式異動的 Log
        /// </summary>
        ProgramChangeLog,
        /// <summary>
        /// 系統狀態異動的 Log
        /// </summary>
        StatusChangeLog,
        /// <summary>
        /// The alarm the device has now (a drive's current alarm)
        /// </summary>
        CurrentError
    }
}
