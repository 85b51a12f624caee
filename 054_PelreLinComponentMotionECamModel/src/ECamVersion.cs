namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// 數值總類<see cref="Model.ECamType"/>使用的版本號常數。
    /// <para></para>
    /// 請參考<see cref="Model.ECamType"/>回覆值說明。
    /// </summary>
    public enum ECamVersion
    {
        /// <summary>
        /// 表示該數據是原始版本(建議此版本支援程度是基於ECam 2.0。
        /// 
        /// T-CPS等舊版本PLC必搭此版本之數據。
        /// 此版本的ECam輔助編輯器將無法編輯R-1,R-0.5系列機型之數據。
        /// </summary>
        FileVersion_0 = 100,
        /// <summary>
        /// 表示該數據是改良(建議此版本支援程度是基於ECam 2.1)。
        /// 
        /// MA500 V0.78以下的版本導入此版本。
        /// 此版本的ECam輔助編輯器將無法編輯R-1,R-0.5系列機型之數據。
        /// </summary>
        FileVersion_1 = 101,
        /// <summary>
        /// 表示該數據是第二次改良(建議此版本支援程度是基於ECam 2.2)。
        /// 
        /// MA500 V0.78 以上版本導入此版本。此版本的ECam輔助編輯器將無法編輯R-1,R-0.5系列機型之數據。
        /// 新版ECam編輯器預設會輸出此版本
        /// </summary>
        FileVersion_2 = 102,
        /// <summary>
        /// 表示該數據是第二次改進(建議此版本支援程度是基於ECam 2.3)。
        /// 
        /// 實行此版本下ECam輔助編輯器將開始支援編輯R-1,R-0.5等全系列機型的數據。
        /// </summary>
        FileVersion_3 = 103,

        /// <summary>
        /// This value is not part of the 100-103 sequence above.
        /// </summary>
        FileVersion_200 = 200
    }
}
