using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport
{
    /// <summary>
    ///  提供更新設備報告管理器的行為介面。
    /// </summary>
    public interface IUpdateDeviceReportManager
    {
        /// <summary>
        /// 取得圖表彙總部分
        /// </summary>
        ICollection<UpdateDeviceReportSummary> ReportSummaries { get; }

        /// <summary>
        /// 取得項目訊息部分
        /// </summary>
        ICollection<IUpdateDeviceReportMessage> ReportMessages { get; }

        /// <summary>
        /// 取得圖表資料
        /// </summary>
        ICollection<UpdateDeviceReportChartData> ReportChartData { get; }

        /// <summary>
        ///取得 Pair&lt;彙總型別，項目訊息 collection&gt;
        /// </summary>
        Dictionary<UpdateDeviceReportSummaryType, Collection<IUpdateDeviceReportMessage>> ReportMessagePairs { get; }

        /// <summary>
        /// 顯示更新設備報告介面。
        /// </summary>
        void ShowReport();

        /// <summary>
        /// 增加訊息項目
        /// </summary>
        /// <param name="item">報告訊息項目</param>
        void AddItem(IUpdateDeviceReportMessage item);

        /// <summary>
        /// 清除訊息項目
        /// </summary>
        void ClearItems();

        /// <summary>
        /// 讀取更新設備報告訊息
        /// </summary>
        /// <param name="summaryIndex">彙總摘要</param>
        /// <param name="messageType">報告訊息類型</param>
        void LoadReportMessages(int summaryIndex, string messageType);

        /// <summary>
        /// 讀取更新設備報告訊息
        /// </summary>
        /// <param name="summaryIndex">彙總摘要</param>
        void LoadReportMessages(int summaryIndex);

        /// <summary>
        /// 讀取更新設備圖表資料
        /// </summary>
        /// <param name="summaryIndex">彙總摘要</param>
        void LoadReportChartData(int summaryIndex);

        /// <summary>
        /// 啟動更新設備報告顯示事件。
        /// </summary>
        event EventHandler<EventArgs> ActivateReport;
    }
}
