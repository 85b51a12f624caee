/*
 * Monitoring contracts for SFC items: a running flag, plus a derived contract that adds
 * RunningTime held as a string.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public interface ISFCMonitorItem
    {
        /// <summary>
        /// 已啟動且正在執行中的動作
        /// </summary>
        bool IsRunningItem { get; set; }
    }

    public interface ISFCMonitorItemTime : ISFCMonitorItem
    {
        /// <summary>
        /// uint 32 時間
        /// </summary>
        string RunningTime { get; set; } 

    }
}
