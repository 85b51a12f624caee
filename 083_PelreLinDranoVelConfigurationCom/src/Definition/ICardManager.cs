namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Definition
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 虛擬機架的卡片管理器
    /// </summary>
    public interface ICardManager : IDisposable
    {
        /// <summary>
        /// 取得此Module內的卡片集合
        /// </summary>
        List<ICard> CardList { get; }

        /// <summary>
        /// 取得目前卡片集合的View
        /// </summary>
        /// <returns>回傳當下卡片集合的View</returns>
        object GetView();
    }
}
