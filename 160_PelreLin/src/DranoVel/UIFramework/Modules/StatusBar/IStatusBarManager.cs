using System.Collections.Generic;
using Caliburn.Micro;

namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    /// <summary>
    /// 提供管理狀態列的行為介面。
    /// </summary>
    public interface IStatusBarManager
    {
        /// <summary>
        /// 取得狀態列欄位集合。
        /// </summary>
        IObservableCollection<StatusBarItem> Fields { get; }

        /// <summary>
        /// 取得狀態列空白欄位集合。
        /// </summary>
        IList<BlankStatusBar> BlankFields { get; }

        /// <summary>
        /// 取得狀態列進度條欄位。
        /// </summary>
        ProgressStatusBar ProgressStatusBar { get; }

        /// <summary>
        /// 取得狀態列位置欄位。
        /// </summary>
        PositionStatusBar PositionStatusBar { get; }

        /// <summary>
        /// 取得主面板本身。
        /// </summary>
        StatusBar StatusBar { get; }

        /// <summary>
        /// 根據索引值傳回狀態列欄位。
        /// </summary>
        /// <param name="index">索引值。</param>
        /// <returns>狀態列欄位。</returns>
        StatusBarItem GetField(int index);

        /// <summary>
        /// 將狀態列欄位加入到狀態列管理器當中。
        /// </summary>
        /// <param name="item">狀態列欄位。</param>
        void AddField(StatusBarItem item);

        /// <summary>
        /// 將狀態列欄位加入到狀態列管理器當中。
        /// </summary>
        /// <param name="items">狀態列欄位集合。</param>
        void AddFields(IEnumerable<StatusBarItem> items);
    }
}
