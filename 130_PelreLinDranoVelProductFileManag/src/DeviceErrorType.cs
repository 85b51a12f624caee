/*
 * Lists the statuses a device file can be given, each tagged with a language key so that a
 * localized message can be looked up for display.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Product.FileManager
{
    public enum DeviceErrorType
    {
        [LanguageKey("DEVREPOS_ERRORTYPE_CONTENT_CORRECT")]
        CORRECT,
        [LanguageKey("DEVREPOS_ERRORTYPE_WARN_LACKCONTENT")]
        WARN_LACKCONTENT, //Information missing, but can be imported
        /// <summary>
        /// ERR_LACKMUSTFILLED uses the same language key as ERR_ID, so both show the same text.
        /// </summary>
        [LanguageKey("DEVREPOS_ERRORTYPE_ERROR_ID")]
        ERR_LACKMUSTFILLED, //Must fill information missing, can't be imported
        [LanguageKey("DEVREPOS_ERRORTYPE_ERROR_ID")]
        ERR_ID,
        [LanguageKey("DEVREPOS_ERRORTYPE_CONTENT_ERROR")]
        ERR_CONTENT,
        [LanguageKey("DEVREPOS_ERRORTYPE_NOT_SUPPORT")]
        ERR_NOT_SUPPORTED,
        [LanguageKey("DEVREPOS_ERRORTYPE_WARN_MUTIPLE_FILES")]
        WARN_MUTIPLE_FILES,
        [LanguageKey("DEVREPOS_ERRORTYPE_NOT_INSTALLED_MODULE")]
        ERR_NOT_INSTALLED_MODULE
    }
}
