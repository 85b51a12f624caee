/*
 * Decides whether a selected device type fits an imported project. First the selected type is
 * reduced to a product suffix, and the project's type string is turned into a comparable suffix.
 * When a device is selected, the project's machine type code can override that suffix, and then a
 * fixed series table decides the result. Codes, types or suffixes outside that table count as a
 * match.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Modules.General
{
    /// <summary>
    /// 设备匹配检查器
    /// </summary>
    public class DeviceChecker
    {
        /// <summary>
        /// 检查选择的机种与导入的专案类型是否匹配
        /// </summary>
        /// <param name="deviceProductType">选择的机种类型</param>
        /// <param name="importFileDeviceType">导入的专案文件类型（ProductType）</param>
        /// <param name="importMachineType">导入的专案机种类型（MachineType）</param>
        /// <param name="isSelectDevice">是否已选择设备</param>
        /// <returns>如果匹配返回true，不匹配返回false</returns>
        public static bool isDeviceMatch(string deviceProductType, string importFileDeviceType, int? importMachineType,bool isSelectDevice)
        {
            // Stays empty when the imported type string is null or empty; an empty suffix falls
            // through every series check below and yields true.
            string importProductSuffix = string.Empty;

            // DVP-ES3 series names are compared whole; all other selected types are first cut down
            // to their product suffix.
            if (!DeviceOption.IsDvpEs3Series(deviceProductType))
            {
                deviceProductType = DeviceOption.GetProductSuffix(deviceProductType);
            }
            // 获取导入专案的产品类型前缀
            if (!string.IsNullOrEmpty(importFileDeviceType))
            {
                // 判断是否为AS系列
                if (importFileDeviceType.Contains("AS"))
                {
                    // A substring test, case-sensitive, so any type string containing "AS" is
                    // treated as the AS series.
                    importProductSuffix = "AS";
                }
                else if (DeviceOption.IsDvpEs3Series(importFileDeviceType))
                {
                    importProductSuffix = importFileDeviceType;
                }
                else
                {
                    importProductSuffix = DeviceOption.GetProductSuffix(importFileDeviceType);
                }
            }

            // The project's machine type is converted first, because a recognised code overrides
            // the suffix taken from the type string.
            int machineType = DeviceOption.GetMachineType(importMachineType);

            // Without a selected device, no comparison is made and the method always returns true.
            if (isSelectDevice)
            {
                if (IsVFDMachineSeries(machineType))
                {
                    importProductSuffix = "VFD";
                }
                else if (IsDVPMachineSeries(machineType))
                {
                    // Code 800 maps to "DVP-ES3" and is then grouped with DVP-EX3 below.
                    importProductSuffix = "DVP-ES3";
                }
                else if (IsASMachineSeries(machineType))
                {
                    importProductSuffix = "AS";
                }
                // AS系列和非AS系列必须完全匹配
                if (importProductSuffix == "DVP-ES3" || importProductSuffix == "DVP-EX3")
                {
                    // ES3 and EX3 projects accept either ES3 or EX3 devices. For example,
                    // importing suffix DVP-ES3 onto DVP-EX3 gives true, and onto DVP-SX3 gives
                    // false.
                    if (deviceProductType == "DVP-ES3" || deviceProductType == "DVP-EX3")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if(importProductSuffix == "DVP-SV3" || importProductSuffix == "DVP-SX3")
                {
                    // SV3 and SX3 accept each other and reject every other device type.
                    if (deviceProductType == "DVP-SV3" || deviceProductType == "DVP-SX3")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // AS and VFD projects need an exact suffix match; any other project suffix
                    // reaching here is accepted.
                    if (importProductSuffix == "AS")
                    {
                        if (deviceProductType != "AS")
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (importProductSuffix == "VFD")
                        {
                            if (deviceProductType != "VFD")
                            {
                                return false;
                            }
                        }

                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only for codes 600 and 300; null gives false.
        /// </summary>
        private static bool IsASMachineSeries(int? prj_MachineType)
        {
            if (prj_MachineType == null)
                return false;

            return prj_MachineType == 600 || prj_MachineType == 300;
        }

        public static bool IsVFDMachineSeries(int? prj_MachineType)
        {
            if (prj_MachineType == null)
                return false;

            // True only for codes 3, 6, 8, 9, 12, 13 and 15; null gives false.
            return prj_MachineType == 6
                || prj_MachineType == 8
                || prj_MachineType == 9
                || prj_MachineType == 3
                || prj_MachineType == 13
                || prj_MachineType == 12
                || prj_MachineType == 15;
        }

        public static bool IsDVPMachineSeries(int? prj_MachineType)
        {
            if (prj_MachineType == null)
                return false;

            // True only for code 800; null gives false.
            return prj_MachineType == 800;
        }
    }
}
