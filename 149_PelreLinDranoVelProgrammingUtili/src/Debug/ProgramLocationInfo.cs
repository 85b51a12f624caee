namespace PelreLin.DranoVel.Programming.Utility.Debug
{
    /// <summary>
    /// Pairs a program location with the breakpoint change to apply there. The parameterless
    /// constructor leaves Location null and Status at Delete, the enum's zero value.
    /// </summary>
    public class ProgramLocationInfo
    {
        /// <summary>
        /// 初始化 ProgramLocationInfo 類別的新執行個體
        /// </summary>
        public ProgramLocationInfo()
        {
        }

        /// <summary>
        /// 初始化 ProgramLocationInfo 類別的新執行個體
        /// </summary>
        /// <param name="Location">程式位置參照點</param>
        /// <param name="Status">中斷點狀態</param>
        public ProgramLocationInfo(ProgramLocation Location, BreakPointStatus Status)
        {
            this.Location = Location;
            this.Status = Status;
        }

        /// <summary>
        /// 取得檔名資訊
        /// </summary>
        public ProgramLocation Location { get; set; }

        /// <summary>
        /// 中斷點狀態
        /// </summary>
        public BreakPointStatus Status { get; set; }

        /// <summary>
        /// 中斷點改變狀態
        /// </summary>
        public enum BreakPointStatus
        {
            /// <summary>
            /// 移除
            /// </summary>
            Delete,
            /// <summary>
            /// 增加
            /// </summary>
            Add,
            /// <summary>
            /// 暫停
            /// </summary>
            Paused,
            /// <summary>
            /// 一次一步，會進入Function Call
            /// </summary>
            StepIn,
            /// <summary>
            /// 一次一步，不會進入Function Call
            /// </summary>
            StepOver,
            // Marks of a breakpoint in the editor: the one execution is paused on, and the others.
            ON_FOCUS,
            SET
        }
    }
}
