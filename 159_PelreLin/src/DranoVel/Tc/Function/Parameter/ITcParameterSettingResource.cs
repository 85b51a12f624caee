using System.Xml.Linq;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    /// <summary>
    /// 參數設定表相關功能提供本體的資訊
    /// </summary>
    public interface ITcParameterSettingResource : ITcDeviceInfo
    {
        /// <summary>
        /// 開啟設定檔
        /// 參數設定功能表讀取本體所記錄的XML設定資料
        /// </summary>
        /// <returns></returns>
        XElement ReadParameterData();
    }
}
