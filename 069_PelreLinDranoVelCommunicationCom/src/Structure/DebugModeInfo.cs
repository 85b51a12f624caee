namespace PelreLin.DranoVel.Communication.CommProcessUtility.Structure
{
    /// <summary>
    /// 除錯模式資訊
    /// </summary>
    public class DebugModeInfo
    {
        /// <summary>
        /// 無 Asynchronous Cycle 時繼續執行所用的掃描時間
        /// </summary>
        private static readonly ushort CONTINUE_RUN_SCAN_TIME = 20;

        /// <summary>
        /// 建構式
        /// </summary>
        public DebugModeInfo()
        {
            // The constructor shares Reset, so a new instance starts with step 0, no device
            // address and the continue-run scan time.
            Reset();
        }

        /// <summary>
        /// 目前單步執行的程式步數
        /// </summary>
        public uint StepNumber { get; set; }

        /// <summary>
        /// 目前的中斷點步數
        /// </summary>
        public uint BreakPointStepNumber { get; set; }

        /// <summary>
        /// 目前單步執行的程式所在的裝置位址
        /// </summary>
        public int UDeviceAddr { get; set; }

        /// <summary>
        /// 使用者所設定的掃描時間
        /// </summary>
        public ushort ScanTime { get; set; }

        /// <summary>
        /// 檔案名稱
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 重設
        /// </summary>
        public void Reset()
        {
            StepNumber = 0;
            // -1 marks that no device address is set yet; real addresses are expected to be zero
            // or above.
            UDeviceAddr = -1;
            // Reset leaves BreakPointStepNumber and FileName as they are; only the step, address
            // and scan time go back to defaults.
            ScanTime = CONTINUE_RUN_SCAN_TIME;
        }

        /// <summary>
        /// 初始化掃描時間
        /// </summary>
        public void InitScanTime()
        {
            // This restores the scan time alone, so step and address survive, unlike Reset.
            ScanTime = CONTINUE_RUN_SCAN_TIME;
        }
    }
}
