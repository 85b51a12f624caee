/*
 * Saves and loads a parameter setting to and from an XML element by choosing a format-version
 * controller and delegating the work to it. Save always asks for "V1.0.01", while Load chooses by
 * the element's FormatVersion attribute. InitialVersionController maps a version string to a
 * controller, or to null when no case matches. Success, failure and unknown versions are only
 * written to the log, keyed by the device name, and no exception is raised here.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Solradex.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// 參數檔的格式版控管
    /// </summary>
    public static class SolradexParamFormatManager
    {
        /// <summary>
        /// 存參數
        /// </summary>
        public static void Save(SolradexParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            var versionController = default(ISolradexParamFormatVersionController);

            // The version is a literal here, so Save writes in the V1.0.01 format whatever format
            // the file was read in.
            versionController = InitialVersionController(
                parameterSettingUnit,
                xmlSource,
                "V1.0.01");

            if (versionController != null)
            {
                // A false result is only logged as an error, so callers of Save cannot tell from
                // the return whether the write succeeded.
                if (versionController.Save() == true)
                {
                    LogService.Info("[" + parameterSettingUnit.deviceReource.DeviceName + "]"
                                    + " - "
                                    + "SolradexParameterSetting - SolradexParamFormatManager.Save(): Successful, the File Version is: "
                                    + versionController.TargetVersion);
                }
                else
                {
                    LogService.Error("[" + parameterSettingUnit.deviceReource.DeviceName + "]"
                                    + " - "
                                    + "SolradexParameterSetting - SolradexParamFormatManager.Save(): Failed, the File Version is: "
                                    + versionController.TargetVersion);
                }
            }
            else
            {
                LogService.Error("[" + parameterSettingUnit.deviceReource.DeviceName + "]"
                                + " - "
                                + "SolradexParameterSetting - SolradexParamFormatManager.Save(): Initialization failed, the File Version is: "
                                + "V1.0.01");
            }
        }

        /// <summary>
        /// 讀參數
        /// </summary>
        public static void Load(SolradexParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            var parameterVersion = string.Empty;
            // A missing attribute or an empty value leaves parameterVersion as the empty string,
            // which later selects the pre-release controller.
            var versionAttributeHolder = xmlSource.Attribute("FormatVersion");

            if ((versionAttributeHolder != null) && (string.IsNullOrEmpty(versionAttributeHolder.Value) == false))
            {
                parameterVersion = versionAttributeHolder.Value;
            }

            var versionController = default(ISolradexParamFormatVersionController);

            versionController = InitialVersionController(
                parameterSettingUnit,
                xmlSource,
                parameterVersion);

            if (versionController != null)
            {
                // On success the log shows the version read from the file, or "N/A" when that was
                // empty; the failure branch reports the controller's TargetVersion instead.
                if (versionController.Load() == true)
                {
                    LogService.Info("[" + parameterSettingUnit.deviceReource.DeviceName + "]"
                                    + " - "
                                    + "SolradexParameterSetting - SolradexParamFormatManager.Load(): Successful, the File Version is: "
                                    + (parameterVersion != string.Empty ? parameterVersion : "N/A"));
                }
                else
                {
                    LogService.Error("[" + parameterSettingUnit.deviceReource.DeviceName + "]"
                                    + " - "
                                    + "SolradexParameterSetting - SolradexParamFormatManager.Load(): Failed, the File Version is: "
                                    + versionController.TargetVersion);
                }
            }
            else
            {
                // Reached when the attribute holds a version with no case, for example "V2.0";
                // Load is then never called on any controller.
                LogService.Error("[" + parameterSettingUnit.deviceReource.DeviceName + "]"
                                + " - "
                                + "SolradexParameterSetting - SolradexParamFormatManager.Load(): Initialization failed, the File Version is: "
                                + parameterVersion);
            }
        }

        private static ISolradexParamFormatVersionController InitialVersionController(
                                                        SolradexParameterSetting parameterSettingUnit,
                                                        XElement xmlSource,
                                                        string targetVersion = "")
        {
            var versionController = default(ISolradexParamFormatVersionController);

            // Matching is exact and case-sensitive, so "v1.0.01" or a value with spaces falls
            // through the switch.
            switch (targetVersion)
            {
                // Covers files whose FormatVersion attribute is absent or empty, and calls that
                // omit the targetVersion argument.
                case "":
                    versionController = new SolradexParamFormatVersionController_PreRelease(parameterSettingUnit, xmlSource);
                    break;

                case "V1.0.01":
                    versionController = new SolradexParamFormatVersionController_V1001(parameterSettingUnit, xmlSource);
                    break;
            }
            // With no default case, an unmatched version returns null, which both callers check
            // before use.
            return versionController;
        }
    }
}
