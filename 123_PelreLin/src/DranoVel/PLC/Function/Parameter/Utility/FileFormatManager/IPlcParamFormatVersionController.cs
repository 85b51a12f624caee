/*
 * Pairs a parameter setting and its XML with a target format version, loading and saving through
 * boolean results; the version strings live as constants.
 */
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Function.Parameter.Utility.FileFormatManager
{
    internal interface IPlcParamFormatVersionController
    {
        PlcParameterSetting ParameterSettingUnit { get; }
        XElement XmlSource { get; }
        string TargetVersion { get; }
        bool Save();
        bool Load();
    }

    internal struct PlcParamFormatVersionNo
    {
        internal const string FORMAT_VERSION_NODE = "FormatVersion";

        internal const string FORMAT_VERSION_PRE_RELEASE = "";

        internal const string FORMAT_VERSION_1001 = "V1.0.01";

        /// <summary>
        /// Aliases the 1001 string, so moving this alias retargets every use of the latest version.
        /// </summary>
        internal const string FORMAT_VERSION_LASTEST = FORMAT_VERSION_1001;
    }
}
