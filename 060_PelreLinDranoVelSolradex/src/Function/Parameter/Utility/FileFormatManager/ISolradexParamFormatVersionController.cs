using System.Xml.Linq;

namespace PelreLin.DranoVel.Solradex.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// Converts the parameter XML between format versions on save and load. Save and Load return
    /// false when conversion did not succeed.
    /// </summary>
    internal interface ISolradexParamFormatVersionController
    {
        /// <summary>
        /// SOLRADEX 參數路徑物件
        /// </summary>
        SolradexParameterSetting ParameterSettingUnit
        {
            // Parameter setting unit whose data is converted.
            get;
        }

        /// <summary>
        /// 使用此 Controller 之 xml 物件
        /// </summary>
        XElement XmlSource
        {
            get;
        }

        /// <summary>
        /// 目標格式版本
        /// </summary>
        string TargetVersion
        {
            get;
        }

        /// <summary>
        /// 存檔時之轉換版本流程
        /// </summary>
        /// <returns>是否有轉換成功</returns>
        bool Save();

        /// <summary>
        /// 讀檔時之轉換版本流程
        /// </summary>
        /// <returns>是否有轉換成功</returns>
        bool Load();
    }
}
