using System;
using System.ComponentModel;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    /// <summary>
    /// 提供層佈介面的行為與資料。
    /// </summary>
    public interface ILayout : IDisplayModel, IKeyword, INotifyPropertyChanged
    {
        /// <summary>
        /// 開放或禁止激活層佈的行為。
        /// </summary>
        bool AllowActivate { get; set; }

        /// <summary>
        /// 開放或禁止關閉層佈的行為。
        /// </summary>
        bool AllowClose { get; set; }

        /// <summary>
        /// 開放或禁止右鍵選單的行為。
        /// </summary>
        bool AllowContextMenu { get; set; }

        /// <summary>
        /// 開放或禁止停靠層佈的行為。
        /// </summary>
        bool AllowDock { get; set; }

        /// <summary>
        /// 開放或禁止拖曳層佈的行為。
        /// </summary>
        bool AllowDrag { get; set; }

        /// <summary>
        /// 開放或禁止浮動層佈的行為。
        /// </summary>
        bool AllowFloat { get; set; }

        /// <summary>
        /// 開放或禁止隱藏層佈的行為。
        /// </summary>
        bool AllowHide { get; set; }

        /// <summary>
        /// 開放或禁止移動層佈的行為。
        /// </summary>
        bool AllowMove { get; set; }

        /// <summary>
        /// 取得或設定自動隱藏。
        /// </summary>
        bool AutoHidden { get; set; }

        /// <summary>
        /// 取得或設定關閉層佈的命令。
        /// </summary>
        ICommand CloseCommand { get; set; }

        /// <summary>
        /// 取得或設定層佈的內容。
        /// </summary>
        object Content { get; set; }

        /// <summary>
        /// 取得或設定層佈內容的識別碼。
        /// </summary>
        object ContentId { get; set; }

        /// <summary>
        /// 取得或設定層佈目前是否激活。
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// 取得或設定層佈目前是否關閉。
        /// </summary>
        bool IsClosed { get; set; }

        /// <summary>
        /// 取得或設定層佈目前是否開啟。
        /// </summary>
        bool IsOpened { get; set; }

        /// <summary>
        /// Read-only name of the layout object, kept apart from the display name, which is
        /// localized and can change.
        /// </summary>
        string ObjectName { get; }

        /// <summary>
        /// 取得或設定是否在標題上顯示圖示。
        /// </summary>
        bool ShowCaptionImage { get; set; }

        /// <summary>
        /// 取得或設定層佈的工具提示訊息。
        /// </summary>
        object ToolTip { get; set; }

        /// <summary>
        /// 激活層佈事件。
        /// </summary>
        event EventHandler Activated;

        /// <summary>
        /// 關閉層佈事件。
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        /// 未激活層佈事件。
        /// </summary>
        event EventHandler Inactivated;

        /// <summary>
        /// 載入層佈的狀態事件。
        /// </summary>
        event EventHandler<LoadStateEventArgs> LoadStateEvent;

        /// <summary>
        /// 開啟層佈事件。
        /// </summary>
        event EventHandler Opened;

        /// <summary>
        /// 激活層佈的行為。
        /// </summary>
        void Activate();

        /// <summary>
        /// 關閉層佈的行為。
        /// </summary>
        void Close();

        /// <summary>
        /// 未激活層佈的行為。
        /// </summary>
        void Inactivate();

        /// <summary>
        /// 開啟層佈的行為。
        /// </summary>
        void Open();
    }
}
