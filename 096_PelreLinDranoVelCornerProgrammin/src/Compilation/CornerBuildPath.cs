/*
 * Holds the settings one Corner build needs. Callers set the install, toolchain, JSON and data
 * paths, the device info and the target platform. The build folders for a device are then derived
 * from ProgramDataPath and the device ID.
 */
using System.IO;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.CornerProgramming.Compilation
{
    using Target = global::Corner;

    public class CornerBuildPath
    {
        public DeviceInfoObject DeviceInfo { get; set; }
        public string ProgramDataPath { get; set; }

        /// <summary>
        /// Each read rebuilds the path, so ProgramDataPath and DeviceInfo must be set first or the
        /// call throws. For example, data path P and an ID whose text is 3 give P/3/Temp.
        /// </summary>
        public string TempFilePath { get { return Path.Combine(this.ProgramDataPath, this.DeviceInfo.ID.ToString(), "Temp"); } }

        public string OutputFilePath { get { return Path.Combine(this.ProgramDataPath, this.DeviceInfo.ID.ToString(), "Output"); } }

        public string GetDeviceFilePath { get { return Path.Combine(this.ProgramDataPath, this.DeviceInfo.ID.ToString()); } }        

        public string CMakeInstallationPath { get; set; }

        public string ToolChainPath { get; set; }

        public Target.TargetPlatforms CornerPlatform { get; set; }

        public string CcAdvJsonPath { get; set; }
    }
}
