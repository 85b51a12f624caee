using System;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.UIFramework.Modules.ErrorList
{
    /// <summary>
    /// 提供錯誤清單內容項目的行為與資料。
    /// </summary>
    public interface IErrorListItem : IDisposable
    {
        /// <summary>
        /// Selects which compile stage produced this item, so ClearItems(ErrorListType) can remove
        /// one stage's items without touching the others.
        /// </summary>
        ErrorListType CompilerType { get; set; }

        /// <summary>
        /// 取得或設定項目的描述。
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// 取得或設定項目的程式。
        /// </summary>
        string Program { get; set; }

        /// <summary>
        /// 取得或設定項目的位置。
        /// </summary>
        string Position { get; set; }

        /// <summary>
        /// 取得或設定項目的錯誤代碼。
        /// </summary>
        string ErrorCode { get; set; }

        /// <summary>
        /// 取得或設定項目的行號。
        /// </summary>
        int? Line { get; set; }

        /// <summary>
        /// 取得或設定項目的列號。
        /// </summary>
        int? Column { get; set; }

        /// <summary>
        /// 取得或設定項目的資料矩陣列號.
        /// </summary>
        int? Row { get; set; }

        /// <summary>
        /// 取得或設定項目的類型。
        /// </summary>
        ErrorListItemType ItemType { get; set; }

        /// <summary>
        /// 取得或設定項目滑鼠雙擊的行為。
        /// </summary>
        Action OnClick { get; set; }
    }
}
