using PelreLin.DranoVel.Programming.TextEditor.Folding;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.TextEditor.Interface
{
    /// <summary>
    /// Dut編輯相關
    /// </summary>
    interface IDutVmFunc
    {
        /// <summary>
        /// Dut的類別名稱
        /// </summary>
        string DutType { get; }

        /// <summary>
        /// 語法高亮度
        /// </summary>
        IHighlightingDefinition SyntaxHighlighting { get; }

        /// <summary>
        /// 折疊策略
        /// </summary>
        AbstractDiaFoldingStrategy FoldingStrategy { get; }

        /// <summary>
        /// 補全聯想功能按鈕
        /// </summary>
        FilterButtonVisibility CreateDefaultFilterButtonVisibility();

        /// <summary>
        /// 獲取補全資訊
        /// </summary>
        void AddCompletionData(IList<ICompletionData> data);

        /// <summary>
        /// Adds member entries for the given prefix to the caller's list instead of returning a new
        /// one, so entries from several sources can build up in one list.
        /// </summary>
        void AddMemberCompletionData(IList<ICompletionData> data, string prefix);

        /// <summary>
        /// 獲取自動化補全的block end string
        /// </summary>
        bool TryGetAutoCodeSnippetEndEmbrace(string startEmbrace, out string endEmbrace);

        /// <summary>
        /// 啟用函數浮窗功能，將所有的函數帶到對應的函數，動態提示用戶參數
        /// </summary>
        bool TryGetFunctionHintDescription(string input,out string text);
    }
}
