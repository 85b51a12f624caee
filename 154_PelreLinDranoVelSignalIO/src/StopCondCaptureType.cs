namespace PelreLin.DranoVel.SignalIO
{
    /// <summary>
    /// 宣告停止蒐集訊號的類型
    /// </summary>
    public enum StopCondCaptureType
    { 
        /// <summary>
        /// 以時間計算
        /// </summary>
        Time,
        
        /// <summary>
        /// 以資料量計算
        /// </summary>
        Points
    }
}
