/*
 * Declares the contract for objects that save and load parameter data as an XElement for a target
 * format version, along with the format version strings.
 */
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter.Utility.FileFormatManager
{
    internal interface IQuamevikParamFormatVersionController
    {
        IQuamevikParameterSetting ParameterSettingUnit { get; }
        XElement XmlSource { get; }
        string TargetVersion { get; }

        bool Save();
        bool Load();
    }

    /// <summary>
    /// Same contract as the interface above, but with no IQuamevikParameterSetting member.
    /// </summary>
    internal interface IQuamevikParamFormatVersionController_Axis
    {
        XElement XmlSource { get; }
        string TargetVersion { get; }

        bool Save();
        bool Load();
    }
    internal struct QuamevikParamFormatVersionNo
    {
        internal const string FORMAT_VERSION_NODE = "FormatVersion";

        internal const string FORMAT_VERSION_PRE_RELEASE = "";
        internal const string FORMAT_VERSION_1001 = "V1.0.01";

       /// <summary>
       /// This holds the same text as FORMAT_VERSION_1001, so V1.0.01 is both the newest format and
       /// the only numbered one.
       /// </summary>
       internal const string FORMAT_VERSION_LASTEST = "V1.0.01";
    }
}
