/*
 * Carries a list of monitor tables together with the currently selected one.
 */
using PelreLin.DranoVel.Programming.Monitor.Model;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    /// <summary>
    /// 监看表参数
    /// </summary>
    public class MonitorTableArgs
    {
        /// <summary>
        /// 监控表列表
        /// </summary>
        public ObservableCollection<MonitorTable> MonitorTableList { get; set; }

        /// <summary>
        /// 已选择的监控表
        /// </summary>
        public MonitorTable SelectedMonitorTable { get; set; }

        /// <param name="monitorTableList">监控表列表</param>
        /// <param name="selectedMonitorTable">当前监控表</param>
        public MonitorTableArgs(ObservableCollection<MonitorTable> monitorTableList, MonitorTable selectedMonitorTable)
        {
            // Both values are stored as passed, with no null check, so the caller and this object
            // share the same collection and see each other's changes.
            this.MonitorTableList = monitorTableList;
            this.SelectedMonitorTable = selectedMonitorTable;
        }
    }
}
