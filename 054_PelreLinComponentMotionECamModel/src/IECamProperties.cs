namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// 表示E-Cam元件，可新增修改產生的限制條件參數.
    /// 該限制包含不同元件的共用參數，以及特定元件語降低調整頻率的設定參數
    /// </summary>
    public interface IECamProperties
    {
        /// <summary>
        /// 個別E－Cam Editor設定參數
        /// </summary>
        ECamEditorSetttingProperties CamEditorSettingProperties { get; }


        /// <summary>
        /// E-Cam元件單次編輯支持的最大E-Cam數量
        /// </summary>
        int MaxSupportECamNumber { get; }
    }
}
