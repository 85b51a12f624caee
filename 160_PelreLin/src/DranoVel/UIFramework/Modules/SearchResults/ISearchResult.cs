using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    /// <summary>
    /// 搜尋結果的紀錄。
    /// </summary>
    public interface ISearchResult
    {
        /// <summary>
        /// 目前搜尋的項目。
        /// </summary>
        IFindResultInfo SelectedItem { get; }

        /// <summary>
        /// 搜尋的項目集合。
        /// </summary>
        IEnumerable<IFindResultInfo> ResultItems { get; }

        /// <summary>
        /// 加入使用者搜尋的項目。
        /// </summary>
        /// <param name="items">使用者搜尋的項目集合。</param>
        void AddItems(IEnumerable<IFindResultInfo> items);

        /// <summary>
        /// 清除使用者搜尋的項目。
        /// </summary>
        void Clear();
    }
}
