using System;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// DIAScope 取樣觸發使用的 Bool 狀態比較資料型態
    /// </summary>
    public enum BoolStatus : Int16
    {
        /// <summary>
        /// 觸發條件檢視為 ON 時成立
        /// </summary>
        ON,
        /// <summary>
        /// 觸發條件檢視為 OFF 時成立
        /// </summary>
        OFF,
        /// <summary>
        /// 觸發條件檢視發現 上昇緣 時成立
        /// </summary>
        [LanguageKey("CMS_OSCILLOSCOPE_RISING_EDGE_TRIGGERED")]
        Rising_Edge_Triggered,
        /// <summary>
        /// 觸發條件檢視發現 下降緣 時成立
        /// </summary>
        [LanguageKey("CMS_OSCILLOSCOPE_RISING_EDGE_TRIGGERED")] // 文義同時適用, 不定義
        Falling_Edge_Triggered,
        /// <summary>
        /// 觸發條件檢視發現 上昇緣/下降緣 時成立
        /// </summary>
        [LanguageKey("CMS_OSCILLOSCOPE_RISING_FALLING_EDGE_TRIGGERED")]
        Rising_Or_Falling_Edge_Triggered,
    }

    /// <summary>
    /// DIAScope 取樣觸使用的 Bit 比較資料型態, 可對應 BOOL 狀態
    /// </summary>
    public enum BitType
    {
        /// <summary>
        /// 布林值
        /// </summary>
        BOOL
    }

    /// <summary>
    /// DIAScope 取樣觸使用的 Bit/DWORD 比較資料型態, 對應 DWORD
    /// </summary>
    public enum BitDwordType
    {
        /// <summary>
        /// 布林值
        /// </summary>
        BOOL,
        /// <summary>
        /// 雙字
        /// </summary>
        DWORD,
    }

    /// <summary>
    /// DIAScope 取樣觸使用的 Bit/WORD 比較資料型態, 對應 WORD
    /// </summary>
    public enum BitWordType
    {
        /// <summary>
        /// 布林值
        /// </summary>
        BOOL,
        /// <summary>
        /// 字元
        /// </summary>
        WORD,
    }
}
