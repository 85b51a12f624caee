using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport
{
    /// <summary>
    /// 提供設備更新報告摘要型別
    /// </summary>
    public enum UpdateDeviceReportSummaryType
    {
        /// <summary>
        /// 任務
        /// </summary>
        [LanguageKey("PRG_Task")]
        Tasks,
        /// <summary>
        /// 程式
        /// </summary>
        [LanguageKey("PRG_Program")]
        Programs,
        /// <summary>
        /// 函數
        /// </summary>
        [LanguageKey("PRG_FunctionBlock")]
        FunctionBlocks,
        /// <summary>
        /// 變數
        /// </summary>
        [LanguageKey("PRG_Variable")]
        Variables,
        /// <summary>
        /// 所有
        /// </summary>
        [LanguageKey("BOP_ALL")]
        All,        
    }
}
