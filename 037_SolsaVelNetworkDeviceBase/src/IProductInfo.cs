/*
 * Describes a product module: its detailed module type, device type and version info, and whether
 * it supports parameter mapping. It also holds an editable comment and a nullable enabled flag,
 * and provides name lookups.
 */
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase.Module;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    public interface IProductInfo
    {
        DetailModuleType DetailModuleType { get; }

        DeviceType DeviceType { get; }

        ModuleVersionInfo ModuleVersionInfo { get; }

        /// <summary>
        /// 導入模組的參數映射檔案
        /// </summary>
        bool SupportModuleParamMapping { get; }

        string Comment { get; set; }

        bool? Enabled { get; set; }

        string Name { get; }

        string GetModuleLabelName();

        string GetModuleTypeName();
    }
}
