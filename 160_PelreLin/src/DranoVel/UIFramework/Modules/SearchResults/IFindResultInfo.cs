using System;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    /// <summary>
    /// 搜尋結果的資料。
    /// </summary>
    public interface IFindResultInfo
    {
        /// <summary>
        /// 目標的位置。
        /// </summary>
        string TargetPosition { get; }

        /// <summary>
        /// 目標的內容。
        /// </summary>
        string TargetContent { get; }

        /// <summary>
        /// 提示資訊。
        /// </summary>
        object ToolTip { get; }

        /// <summary>
        /// 滑鼠雙擊行為。
        /// </summary>
        Action OnDoubleClick { get; }
    }
}
