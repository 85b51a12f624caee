using System;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Vfd.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// Saves the parameter setting in the latest file format and loads a saved one through the
    /// controller of the format version the file names ("FormatVersion"; none: the pre-release
    /// format).
    /// </summary>
    internal static class VfdParamFormatManager
    {
        public static bool Save(VfdParameterSettingBase parameterSettingUnit, XElement xmlSource)
        {
            var controller = Create(parameterSettingUnit, xmlSource, VfdParamFormatVersionNo.FORMAT_VERSION_LASTEST);
            bool saved = controller != null && controller.Save();
            Log(parameterSettingUnit, "Save", saved, VfdParamFormatVersionNo.FORMAT_VERSION_LASTEST);
            (controller as IDisposable)?.Dispose();
            return saved;
        }

        public static bool Load(VfdParameterSettingBase parameterSettingUnit, XElement xmlSource, string deviceFwVersion)
        {
            string version = (string)xmlSource?.Attribute(VfdParamFormatVersionNo.FORMAT_VERSION_NODE) ?? VfdParamFormatVersionNo.FORMAT_VERSION_PRE_RELEASE;
            var controller = Create(parameterSettingUnit, xmlSource, version);
            bool loaded = controller != null && controller.Load(deviceFwVersion);
            Log(parameterSettingUnit, "Load", loaded, version);
            (controller as IDisposable)?.Dispose();
            return loaded;
        }

        private static IVfdParamFormatVersionController Create(VfdParameterSettingBase unit, XElement xmlSource, string version)
        {
            switch (version)
            {
                case VfdParamFormatVersionNo.FORMAT_VERSION_PRE_RELEASE: return new VfdParamFormatVersionController_PreRelease(unit, xmlSource);
                case VfdParamFormatVersionNo.FORMAT_VERSION_1001: return new VfdParamFormatVersionController_V1001(unit, xmlSource);
                case VfdParamFormatVersionNo.FORMAT_VERSION_1002: return new VfdParamFormatVersionController_V1002(unit, xmlSource);
                default: return null;
            }
        }

        private static void Log(VfdParameterSettingBase unit, string action, bool done, string version)
        {
            string text = $"[{unit?.DeviceResource?.DeviceName}] VfdParameterSetting - VfdParamFormatManager.{action}(): "
                          + (done ? "Successful" : "Failed") + ", the File Version is: " + (string.IsNullOrEmpty(version) ? "N/A" : version);
            if (done) LogService.Info(text); else LogService.Error(text);
        }
    }
}
