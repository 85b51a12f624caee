/*
 * Internal contracts for versioned parameter files. The XML controller exposes the file's firmware
 * and format versions alongside a target version, and offers Save plus a Load that takes the
 * device firmware version. The CSV controller exports with a resource and imports rows keyed by
 * int. A struct lists the known format version strings.
 */
using PelreLin.DranoVel.Vfd.Function.Parameter;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Function.Parameter.Utility.FileFormatManager
{
  internal interface IVfdParamFormatVersionController
  {
    VfdParameterSettingBase ParameterSettingUnit { get; }
    XElement XmlSource { get; }
    string TargetVersion { get; }
    string FwVersionInFile { get; }
    string CurrentVersionInFile { get; }
    bool Save();
    bool Load(string deviceFwVersion);
  }

  internal interface ICsvVersionController
  {
    VfdParameterSettingBase ParameterSettingUnit { get; }
    string Version { get; }
    bool Export(string fullPath, IVfdResource vfdResource);
    bool Import(System.Collections.Generic.IDictionary<int, System.Collections.Generic.IList<string>> importFile);
  }

  // Doc: Format version history.docx
  internal struct VfdParamFormatVersionNo
  {
    internal const string FORMAT_VERSION_NODE = "FormatVersion";
    internal const string FORMAT_VERSION_PRE_RELEASE = "";
    internal const string FORMAT_VERSION_1001 = "V1.0.01";  // 04/25/2017 - Data key
    internal const string FORMAT_VERSION_1002 = "V1.0.02";  // 07/12/2021
    /// <summary>
    /// The latest alias points at the 1002 constant, so adding a new version means updating this
    /// alias as well.
    /// </summary>
    internal const string FORMAT_VERSION_LASTEST = FORMAT_VERSION_1002;
  }
}
