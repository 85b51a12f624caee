/*
 * Holds a set of display strings, each fetched from the UI framework's language manager by a key
 * with the prefix "CMS_SystemErrorInfo_". Every value is set by an instance field initializer, so
 * the lookups run once for each new PlcGroupItem, in declaration order. The text matches whatever
 * language is active at that moment, and an existing instance keeps its strings if the language
 * changes later. There are no methods; callers in the same assembly read the internal fields
 * directly.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Vfd.Function.SystemErrInfo
{
    public class PlcGroupItem
    {
        /// <summary>
        /// The first four fields form a group, and each is looked up by the key that matches its
        /// field name.
        /// </summary>
        internal string CPU = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_CPU");
        internal string SCAN_TIME = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_SCAN_TIME");
        internal string PROGRAM = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_PROGRAM");
        internal string DI_DO_MODULES = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DI_DO_MODULES");

        /// <summary>
        /// Field names and key suffixes differ in places: TYPE reads the PLC_TYPE key and LOCK
        /// below reads LOCKED, so search by key rather than by field name when tracing a resource.
        /// </summary>
        internal string TYPE = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_PLC_TYPE");
        internal string LABEL = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_LABEL");
        internal string VERSION = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_VERSION");
        internal string STATION_ADDRESS = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_STATION_ADDRESS");
        internal string DATE = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_DATE");
		internal string CURRENT = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_CURRENT");
        /// <summary>
        /// MINIMUN and MAXIMUM read the short MIN and MAX keys.
        /// </summary>
        internal string MINIMUN = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_MIN");
        internal string MAXIMUM = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_MAX");
        internal string CAPACITY = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_CAPACITY");
        internal string LOCK = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_LOCKED");

        internal string GRAMMAR_CHECK = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_GRAMMAR_CHECK");
        internal string ERROR_STEP = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_ERROR_STEP");

        internal string INPUT_POINTS = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_INPUT_POINTS");
        internal string OUTPUT_POINTS = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_OUTPUT_POINTS");
        internal string NUMBER_OF_SPECIAL_MODULES = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_NUMBER_OF_SPECIAL_MODULES");
        internal string CONVERTIBLE_MODULE_NUMBER = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_CONVERTIBLE_MODULE_NUMBER");

        internal string OPERATION_MODE = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_OPERATION_MODE");
        internal string UNLOCK = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_UNLOCK");
        internal string WRITE_PROTECT = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_WRITE_PROTECT");
        /// <summary>
        /// READWRITE_PROTECT reads the key spelled READ_WRITE_PROTECT, with an extra underscore.
        /// </summary>
        internal string READWRITE_PROTECT = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_READ_WRITE_PROTECT");
        /// <summary>
        /// Unlike every other field, UNKNOWN is a fixed English literal that never goes through the
        /// language manager, so it is the same in all languages.
        /// </summary>
        internal string UNKNOWN = "Unknown";
    }
}
