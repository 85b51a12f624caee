using System.Xml.Linq;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    /// <summary>
    /// 參數設定版本控制
    /// </summary>
    interface ITcParamFormatVersion
    {
        /// <summary>
        /// 參數設定專案檔
        /// </summary>
        TcParameterSetting ParameterSettingUnit { get; }

        /// <summary>
        /// XML檔
        /// </summary>
        XElement XmlSource { get; }

        /// <summary>
        /// 目前固定版本號
        /// </summary>
        string TargetVersion { get; }

        /// <summary>
        /// 存檔
        /// </summary>
        /// <returns></returns>
        bool Save();

        /// <summary>
        /// 讀檔
        /// </summary>
        /// <returns></returns>
        bool Load();
    }

    /// <summary>
    /// 設定版本資訊
    /// </summary>
    struct TcParamFormatVersionInfo
    {
        /// <summary>
        /// 節點
        /// </summary>
        internal const string FORMAT_VERSION_NODE = "FormatVersion";

        /// <summary>
        /// 刚开始没有版本
        /// </summary>
        internal const string FORMAT_VERSION_PRE_RELEASE = "";

        /// <summary>
        /// v1.0.01版本
        /// </summary>
        internal const string FORMAT_VERSION_1001 = "V1.0.01";

        /// <summary>
        /// 最新版本
        /// </summary>
        internal const string FORMAT_VERSION_LASTEST = "V1.0.01";
    }
}
