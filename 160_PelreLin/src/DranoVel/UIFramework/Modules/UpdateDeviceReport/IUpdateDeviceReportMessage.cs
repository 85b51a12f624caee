using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport
{
    /// <summary>
    /// 提供設備更新報告項目內容項目的行為與資料。
    /// </summary>
    public interface IUpdateDeviceReportMessage : IErrorListItem
    {
        /// <summary>
        /// 取得或設定設備更新報告彙總型別
        /// </summary>
        UpdateDeviceReportSummaryType SummaryType { get; set; }

        /// <summary>
        /// 取得或設定建議事項
        /// </summary>
        string Suggestion { get; set; }
    }
}
