namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    /// <summary>
    /// A document panel in the document area. DocumentCanOpenMaxQuantity limits how many can be
    /// open at once.
    /// </summary>
    public interface IDocumentPanel : ILayoutPanel
    {
        /// <summary>
        /// 備註。
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 文件頁尾訊息。
        /// </summary>
        string Footer { get; }

        /// <summary>
        /// 是否為目前活動文件
        /// </summary>
        bool IsCurrentDocumentPanel { get; set; }

        /// <summary>
        /// 取得或設定是否於關閉文件時一併關閉其所佔用的資源.
        /// </summary>
        bool IsEnableDisposeWhenClosed { get; set; }

        /// <summary>
        /// 取得或設定是否顯示載入中的裝飾。
        /// </summary>
        bool IsShowLoadingDecorator { get; set; }

        /// <summary>
        /// 是否顯示目前頁面內容，若不需顯示,則不展開(建構子內容)。
        /// </summary>
        bool IsShowOnScreen { get; }

        /// <summary>
        /// 文件標題。
        /// </summary>
        string Text { get; }

        /// <summary>
        /// 當打印文件時會呼叫此行為來判斷是否被允許進行打印。
        /// </summary>
        /// <param name="sender">此打印文件的發送者。</param>
        /// <returns>是否允許進行打印動作的執行。</returns>
        bool CanPrintDocument(object sender);

        /// <summary>
        /// 呼叫打印文件。
        /// </summary>
        /// <param name="sender">此打印文件的發送者。</param>
        /// <returns>是否打印成功。</returns>
        bool PrintDocument(object sender);

        /// <summary>
        /// Writes the document's state into the given element.
        /// </summary>
        void SaveDocument(System.Xml.Linq.XElement element);
    }
}
