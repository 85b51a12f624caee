using System;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    /// <summary>
    /// 提供 FindAllReference
    /// </summary>
    public interface IFindAllReference
    {
        /// <summary>
        /// 搜尋所有參考事件。
        /// </summary>
        event Action<IFindReplaceInfo> FindAllReferenceEvent;
    }
}
