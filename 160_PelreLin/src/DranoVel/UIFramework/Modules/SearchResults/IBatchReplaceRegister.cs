using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    /// <summary>
    /// 批次變更暫存器內的變數名
    /// </summary>
    public interface IBatchReplaceRegister
    {
        /// <summary>
        /// 批次 搜尋 更換 全部
        /// </summary>
        /// <param name="info">搜尋選項。</param>
        /// <param name="batchList">批次更換清單。</param>
        /// <returns>搜尋結果。</returns>
        IEnumerable<IFindResultInfo> BatchReplaceAll(IFindReplaceInfo info, IEnumerable<IBatchInfo> batchList);
    }
}
