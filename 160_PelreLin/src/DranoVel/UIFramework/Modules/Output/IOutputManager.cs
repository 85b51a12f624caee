namespace PelreLin.DranoVel.UIFramework.Modules.Output
{
    /// <summary>
    ///  提供編譯輸出管理器的行為介面。
    /// </summary>
    public interface IOutputManager
    {
        /// <summary>
        /// 啟動輸出顯示事件。
        /// </summary>
        event System.EventHandler ActivateLayout;

        /// <summary>
        /// 輸出之文字並將換行符號附加在字串尾端。
        /// </summary>
        /// <param name="text">一字串。</param>
        void AppendLine(string text);

        /// <summary>
        /// 輸出之文字不附加換行符號至輸出字串的尾端。
        /// </summary>
        /// <param name="text">一字串。</param>
        void Append(string text);

        /// <summary>
        /// 清除輸出訊息。
        /// </summary>        
        void Clear();

        /// <summary>
        /// 顯示編譯輸出介面。
        /// </summary>
        void ShowLayout();
    }
}
