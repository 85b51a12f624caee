/*
 * Marks how a parameter differs from its reference values. Members 0 to 7 are sums of 1 (default),
 * 2 (device) and 4 (project). For example, DefaultAndProject is 5, which is 1 + 4, and All is 7.
 * The members after All have no explicit value, so they run from 8 (Unknown) to 16 (Editing). They
 * lie outside the 0 to 7 combinations and carry no language key.
 */
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// 標示當前參數狀態
    /// </summary>
    public enum ModifiedType
    {
        [LanguageKey(nameof(LanguageKeyConstant.COM_MODIFIED_TYPE_NONE))]
        None = 0, // 此參數無異動
        [LanguageKey(nameof(LanguageKeyConstant.COM_MODIFIED_TYPE_DEFAULT))]
        Default = 1, // 此參數與預設值不同
        [LanguageKey(nameof(LanguageKeyConstant.COM_MODIFIED_TYPE_DEVICE))]
        Device = 2, // 此參數與設備值不同
        [LanguageKey(nameof(LanguageKeyConstant.COM_MODIFIED_TYPE_DEFAULT_DEVICE))]
        DefaultAndDevice = 3, // 此參數與預設值及廠端設備值不同
        [LanguageKey(nameof(LanguageKeyConstant.COM_MODIFIED_TYPE_PROJECT))]
        Project = 4, // 此參數與專案值不同
        [LanguageKey(nameof(LanguageKeyConstant.COM_MODIFIED_TYPE_DEFAULT_PROJECT))]
        DefaultAndProject = 5, // 此參數與預設值及專案值不同
        [LanguageKey(nameof(LanguageKeyConstant.COM_MODIFIED_TYPE_DEVICE_PROJECT))]
        DeviceAndProject = 6, // 此參數與廠端設備值及專案值不同
        [LanguageKey(nameof(LanguageKeyConstant.COM_MODIFIED_TYPE_ALL))]
        All = 7, // 此參數與預設值及廠端設備值及專案值不同
        // Members the motion controller (117) uses, beside the ones above.
        Unknown, Unmodifen, ValueModified, PageModified, BufferData, RealtimeData, ParameterSetting, Clear,
        // used by the PLC parameters (123)
        Editing
    }
}
