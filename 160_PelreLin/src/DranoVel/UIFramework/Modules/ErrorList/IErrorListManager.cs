using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.DranoVel.UIFramework.Modules.ErrorList
{
    /// <summary>
    /// 提供錯誤清單介面。
    /// </summary>
    public interface IErrorListManager : INotifyPropertyChanged
    {
        /// <summary>
        /// 取得或設定錯誤清單項目焦點
        /// </summary>
        IErrorListItem FocusItem { get; set; }

        /// <summary>
        /// 取得錯誤清單項目。
        /// </summary>
        IObservableCollection<IErrorListItem> Items { get; }

        /// <summary>
        /// 取得二次篩選的列表項目
        /// </summary>
        IEnumerable<IErrorListItem> FilteredItems { get; }

        /// <summary>
        /// The type choices offered for filtering the list, one entry per selectable type.
        /// </summary>
        IEnumerable<ErrorListTypeData> TypeSources { get; }

        /// <summary>
        /// The type currently picked from TypeSources to narrow the list.
        /// </summary>
        ErrorListTypeData SelectTypeData { get; set; }

        /// <summary>
        /// 取得或設定二次篩選是否顯示錯誤。
        /// </summary>
        bool IsShowErrors { get; set; }

        /// <summary>
        /// 取得或設定二次篩選是否顯示警告。
        /// </summary>
        bool IsShowWarnings { get; set; }

        /// <summary>
        /// 取得或設定二次篩選是否顯示訊息。
        /// </summary>
        bool IsShowInfos { get; set; }

        /// <summary>
        /// Number of items whose type is error, counted from Items apart from the show and hide
        /// toggles.
        /// </summary>
        int ErrorItemCount { get; }

        /// <summary>
        /// Number of items whose type is warning, counted apart from the show and hide toggles.
        /// </summary>
        int WarningItemCount { get; }

        /// <summary>
        /// Number of items whose type is message, counted apart from the show and hide toggles.
        /// </summary>
        int InfoItemCount { get; }

        /// <summary>
        /// 啟動錯誤清單顯示事件。
        /// </summary>
        event System.EventHandler<ErrorListEventArgs> ActivateLayout;

        /// <summary>
        /// 新增錯誤清單項目。
        /// </summary>
        /// <param name="compilerType">編譯器類型。</param>
        /// <param name="itemType">項目類型。</param> 
        /// <param name="description">項目描述。</param>
        /// <param name="program">項目程式。</param>
        /// <param name="position">項目位置。</param>
        /// <param name="errorCode">錯誤碼。</param>
        /// <param name="line">項目行號。</param>
        /// <param name="column">項目列號。</param>        
        void AddItem(ErrorListType compilerType, ErrorListItemType itemType, string description, string program, string position, string errorCode, int? line = null, int? column = null, int? row = null, System.Action onClick = null);

        /// <summary>
        /// 新增錯誤清單項目。
        /// </summary>
        /// <param name="item">錯誤清單項目</param>
        void AddItem(IErrorListItem item);

        /// <summary>
        /// 新增錯誤清單項目。
        /// </summary>
        /// <param name="items">錯誤清單項目集合</param>
        void AddRange(IEnumerable<IErrorListItem> items);

        /// <summary>
        /// 清除錯誤清單項目。
        /// </summary>
        void ClearItems();

        /// <summary>
        /// 清除錯誤清單項目。
        /// </summary>
        void ClearItems(ErrorListType compilerType);

        /// <summary>
        /// 顯示錯誤清單介面。
        /// </summary>
        void ShowLayout();

        /// <summary>
        /// 顯示錯誤清單介面。
        /// </summary>
        void ShowLayout(ErrorListType Type);
    }
}
