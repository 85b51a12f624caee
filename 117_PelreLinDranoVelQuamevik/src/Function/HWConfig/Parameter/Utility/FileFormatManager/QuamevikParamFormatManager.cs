/*
 * Chooses a format-specific controller to read or write a parameter setting unit's XML element,
 * then logs the outcome under the unit's device name. Save always writes with the V1.0.01
 * controller. Load reads a version attribute from the element and maps it to a controller,
 * treating a missing or empty version as the pre-release format. Callers get nothing back, so
 * success or failure shows only in the log.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter.Utility.FileFormatManager
{
    public static class QuamevikParamFormatManager
    {
        #region Public Function

        public static void Save(IQuamevikParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            // Any version already on the element is ignored here. This string must match a case in
            // InitialVersionController, or the null branch below is taken.
            IQuamevikParamFormatVersionController formatVersionController = InitialVersionController(parameterSettingUnit, xmlSource, "V1.0.01");

            if (formatVersionController != null)
            {
                if (formatVersionController.Save())
                {
                    LogService.Info($"[{parameterSettingUnit.DeviceName}] - QuamevikParameterSetting - QuamevikParamFormatManager.Save(): Successful, the File Version is: {formatVersionController.TargetVersion}");
                }
                else
                {
                    LogService.Error($"[{parameterSettingUnit.DeviceName}] - QuamevikParameterSetting - QuamevikParamFormatManager.Save(): Failed, the File Version is: {formatVersionController.TargetVersion}");
                }
            }
            else
            {
                LogService.Error($"[{parameterSettingUnit.DeviceName}] - QuamevikParameterSetting - QuamevikParamFormatManager.Save(): Failed, the File Version is: V1.0.01");
            }
        }

        public static void Load(IQuamevikParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            string fileVersion = string.Empty;

            // FormatVersion wins whenever it exists, even with an empty value. FORMAT_VERSION_NODE
            // is checked only when FormatVersion is absent, so an empty FormatVersion still leads
            // to the pre-release controller.
            var attr = xmlSource.Attribute("FormatVersion") != null ? xmlSource.Attribute("FormatVersion") : xmlSource.Attribute("FORMAT_VERSION_NODE");
            if (attr != null && !string.IsNullOrEmpty(attr.Value))
            {
                fileVersion = attr.Value;
            }

            IQuamevikParamFormatVersionController formatVersionController = InitialVersionController(parameterSettingUnit, xmlSource, fileVersion);

            if (formatVersionController != null)
            {
                if (formatVersionController.Load())
                {
                    // Success reports the version read from the file, or N/A when it was empty and
                    // the pre-release controller ran.
                    LogService.Info($"[{parameterSettingUnit.DeviceName}] - QuamevikParameterSetting - QuamevikParamFormatManager.Load(): Successful, the File Version is: {(fileVersion != string.Empty ? fileVersion : "N/A")}");
                }
                else
                {
                    LogService.Error($"[{parameterSettingUnit.DeviceName}] - QuamevikParameterSetting - QuamevikParamFormatManager.Load(): Failed, the File Version is: {formatVersionController.TargetVersion}");
                }
            }
            else
            {
                // Reached for any unmatched version string: for example, "V2.0" gets no
                // controller, so nothing is loaded.
                LogService.Error($"[{parameterSettingUnit.DeviceName}] - QuamevikParameterSetting - QuamevikParamFormatManager.Load(): Failed, the File Version is: {fileVersion}");
            }
        }
        #endregion Public Function

        #region Private Function

        /// <summary>
        /// Returns null for any version other than the two handled cases. Both callers check for
        /// that null and log a failure rather than throwing.
        /// </summary>
        private static IQuamevikParamFormatVersionController InitialVersionController(IQuamevikParameterSetting parameterSettingUnit, XElement xmlSource, string targetVersion = "")
        {
            IQuamevikParamFormatVersionController toReturn = null;

            switch (targetVersion)
            {
                // An empty string stands for an element with no usable version attribute.
                case "":
                    toReturn = new QuamevikParamFormatVersionController_PreRelease(parameterSettingUnit, xmlSource);
                    break;

                case "V1.0.01":
                    toReturn = new QuamevikParamFormatVersionController_V1001(parameterSettingUnit, xmlSource);
                    break;
            }
            return toReturn;
        }
        #endregion Private Function
    }
}
