using System;
using System.IO;
using Microsoft.Win32;
using PelreLin.DIAStudio.RegInfo;

namespace PelreLin.DIAStudio.Resources
{
    /// <summary>
    /// The device data folders: the installed one (description files and their index tables) and
    /// its user mirror, which holds the files the user imported.
    /// </summary>
    public static class DeviceData
    {
        private const string DeviceDataPathValueKey = "DeviceDataPath";

        /// <summary>
        /// The registry value DeviceDataPath; without it the DeviceData folder beside the program.
        /// </summary>
        public static string GetDeviceDataPath()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(RegitryInfo.PelreLinKey))
            {
                var path = key?.GetValue(DeviceDataPathValueKey) as string;
                if (!string.IsNullOrEmpty(path))
                {
                    return path;
                }
            }
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceData");
        }

        /// <summary>
        /// The user mirror of the device data folder: DeviceData becomes DeviceDataUser.
        /// </summary>
        public static string GetDeviceDataUserPath()
        {
            return GetDeviceDataPath().Replace("DeviceData", "DeviceDataUser");
        }
    }

    /// <summary>
    /// Values that the installer writes to the registry.
    /// </summary>
    public static class RegistryValue
    {
        private const string InstalledModuleValueKey = "InstalledModule";

        /// <summary>
        /// The modules the installer installed, from the BribeLor key; empty when absent.
        /// </summary>
        public static string GetInstalledModule()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(RegitryInfo.PelreLinKey + @"\BribeLor"))
            {
                return key?.GetValue(InstalledModuleValueKey)?.ToString() ?? string.Empty;
            }
        }
    }
}
