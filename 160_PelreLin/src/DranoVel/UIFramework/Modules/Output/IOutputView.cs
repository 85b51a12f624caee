namespace PelreLin.DranoVel.UIFramework.Modules.Output
{
    /// <summary>
    ///  提供編譯輸出檢視器的行為介面。
    /// </summary>
    public interface IOutputView
    {
        /// <summary>
        /// 清除輸出內容。
        /// </summary>
        void Clear();

        /// <summary>
        /// 卷軸捲動到最底部。
        /// </summary>
        void ScrollToEnd();

        /// <summary>
        /// 輸出之文字不附加換行符號至輸出字串的尾端。
        /// </summary>
        /// <param name="text">一字串。</param>
        void AppendText(string text);

        /// <summary>
        /// 輸出之文字並將換行符號附加在字串尾端。
        /// </summary>
        /// <param name="text">一字串。</param>
        void AppendLineText(string text);

        /// <summary>
        /// 輸出並設定文字。
        /// </summary>
        /// <param name="text">一字串。</param>
        void SetText(string text);
    }
}
