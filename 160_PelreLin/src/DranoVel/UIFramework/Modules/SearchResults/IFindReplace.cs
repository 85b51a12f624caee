using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    /// <summary>
    /// 提供搜尋與取代的行為介面。
    /// </summary>
    public interface IFindReplace
    {
        /// <summary>
        /// 搜尋全部。
        /// </summary>
        /// <param name="info">搜尋選項。</param>
        /// <returns>搜尋結果。</returns>
        IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info);

        /// <summary>
        /// 搜尋。
        /// </summary>
        /// <param name="info">搜尋選項。</param>
        /// <returns>搜尋結果。</returns>
        bool FindNext(IFindReplaceInfo info);

        /// <summary>
        /// 取代。
        /// </summary>
        /// <param name="info">取代選項。</param>
        /// <returns>搜尋結果。</returns>
        bool Replace(IFindReplaceInfo info);

        /// <summary>
        /// 取代全部。
        /// </summary>
        /// <param name="info">取代選項。</param>
        /// <returns>搜尋結果。</returns>
        IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info);
    }
}
