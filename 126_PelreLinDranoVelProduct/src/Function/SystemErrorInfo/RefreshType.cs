using System.Windows.Controls;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.SysInformation;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// 定義了介面刷新的類型
    /// </summary>
    public enum RefreshType
    {
        /// <summary>
        /// 一開始打開的狀態
        /// </summary>
        FirstOpen,
        /// <summary>
        /// 刷新按鈕的刷新狀態
        /// </summary>
        RefreshBtn,
        /// <summary>
        /// 語系調用刷新
        /// </summary>
        LanguageChange,
        /// <summary>
        /// 非提示性的刷新，不會有錯誤訊息提示
        /// </summary>
        NonMessageShow
    }
}
