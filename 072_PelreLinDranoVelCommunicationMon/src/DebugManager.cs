using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Utility.Debug;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// Debug session control. Methods that return void report their results through the handler
    /// delegates declared below, not through return values.
    /// </summary>
    public interface IDebugManger
    {
        /// <summary>
        /// 重新取得偵錯點
        /// </summary>
        /// <returns>偵錯點清單</returns>
        List<ProgramLocationInfo> ReloadBreakPoints();

        /// <summary>
        /// 開始偵錯
        /// </summary>
        void StartDebug();

        /// <summary>
        /// 嘗試加入偵錯點，不保證一定有成功加入
        /// </summary>
        /// <returns>true 為保證可以加入</returns>
        bool TryAddBreakPoint(ProgramLocation location);

        /// <summary>
        /// 嘗試移除偵錯點，不保證一定有成功移除
        /// </summary>
        /// <returns>true 為保證可以移除</returns>
        bool TryDeleteBreakPoint(ProgramLocation location);

        /// <summary>
        /// 清除所有偵錯點
        /// </summary>
        void ClearAllBreakPoints();

        /// <summary>
        /// 下一個偵錯點
        /// </summary>
        void NextBreakpoint();

        /// <summary>
        /// 跳過目前執行的梯形圖
        /// </summary>
        void StepOver();

        /// <summary>
        /// 跳出目前梯形圖
        /// </summary>
        void StepOut();

        /// <summary>
        /// 跳至目前執行步驟
        /// </summary>
        void GoToCurrentStep();

        /// <summary>
        /// 進入目前梯形圖
        /// </summary>
        void TraceInto();

        /// <summary>
        /// 連續執行
        /// </summary>
        void ContinueRun();

        /// <summary>
        /// 停止連續執行
        /// </summary>
        void StopContinueRun();

        /// <summary>
        /// 結束除錯
        /// </summary>
        void StopDebug();

        /// <summary>
        /// 取得目前步驟
        /// </summary>
        ProgramLocation GetCurrentStepNum();
    }

    /// <summary>
    /// Completion callbacks; each carries the ResultStatus of the request, and the break-point
    /// callbacks also carry the location involved.
    /// </summary>
    public delegate void StartDebugHandler(ResultStatus status);

    public delegate void StopDebugHandler(ResultStatus status);

    public delegate void AddBreakPointHandler(ProgramLocation location, ResultStatus status);

    public delegate void DeleteBreakPointHandler(ProgramLocation location, ResultStatus status);

    public delegate void ClearAllBreakPointsHandler(ResultStatus status);

    public delegate void StartContinueRunHandler(ResultStatus status);

    public delegate void StopContinueRunHandler(ResultStatus status);
    
    /// <summary>
    /// Raised with the location once the view is ready to move to it, with no status.
    /// </summary>
    public delegate void GoToPositionReadyHandler(ProgramLocation location);
}
