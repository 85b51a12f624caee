namespace PelreLin.DranoVel.Plc.Function.Online
{
    /// <summary>
    /// 工具的檢查項目
    /// </summary>
    public class CheckItem
    {
        /// <summary>
        /// 功能名稱
        /// </summary>
        public string FunctionName { get; set; } = "";

        /// <summary>
        /// 錯誤訊息
        /// </summary>
        public string ErrorMessage { get; set; } = "";
    }
}
