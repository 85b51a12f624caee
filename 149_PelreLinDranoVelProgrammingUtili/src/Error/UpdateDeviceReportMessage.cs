using PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport;

namespace PelreLin.DranoVel.Programming.Utility.Error
{
    /// <summary>
    /// 下載軟體錯誤訊息類別
    /// </summary>
    public class UpdateDeviceReportMessage : ErrorMessage, PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport.IUpdateDeviceReportMessage
    {
        /// <summary>
        /// 摘要類型
        /// </summary>
        /// <value>The summary type.</value>
        public UpdateDeviceReportSummaryType SummaryType { get; set; }

        /// <summary>
        /// 建議
        /// </summary>
        public string Suggestion { get; set; }
    }
}
