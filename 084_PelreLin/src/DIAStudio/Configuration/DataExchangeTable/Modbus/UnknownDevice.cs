using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DIAStudio.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// Modbus 未知設備
    /// </summary>
    public class UnknownDevice
    {
        /// <summary>
        /// 關鍵字
        /// </summary>
        public static string KeyID { get { return "UnknownDevice"; } }
        /// <summary>
        /// 顯示名稱
        /// </summary>
        public static string DisplayName { get { return UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_UNKNOWN_DEVICE"); } }
    }
}
