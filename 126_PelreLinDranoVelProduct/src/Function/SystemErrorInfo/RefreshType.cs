using System.Windows.Controls;
using PelreLin.DranoVel.Core.Base;
using PelreLin.DranoVel.Core.Common;
using PelreLin.DranoVel.Core.Utility.Log.Service;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product.CommunicationUtility;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.Product.Function.UIGlobalSetting;
using PelreLin.DranoVel.Product.Function.UIGlobalSetting.UserControls;
using PelreLin.DranoVel.UIFramework.Controls;
using PelreLin.DranoVel.Product.Model;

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
